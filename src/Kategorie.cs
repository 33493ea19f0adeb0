/*
 * Defines two category shapes. Kategorie is a flat record copied from a dictionary of JSON-style
 * values. KategorieDrzewo is a tree node with children, which RedCartHelper flattens into path
 * keys and walks when matching product groups.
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

namespace RedCartSklep
{
    public class Kategorie
    {
        public int id;
        public string treepath;
        public int ordering;
        public string name;
        public string info;

        /// <summary>
        /// Only present keys are copied. id and ordering accept numbers or numeric strings, while
        /// text keys present with a null value throw in ToString.
        /// </summary>
        public Kategorie(Dictionary<string,object> słownik)
        {
            if (słownik.ContainsKey("id"))
            {
                id = Convert.ToInt32(słownik["id"]);
            }
            if (słownik.ContainsKey("ordering"))
            {
                ordering = Convert.ToInt32(słownik["ordering"]);
            }
            if (słownik.ContainsKey("treepath"))
            {
                treepath = słownik["treepath"].ToString();
            }
            if (słownik.ContainsKey("info"))
            {
                info = słownik["info"].ToString();
            }
            if (słownik.ContainsKey("name"))
            {
                name = słownik["name"].ToString();
            }
        }
    }

    public class KategorieDrzewo
    {
        public int id;
        public string name;
        public List<KategorieDrzewo> children;


        public KategorieDrzewo()
        {
            // Nodes built here start with an empty children list, so a lookup over them finds no
            // child instead of reaching null.
            children = new List<KategorieDrzewo>(100000);
        }

        public KategorieDrzewo(Dictionary<string, object> słownik, ref List<Kategorie> listaKategorii)
        {
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
