// Does the host program's part for a first run: loads the plug-in's ISklep class and starts one
// of its jobs against the shop API at the given address.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RedCartSklep;
using SynchronizatorECommerce2Ksiegowy;

namespace Przyklad
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2 || (args[1] != "ustawienia" && args.Length < 4))
            {
                Console.Error.WriteLine("Użycie: Przyklad.exe <adres API> ustawienia");
                Console.Error.WriteLine("        Przyklad.exe <adres API> duza|mala <katalog profilu> <klucz API>");
                return 1;
            }
            // The host finds the class that implements ISklep in the plug-in's assembly.
            Type typSklepu = typeof(RedCartLib).Assembly.GetTypes().First(t => typeof(ISklep).IsAssignableFrom(t) && !t.IsAbstract);
            ISklep sklep = (ISklep)Activator.CreateInstance(typSklepu);
            RedCartLib.AdresAPI = args[0];

            if (args[1] == "ustawienia")
            {
                Application.Run(OknoUstawien(sklep));
                return 0;
            }
            // Trailing separators are trimmed and exactly one is added, so both "dane" and
            // "dane//" become the absolute path of dane plus one separator, ready for a file name
            // to be appended.
            Konfiguracja.KatalogWybranegoProfilu = Path.GetFullPath(args[2]).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            Konfiguracja.KluczSklepu = args[3];
            // Only "duza" picks the large package; "mala" or any other word runs the small one.
            if (args[1] == "duza")
                sklep.ZaimportujDużąPaczkęNaSklepie(sklep.ITranslacjaDuzaPaczka());
            else
                sklep.ZaimportujMałąPaczkęNaSklepie(sklep.ITranslacjaMalaPaczka());
            return 0;
        }

        /// <summary>
        /// Builds the window without showing it. Each plug-in control gets its own tab, titled by
        /// the control's Name.
        /// </summary>
        private static Form OknoUstawien(ISklep sklep)
        {
            var okno = new Form { Text = "Ustawienia sklepu", Size = new Size(820, 320) };
            var zakladki = new TabControl { Dock = DockStyle.Top, Height = 150 };
            foreach (Control ustawienia in sklep.PobierzListeUstawien())
            {
                var zakladka = new TabPage(ustawienia.Name);
                zakladka.Controls.Add(ustawienia);
                zakladki.TabPages.Add(zakladka);
            }
            var log = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
            var testuj = new Button { Text = "Testuj", Dock = DockStyle.Bottom };
            testuj.Click += (s, e) =>
            {
                // Only controls placed directly on a tab page are tested, each with a fresh
                // Testowanie so no status or log carries over.
                foreach (ITabTest zakladka in zakladki.TabPages.Cast<TabPage>().SelectMany(z => z.Controls.OfType<ITabTest>()))
                {
                    var testowanie = new Testowanie();
                    bool wynik = zakladka.TestujCechyIPola(testowanie);
                    log.AppendText(testowanie.Status + ": " + testowanie.Log + (wynik ? " (OK)" : " (błąd)") + Environment.NewLine);
                }
            };
            // The Fill box is added first so WinForms docks it last, giving it only the space
            // between the tabs and the button.
            okno.Controls.Add(log);
            okno.Controls.Add(testuj);
            okno.Controls.Add(zakladki);
            return okno;
        }
    }
}
