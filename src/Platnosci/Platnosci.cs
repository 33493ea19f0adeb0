/*
 * Holds a payment method and its translations, both copied from dictionaries of JSON-style values.
 * Płatności reads its scalar keys and, from "translations", keeps at most the Polish entry keyed
 * "pl_PL", built as a Translations object. Translations copies its own keys. It reads text through
 * a null-conditional ToString, so null values stay null, while numbers still go through
 * Convert.ToInt32.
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

namespace RedCartSklep.Platnosci
{
    public class Płatności
    {
        public int payment_id { get; set; }
        public int install { get; set; }
        public int order { get; set; }
        public string name { get; set; }

        /// <summary>
        /// Null when the source has no "translations" key; otherwise a dictionary holding zero
        /// entries or one entry, under "pl_PL".
        /// </summary>
        public Dictionary<string, Translations> translations { get; set; }

        /// <summary>
        /// o must be non-null, and each key is read only when present. A "name" key with a null
        /// value throws in ToString, unlike the text keys of Translations.
        /// </summary>
        public Płatności(Dictionary<string, object> o)
        {
            if (o.ContainsKey("payment_id"))
            {
                payment_id = Convert.ToInt32(o["payment_id"]);
            }
            if (o.ContainsKey("install"))
            {
                install = Convert.ToInt32(o["install"]);
            }
            if (o.ContainsKey("order"))
            {
                order = Convert.ToInt32(o["order"]);
            }
            if (o.ContainsKey("name"))
            {
                name = o["name"].ToString();
            }
            // Only the "pl_PL" entry is read; translations without it, or sent as an empty array,
            // leave the dictionary empty.
            if (o.ContainsKey("translations"))
            {
                translations = new Dictionary<string,Translations>(1000);
                var translationsD=o["translations"] as Dictionary<string, object>;
                // The "pl_PL" value must itself be an object. If it is not, the as cast passes
                // null and the Translations constructor throws on its first ContainsKey call.
                if (translationsD != null && translationsD.ContainsKey("pl_PL"))
                    translations.Add("pl_PL", new Translations(translationsD["pl_PL"] as Dictionary<string, object>));
            }
        }        
    }
     /// <summary>
     /// One language version of a payment method: its title, description and notification texts,
     /// together with their ids and flags.
     /// </summary>
     public class Translations
        {
            public int translation_id { get; set; }
            public int payment_id { get; set; }
            public string title { get; set; }
            public string description { get; set; }
            public string notify { get; set; }
            public string notify_mail { get; set; }
            public int active { get; set; }
            public int lang_id { get; set; }

            /// <summary>
            /// String keys present with a null value leave the field null.
            /// </summary>
            public Translations(Dictionary<string, object> o)
            {
                if (o.ContainsKey("translation_id"))
                {
                    // Numeric keys go through Convert.ToInt32, so a null value becomes 0 rather
                    // than throwing.
                    translation_id = Convert.ToInt32(o["translation_id"]);
                }
                if (o.ContainsKey("payment_id"))
                {
                    payment_id = Convert.ToInt32(o["payment_id"]);
                }
                if (o.ContainsKey("title"))
                {
                    title = o["title"]?.ToString();
                }
                if (o.ContainsKey("description"))
                {
                    description = o["description"]?.ToString();
                }
                if (o.ContainsKey("notify"))
                {
                    notify = o["notify"]?.ToString();
                }
                if (o.ContainsKey("notify_mail"))
                {
                    notify_mail = o["notify_mail"]?.ToString();
                }
                if (o.ContainsKey("active"))
                {
                    active = Convert.ToInt32(o["active"]);
                }
                if (o.ContainsKey("lang_id"))
                {
                    lang_id = Convert.ToInt32(o["lang_id"]);
                }
                
            }

        }
}
