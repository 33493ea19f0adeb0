/*
 * Wraps the shop's HTTP API as a set of static calls used by the synchronizer. Every call goes
 * through sendApiRequest, which posts a form body made of the key, module, method and the caller's
 * parameters, retries on failure, and turns the JSON reply into dictionaries and object arrays
 * through FromJson. Count methods read the reply's "count" field. List methods first ask for that
 * total and then page through the records with offset and limit. Write methods pack many records
 * into one request as indexed parameters[n][field] pairs. AdresAPI and licznikAPI are static, so
 * every caller shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Threading;
using System.Web;
using RestSharp;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using SynchronizatorECommerce2Ksiegowy;



namespace RedCartSklep
{
    public static class RedCartLib
    {
        /// <summary>
        /// Process-wide count of requests that got a parsed answer. It only ever grows, and it
        /// appears in sendApiRequest's final error message so a failure report shows how many calls
        /// had succeeded before it.
        /// </summary>
        static int licznikAPI = 0;
        /// <summary>
        /// The shop API's address that sendApiRequest posts to.
        /// </summary>
        public static string AdresAPI = "https://api2.redcart.pl";
        #region obsluga zapytan do API

        /// <summary>
        /// Callers rely on the shapes this returns: JSON objects become Dictionary&lt;string,
        /// object&gt;, arrays become object[], and scalars stay boxed values. That is why callers
        /// test with "is Dictionary&lt;string, object&gt;" and cast lists with "(object[])".
        /// </summary>
        public static object FromJson(string input)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Raises the serializer's length cap tenfold, from the default of 2097152 characters
            // to 20971520, so that large paged replies are not rejected as too long.
            serializer.MaxJsonLength *= 10;
            // DeserializeObject gives object[] for arrays under Mono too, where Deserialize<object>
            // gives ArrayList.
            return serializer.DeserializeObject(input);
        }

        /// <summary>
        /// Uses Json.NET, unlike FromJson, so the output follows Json.NET's default formatting
        /// rather than JavaScriptSerializer's.
        /// </summary>
        public static string ToJson(object input)
        {
            return JsonConvert.SerializeObject(input);
        }
        /// <summary>
        /// zwraca RESTowe odpowiedzi z powybieranymi filtrami
        /// </summary>
        /// <param name="klucz"></param>
        /// <param name="module"></param>
        /// <param name="method"></param>
        /// <param name="methodParams"></param>
        /// <returns></returns>
        public static object sendApiRequest(string klucz, string module, string method, string methodParams)
        {
            // Attempts left. Together with the 10 s sleep in the catch, a call that never succeeds
            // makes ten tries and sleeps 100 s in total before it throws.
            int IloscProb = 10;
            bool udanaProba = false;
            // Overwritten by each caught exception. The last one becomes the inner exception of
            // the error thrown after the loop.
            Exception ostatniBlad = new Exception();
            while (!udanaProba && IloscProb > 0)
            {
                try
                {
                    // Only retries are logged. On the second pass IloscProb is 9, so the message
                    // reads "1 z 10"; on the tenth pass it reads "9 z 10".
                    if (IloscProb < 10)
                    {
                        Log.Error(string.Format("Wystąpił błąd przy wysyłaniu danych. Metoda {0} z modułu {1}. Nastąpi próba ponownego przesłania danych na serwer. {2} z {3}", method, module, (10 - IloscProb), 10));
                    }
                    // A new request is built on every pass because a WebRequest cannot be sent a
                    // second time.
                    WebRequest request = WebRequest.Create(AdresAPI);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    // Ten times the default timeout. With the framework default of 100 s, this
                    // gives about 1000 s per attempt for large batches.
                    request.Timeout = request.Timeout * 10;

                    // The key and names are inserted as given. methodParams is appended verbatim,
                    // so callers must URL-encode their values, which is why the methods below
                    // encode names, symbols and image data before passing them in.
                    string postData = string.Format("key={0}&viewType=json&module={1}&method={2}&{3}", klucz, module, method, methodParams);
                    #region [--- wysylanie paczki ---]

                    byte[] bytes = Encoding.UTF8.GetBytes(postData);


                    // ContentLength counts UTF-8 bytes, not characters, so a body with Polish
                    // letters still gets a correct length.
                    request.ContentLength = bytes.Length;

                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                    #endregion
                    #region [--- otrzymanie paczki ---]
                    WebResponse _Answer = request.GetResponse();
                    Stream _Stream = _Answer.GetResponseStream();      // streamujemy dane uzyskane od servera
                    StreamReader _StreamReader = new StreamReader(_Stream); // czytamy streama
                    String _fraza = _StreamReader.ReadToEnd();
                    // Closing the answer hands its connection back; under Mono an unclosed answer
                    // keeps it, and the third request waits for a free connection for ever.
                    _Answer.Close();
                    // The shop's connection-limit answer arrives as ordinary text, so it is turned
                    // into an exception here. Because this is inside the try, it is caught like a
                    // network error and retried after the pause.
                    if (_fraza.Contains("E_CONNECTION_LIMIT"))
                    {
                        throw new Exception("Przekroczono limit połączeń do API. Spróbuj później.");
                    }
                    // A reply that fails to parse also lands in the catch and is retried.
                    Object toret = RedCartLib.FromJson(_fraza);

                    udanaProba = true;
                    IloscProb--;
                    // Counted only after the reply has been read and parsed without error.
                    licznikAPI++;
                    return toret;
                    #endregion

                }
                catch (Exception e)
                {
                    // The same 10 s pause follows every failure, including the tenth, before the
                    // loop ends.
                    Thread.Sleep(10000);
                    ostatniBlad = e;
                    IloscProb--;
                    continue;
                }
            }
            // Reached only after ten failed attempts. The last exception is kept as InnerException
            // and its message is appended to the text.
            throw new Exception("Wystąpił błąd przy połączeniu z API. Licznik wywołań: " + licznikAPI + " , Ostatni błąd: " + ostatniBlad.Message, ostatniBlad);
        }
        #endregion

        #region [--- testowanie poprawnosci komunikacji ---]

        /// <summary>
        /// Round-trip check: sends the word to the hello module and returns true only if the
        /// reply's "hello" value equals it exactly, with case counting. A reply without a "hello"
        /// key throws KeyNotFoundException, and a reply that is not an object gives false.
        /// </summary>
        public static bool sayHello(string Klucz, string słowoSprawdzające)
        {
            // The word is URL-encoded here because sendApiRequest appends parameters verbatim.
            string data = "parameters[name]=" + HttpUtility.UrlEncode(słowoSprawdzające);
            Object o = RedCartLib.sendApiRequest(Klucz, "hello", "hello",data); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                string ss = (o as Dictionary<string, object>)["hello"].ToString();
                if (ss == słowoSprawdzające)
                    return true;
            }
            return false;
        }
        #endregion

        #region [--- obsluga kategorii ---]
        /// <summary>
        /// Zwraca in z ilościa kategorii ze sklepu
        /// </summary>
        /// <param name="Klucz"></param>
        /// <returns></returns>
        public static int countCategories(string Klucz)
        {

            // The request sits outside the try, so a failure after all retries still propagates.
            // Only a missing or non-numeric "count" is logged and turned into 0.
            Object o = RedCartLib.sendApiRequest(Klucz, "categories", "count", "parameters[]"); // wywolanie servisa

            try
            {
                if (o is Dictionary<string, object>)
                {
                    return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                }
            }
            catch (Exception)
            {
                Log.Error("Sklep nie zwrócił ilości kategorii");
                return 0;
            }
            return 0;
        }


        /// <summary>
        /// Unlike countCategories, this has no try, so a reply without "count" throws
        /// KeyNotFoundException out of the method.
        /// </summary>
        public static int countCategoriesProducts(string Klucz)
        {

            Object o = RedCartLib.sendApiRequest(Klucz, "productsToCategories", "count", "parameters[]"); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
            }
            return 0;
        }
        /// <summary>
        /// Zwraca Listę dostępnych na sklepie Producentów
        /// </summary>
        /// <param name="Klucz"></param>
        /// <returns>nazwa/Id</returns>
        public static Dictionary<string, int> getProducers(string klucz)
        {
            // Pages through producers. The total decides when to stop, each select asks for 200
            // records from offset i, and i advances by the "count" that the page reports. For 450
            // producers returned in full pages, the offsets are 0, 200 and 400.
            int iloscProducenci = countProducers(klucz);
            Dictionary<string, int> listaProducentow = new Dictionary<string, int>(100000);
            int i = 0;
            while (i < iloscProducenci)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "producers", "select", string.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {
                    int iloscProducentow = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                    i += iloscProducentow;

                    object x = (o as Dictionary<string, object>)["producers"];
                    foreach (Dictionary<string, object> m in (object[])x)
                    {
                        // Keys are lower-cased names, so "Abc" and "ABC" share one entry. The
                        // first id seen wins, and later duplicates are skipped instead of making
                        // Add throw.
                        string nazwa = m["pr_name"].ToString().ToLower();
                        if (!listaProducentow.ContainsKey(nazwa))
                            listaProducentow.Add(nazwa, Convert.ToInt32(m["id"]));
                    }
                }
            }
            return listaProducentow;
        }
        public static int countProducers(string Klucz)
        {

            Object o = RedCartLib.sendApiRequest(Klucz, "producers", "count", "parameters[]"); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
            }
            return 0;
        }
        #endregion
        /// <summary>
        /// pobiera liske jednostek miar na sklepie
        /// </summary>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public static List<Jednostka> getUnits(string klucz)
        {
            // Reads the total first and keeps requesting units until the counts reported by the
            // replies reach it. The list is pre-sized to that total.
            int iloscJednostekMiar = countUnits(klucz);
            List<Jednostka> listaJednostek = new List<Jednostka>(iloscJednostekMiar);
            int i = 0;
            while (i < iloscJednostekMiar)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "units", "select", string.Format("parameters[]", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {
                    int iloscJednostek = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                    i += iloscJednostek;

                    object x = (o as Dictionary<string, object>)["units"];
                    foreach (Dictionary<string, object> m in (object[])x)
                    {
                        // Each unit takes its id, name and numeric type from the reply. The
                        // Contains check below depends on how Jednostka defines equality.
                        string nazwa = m["name"].ToString();
                        Jednostka jednostka = new Jednostka()
                        {
                            ID = Convert.ToInt32(m["id"]),
                            Nazwa = nazwa,
                            TypInt = Convert.ToInt32(m["type"]),
                        };
                        if (!listaJednostek.Contains(jednostka))
                        {
                            listaJednostek.Add(jednostka);
                        }
                    }
                }
            }
            return listaJednostek;
        }

        public static int countUnits(string Klucz)
        {

            Object o = RedCartLib.sendApiRequest(Klucz, "units", "count", "parameters[]"); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
            }
            return 0;
        }

        #region [--- obsluga towarow ---]
        /// <summary>
        /// Creates shop products from the buffers in a single batch request and returns the count
        /// the shop reports, or 0.
        /// </summary>
        public static int addProduct(string klucz, List<BuforTowaru> produkty)
        {
            return setProduct(klucz, produkty, "add");
        }
        /// <summary>
        /// Same batch as addProduct but sent through the update method. setProduct adds products_id
        /// only for buffers that carry an IDTowaru.
        /// </summary>
        public static int saveProduct(string klucz, List<BuforTowaru> produkty)
        {
            return setProduct(klucz, produkty, "update");  
        }

        /// <summary>
        /// Builds one form body for the whole list, with each product under its own index. For
        /// example, the second product's fields are parameters[1][products_name],
        /// parameters[1][quantity] and so on. Everything goes out in one sendApiRequest call, and
        /// the method returns the reply's "count", or 0 when the reply has none.
        /// </summary>
        public static int setProduct(string klucz, List<BuforTowaru> produkty, string metoda)
        {

            string postData = "";
            int nrPaczki = 0;
            foreach (var item in produkty)
            {
                string parameters = "parameters["+nrPaczki+"]";
                // '&' is sent as a space, as in addProducer; the name is URL-encoded so that '+' and '%'
                // reach the shop unchanged.
                string name = parameters+ "[products_name]=" + HttpUtility.UrlEncode(item.Towar.NazwaTowaru.Replace("&", " "));
                // First() throws InvalidOperationException when DodatkoweOpisy is empty, so each
                // buffer needs at least one extra description. Its value is placed before the main
                // description, separated by a newline.
                string desc = parameters + "[products_description]=" + HttpUtility.UrlEncode(item.Towar.DodatkoweOpisy.First().Value + Environment.NewLine + item.Towar.Opis);
                // Under a comma-decimal culture a price prints as 12,50; the replacement sends it
                // as 12.50.
                string cenabrutto = parameters + "[products_price_brutto]=" + item.Towar.CenaBrutto.ToString().Replace(",", ".");
                // The VAT rate is sent as a multiplier with two digits after "1."; for example a
                // rate of 23 becomes "1.23" and a rate of 8 becomes "1.08".
                string podatek = parameters + "[tax_value]=1." + ((int)item.Towar.StawkaVAT).ToString("00");
                string ean = parameters + "[ean]=" + item.Towar.PodstawowyKodKreskowy;
                string producerid = parameters + "[producer_id]=" + item.IDProducenta;
                // A missing weight is sent as 0. Other weights get the same comma-to-dot change as
                // the price.
                string weight = parameters + "[weight]=" + (item.Towar.Masa == null ? "0" : item.Towar.Masa.Value.ToString().Replace(",", "."));
                // Encoded once and reused, so products_symbol, fk_symbol and products_model all
                // carry the same value.
                string symbol = HttpUtility.UrlEncode(item.Towar.Symbol);
                string towarsymbol = parameters + "[products_symbol]=" + symbol;
                string productsmodel = parameters + "[fk_symbol]=" + symbol;
                string ilosc = parameters + "[quantity]=" + item.Towar.StanDostepnyTowaru;
                string productsModel = parameters + "[products_model]=" + symbol;
                // Empty when the buffer has no IDTowaru, in which case the concatenation below
                // leaves the field out instead of sending an empty id.
                string produkty_id = item.IDTowaru == null ? "" : parameters + "[products_id]=" + item.IDTowaru;

                postData +=  name + "&" + productsModel + "&" + ilosc +"&"+ (!string.IsNullOrEmpty(produkty_id) ? produkty_id + "&" : "") + cenabrutto + "&" + podatek + "&" + ean + "&" + producerid + "&" + weight + "&" + towarsymbol + "&" + productsmodel + "&" + desc + "&";
                nrPaczki++;
            }
            // Drops the separator left after the last product. With an empty list the body is
            // empty and the request is still sent.
            postData = postData.TrimEnd('&');
            Object o = RedCartLib.sendApiRequest(klucz, "products", metoda, postData); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                Dictionary<string, object> m = o as Dictionary<string, object>;
                if (m.ContainsKey("count"))
                    return Convert.ToInt32(m["count"]);
            }
            return 0;
        }

        /// <summary>
        /// Lighter update that sends only price, quantity, the symbol fields and the product id for
        /// each buffer, all in one request through the update method. It returns the reply's count,
        /// or 0.
        /// </summary>
        public static int setProductMini(string klucz, List<BuforTowaru> produkty, List<RedCartTowar> towaryNaSklepie)
        {

            string postData = "";
            int nrPaczki = 0;
            foreach (var item in produkty)
            {
                // Uses the same index scheme as setProduct: each buffer's fields share
                // parameters[n], where n is its position in the list.
                string parameters = "parameters[" + nrPaczki + "]";
                string cenabrutto = parameters + "[products_price_brutto]=" + item.Towar.CenaBrutto.ToString().Replace(",", ".");
                string symbol = HttpUtility.UrlEncode(item.Towar.Symbol);
                string towarsymbol = parameters + "[products_symbol]=" + symbol;
                string productsmodel = parameters + "[fk_symbol]=" + symbol;
                string ilosc = parameters + "[quantity]=" + item.Towar.StanDostepnyTowaru;
                string produkty_id = item.IDTowaru == null ? "" : parameters + "[products_id]=" + item.IDTowaru;

                postData += towarsymbol + "&" + ilosc + "&" + (!string.IsNullOrEmpty(produkty_id) ? produkty_id + "&" : "") + "&" + cenabrutto + "&" + towarsymbol + "&" + productsmodel + "&";
                nrPaczki++;
            }
            postData = postData.TrimEnd('&');
            Object o = RedCartLib.sendApiRequest(klucz, "products", "update", postData); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                Dictionary<string, object> m = o as Dictionary<string, object>;
                if (m.ContainsKey("count"))
                    return Convert.ToInt32(m["count"]);
            }
            return 0;
        }

        /// <summary>
        /// Zwraca listę kategorii ze sklepu
        /// </summary>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public static List<Kategorie> getCategories(string klucz)
        {
            // Same paging as getProducers: 200 records per request from offset i, advancing by
            // each page's count.
            int iloscKategorii = countCategories(klucz);
            List<Kategorie> listaKategorii = new List<Kategorie>(100000);
            int i = 0;
            while (i < iloscKategorii)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "categories", "select", string.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {
                    int count = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                    i += count;
                    object x = (o as Dictionary<string, object>)["categories"];
                    foreach (Dictionary<string, object> m in (object[])x)
                    {
                        // Kategorie's constructor decides which fields of the raw reply dictionary
                        // are read.
                        listaKategorii.Add(new Kategorie(m));
                    }
                }
            }
            

            // Called for its ref effect. It replaces listaKategorii with a copy sorted by
            // treepath, so the caller receives the categories in that order. The tree it returns
            // is not kept here.
            getCategoriesTree("",ref listaKategorii);
            return listaKategorii;
        }
        /// <summary>
        /// Zwraca listę Id_Towaru IdKategorii
        /// </summary>
        /// <param name="klucz"></param>
        /// <returns></returns>
        public static List<KategorieTowaru> getCategoriesProducts(string klucz)
        {
            // Same count-then-page loop, reading product-to-category link records from the
            // "products_to_categories" array.
            int iloscKategoriiTowarow = countCategoriesProducts(klucz);
            List<KategorieTowaru> listaKategoriiTowarow = new List<KategorieTowaru>(100000);
            int i = 0;
            while (i < iloscKategoriiTowarow)
            {


                Object o = RedCartLib.sendApiRequest(klucz, "productsToCategories", "select", string.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {
                    int count = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                    i += count;
                    object x = (o as Dictionary<string, object>)["products_to_categories"];
                    foreach (Dictionary<string, object> m in (object[])x)
                    {
                        listaKategoriiTowarow.Add(new KategorieTowaru(m));
                    }
                }
            }
            return listaKategoriiTowarow;
        }


        /// <summary>
        /// dodaje nowego producenta
        /// </summary>
        /// <param name="klucz"></param>
        /// <param name="nazwaProducenta"></param>
        /// <returns></returns>
        public static int addProducer(string klucz, string nazwaProducenta)
        {
            // '&' becomes a space and the name is URL-encoded. The reply's "id" is read as an
            // array of new ids, and the first is returned. If "id" is not an array, the cast
            // yields null and First throws ArgumentNullException.
            Object o = RedCartLib.sendApiRequest(klucz, "producers", "add", "parameters[][pr_name]=" + HttpUtility.UrlEncode(nazwaProducenta.Replace("&", " "))); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((((o as Dictionary<string, object>)["id"]) as object[]).First());
            }
            return 0;
        }
        /// <summary>
        /// Sends one indexed pair per product-category link. A product with id 7 in categories 3
        /// and 4 yields
        /// parameters[0][categories_id]=3&amp;parameters[0][products_id]=7&amp;parameters[1][categories_id]=4&amp;parameters[1][products_id]=7.
        /// The index keeps growing across products, so every link goes out in one request, using
        /// the shop-side id from TowarAPI.products_id.
        /// </summary>
        public static int attachCategories(string klucz, List<BuforTowaru> listaKategorii)
        {
            string postData = "";
            int indexParametrow = 0;
            foreach (var kat in listaKategorii)
            {
                foreach (var i in kat.ListaIDKategorii)
                {
                    postData += string.Format("parameters[{0}][categories_id]={1}&parameters[{0}][products_id]={2}&", indexParametrow++, i, kat.TowarAPI.products_id);
                }
            }
            Object o = RedCartLib.sendApiRequest(klucz, "productsToCategories", "add", postData.TrimEnd('&')); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
            }
            return 0;
        }
        /// <summary>
        /// The total here sets how far getProducts pages.
        /// </summary>
        public static int getProductsCount(string klucz)
        {

            Object o = RedCartLib.sendApiRequest(klucz, "products", "count", "parameters[]"); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                return Convert.ToInt32((o as Dictionary<string, object>)["count"]);
            }
            return 0;
        }
        /// <summary>
        /// pobiera liste towarów
        /// </summary>
        /// <returns></returns>
        public static List<RedCartTowar> getProducts(string klucz)
        {
            Log.Tip("Pobieranie listy towarów ze sklepu");
            // Pages 200 records at a time from offset i, advancing by each page's count. Each raw
            // product dictionary is passed to RedCartTowar's constructor.
            int iloscTowary = getProductsCount(klucz);
            List<RedCartTowar> listaTowarow = new List<RedCartTowar>(100000);
            int i = 0;
            while (i < iloscTowary)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "products", "select", String.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {

                    int count = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                    i += count;
                    object x = (o as Dictionary<string, object>)["products"];
                    foreach (Dictionary<string, object> m in (object[])x)
                    {
                        listaTowarow.Add(new RedCartTowar(m));
                    }
                }
            }
            return listaTowarow;
        }
        /// <summary>
        /// pobiera listę zdjęć
        /// </summary>
        /// <returns></returns>
        public static List<Zdjecia> getPhotosList(string klucz)
        {
            // The offset steps by 100 while each request asks for up to 200, so consecutive pages
            // overlap. For 250 photos the requests start at 0, 100 and 200. The check below
            // filters out the repeats this produces.
            int liczbazdjec = getPhotosCount(klucz);
            List<Zdjecia> listaZdjec = new List<Zdjecia>(liczbazdjec);
        
            for (int i = 0; i < liczbazdjec; i += 100)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "gallery", "select", String.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {
                    object x = (o as Dictionary<string, object>)["gallery"];
                    foreach (object  m in (object[])x)
                    {
                        var zdjecie = new Zdjecia(m);
                        // A new entry is skipped when an earlier one has the same IDTowaru and ID
                        // and a name that, upper-cased, equals the new one's name. This linear
                        // scan for each photo makes the cost grow with the square of the photo
                        // count.
                        var zdj = listaZdjec.Where(a => a.IDTowaru == zdjecie.IDTowaru && a.ID == zdjecie.ID && a.Nazwa.ToUpper() == zdjecie.Nazwa).ToList().Count;
                        if (zdj == 0)
                        {
                            listaZdjec.Add(zdjecie);
                        }
                    }
                }
            }
            
            return listaZdjec;
        }

        /// <summary>
        /// dodaje nowa kategorie
        /// </summary>
        /// <param name="klucz"></param>
        /// <param name="nazwaKategorii"></param>
        /// <param name="rodzic"></param>
        /// <returns></returns>
        public static int addCategory(string klucz, string nazwaKategorii, int rodzic)
        {
            // The name is URL-encoded and the parent id goes in options[categoryParentId]. The
            // first id from the reply's "id" array is returned when count is above 0; otherwise
            // the result is 0.
            Object o = RedCartLib.sendApiRequest(klucz, "categories", "add",String.Format("parameters[0][name]={0}",HttpUtility.UrlEncode(nazwaKategorii)) + "&options[categoryParentId]=" + rodzic); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                int count = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                if (count > 0)
                {
                    object x =(o as Dictionary<string, object>)["id"];
                    return Convert.ToInt32((x as object[]).First());
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds a tree from each category's slash-separated treepath. For example, "/1" for
        /// category 1 adds root node 1. Then "/1/5" for category 5 finds root 1 at the first
        /// segment and, at segment "5", which matches its own id, adds child 5 under it. The sorted
        /// list is handed back through the ref parameter.
        /// </summary>
        public static List<KategorieDrzewo> getCategoriesTree(string session, ref List<Kategorie> listaKategorii)
        {
            List<KategorieDrzewo> lista = new List<KategorieDrzewo>(100000);
            // Sorting puts "/1" before "/1/5", so a parent's node normally exists before its
            // children are attached.
            listaKategorii = listaKategorii.OrderBy(a => a.treepath).ToList();
            foreach (var kat in listaKategorii)
            {
                // Leading and trailing slashes leave empty entries, which are dropped. A treepath
                // with no segments leaves kategorie empty, and RemoveAt(-1) then throws
                // ArgumentOutOfRangeException.
                string[] kategorie = kat.treepath.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                List<string> podkategorie = kategorie.ToList();
                podkategorie.RemoveAt(kategorie.Length - 1);

                KategorieDrzewo current = null;
                foreach (var kategoriaid in kategorie)
                {
                    // Only while current is null is a segment looked up among the roots. After a
                    // match, later segments are searched among current's children.
                    if(current == null)
                        current = lista.FirstOrDefault(a => a.id.ToString() == kategoriaid);
                    if (current != null)
                    {
                        KategorieDrzewo tmp = current.children.FirstOrDefault(a => a.id.ToString() == kategoriaid);
                        // A child node is created only for the segment equal to the category's own
                        // id. An ancestor segment that is not found under current leaves current
                        // where it is.
                        if (tmp == null && kategoriaid == kat.id.ToString())
                        {
                            current.children.Add(new KategorieDrzewo()
                            {
                                id = Convert.ToInt32(kategoriaid),
                                name = kat.name
                            });
                            current = current.children.FirstOrDefault(a => a.id.ToString() == kategoriaid);
                        }
                        else
                        {
                            if (tmp != null)
                                current = tmp;
                        }
                    }
                    else
                    {
                        // A segment not found at root level becomes a new root node named after
                        // the category being processed, even when the segment is an ancestor's id.
                        // current stays null, so the next segment is looked up among the roots
                        // again.
                        lista.Add(new KategorieDrzewo()
                        {
                            id = Convert.ToInt32(kategoriaid),
                            name = kat.name
                        });
                    }
                }
            }

            return lista;
        }

        /// <summary>
        /// True only when the reply reports at least one photo deleted. A missing or non-numeric
        /// count gives false, while a request failure after all retries still propagates.
        /// </summary>
        public static bool deleteProduktPhoto(string klucz, int idZdjecia)
        {
            Object o = RedCartLib.sendApiRequest(klucz, "gallery", "delete", "parameters[id][0]=" + idZdjecia); // wywolanie servisa
            if (o is Dictionary<string, object>)
            {
                Dictionary<string, object> m = (Dictionary<string, object>)o;
                try
                {
                    int iloscUsunietychZdjec = Convert.ToInt32(m["count"]);
                    if (iloscUsunietychZdjec > 0)
                        return true;
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists all photo ids, then deletes them one request at a time while advancing the
        /// progress display. Each delete's result is ignored, so a photo that is not deleted does
        /// not stop the loop.
        /// </summary>
        public static void deleteAllPhotos(string klucz)
        {
            List<int> idDoUsuniecia = getPhotoIds(klucz);
            Log.Tip("Usuwanie wszystkich zdjęć: " + idDoUsuniecia.Count);
            Log.StatusReset();
            Log.StatusMax(idDoUsuniecia.Count);
            int ctrl = 0;
            foreach (var item in idDoUsuniecia)
            {
                deleteProduktPhoto(klucz, item);
                Log.StatusPerformStep(ctrl++);
            }
        }

        public static List<int> getPhotoIds(string klucz)
        {
            // Uses the same page stepping as getPhotosList: offset +100 with a limit of 200,
            // collecting the "id" of every gallery entry on each page.
            int liczbazdjec = getPhotosCount(klucz);
            List<int> listaId = new List<int>(liczbazdjec);
           
            for (int i = 0; i < liczbazdjec; i += 100)
            {
                Object o = RedCartLib.sendApiRequest(klucz, "gallery", "select", String.Format("options[offset]={0}&options[limit]={1}", i, 200)); // wywolanie servisa

                if (o is Dictionary<string, object>)
                {

                    object items = (o as Dictionary<string, object>)["gallery"];
                    foreach (object photo in (object[])items)
                    {
                        listaId.Add(Convert.ToInt32((photo as Dictionary<string, object>)["id"]));
                    }
                }
            }
            return listaId;
        }

        public static int getPhotosCount(string klucz)
        {
            Object o = RedCartLib.sendApiRequest(klucz, "gallery", "count", "parameters[]"); // wywolanie servisa

            if (o is Dictionary<string, object>)
            {
                int count = Convert.ToInt32((o as Dictionary<string, object>)["count"]);
                return count;
            }
            return 0;
        }
        /// <summary>
        /// wysyła na sklep zdjęcia towarów, których liczba zdjęć na sklepie różni się od liczby zdjęć towaru. Zawsze zwraca 0
        /// </summary>
        /// <param name="klucz"></param>
        /// <param name="produkty"></param>
        /// <returns></returns>
        public static int saveProductPhoto(string klucz, List<BuforTowaru> produkty,List<Zdjecia> listaZdjecSklepu)
        {
            // Picks products by comparing counts, matched on IDTowaru. A product with 3 local
            // photos and 2 on the shop gets all 3 sent again, while one with 2 and 2 is skipped.
            // All selected photos share one request.
            StringBuilder postData = new StringBuilder(10000);

            int ctr =0;
            foreach (var produkt in produkty)
            {
                if (produkt.Towar.Zdjęcia.Count > 0)
                {
                    List<Zdjecia> listaZdjecTowaru = listaZdjecSklepu.Where(a => a.IDTowaru == produkt.IDTowaru).ToList();

                    int iloscJuzDodanych = listaZdjecTowaru.Count;
                    int iloscDoDodania = produkt.Towar.Zdjęcia.Count;
                    if (iloscJuzDodanych != iloscDoDodania)
                    {
                        foreach (var foto in produkt.Towar.Zdjęcia)
                        {
                            // Each photo is re-encoded as JPEG base64 and then URL-encoded, since
                            // base64's '+', '/' and '=' would otherwise be misread in a form body.
                            string nazwafoto = EncodeTo64(foto);
                            postData.AppendFormat(
                            "parameters[{0}][products_id]={1}&" +
                            "parameters[{0}][image_data]={2}&" +
                            "parameters[{0}][image_ext]=jpg&",
                                ctr,
                                produkt.IDTowaru,
                                HttpUtility.UrlEncode(nazwafoto)
                                );
                            // ctr numbers the entries across all products, so each photo gets its
                            // own parameters index.
                            ctr++;
                        }
                    }
                }
            }

            // Sent even when no product qualified, in which case the parameter list is empty. The
            // reply is not examined.
            RedCartLib.sendApiRequest(klucz, "gallery", "add", postData.ToString().TrimEnd('&')); // wywolanie servisa
            return 0;
        }
        /// <summary>
        /// Forces '(' and ')' to %28 and %29, since HttpUtility.UrlEncode leaves them as they are.
        /// It then prefixes the host and encodes the whole string again, so the url part ends up
        /// double-encoded: "a b" becomes "a+b" and then "a%2bb".
        /// </summary>
        private static string zakodujURL(string url,string host)
        {
            string zdjecie = HttpUtility.UrlEncode(url).Replace("(", "%28").Replace(")", "%29");
            string zdj = HttpUtility.UrlEncode("" + host + zdjecie);
            return zdj;
        }
        /// <summary>
        /// Decodes base64 and reads the bytes as UTF-8. Any failure is rethrown as a plain
        /// Exception whose message is "Error in base64Decode" followed directly by the original
        /// message, without the original attached.
        /// </summary>
        public static string base64Decode(string data)
        {
            try
            {
                System.Text.UTF8Encoding encoder = new System.Text.UTF8Encoding();
                System.Text.Decoder utf8Decode = encoder.GetDecoder();

                byte[] todecode_byte = Convert.FromBase64String(data);
                int charCount = utf8Decode.GetCharCount(todecode_byte, 0, todecode_byte.Length);
                char[] decoded_char = new char[charCount];
                utf8Decode.GetChars(todecode_byte, 0, todecode_byte.Length, decoded_char, 0);
                string result = new String(decoded_char);
                return result;
            }
            catch (Exception e)
            {
                throw new Exception("Error in base64Decode" + e.Message);
            }
        }
        /// <summary>
        /// The image is decoded and saved again as JPEG whatever its source format, which matches
        /// the image_ext=jpg sent in saveProductPhoto. A path that exists in neither place makes
        /// the Bitmap constructor throw.
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            string returnValue = "";
            // A name that is not an existing file is looked up under the profile folder's
            // hurtownia_zdjecia subfolder. The parts are joined by plain concatenation, with no
            // separator added before the subfolder name.
            using (Bitmap bmp = new Bitmap(File.Exists(toEncode) ? toEncode : SynchronizatorECommerce2Ksiegowy.Konfiguracja.KatalogWybranegoProfilu + @"hurtownia_zdjecia\" + toEncode))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    returnValue = Convert.ToBase64String(ms.ToArray());
                }
            }
            return returnValue;
        }
        #endregion
    }
}
