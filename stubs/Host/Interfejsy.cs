// Stand-in for the host program's plug-in contract: the interfaces it calls and the test record
// it hands to a settings tab.
using System.Collections.Generic;
using System.Windows.Forms;

namespace SynchronizatorECommerce2Ksiegowy
{
    public interface ISklep
    {
        List<Control> PobierzListeUstawien();
        string ITranslacjaDuzaPaczka();
        string ITranslacjaMalaPaczka();
        void ZaimportujDużąPaczkęNaSklepie(string nazwaPliku);
        void ZaimportujMałąPaczkęNaSklepie(string nazwaPliku);
    }

    public interface ITabTest
    {
        bool TestujCechyIPola(Testowanie testowanie);
    }

    public class Testowanie
    {
        public string Status { get; set; }
        public string Log { get; set; }

        public void Fail()
        {
            Status = "Błąd";
        }
    }

    public class ZamowienieGlobal
    {
    }
}
