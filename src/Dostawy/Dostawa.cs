/*
 * Holds one shipping method read from a dictionary of JSON-style values. Integer fields go through
 * Convert.ToInt32 and text fields through ToString. The monetary and weight fields go through
 * Helpers.ParserPrzecinekKropka, applied to the value's string form, and the result is cast to
 * double or float. A nested "ranges" object is handed to Ranges, which also accepts a missing or
 * mistyped value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
using SynchronizatorECommerce2Ksiegowy;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Extensions;
using RestSharp.Serializers;

//required RestSharp dll

namespace RedCartSklep.Dostawy
{
    public class Dostawa
    {
        public int shipping_id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string description { get; set; }

        /// <summary>
        /// cost and max_cost are doubles, while max_weight and free_shipping are floats, so the
        /// last two lose precision beyond about seven significant digits when cast.
        /// </summary>
        public double cost { get; set; }
        public int lang_id { get; set; }
        public int depend_on_w { get; set; }
        public int tax_id { get; set; }
        public float max_weight { get; set; }
        public float free_shipping { get; set; }
        public int order { get; set; }
        public int is_default { get; set; }
        public string pkwiu { get; set; }
        public double max_cost { get; set; }
        public int active { get; set; }
        public Ranges ranges { get; set; }
        /// <summary>
        /// Keys absent from o leave their property at 0 or null; o itself must not be null.
        /// </summary>
        public Dostawa(Dictionary<string, object> o)
        {
            if (o.ContainsKey("shipping_id"))
            {
                shipping_id = Convert.ToInt32(o["shipping_id"]);
            }
            if (o.ContainsKey("lang_id"))
            {
                lang_id = Convert.ToInt32(o["lang_id"]);
            }
            if (o.ContainsKey("depend_on_w"))
            {
                depend_on_w = Convert.ToInt32(o["depend_on_w"]);
            }
            if (o.ContainsKey("tax_id"))
            {
                tax_id = Convert.ToInt32(o["tax_id"]);
            }
            if (o.ContainsKey("order"))
            {
                order = Convert.ToInt32(o["order"]);
            }
            if (o.ContainsKey("is_default"))
            {
                is_default = Convert.ToInt32(o["is_default"]);
            }
            if (o.ContainsKey("active"))
            {
                active = Convert.ToInt32(o["active"]);
            }
            if (o.ContainsKey("name"))
            {
                name = o["name"].ToString();
            }
            if (o.ContainsKey("url"))
            {
                url = o["url"].ToString();
            }
            if (o.ContainsKey("description"))
            {
                description = o["description"].ToString();
            }
            if (o.ContainsKey("max_cost"))
            {
                // Every decimal value is turned into a string first, so a JSON number and a quoted
                // number take the same parsing path.
                max_cost = (double)Helpers.ParserPrzecinekKropka(o["max_cost"].ToString());
            }
            if (o.ContainsKey("cost"))
            {
                cost = (double)Helpers.ParserPrzecinekKropka(o["cost"].ToString());
            }
            if (o.ContainsKey("max_weight"))
            {
                max_weight = (float)Helpers.ParserPrzecinekKropka(o["max_weight"].ToString());
            }
            if (o.ContainsKey("free_shipping"))
            {
                free_shipping = (float)Helpers.ParserPrzecinekKropka(o["free_shipping"].ToString());
            }
            if (o.ContainsKey("ranges"))
            {
                // The as cast yields null when "ranges" holds an array or a scalar; Ranges then
                // returns early, leaving every range field at 0.
                ranges = new Ranges(o["ranges"] as Dictionary<string, object>);
            }
        }        

    }
}
