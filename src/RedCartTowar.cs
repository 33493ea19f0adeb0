/*
 * Reads a product from a string-keyed dictionary into public fields and builds the reverse
 * dictionary that sets a product's VAT rate. Prices are parsed as decimals by
 * Helpers.ParserPrzecinekKropka and stored as doubles. The promotion dates tolerate missing or bad
 * values. The tax_value read here strips the "1." prefix that TowarDictionary adds, so a rate is
 * held as "23" inside this object and is sent out as "1.23".
 */
using System;
using System.Collections.Generic;
using SynchronizatorECommerce2Ksiegowy;

namespace RedCartSklep
{
    public class RedCartTowar
    {
        public Int32 products_id;
        public String products_name;
        public String products_description_short; // OPIS_KROTKI
        public String products_description; // OPIS_RTF
        public double products_price;
        public double products_price_brutto;
        public double promotions_price;
        public double promotions_price_brutto;
        /// <summary>
        /// Both promotion dates stay DateTime.MinValue when the key is absent, the value is empty,
        /// or it fails to parse.
        /// </summary>
        public DateTime promotions_date_from;
        public DateTime promotions_date_to;
        public String products_model; // KOD
        public String ean; // KOD KRESKOWY
        public String deliverer_code;
        public String products_status;
        public String tax_value;
        public String quantity;
        public String fk_symbol;

        public RedCartTowar(Dictionary<String, Object> o)
        {
            if (o.ContainsKey("products_id")) products_id = Convert.ToInt32(o["products_id"]);
            if (o.ContainsKey("products_name")) products_name = o["products_name"].ToString();
            if (o.ContainsKey("products_description")) products_description = o["products_description"].ToString();
            if (o.ContainsKey("products_description_short")) products_description_short = o["products_description_short"].ToString();
            // The decimal result is cast to double, so a value such as 0.1 is held only
            // approximately.
            if (o.ContainsKey("products_price")) products_price = (double)Helpers.ParserPrzecinekKropka(o["products_price"].ToString());
            if (o.ContainsKey("products_price_brutto")) products_price_brutto = (double)Helpers.ParserPrzecinekKropka(o["products_price_brutto"].ToString());
            if (o.ContainsKey("promotions_price")) promotions_price = (double)Helpers.ParserPrzecinekKropka(o["promotions_price"].ToString());
            if (o.ContainsKey("promotions_price_brutto")) promotions_price_brutto = (double)Helpers.ParserPrzecinekKropka(o["promotions_price_brutto"].ToString());
            // Any exception, including a failed parse or ToString on a null value, is swallowed
            // and leaves the field at its default.
            try
            {
                if (o.ContainsKey("promotions_date_from") && !String.IsNullOrEmpty(o["promotions_date_from"].ToString()))
                    promotions_date_from = Convert.ToDateTime(o["promotions_date_from"]);
            }
            catch { }
            try
            {
                if (o.ContainsKey("promotions_date_to") && !String.IsNullOrEmpty(o["promotions_date_to"].ToString())) 
                    promotions_date_to = Convert.ToDateTime(o["promotions_date_to"].ToString());
            }
            catch { }
            
            if (o.ContainsKey("products_model")) products_model = o["products_model"].ToString();
            if (o.ContainsKey("ean")) ean = o["ean"].ToString();
            if (o.ContainsKey("deliverer_code")) deliverer_code = o["deliverer_code"].ToString();
            if (o.ContainsKey("products_status")) products_status = o["products_status"].ToString();
            // Replace removes every "1." in the text, not only a leading one: "1.23" becomes "23",
            // and "1.05" becomes "05" with its zero kept.
            if (o.ContainsKey("tax_value")) tax_value = o["tax_value"].ToString().Replace("1.","");
            if (o.ContainsKey("quantity")) quantity = o["quantity"].ToString();
            if (o.ContainsKey("fk_symbol")) fk_symbol = o["fk_symbol"].ToString();
        }

        /// <summary>
        /// Only products_id and tax_value are emitted: products_id is taken from produkt.ProducentID,
        /// tax_value is the VAT rate in the "1.23" form that setProduct sends.
        /// </summary>
        public Dictionary<String, Object> TowarDictionary(Towar produkt)
        {
            // The cast to int drops any fraction of StawkaVAT, and "00" pads to two digits, so 8
            // gives "1.08" and 23 gives "1.23".
            return new Dictionary<String, object>
            {
                { "products_id", produkt.ProducentID },
                { "tax_value", "1." + ((int)produkt.StawkaVAT).ToString("00") }
            };
        }
    }
}
