// Stand-in for the host program's log and progress bar: messages go to the console, the
// progress figures are only kept.
using System;

namespace SynchronizatorECommerce2Ksiegowy
{
    public static class Log
    {
        public static int Maksimum;
        public static int Krok;

        public static void Tip(string wiadomosc, bool szczegoly = false)
        {
            Console.Out.WriteLine(wiadomosc);
        }

        public static void Error(string wiadomosc, Exception wyjatek = null)
        {
            Console.Error.WriteLine(wyjatek == null ? wiadomosc : wiadomosc + Environment.NewLine + wyjatek);
        }

        public static void StatusMax(int maksimum)
        {
            Maksimum = maksimum;
        }

        public static void StatusPerformStep(int krok)
        {
            Krok = krok + 1;
        }

        public static void StatusReset()
        {
            Maksimum = 0;
            Krok = 0;
        }
    }
}
