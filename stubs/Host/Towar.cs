// Stand-in for the host program's product record, with the members that the plug-in reads.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SynchronizatorECommerce2Ksiegowy
{
    public class Towar
    {
        public string Symbol { get; set; }
        public string NazwaTowaru { get; set; }
        public string Opis { get; set; }
        [XmlElement("DodatkoweOpisy")]
        public List<DodatkowyOpis> DodatkoweOpisy { get; set; } = new List<DodatkowyOpis>();
        public decimal CenaBrutto { get; set; }
        public decimal StawkaVAT { get; set; }
        public decimal StanDostepnyTowaru { get; set; }
        public decimal? Masa { get; set; }
        public string PodstawowyKodKreskowy { get; set; }
        public string ProducentNazwa { get; set; }
        public int ProducentID { get; set; }
        /// <summary>Groups split by ';', levels by '/' or '\'.</summary>
        public string NazwaGrupy { get; set; }
        /// <summary>Photo file paths.</summary>
        [XmlElement("Zdjęcia")]
        public List<string> Zdjęcia { get; set; } = new List<string>();
    }

    public class DodatkowyOpis
    {
        [XmlText]
        public string Value { get; set; }
    }
}
