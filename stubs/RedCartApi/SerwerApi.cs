// Stands in for the shop's HTTP API: keeps the shop's records in memory and answers the modules
// and methods that the plug-in calls, in the JSON shapes that it reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

namespace RedCartApi
{
    public class SerwerApi
    {
        private readonly string klucz;
        private readonly HttpListener listener = new HttpListener();
        private int ostatnieId;

        public readonly List<Dictionary<string, object>> Kategorie = new List<Dictionary<string, object>>();
        public readonly List<Dictionary<string, object>> Producenci = new List<Dictionary<string, object>>();
        public readonly List<Dictionary<string, object>> Jednostki = new List<Dictionary<string, object>>();
        public readonly List<Dictionary<string, object>> Produkty = new List<Dictionary<string, object>>();
        public readonly List<Dictionary<string, object>> ProduktyWKategoriach = new List<Dictionary<string, object>>();
        public readonly List<Dictionary<string, object>> Galeria = new List<Dictionary<string, object>>();
        /// <summary>The decoded photo files, by photo id.</summary>
        public readonly Dictionary<int, byte[]> PlikiZdjec = new Dictionary<int, byte[]>();

        /// <summary>Each module's table, by module name, with the list's name in a select answer.</summary>
        private readonly Dictionary<string, (string Lista, List<Dictionary<string, object>> Wiersze)> tabele;

        public SerwerApi(string klucz)
        {
            this.klucz = klucz;
            tabele = new Dictionary<string, (string Lista, List<Dictionary<string, object>> Wiersze)>
            {
                { "categories", ("categories", Kategorie) },
                { "producers", ("producers", Producenci) },
                { "units", ("units", Jednostki) },
                { "products", ("products", Produkty) },
                { "productsToCategories", ("products_to_categories", ProduktyWKategoriach) },
                { "gallery", ("gallery", Galeria) },
            };
        }

