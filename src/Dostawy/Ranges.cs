/*
 * Holds one range of a shipping method: its from and to bounds, its price, and the weight_id and
 * shipping_id keys, all read from a dictionary of JSON-style values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using SynchronizatorECommerce2Ksiegowy;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Linq;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Extensions;
using RestSharp.Serializers;


namespace RedCartSklep.Dostawy
{
    public class Ranges
    {
        public int weight_id { get; set; }
        public int shipping_id { get; set; }
        public double from { get; set; }
        public double to { get; set; }
        public double price { get; set; }

        public Ranges(Dictionary<string, object> o)
        {
            // A null dictionary is accepted and yields an object whose fields are all 0. This
            // covers Dostawa passing on the result of a failed as cast.
            if (o == null) return;

            if (o.ContainsKey("weight_id"))
            {
                weight_id = Convert.ToInt32(o["weight_id"]);
            }
            if (o.ContainsKey("shipping_id"))
            {
                shipping_id = Convert.ToInt32(o["shipping_id"]);
            }
            if (o.ContainsKey("from"))
            {
                // The bounds and the price are parsed from their string form by
                // Helpers.ParserPrzecinekKropka, as in Dostawa.
                from = (double)Helpers.ParserPrzecinekKropka(o["from"].ToString());
            }
            if (o.ContainsKey("to"))
            {
                to = (double)Helpers.ParserPrzecinekKropka(o["to"].ToString());
            }
            if (o.ContainsKey("price"))
            {
                price = (double)Helpers.ParserPrzecinekKropka(o["price"].ToString());
            }
        }
    }
}
