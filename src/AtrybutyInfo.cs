/*
 * Holds one attribute definition copied from a dictionary of JSON-style values, as nested inside
 * Atrybuty under "attributes". Numeric keys go through Convert.ToInt32, so numbers and numeric
 * strings both work and a null value becomes 0. Text keys use ToString, so a text key present with
 * a null value throws instead.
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

namespace RedCartSklep
{
    public class AtrybutyInfo
    {
        public int attribute_id;
        public string name;
        public string description;
        public int pres_id;
        public int order;
        public int type;
        public int active;
        /// <summary>
        /// The trailing underscore keeps the field apart from the C# default keyword; it is filled
        /// from the "default" key.
        /// </summary>
        public string default_;
        public List<object> options;

        /// <summary>
        /// Each key is read only when present, so a partial dictionary leaves the other fields at 0
        /// or null.
        /// </summary>
        public AtrybutyInfo(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("attribute_id"))
            {
                attribute_id = Convert.ToInt32(słownik["attribute_id"]);
            }
            if (słownik.ContainsKey("name"))
            {
                name = słownik["name"].ToString();
            }
            if (słownik.ContainsKey("description"))
            {
                description = słownik["description"].ToString();
            }
            if (słownik.ContainsKey("pres_id"))
            {
                pres_id = Convert.ToInt32(słownik["pres_id"]);
            }
            if (słownik.ContainsKey("order"))
            {
                order = Convert.ToInt32(słownik["order"]);
            }
            if (słownik.ContainsKey("type"))
            {
                type = Convert.ToInt32(słownik["type"]);
            }
            if (słownik.ContainsKey("active"))
            {
                active = Convert.ToInt32(słownik["active"]);
            }
            if (słownik.ContainsKey("default"))
            {
                default_ = słownik["default"].ToString();
            }
            if (słownik.ContainsKey("options"))
            {
                var o = słownik["options"];
            }
        }
        
    }
}
