// Stand-in for the host program's log and progress bar: messages go to the console, and no
// progress bar is shown.
using System;

namespace SynchronizatorECommerce2Ksiegowy
{
    public static class Log
    {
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
        }

        public static void StatusPerformStep(int krok)
        {
        }

        public static void StatusReset()
        {
        }
    }
}
