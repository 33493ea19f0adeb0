/*
 * Fills a tax record from a decoded dictionary, leaving any field whose key is absent at its
 * default.
 */
using System;
using System.Collections.Generic;
using SynchronizatorECommerce2Ksiegowy;

namespace RedCartSklep
{
    public class Tax
    {
        public int tax_id;
        public double value;
        public string name;

        public Tax(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("tax_id"))
            {
                tax_id = Convert.ToInt32(słownik["tax_id"]);
            }
            if (słownik.ContainsKey("value"))
            {
                // The value is converted to text and parsed with Helpers.ParserPrzecinekKropka,
                // then cast to double.
                value = (double)Helpers.ParserPrzecinekKropka(słownik["value"].ToString());
            }
            if (słownik.ContainsKey("name"))
            {
                name = słownik["name"].ToString();
            }
        }
    }
}