        public void Start(string prefiks)
        {
            listener.Prefixes.Add(prefiks);
            listener.Start();
            new Thread(Nasluchuj) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Nasluchuj()
        {
            while (true)
            {
                HttpListenerContext kontekst;
                try
                {
                    kontekst = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string tresc;
                using (var czytnik = new StreamReader(kontekst.Request.InputStream, Encoding.UTF8))
                {
                    tresc = czytnik.ReadToEnd();
                }
                string odpowiedz;
                lock (this)
                {
                    odpowiedz = JsonConvert.SerializeObject(Odpowiedz(tresc));
                }
                byte[] bajty = Encoding.UTF8.GetBytes(odpowiedz);
                kontekst.Response.StatusCode = 200;
                kontekst.Response.ContentType = "application/json; charset=utf-8";
                kontekst.Response.ContentLength64 = bajty.Length;
                kontekst.Response.OutputStream.Write(bajty, 0, bajty.Length);
                kontekst.Response.Close();
            }
        }

        /// <summary>
        /// Reads the form: key, module, method, parameters[name], parameters[n][field] (n may be
        /// empty) and options[name].
        /// </summary>
        public object Odpowiedz(string tresc)
        {
            var pola = new Dictionary<string, string>();
            var parametry = new Dictionary<string, string>();
            var opcje = new Dictionary<string, string>();
            var wiersze = new List<Dictionary<string, string>>();
            var indeksy = new Dictionary<string, Dictionary<string, string>>();
            foreach (string para in tresc.Split('&'))
            {
                if (para.Length == 0)
                    continue;
                int rowna = para.IndexOf('=');
                string nazwa = WebUtility.UrlDecode(rowna < 0 ? para : para.Substring(0, rowna));
                string wartosc = rowna < 0 ? "" : WebUtility.UrlDecode(para.Substring(rowna + 1));
                Match m = Regex.Match(nazwa, @"^(\w+)((?:\[[^\]]*\])*)$");
                if (!m.Success)
                    continue;
                string[] czesci = Regex.Matches(m.Groups[2].Value, @"\[([^\]]*)\]").Cast<Match>().Select(c => c.Groups[1].Value).ToArray();
                if (czesci.Length == 0)
                    pola[m.Groups[1].Value] = wartosc;
                else if (m.Groups[1].Value == "options")
                    opcje[czesci[0]] = wartosc;
                else if (m.Groups[1].Value != "parameters")
                    continue;
                else if (czesci.Length == 1 && czesci[0].Length > 0)
                    parametry[czesci[0]] = wartosc;
                else if (czesci.Length == 2)
                {
                    if (!indeksy.ContainsKey(czesci[0]))
                    {
                        indeksy[czesci[0]] = new Dictionary<string, string>();
                        wiersze.Add(indeksy[czesci[0]]);
                    }
                    indeksy[czesci[0]][czesci[1]] = wartosc;
                }
            }

            if (!pola.ContainsKey("key") || pola["key"] != klucz)
                return new Dictionary<string, object> { { "error", "Nieprawidłowy klucz API" } };

            string modul = pola.ContainsKey("module") ? pola["module"] : "";
            string metoda = pola.ContainsKey("method") ? pola["method"] : "";

            if (modul == "hello" && metoda == "hello")
                return new Dictionary<string, object> { { "hello", parametry.ContainsKey("name") ? parametry["name"] : "" } };
            if (tabele.ContainsKey(modul) && metoda == "count")
                return Liczba(tabele[modul].Wiersze.Count);
            if (tabele.ContainsKey(modul) && metoda == "select")
            {
                int od = opcje.ContainsKey("offset") ? int.Parse(opcje["offset"]) : 0;
                int ile = opcje.ContainsKey("limit") ? int.Parse(opcje["limit"]) : int.MaxValue;
                var strona = tabele[modul].Wiersze.Skip(od).Take(ile).ToList();
                return new Dictionary<string, object> { { "count", strona.Count }, { tabele[modul].Lista, strona } };
            }

            switch (modul + "." + metoda)
            {
                case "categories.add":
                    {
                        int rodzic = opcje.ContainsKey("categoryParentId") ? int.Parse(opcje["categoryParentId"]) : 0;
                        var kategoriaRodzica = Kategorie.FirstOrDefault(k => (int)k["id"] == rodzic);
                        var noweId = new List<int>();
                        foreach (var wiersz in wiersze.Where(w => w.ContainsKey("name")))
                        {
                            int id = ++ostatnieId;
                            Kategorie.Add(new Dictionary<string, object>
                            {
                                { "id", id },
                                { "name", wiersz["name"] },
                                { "treepath", (kategoriaRodzica == null ? "" : kategoriaRodzica["treepath"] + "/") + id },
                                { "ordering", Kategorie.Count },
                            });
                            noweId.Add(id);
                        }
                        return new Dictionary<string, object> { { "count", noweId.Count }, { "id", noweId } };
                    }
                case "producers.add":
                    {
                        var noweId = new List<int>();
                        foreach (var wiersz in wiersze.Where(w => w.ContainsKey("pr_name")))
                        {
                            int id = ++ostatnieId;
                            Producenci.Add(new Dictionary<string, object> { { "id", id }, { "pr_name", wiersz["pr_name"] } });
                            noweId.Add(id);
                        }
                        return new Dictionary<string, object> { { "id", noweId } };
                    }
                case "products.add":
                    foreach (var wiersz in wiersze)
                    {
                        var produkt = new Dictionary<string, object> { { "products_id", ++ostatnieId } };
                        foreach (var pole in wiersz.Where(p => p.Key != "products_id"))
                            produkt[pole.Key] = pole.Value;
                        Produkty.Add(produkt);
                    }
                    return Liczba(wiersze.Count);
                case "products.update":
                    {
                        int zmienione = 0;
                        foreach (var wiersz in wiersze.Where(w => w.ContainsKey("products_id")))
                        {
                            var produkt = Produkty.FirstOrDefault(p => p["products_id"].ToString() == wiersz["products_id"]);
                            if (produkt == null)
                                continue;
                            foreach (var pole in wiersz.Where(p => p.Key != "products_id"))
                                produkt[pole.Key] = pole.Value;
                            zmienione++;
                        }
                        return Liczba(zmienione);
                    }
                case "productsToCategories.add":
                    foreach (var wiersz in wiersze)
                    {
                        ProduktyWKategoriach.Add(new Dictionary<string, object>
                        {
                            { "products_id", int.Parse(wiersz["products_id"]) },
                            { "categories_id", int.Parse(wiersz["categories_id"]) },
                        });
                    }
                    return Liczba(wiersze.Count);
                case "gallery.add":
                    foreach (var wiersz in wiersze)
                    {
                        int id = ++ostatnieId;
                        PlikiZdjec[id] = Convert.FromBase64String(wiersz["image_data"]);
                        Galeria.Add(new Dictionary<string, object>
                        {
                            { "id", id },
                            { "products_id", int.Parse(wiersz["products_id"]) },
                            { "image", id + "." + wiersz["image_ext"] },
                        });
                    }
                    return Liczba(wiersze.Count);
                case "gallery.delete":
                    {
                        var doUsuniecia = indeksy.ContainsKey("id") ? indeksy["id"].Values.Select(int.Parse).ToList() : new List<int>();
                        int usuniete = Galeria.RemoveAll(z => doUsuniecia.Contains((int)z["id"]));
                        foreach (int id in doUsuniecia)
                            PlikiZdjec.Remove(id);
                        return Liczba(usuniete);
                    }
            }
            return new Dictionary<string, object> { { "error", "Nieznana metoda " + modul + "." + metoda } };
        }

        private static Dictionary<string, object> Liczba(int ile)
        {
            return new Dictionary<string, object> { { "count", ile } };
        }
    }
}
