/*
 * Maps product group paths onto the shop's category tree and creates missing categories. A group
 * string in Towar.NazwaGrupy holds paths separated by ';', and each path is split on '\' when it
 * contains one and on '/' otherwise. StworzNormalnaListeZKategoriami flattens the tree into a
 * dictionary from " / "-joined paths to ids. DodajBrakujaceKategorie walks each path against that
 * dictionary, calls RedCartLib.addCategory for every missing segment under its parent, and adds
 * the new ids to the same dictionary, which ZnajdźKategorie then searches for the deepest known
 * prefix of a path. The file also holds small carriers for product-to-category links, buffered
 * products and images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynchronizatorECommerce2Ksiegowy;
using RestSharp;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace RedCartSklep
{
    public static class RedCartHelper
    {
        /// <summary>
        /// Returns the id of the deepest known category on a path and, through nazwaKategorii, that
        /// category's own name; an empty or null input returns 0 and "". Paths are tried in order,
        /// and the first one with any known prefix wins. Only when none match does the tree walk
        /// below run, and it uses the last path.
        /// </summary>
        public static int ZnajdźKategorie(List<KategorieDrzewo> drzewoKategorii, Dictionary<string,int> dodaneKategorie, string kategorie, out string nazwaKategorii)
        {
            string nazwaZnalezionejKategorii = "";
            if (string.IsNullOrEmpty(kategorie))
            {
                nazwaKategorii = "";
                return 0;
            }
            foreach (string kategoria in kategorie.Split(new char[] { ';' }))
            {
                // The separator is chosen for each path, so "A\B;C / D" splits both paths.
                char podzial = kategoria.Contains("\\") ? '\\' : '/';
                string[] podzialonekategorie = kategoria.Split(new char[] { podzial });
                string nazwaszukanejkategorii = "";
                foreach (string podkategoria in podzialonekategorie)
                {
                    // Segments are rejoined as " / " with trimmed names, the same form used by the
                    // keys from StworzNormalnaListeZKategoriami, whichever separator the path uses.
                    nazwaszukanejkategorii += string.IsNullOrEmpty(nazwaszukanejkategorii) ? podkategoria.Trim() : " / " + podkategoria.Trim();
                }
                // Trims the joined name from the end, one segment at a time. For "Dom/Ogród/Grill"
                // it checks "Dom / Ogród / Grill", then cuts 8 characters (" / Grill") and checks
                // "Dom / Ogród". A hit there returns that id with the name "Ogród".
                foreach (string podkategoria in podzialonekategorie.Reverse())
                {
                    if (dodaneKategorie.ContainsKey(nazwaszukanejkategorii))
                    {
                        nazwaKategorii = podkategoria.Trim();
                        return dodaneKategorie[nazwaszukanejkategorii];
                    }
                    string podkategoriatrim = podkategoria.Trim();
                    // For the first segment the cut is longer than the remaining name, so Math.Max
                    // clamps it to 0 and the name becomes empty instead of Remove throwing.
                    nazwaszukanejkategorii = nazwaszukanejkategorii.Remove(Math.Max(0, nazwaszukanejkategorii.Length - (" / " + podkategoriatrim).Length));
                }
            }
            int aktualneIDkategorii = 0;
            try
            {
                string ostatniaSciezka = kategorie.Split(new char[] { ';' }).Last();
                char podzial = ostatniaSciezka.Contains("\\") ? '\\' : '/';
                string[] podzialonekategorie = ostatniaSciezka.Split(new char[] { podzial });
                // With no root named like the first segment, biezacaKategoria is null and reading
                // its id throws. The empty catch then leaves the result at 0 and "".
                KategorieDrzewo biezacaKategoria = drzewoKategorii.FirstOrDefault(a => a.name == podzialonekategorie.First().Trim());
                aktualneIDkategorii = biezacaKategoria.id;
                nazwaZnalezionejKategorii = biezacaKategoria.name;
                foreach (string kategoria in podzialonekategorie)
                {
                    // Children are searched under the node matched last, starting at the root.
                    var wybranaKategoria = biezacaKategoria.children.FirstOrDefault(a => (aktualneIDkategorii != 0) && (a.name == kategoria.Trim()));
                    // A segment with no matching child is skipped, and the next segment is
                    // searched under the same node. A root id of 0 makes no child match at all.
                    if (wybranaKategoria != null)
                    {
                        aktualneIDkategorii = wybranaKategoria.id;
                        nazwaZnalezionejKategorii = wybranaKategoria.name;
                        biezacaKategoria = wybranaKategoria;
                    }

                }
            }
            catch (Exception)
            {
            }
            nazwaKategorii = nazwaZnalezionejKategorii;
            return aktualneIDkategorii;
        }

        /// <summary>
        /// Groups goods by resolved category name into Atrybuty objects. The first good whose
        /// category has a positive id and a non-empty name creates one with lang_id 1 and active 1.
        /// Later goods resolving to the same name add their category id to it once.
        /// </summary>
        public static void DodajBrakujaceKategorieAtrybutów(Dictionary<string, int> dodaneKategorie,List<KategorieDrzewo> drzewoKategorii, List<Towar> kategorieTowaru,string kluczsesji)
        {
            List<Atrybuty> listaAtrybutów = new List< Atrybuty>(1000);

            foreach (SynchronizatorECommerce2Ksiegowy.Towar kategoria in kategorieTowaru)
            {
                string nazwaKategorii;
                int idkategorii = ZnajdźKategorie(drzewoKategorii, dodaneKategorie,kategoria.NazwaGrupy,out nazwaKategorii);
                //dodaję jeżeli aktualna kategoria nie istnieje
                var atrybut = listaAtrybutów.FirstOrDefault(a => a.name==nazwaKategorii);
                if (atrybut != null)
                {
                    if (!atrybut.categories.Contains(idkategorii))
                    {
                        atrybut.categories.Add(idkategorii);
                    }
                }
                else
                {
                    if ((idkategorii > 0) && !string.IsNullOrEmpty(nazwaKategorii))
                    {
                        Atrybuty nowyatrybut = new Atrybuty();
                        nowyatrybut.lang_id = 1;
                        nowyatrybut.name = nazwaKategorii;
                        nowyatrybut.categories.Add(idkategorii);
                        nowyatrybut.active = 1;
                        listaAtrybutów.Add(nowyatrybut);
                    }
                }
            }
        }
        /// <summary>
        /// Flattens every root with PobierzKategorieZDrzewa and merges the results; when two roots
        /// produce the same path, the first one's id is kept. For example, a root "Dom" (id 5) with
        /// a child "Ogród" (id 9) gives {"Dom": 5, "Dom / Ogród": 9}.
        /// </summary>
        public static Dictionary<string, int> StworzNormalnaListeZKategoriami(List<KategorieDrzewo> drzewo)
        {
            Dictionary<string, int> listadodanychkategorii = new Dictionary<string, int>(10000);

            foreach (KategorieDrzewo kategoria in drzewo)
            {
                Dictionary<string, int> listadodanychkategoriilokalnych = PobierzKategorieZDrzewa(kategoria, "");
                foreach (KeyValuePair<string, int> dodanakategoria in listadodanychkategoriilokalnych)
                {
                    if (!listadodanychkategorii.ContainsKey(dodanakategoria.Key))
                    {
                        listadodanychkategorii.Add(dodanakategoria.Key, dodanakategoria.Value);
                    }
                }
            }
            return listadodanychkategorii;
        }
        /// <summary>
        /// Recursive pre-order walk: the node's own path is added first, then each child's entries.
        /// A path repeated among siblings keeps the first id.
        /// </summary>
        private static Dictionary<string, int> PobierzKategorieZDrzewa(KategorieDrzewo drzewo, string nazwaPoprzednich)
        {
            // Paths always use " / " here, the form in which ZnajdźKategorie and
            // DodajBrakujaceKategorie join group paths whatever their separator.
            string dodawanaKategoria = (string.IsNullOrEmpty(nazwaPoprzednich) ? "" : nazwaPoprzednich + " / ") + drzewo.name;
            Dictionary<string, int> listadodanychkategoriilokalnych = new Dictionary<string, int>(10000);
            listadodanychkategoriilokalnych.Add(dodawanaKategoria, drzewo.id);
            if (drzewo.children != null && drzewo.children.Count > 0)
            {
                foreach (KategorieDrzewo podkategoria in drzewo.children)
                {
                    Dictionary<string, int> listadodanychpodkategorii = PobierzKategorieZDrzewa(podkategoria, dodawanaKategoria);
                    foreach (KeyValuePair<string, int> dodanapodkategoria in listadodanychpodkategorii)
                    {
                        if (!listadodanychkategoriilokalnych.ContainsKey(dodanapodkategoria.Key))
                        {
                            listadodanychkategoriilokalnych.Add(dodanapodkategoria.Key, dodanapodkategoria.Value);
                        }
                    }
                }
            }
            return listadodanychkategoriilokalnych;
        }

        /// <summary>
        /// Adds the missing categories for goods that have a non-zero gross price and non-zero
        /// available stock. Each created category's path and id are added to
        /// listaDodanychKategorii, and that same dictionary is returned. Goods failing the test are
        /// skipped but still counted in the progress steps.
        /// </summary>
        public static Dictionary<string,int> DodajBrakujaceKategorie(Dictionary<string,int> listaDodanychKategorii,List<KategorieDrzewo> drzewoKategorii, List<Towar> kategorieTowaru,string kluczsesji)
        {
            Log.Tip("Synchronizowanie kategorii");
            int ile = 0;
            Log.StatusMax(kategorieTowaru.Count);
            foreach (SynchronizatorECommerce2Ksiegowy.Towar towar in kategorieTowaru)
            {
                if ((towar.CenaBrutto == 0) || (towar.StanDostepnyTowaru == 0))
                {
                    Log.StatusPerformStep(++ile);
                    continue;
                }
                List<string> listaKategorii= towar.NazwaGrupy.Split(new char[] { ';' }).ToList<string>();
                foreach (string kategoria in listaKategorii)
                {
                    if (!string.IsNullOrEmpty(kategoria))
                    {
                        string pelnanazwakategorii = "";
                        // zmiennaporownawcza holds the path up to the previous segment ("" before
                        // the first) and supplies the parent id for the current segment.
                        string zmiennaporownawcza = "";
                        char podzial = kategoria.Contains("\\") ? '\\' : '/';
                        string[] podzialonekategorie = kategoria.Split(new char[] { podzial });
                        for (int i = 0; i < podzialonekategorie.Length; i++)
                        {
                            pelnanazwakategorii += string.IsNullOrEmpty(pelnanazwakategorii) ? podzialonekategorie[i].Trim() : " / " + podzialonekategorie[i].Trim();
                            //czy taka kategoria jest
                            int parentid = 0;
                            if (listaDodanychKategorii.ContainsKey(zmiennaporownawcza))
                            {
                                parentid = listaDodanychKategorii[zmiennaporownawcza];
                            }
                            // A segment is created only at the top level or under a parent already
                            // in the dictionary. If addCategory fails for a parent, its path is
                            // never recorded, so the deeper segments of that path are not created
                            // either.
                            if (string.IsNullOrEmpty(zmiennaporownawcza) || (listaDodanychKategorii.ContainsKey(zmiennaporownawcza) && !listaDodanychKategorii.ContainsKey(pelnanazwakategorii)))
                            {
                                if (listaDodanychKategorii.ContainsKey(pelnanazwakategorii))
                                {
                                    //w wypadku znalezienia na pierwszym poziomie szukam niżej
                                    zmiennaporownawcza = pelnanazwakategorii;
                                    continue;
                                }
                                // Trace for "Dom/Ogród/Grill" with {"Dom": 5}: "Dom" exists and is
                                // skipped. "Ogród" is sent with parent 5 and, if the shop returns
                                // 12, stored as "Dom / Ogród". "Grill" is then sent with parent
                                // 12.
                                int idNowejKategorii = RedCartLib.addCategory(kluczsesji, podzialonekategorie[i].Trim(), parentid);

                                //przesyłam i dodaję jeżeli rzeczywiście istnieje
                                if (idNowejKategorii > 0)
                                {
                                    Log.Tip(string.Format("Dodano kagorię {0} o id {1}", podzialonekategorie[i], idNowejKategorii),true);
                                    // Recording the new path lets later segments of this path, and
                                    // later goods, reuse it instead of creating a duplicate.
                                    listaDodanychKategorii.Add(pelnanazwakategorii, idNowejKategorii);
                                }
                            }
                            zmiennaporownawcza = pelnanazwakategorii;
                        }
                    }
                }
                Log.StatusPerformStep(++ile);
            }
            return listaDodanychKategorii;
        }
    }

    /// <summary>
    /// Links a product id to a category id, either read from "products_id" and "categories_id" or
    /// given directly.
    /// </summary>
    public class KategorieTowaru
    {
        public int IDKategorii { get; set; }

        public int IDTowaru { get; set; }

        public KategorieTowaru(int kategoria, int towar)
        {
            IDKategorii = kategoria;
            IDTowaru = towar;
        }

        public KategorieTowaru(Dictionary<string, object> słownik)
        {
            if (słownik.ContainsKey("products_id"))
            {
                IDTowaru = Convert.ToInt32(słownik["products_id"]);
            }
            if (słownik.ContainsKey("categories_id"))
            {
                IDKategorii = Convert.ToInt32(słownik["categories_id"]);
            }
        }
    }
    /// <summary>
    /// Carries a product through synchronization in one of several shapes, and each constructor
    /// fills only its own subset. IDTowaru is nullable, so it stays null unless a constructor given
    /// an id sets it.
    /// </summary>
    public class BuforTowaru
    {
        public Towar Towar { get; set; }
        public RedCartTowar TowarAPI { get; set; }
        public int IDProducenta { get; set; }
        public int? IDTowaru { get; set; }
        public List<int> ListaIDKategorii { get; set; }
        public BuforTowaru(Towar towar, int idproducenta)
        {
            Towar = towar;
            IDProducenta = idproducenta;
        }

        public BuforTowaru(Towar towar, int idproducenta,int idtowaru)
        {
            Towar = towar;
            IDProducenta = idproducenta;
            IDTowaru = idtowaru;
        }
        public BuforTowaru(int idtowaru, Towar towar)
        {
            Towar = towar;
            IDTowaru = idtowaru;
        }
        public BuforTowaru(RedCartTowar towar,List<int> listakategorii)
        {
            TowarAPI = towar;
            ListaIDKategorii = listakategorii;
        }
        public BuforTowaru(SynchronizatorECommerce2Ksiegowy.Towar towar)
        {
            this.Towar = towar;
        }
    }
    public class Zdjecia
    {
        public int ID { get; set; }
        public int IDTowaru { get; set; }
        public string Nazwa { get; set; }

        /// <summary>
        /// response must be a Dictionary&lt;string, object&gt; with "image", "id" and "products_id"
        /// keys, otherwise a lookup or cast throws. The image name is stored upper-cased.
        /// </summary>
        public Zdjecia(object response)
        {
            Dictionary<string, object> o = response as Dictionary<string, object>;
            this.Nazwa = o["image"].ToString().ToUpper();
            this.ID = Convert.ToInt32(o["id"]);
            this.IDTowaru = Convert.ToInt32(o["products_id"]);
        }

    }
}
