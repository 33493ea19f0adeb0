/*
 * Implements the RedCart shop integration. Most members answer with fixed flags, empty addresses
 * or empty lists, so the real work is in the two import methods. The large import reads
 * categories, producers and products through RedCartLib using Konfiguracja.KluczSklepu and creates
 * any missing categories. It then runs three batched stages: adding or updating products,
 * attaching categories to products, and sending photos. The small import only updates products
 * that already exist on the shop. TabKonfiguracja1 is the settings tab: its connection test writes
 * the API key into Konfiguracja.KluczSklepu, which every RedCartLib call here reads.
 */
namespace RedCartSklep
{
    #region Using
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Security.Policy;
    using System.Windows.Forms;

    using Newtonsoft.Json;

    using RestSharp;

    using SynchronizatorECommerce2Ksiegowy;

    using Helpers = SynchronizatorECommerce2Ksiegowy.Helpers;
    using System.Drawing;
    #endregion

    /// <summary>
    /// Shop adapter behind ISklep. Its only instance state is the version string; all shop access
    /// goes through the static RedCartLib with the globally configured key.
    /// </summary>
    internal class Sklep : ISklep
    {
        /// <summary>
        /// Written by Wersja(string) and returned by Wersja(). It stays empty until the setter is
        /// called.
        /// </summary>
        private string _wersja = string.Empty;

        /// <summary>
        /// Maksymalny dopuszczalny rozmiar zdjecia. Ustawienie sie na null lub nie zaimplementowanie tej metody spowoduje, ze zdjecia nie beda skalowane
        /// </summary>
        /// <returns></returns>
        public Size? MaksymalnyRozmiarZdjecia()
        {
            return null;
        }

        #region Interfejs ISklep

        /// <summary>
        /// Sprawdza czy sklep obsługuje eksport towarów
        /// </summary>
        /// <returns>true - obsługuje eksport, false - nie obsługuje eksportu</returns>
        public bool ObslugujeEksportTowarow()
        {
            return true;
        }

        public bool ObslugujeImportTowarow()
        {
            return true;
        }

        /// <summary>
        /// Every address method here returns an empty string. The import methods reach the shop
        /// through RedCartLib calls with the API key, not through these addresses.
        /// </summary>
        public string AdresWywolaniaMalejPaczki()
        {
            return "";
        }

        public string AdresWywolaniaDuzejPaczki()
        {
            return "";
        }

        public string AdresWywolaniaPobieraniaZamowien()
        {
            return "";
        }

        public string AdresSprawdzanieLicencjiSklepu()
        {
            return "";
        }

        public string AdresFTPWrzuceniaMalejPaczki()
        {
            return "";
        }

        public string AdresFTPWrzuceniaDuzejPaczki()
        {
            return "";
        }

        public string AdresFTPWrzuceniaPlikow()
        {
            return "";
        }

        public string AdresFTPWrzuceniaCSV()
        {
            return "";
        }

        public string AdresFTPPobieraniaZamowien()
        {
            return "";
        }

        public string AdresPotwierdzeniaZamowienia(string id)
        {
            return "";
        }

        public string AdresSynchronizacji()
        {
            return "";
        }

        public string NazwaSklepu()
        {
            return "RedCart";
        }

        public string AdresWysylaniaBledow(string idzamowienia, string trescbledu)
        {
            return "";
        }

        public string AdresSklepuDoPrzyciskuOProgramie()
        {
            return "http://redcart.pl";
        }

        /// <summary>
        /// Built by plain concatenation, so KatalogWybranegoProfilu must already end with a
        /// separator. For example "profil\" gives "profil\towary.xml".
        /// </summary>
        public string ITranslacjaDuzaPaczka()
        {
            return Konfiguracja.KatalogWybranegoProfilu+"towary.xml";
        }

        public string ITranslacjaMalaPaczka()
        {
            return Konfiguracja.KatalogWybranegoProfilu + "towaryMaly.xml";
        }

        public string Wersja()
        {
            return _wersja;
        }

