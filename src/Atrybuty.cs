/*
 * Holds one attribute group record, built either in code or from a dictionary shaped like a
 * deserialized JSON object, where nested objects are Dictionary<string, object> and arrays are
 * object[]. The parameterless constructor prepares an empty category list for groups assembled in
 * code, as RedCartHelper does. The dictionary constructor copies only the keys that are present,
 * so absent keys leave their fields at their defaults.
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
    public class Atrybuty
    {
        public int pres_id;
        public string name;
        public int lang_id;
        public int active;
        public List<int> categories;
        public List<AtrybutyInfo> attributes;

        public Atrybuty()
        {
            categories = new List<int>(1000);
        }

        public Atrybuty(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("pres_id"))
            {
                pres_id = Convert.ToInt32(słownik["pres_id"]);
            }
            if (słownik.ContainsKey("name"))
            {
                name = słownik["name"].ToString();
            }
            if (słownik.ContainsKey("lang_id"))
            {
                lang_id = Convert.ToInt32(słownik["lang_id"]);
            }
            if (słownik.ContainsKey("active"))
            {
                active = Convert.ToInt32(słownik["active"]);
            }
            if (słownik.ContainsKey("categories"))
            {
                // Without a "categories" key the list stays null. A value that is null or is not
                // an object[] leaves the list empty.
                categories = new List<int>(1000);
                var option = słownik["categories"];
                if (option != null && option is object[])
                {
                    foreach (object wartosc in (option as object[]))
                    {
                        categories.Add(Convert.ToInt32(wartosc));
                    }
                }
            }
            if (słownik.ContainsKey("attributes"))
            {
                // The value must be an object[] whose elements are each a Dictionary<string,
                // object>; any other shape makes one of the casts throw.
                var attributes = (object[])słownik["attributes"];
                this.attributes = new List<AtrybutyInfo>(attributes.Length);
                foreach (Dictionary<string, object> o in attributes)
                {
                    this.attributes.Add(new AtrybutyInfo(o));
                }
            }
        }
    }
}
