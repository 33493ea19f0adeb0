// Stand-in for the host program's helpers: number parsing and the product lists that the host
// writes into the profile folder (the XML form is shown in stubs/README.md).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;

namespace SynchronizatorECommerce2Ksiegowy
{
    public static class Helpers
    {
        /// <summary>Reads a decimal written with a comma or a dot as the separator.</summary>
        public static decimal ParserPrzecinekKropka(string liczba)
        {
            return decimal.Parse(liczba.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        public static List<Towar> ListaTowarowXML()
        {
            return CzytajTowary(Konfiguracja.KatalogWybranegoProfilu + "towary.xml");
        }

        public static List<Towar> ListaTowarowMałyXML()
        {
            return CzytajTowary(Konfiguracja.KatalogWybranegoProfilu + "towaryMaly.xml");
        }

        private static List<Towar> CzytajTowary(string plik)
        {
            var serializer = new XmlSerializer(typeof(List<Towar>), new XmlRootAttribute("Towary"));
            using (var strumien = File.OpenRead(plik))
            {
                return (List<Towar>)serializer.Deserialize(strumien);
            }
        }
    }
}