        public void Wersja(string wersja)
        {
            _wersja = wersja;
        }

        public string AdresSynchronizacjiProvidera(string provider)
        {
            return "";
        }

        /// <summary>
        /// An empty mapping, so no payment kinds are offered for this shop.
        /// </summary>
        public Dictionary<string, string> RodzajePlatnosci()
        {
            return new Dictionary<string, string>(0);
        }

        /// <summary>
        /// Exposes a single settings tab. Its test is what stores the API key used by the imports.
        /// </summary>
        public List<Control> PobierzListeUstawien()
        {
            return new List<Control>(1) { new TabKonfiguracja1() };
        }

        /// <summary>
        /// Left empty; ObsługujePobieranieZamówień reports false, so orders are not fetched from
        /// this shop.
        /// </summary>
        public void PobierzZamowienia()
        {
        }
        
        /// <summary>
        /// Import dużej paczki
        /// </summary>
        public void ZaimportujDużąPaczkęNaSklepie(string nazwaPliku)
        {
            // Any exception stops all remaining stages. It is only logged through Log.Error and
            // never reaches the caller.
            try
            {
                Log.Tip("Uruchomienie importu dużej paczki po stronie sklepu");
                //inicjacja list
                var kategorieSklep = RedCartLib.getCategories(Konfiguracja.KluczSklepu);
                var producenci = RedCartLib.getProducers(Konfiguracja.KluczSklepu);
                var produktyXML = Helpers.ListaTowarowXML();
                var jednostkimiary = RedCartLib.getUnits(Konfiguracja.KluczSklepu);
                //Pobranie kategorii do zmiennej globalnej
                var kategorieDrzewo = RedCartLib.getCategoriesTree(Konfiguracja.KluczSklepu, ref kategorieSklep);
                //Tworzenie słownika kategorii {nazwa, id} i uzupełnianie zalezności drzewa tych kategorii
                var slownikKategorie = RedCartHelper.StworzNormalnaListeZKategoriami(kategorieDrzewo);
                //Tworzenie brakujacych kategorii
                var nowySlownikKategorie = RedCartHelper.DodajBrakujaceKategorie(slownikKategorie, kategorieDrzewo, produktyXML, Konfiguracja.KluczSklepu);
                //Pobranie produktow do wysłania
                var produktySklep = RedCartLib.getProducts(Konfiguracja.KluczSklepu);

                //inicjacja postepnika
                Log.StatusMax(produktyXML.Count);
                #region import towarów
                //import towarów
                Log.Tip("Wysyłanie towarów na sklep");
                // ileWyslano counts processed XML items and drives both the progress bar and the
                // last-item flush. dodane and aktualizowane count items queued since the last
                // send.
                var ileWyslano = 0;
                var dodane = 0;
                var aktualizowane = 0;
                // Caches producers created during this run, keyed by the normalized name, so each
                // missing producer is created once even when many products share it.
                var noweIdProducentow = new Dictionary<string, int>(1000);
                var noweTowary = new List<BuforTowaru>(200);
                var aktualizowaneTowary = new List<BuforTowaru>(200);
                foreach (var produkt in produktyXML)
                {
                    // Checking before the filters matters on the last item. Its index is Count-1
                    // (for 500 items, 499), so items already queued are sent even if this item is
                    // then skipped by continue.
                    DodajTowary(produktyXML, ileWyslano, ref dodane, ref noweTowary);
                    AktualizujTowary(produktyXML, ileWyslano, ref aktualizowane, ref aktualizowaneTowary);
                    // Items with a zero gross price are neither added nor updated, but they still
                    // advance the counter.
                    if (produkt.CenaBrutto == 0)
                    {
                        Log.StatusPerformStep(ileWyslano++);
                        continue;
                    }
                    //Jeżeli towar juz istnieje
                    var istniejacyProduktSklep = produktySklep.FirstOrDefault(a => a.fk_symbol == produkt.Symbol);
                    if (istniejacyProduktSklep == null)
                    {
                        Log.Tip($"Towaru o symbolu {produkt.Symbol} nie ma na sklepie.");
                        // Only new products are filtered on stock; existing ones are updated even
                        // with zero stock.
                        if (produkt.StanDostepnyTowaru == 0)
                        {
                            Log.StatusPerformStep(ileWyslano++);
                            Log.Tip("Towar nie zostanie dodany ponieważ ma stan zerowy.");
                            continue;
                        }
                        // The lookup key is lower-cased with "&" replaced by a space, so "A&B"
                        // becomes "a b". addProducer still receives the unmodified name.
                        var producent = produkt.ProducentNazwa.ToLower().Replace("&", " ");
                        int producentID;
                        // Unknown producers are created and cached. Producers created earlier in
                        // this run come from the cache, and all others come from the shop's map.
                        if (!producenci.ContainsKey(producent) && !noweIdProducentow.ContainsKey(producent))
                        {
                            producentID = RedCartLib.addProducer(Konfiguracja.KluczSklepu, produkt.ProducentNazwa);
                            noweIdProducentow.Add(producent, producentID);
                        }
                        else if (noweIdProducentow.ContainsKey(producent))
                        {
                            producentID = noweIdProducentow[producent];
                        }
                        else
                        {
                            producentID = producenci[producent];
                        }
                        // An id of 0 counts as no producer, and the item is skipped.
                        if (producentID == 0)
                        {
                            Log.Error("Nie znaleziono producenta dla towaru " + produkt.Symbol);
                            Log.StatusPerformStep(ileWyslano++);
                            continue;
                        }
                        var grupa = "";
                        // The whole NazwaGrupy string is resolved here only to gate the item.
                        // Categories themselves are linked in the later stage, not sent with the
                        // product.
                        var kategoriaID = RedCartHelper.ZnajdźKategorie(kategorieDrzewo, nowySlownikKategorie, produkt.NazwaGrupy, out grupa);
                        if (kategoriaID == 0)
                        {
                            Log.Error("Nie znaleziono kategorii dla towaru " + produkt.Symbol);
                            Log.StatusPerformStep(ileWyslano++);
                            continue;
                        }
                        // Queued for addProduct, which DodajTowary calls once the batch is full or
                        // the last item is reached.
                        noweTowary.Add(new BuforTowaru(produkt, producentID));
                        dodane++;
                    }
                    else
                    {
                        // Mirrors the branch above. Here a missing category is logged as a tip
                        // rather than an error, and the buffer carries the shop's products_id so
                        // the update targets the existing product.
                        Log.Tip($"Towar o symbolu {produkt.Symbol} jest na sklepie, zostanie zaktualizowany.");
                        var producent = produkt.ProducentNazwa.ToLower().Replace("&", " ");
                        int producentID;
                        if (!producenci.ContainsKey(producent) && !noweIdProducentow.ContainsKey(producent))
                        {
                            producentID = RedCartLib.addProducer(Konfiguracja.KluczSklepu, produkt.ProducentNazwa);
                            noweIdProducentow.Add(producent, producentID);
                        }
                        else if (noweIdProducentow.ContainsKey(producent))
                        {
                            producentID = noweIdProducentow[producent];
                        }
                        else
                        {
                            producentID = producenci[producent];
                        }
                        if (producentID == 0)
                        {
                            Log.Error("Nie znaleziono producenta dla towaru " + produkt.Symbol);
                            Log.StatusPerformStep(ileWyslano++);
                            continue;
                        }
                        var grupa = "";
                        var kategoriaID = RedCartHelper.ZnajdźKategorie(kategorieDrzewo, nowySlownikKategorie, produkt.NazwaGrupy, out grupa);
                        if (kategoriaID == 0)
                        {
                            Log.Tip("Nie znaleziono kategorii dla towaru " + produkt.Symbol, true);
                            Log.StatusPerformStep(ileWyslano++);
                            continue;
                        }
                        aktualizowaneTowary.Add(new BuforTowaru(produkt, producentID, istniejacyProduktSklep.products_id));
                        aktualizowane++;
                    }
                    // The second check sends the batch that this item just filled. On the last
                    // index it also sends the final queued item.
                    DodajTowary(produktyXML, ileWyslano, ref dodane, ref noweTowary);
                    AktualizujTowary(produktyXML, ileWyslano, ref aktualizowane, ref aktualizowaneTowary);
                    Log.StatusPerformStep(ileWyslano++);
                    // Logs progress every 10 processed items.
                    if (ileWyslano % 10 == 0)
                        Log.Tip("Wysłano " + ileWyslano + " produktów");


                }

                #endregion
                #region Łączenie towarów z kategoriami

                // Re-read so that products added above, now with shop ids, take part in category
                // linking and photo upload.
                produktySklep = RedCartLib.getProducts(Konfiguracja.KluczSklepu);

                Log.Tip("Łaczenie towarów z kategoriami");
                Log.StatusReset();
                Log.StatusMax(produktySklep.Count);
                var wyslac = new List<BuforTowaru>(200);
                // Existing product–category links. Only links missing from this list are sent.
                var kategorieTowaruSklep = RedCartLib.getCategoriesProducts(Konfiguracja.KluczSklepu);
                int idx = 0;
                foreach (var produktSklep in produktySklep)
                {
                    var dodanie = new List<int>(1000);
                    var produktXML = produktyXML.FirstOrDefault(a => a.Symbol == produktSklep.fk_symbol);
                    if (produktXML != null)
                    {
                        var nazwa = "";
                        // NazwaGrupy may hold several groups separated by ";". "A;B" gives two
                        // lookups, and every group found becomes a link.
                        foreach (var grupaProduktu in produktXML.NazwaGrupy.Split(';'))
                        {
                            var idKategoriiDoDodania = RedCartHelper.ZnajdźKategorie(kategorieDrzewo, nowySlownikKategorie, grupaProduktu, out nazwa);
                            // Ids of zero or below mean the group was not found, and they are
                            // ignored.
                            if (idKategoriiDoDodania > 0)
                            {
                                var kategoriaSklep = kategorieTowaruSklep.FirstOrDefault(a => a.IDKategorii == idKategoriiDoDodania && a.IDTowaru == produktSklep.products_id);
                                if (kategoriaSklep == null)
                                {
                                    dodanie.Add(idKategoriiDoDodania);
                                }
                            }
                        }
                        // Added even when dodanie is empty, as long as the product has an XML
                        // counterpart.
                        wyslac.Add(new BuforTowaru(produktSklep, dodanie));
                    }
                    // Sends at each nonzero multiple of 40 and at the last index. With 100
                    // products, sends happen at idx 40, 80 and 99, so the batches hold 41, 40 and
                    // 19 entries.
                    if ((idx > 0 && idx % 40 == 0) || idx == produktySklep.Count - 1)
                    {
                        RedCartLib.attachCategories(Konfiguracja.KluczSklepu, wyslac);
                        wyslac = new List<BuforTowaru>(200);
                    }
                    Log.StatusPerformStep(idx++);
                }

                #endregion
                #region Zdjęcia
                Log.Tip("Synchronizowanie zdjęć");
                Log.StatusReset();
                Log.StatusMax(produktySklep.Count);
                var iteratorIlościProduktów = 0;
                // Photos already on the shop, passed unchanged to every saveProductPhoto call.
                var listaDostępnychZdjęć = RedCartLib.getPhotosList(Konfiguracja.KluczSklepu);
                var wysłaćZdjęcia = new List<BuforTowaru>(200);
                var zdjęciaIlość = 0;
                foreach (var produkt in produktySklep)
                {
                    Log.Tip(string.Format("Synchronizowanie zdjęć dla towaru {0} z {1}.", (iteratorIlościProduktów + 1).ToString(), produktySklep.Count));
                    var towarXML = produktyXML.FirstOrDefault(a => a.Symbol == produkt.fk_symbol);
                    if (towarXML == null)
                    {
                        Log.StatusPerformStep(iteratorIlościProduktów++);
                        continue;
                    }
                    // Counts this product's photos into the running batch total.
                    foreach (var photo in towarXML.Zdjęcia)
                    {
                        zdjęciaIlość++;
                    }
                    wysłaćZdjęcia.Add(new BuforTowaru(produkt.products_id, towarXML));
                    // The total includes the current product, so a batch can exceed 180 by one
                    // product's photos. For example, 175 plus a product with 10 photos sends 185.
                    if (zdjęciaIlość > 180 || iteratorIlościProduktów == produktySklep.Count - 1)
                    {
                        RedCartLib.saveProductPhoto(Konfiguracja.KluczSklepu, wysłaćZdjęcia, listaDostępnychZdjęć);
                        zdjęciaIlość = 0;
                        wysłaćZdjęcia = new List<BuforTowaru>(200);
                        GC.Collect();
                    }
                    Log.StatusPerformStep(iteratorIlościProduktów++);
                }
                // Sends photos still queued when the last shop product has no XML match and skips
                // the last-index send through continue.
                if (wysłaćZdjęcia.Count > 0)
                {
                    RedCartLib.saveProductPhoto(Konfiguracja.KluczSklepu, wysłaćZdjęcia, listaDostępnychZdjęć);
                }
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sends noweTowary through addProduct when dodane reaches 199 or i is the last index.
        /// Through ref it hands the caller a fresh list and a zero counter, so batches hold at most
        /// 199 products.
        /// </summary>
        private static void DodajTowary(List<Towar> produktyXML, int i, ref int dodane, ref List<BuforTowaru> noweTowary)
        {
            if ((dodane > 0 && dodane % 199 == 0) || (i == produktyXML.Count - 1))
            {
                var ileDodano = RedCartLib.addProduct(Konfiguracja.KluczSklepu, noweTowary);
                Log.Tip("Dodano " + ileDodano + " towarów");
                noweTowary = new List<BuforTowaru>(200);
                dodane = 0;
            }
        }
        /// <summary>
        /// Same batching as DodajTowary, but for updates through saveProduct.
        /// </summary>
        private static void AktualizujTowary(List<Towar> produktyXML, int i, ref int aktualizowane, ref List<BuforTowaru> aktualizowaneTowary)
        {
            if ((aktualizowane > 0 && aktualizowane % 199 == 0) || (i == produktyXML.Count - 1))
            {
                var ileZaktualizowano = RedCartLib.saveProduct(Konfiguracja.KluczSklepu, aktualizowaneTowary);
                Log.Tip("Zaktualizowano " + ileZaktualizowano + " towarów");
                aktualizowaneTowary = new List<BuforTowaru>(200);
                aktualizowane = 0;
            }
        }

        public List<string> PobierzListeZdjec()
        {
            return new List<string>(0);
        }

        /// <summary>
        /// Import małej paczki
        /// </summary>
        public void ZaimportujMałąPaczkęNaSklepie(string nazwaPliku)
        {
            // Only a null key is rejected here. Any other value goes straight to the RedCartLib
            // calls.
            if (Konfiguracja.KluczSklepu != null)
            {
                //inicjacja startowa
                Log.Tip("Uruchomienie importu małej paczki po stronie sklepu");
                var produktyXML = Helpers.ListaTowarowMałyXML();
                //pobranie listy produktów ze sklepu
                Log.Tip("Pobieranie listy towarów ze sklepu");
                var produktySklep = RedCartLib.getProducts(Konfiguracja.KluczSklepu);
                var aktualizowaneTowary = new List<BuforTowaru>(200);
                var aktualizowane = 0;
                var ileWyslano = 0;

                // The progress bar and the loop follow the shop's product list, not the XML list.
                // XML items with no shop product are never touched.
                Log.StatusMax(produktySklep.Count);
                Log.Tip("Aktualizowanie towarów");
                foreach (var towar in produktySklep)
                {
                    // Same before-and-after flush pattern as the large import. The pre-check on
                    // the last index sends the earlier items, and the post-check sends the last
                    // one.
                    AktualizujTowaryMini(produktySklep, ref aktualizowaneTowary, ref aktualizowane, ref ileWyslano);
                    var produktXML = produktyXML.FirstOrDefault(a => a.Symbol == towar.fk_symbol);
                    if (produktXML == null)
                    {
                        Log.StatusPerformStep(ileWyslano++);
                        continue;
                    }
                    aktualizowaneTowary.Add(new BuforTowaru(towar.products_id, produktXML));
                    AktualizujTowaryMini(produktySklep, ref aktualizowaneTowary, ref aktualizowane, ref ileWyslano);
                    // Incremented after the post-check, so a 199th queued item is sent by the next
                    // iteration's pre-check rather than immediately.
                    aktualizowane++;
                    Log.StatusPerformStep(ileWyslano++);
                }
            }
            else
            {
                Log.Error("Wystąpił błąd logowania");
            }
        }
        /// <summary>
        /// Sends the queued updates through setProductMini together with the full shop product
        /// list. It hands the caller a fresh list and resets the counter through ref.
        /// </summary>
        private static void AktualizujTowaryMini(List<RedCartTowar> produktySklep, ref List<BuforTowaru> aktualizowaneTowary, ref int aktualizowane, ref int i)
        {
            if ((aktualizowane > 0 && aktualizowane % 199 == 0) || (i == produktySklep.Count - 1))
            {
                var ileZaktualizowano = RedCartLib.setProductMini(Konfiguracja.KluczSklepu, aktualizowaneTowary, produktySklep);
                Log.Tip("Zaktualizowano " + ileZaktualizowano + " towarów");
                aktualizowaneTowary = new List<BuforTowaru>(200);
                aktualizowane = 0;
            }
        }
        /// <summary>
        /// Import zdjec po stronie sklepu?
        /// </summary>
        /// <returns></returns>
        public bool ImportZdjecPoStronieSklepu()
        {
            // Matches the large import, which uploads photos itself in its last stage.
            return true;
        }

        /// <summary>
        /// Czy sklep wymaga dużej paczki?
        /// </summary>
        /// <returns></returns>
        public bool WymagaDużejPaczki()
        {
            return false;
        }

        /// <summary>
        /// Czy sklep obsługuje pobieranie zamówień?
        /// </summary>
        /// <returns></returns>
        public bool ObsługujePobieranieZamówień()
        {
            return false;
        }

        /// <summary>
        /// Czy adres sklepu nie będzie formatowany?
        /// </summary>
        /// <returns></returns>
        public bool AdresSklepuBezFormatowania()
        {
            return false;
        }

        /// <summary>
        /// Wstawienie zmienionych statusów w Subiekcie do sklepu
        /// </summary>
        /// <param name="listaZamowien"></param>
        public void ZmienStatusyZamowien(List<ZamowienieGlobal> listaZamowien)
        {
        }

        /// <summary>
        /// URLe mają ID w postaci service.php?ID=123 lub służą do wysyłania statusów innemu programowi ?
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string AdresZmianyStatusuZamowienia(string id)
        {
            return "";
        }

        /// <summary>
        /// Czy sklep obsługuje synchronizację statusów zamówień?
        /// </summary>
        /// <returns></returns>
        public bool ObsługujeSynchronizacjęStatusówZamówień()
        {
            return false;
        }

        public bool ObsługujePobieranieDostaw()
        {
            return false;
        }

        public List<string> PobierzDostawy()
        {
            return new List<string>(0);
        }

        /// <summary>
        /// The four deletion operations only show a message box, so nothing is removed on the shop.
        /// </summary>
        public void UsunProducentow()
        {
            MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        public void UsunKategorie()
        {
            MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        public void UsunTowary()
        {
            MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        public void UsunZdjecia()
        {
            MessageBox.Show("Sklep nie obsługuje tego mechanizmu");
        }

        public bool ObsługujePobieraniePlatnosci()
        {
            return false;
        }

        public List<string> PobierzPlatnosci()
        {
            return new List<string>(0);
        }

        public bool ObsługujePobieranieKategorii()
        {
            return false;
        }

        public List<string> PobierzListeKateogrii()
        {
            return new List<string>(0);
        }

        public bool WymagaCechDlaMalejpaczki()
        {
            return false;
        }

        public List<Towar> PobierzTowary()
        {
            return new List<Towar>(0);
        }
        #endregion
    }

    /// <summary>
    /// Settings tab holding two required text boxes, shop address and API key. Its test validates
    /// the key and checks the connection before any import runs.
    /// </summary>
    public class TabKonfiguracja1 : UserControl, ITabTest
    {
        /// <summary>
        /// Returned by NazwaProvidera() and set by NazwaProvidera(string). It stays null until set.
        /// </summary>
        private string nazwaProvidera;
        private System.ComponentModel.IContainer components;
        private Solex.CustomTextBox RedCartSklep_Klucz;
        private GroupBox groupBox1;
        private Solex.CustomTextBox RedCartSklep_AdresSklepu;

        public TabKonfiguracja1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sprawdza ilosć pól i sprawdza cechy
        /// </summary>
        /// <param name="testowanie">Parametry zwrotne</param>
        /// <returns>Czy udało się połączyć ze sklepem</returns>
        public bool TestujCechyIPola(Testowanie testowanie)
        {
            testowanie.Status = "Testowanie ustawień sklepowych";

            #region Walidacja

            // Only the key field is checked before connecting; an empty key marks the field and
            // ends the test.
            if (string.IsNullOrEmpty(RedCartSklep_Klucz.TextBox))
            {
                testowanie.Log = "Klucz API dla sklepu jest pusty";
                RedCartSklep_Klucz.Error();
                return false;
            }
            RedCartSklep_Klucz.OK();
            // Stored globally before the connection attempt, so it stays set even when the test
            // then fails.
            Konfiguracja.KluczSklepu = RedCartSklep_Klucz.TextBox;
            #endregion
            #region Logowanie
            try
            {
                testowanie.Log = "Łączenie ze sklepem...";

                // sayHello gets a fixed greeting text. A false result becomes an exception, so
                // both failure paths end in the catch, which copies the message into
                // testowanie.Log.
                if (!RedCartLib.sayHello(Konfiguracja.KluczSklepu, "Oddawaj moje 100 milionów!!!"))
                {
                    throw new Exception("Nie udało się połączyć ze sklepem");
                }
                testowanie.Log = "Logowanie do sklepu...OK";
            }
            catch (Exception ex)
            {
                testowanie.Log = ex.Message;
                return false;
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Sprawdza czy użytkownik wypełnił wszystkie domyślne cechy
        /// </summary>
        /// <param name="testowanie">Obiekt do modyfikacji statusu i logu</param>
        /// <param name="controls">Tablica z formatki, która ma być sprawdzona</param>
        private bool TestowanieWszystkichKontrolek(Testowanie testowanie, Control.ControlCollection controls)
        {
            // Walks the controls recursively. A CustomTextBox fails the walk only by throwing from
            // Valitate, and containers are searched through their children.
            foreach (Control ctrl in controls)
            {
                try
                {
                    if (ctrl is Solex.CustomTextBox)
                        (ctrl as Solex.CustomTextBox).Valitate();
                    else if (ctrl.HasChildren)
                        if (!TestowanieWszystkichKontrolek(testowanie, ctrl.Controls))
                        {
                            // Fail is called by the parent level after a nested walk returns
                            // false. An exception at the deepest level only sets the log.
                            testowanie.Fail();
                            return false;
                        }
                }
                catch (Exception ex)
                {
                    testowanie.Log = ex.Message;
                    return false;
                }
            }
            return true;
        }

        public void ZapiszDodatkoweUstawienia()
        {

        }
        public void WczytajDodatkoweUstawienia()
        {

        }
        public string NazwaProvidera()
        {
            return nazwaProvidera;
        }
        public void NazwaProvidera(string nazwa)
        {
            nazwaProvidera = nazwa;
        }
        public void PrzeładujFormatke()
        {

        }

        /// <summary>
        /// Standard designer disposal: the component container is released only on explicit
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The address box sits at y 19 above the key box at y 48 inside the group
        /// box, and SuspendLayout/ResumeLayout keep layout from running while controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.RedCartSklep_Klucz = new Solex.CustomTextBox();
            this.groupBox1 = new GroupBox();
            this.RedCartSklep_AdresSklepu = new Solex.CustomTextBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // RedCartSklep_Klucz
            // 
            this.RedCartSklep_Klucz.AutoScroll = true;
            this.RedCartSklep_Klucz.CustomWidth = 260;
            this.RedCartSklep_Klucz.DefaultValue = "";
            this.RedCartSklep_Klucz.DifficultyLevel = Solex.DifficultyLevels.Difficulty.User;
            this.RedCartSklep_Klucz.IsDecimal = false;
            this.RedCartSklep_Klucz.IsPath = false;
            this.RedCartSklep_Klucz.IsRequired = true;
            this.RedCartSklep_Klucz.Label = "Klucz API";
            this.RedCartSklep_Klucz.Location = new Point(6, 48);
            this.RedCartSklep_Klucz.MinimumSize = new Size(90, 0);
            this.RedCartSklep_Klucz.Name = "RedCartSklep_Klucz";
            this.RedCartSklep_Klucz.PasswordChar = '\0';
            this.RedCartSklep_Klucz.Size = new Size(337, 23);
            this.RedCartSklep_Klucz.TabIndex = 4;
            this.RedCartSklep_Klucz.TextBox = "";
            this.RedCartSklep_Klucz.TextLength = 100;
            this.RedCartSklep_Klucz.ToolTip = "";
            this.RedCartSklep_Klucz.ZalezneOdInnejKontrolki = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.RedCartSklep_AdresSklepu);
            this.groupBox1.Controls.Add(this.RedCartSklep_Klucz);
            this.groupBox1.Location = new Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(770, 76);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Opcje połączenia";
            // 
            // RedCartSklep_AdresSklepu
            // 
            this.RedCartSklep_AdresSklepu.AutoScroll = true;
            this.RedCartSklep_AdresSklepu.CustomWidth = 260;
            this.RedCartSklep_AdresSklepu.DefaultValue = "";
            this.RedCartSklep_AdresSklepu.DifficultyLevel = Solex.DifficultyLevels.Difficulty.User;
            this.RedCartSklep_AdresSklepu.IsDecimal = false;
            this.RedCartSklep_AdresSklepu.IsPath = false;
            this.RedCartSklep_AdresSklepu.IsRequired = true;
            this.RedCartSklep_AdresSklepu.Label = "Adres sklepu";
            this.RedCartSklep_AdresSklepu.Location = new Point(6, 19);
            this.RedCartSklep_AdresSklepu.MinimumSize = new Size(90, 0);
            this.RedCartSklep_AdresSklepu.Name = "RedCartSklep_AdresSklepu";
            this.RedCartSklep_AdresSklepu.PasswordChar = '\0';
            this.RedCartSklep_AdresSklepu.Size = new Size(337, 23);
            this.RedCartSklep_AdresSklepu.TabIndex = 5;
            this.RedCartSklep_AdresSklepu.TextBox = "";
            this.RedCartSklep_AdresSklepu.TextLength = 100;
            this.RedCartSklep_AdresSklepu.ToolTip = "";
            this.RedCartSklep_AdresSklepu.ZalezneOdInnejKontrolki = true;
            // 
            // TabKonfiguracja1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = Color.White;
            this.Controls.Add(this.groupBox1);
            this.Name = "TabKonfiguracja1";
            this.Size = new Size(781, 93);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
