using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace RedCartSklep.Tests
{
    public class ImportTests
    {
        /// <summary>
        /// Builds one &lt;Towar&gt; element with values inserted as given, so callers escape XML
        /// themselves, as with "Kowalski &amp;amp; Syn". The name, description and barcode are
        /// derived from the symbol: P1 gives "Towar P1", "Opis P1" and "590P1". A Zdjęcia element
        /// is written only when a photo path is passed.
        /// </summary>
        private static string Towar(string symbol, string cena, string stan, string vat, string producent, string grupy, string zdjecie = null)
        {
            return "<Towar><Symbol>" + symbol + "</Symbol><NazwaTowaru>Towar " + symbol + "</NazwaTowaru><Opis>Opis " + symbol + "</Opis>"
                + "<DodatkoweOpisy>Dodatkowy</DodatkoweOpisy><CenaBrutto>" + cena + "</CenaBrutto><StawkaVAT>" + vat + "</StawkaVAT>"
                + "<StanDostepnyTowaru>" + stan + "</StanDostepnyTowaru><PodstawowyKodKreskowy>590" + symbol + "</PodstawowyKodKreskowy>"
                + "<ProducentNazwa>" + producent + "</ProducentNazwa><NazwaGrupy>" + grupy + "</NazwaGrupy>"
                + (zdjecie == null ? "" : "<Zdjęcia>" + zdjecie + "</Zdjęcia>") + "</Towar>";
        }

        /// <summary>
        /// Single throws when the name is missing or appears twice, so each lookup also checks that
        /// the category was created exactly once.
        /// </summary>
        private static int IdKategorii(ZastepczySklep sklep, string nazwa)
        {
            return (int)sklep.Serwer.Kategorie.Single(k => (string)k["name"] == nazwa)["id"];
        }

        [Fact]
        public void DuzaPaczkaDodajeTowaryKategorieProducentowIZdjecia()
        {
            using (var sklep = new ZastepczySklep())
            {
                string zdjecie = sklep.ZapiszZdjecie("kubek.png");
                // P2 has a price of 0 and P3 a stock of 0. The expected products are P1, P4 and
                // P+5, and categories E and F, used only by P2 and P3, must not appear. "A / B /
                // C;D" gives two paths, and P+5's backslash path reaches the same C.
                sklep.ZapiszTowary("towary.xml",
                    Towar("P1", "10.50", "5", "23", "Kowalski &amp; Syn", "A / B / C;D", zdjecie),
                    Towar("P2", "0", "5", "23", "Firma Y", "A / F"),
                    Towar("P3", "7", "0", "23", "Firma Z", "A / E"),
                    Towar("P4", "3.20", "2", "8", "Kowalski &amp; Syn", "D"),
                    Towar("P+5", "4", "1", "23", "Firma+", @"A\B\C"));
                var wtyczka = ZastepczySklep.Wtyczka();

                wtyczka.ZaimportujDużąPaczkęNaSklepie(wtyczka.ITranslacjaDuzaPaczka());

                var kategorie = sklep.Serwer.Kategorie.ToDictionary(k => (string)k["name"], k => (string)k["treepath"]);
                Assert.Equal(new[] { "A", "B", "C", "D" }, kategorie.Keys.OrderBy(k => k));
                int a = IdKategorii(sklep, "A"), b = IdKategorii(sklep, "B"), c = IdKategorii(sklep, "C"), d = IdKategorii(sklep, "D");
                // The treepath joins the ids from the root down: if A, B and C got 1, 2 and 3, C's
                // treepath is "1/2/3", while the top-level D holds just its own id.
                Assert.Equal(a + "/" + b + "/" + c, kategorie["C"]);
                Assert.Equal(d.ToString(), kategorie["D"]);

                // '&' would start a new form field, so the name is sent with a space in its place.
                Assert.Equal(new[] { "Kowalski   Syn", "Firma+" }, sklep.Serwer.Producenci.Select(p => (string)p["pr_name"]));
                int kowalskiISyn = (int)sklep.Serwer.Producenci[0]["id"];

                Assert.Equal(new[] { "P1", "P4", "P+5" }, sklep.Serwer.Produkty.Select(p => (string)p["fk_symbol"]));
                Assert.Equal("Towar P+5", sklep.Produkt("P+5")["products_name"]);
                var p1 = sklep.Produkt("P1");
                Assert.Equal("Towar P1", p1["products_name"]);
                Assert.Equal("10.50", p1["products_price_brutto"]);
                Assert.Equal("5", p1["quantity"]);
                // The VAT rate is sent as a multiplier: 23 becomes "1.23".
                Assert.Equal("1.23", p1["tax_value"]);
                Assert.Equal("590P1", p1["ean"]);
                Assert.Equal(kowalskiISyn.ToString(), p1["producer_id"]);
                // The extra description comes first, then a newline, then the main description.
                Assert.Equal("Dodatkowy" + Environment.NewLine + "Opis P1", p1["products_description"]);
                int idP1 = (int)p1["products_id"], idP4 = (int)sklep.Produkt("P4")["products_id"], idP5 = (int)sklep.Produkt("P+5")["products_id"];
                Assert.Equal(kowalskiISyn.ToString(), sklep.Produkt("P4")["producer_id"]);

                var powiazania = sklep.Serwer.ProduktyWKategoriach.Select(p => (int)p["products_id"] + ":" + (int)p["categories_id"]).OrderBy(p => p);
                // Only the last category of each path is linked: P1 links to C and D but not to A
                // or B, which gives four links in all.
                Assert.Equal(new[] { idP1 + ":" + c, idP1 + ":" + d, idP4 + ":" + d, idP5 + ":" + c }.OrderBy(p => p), powiazania);

                var foto = sklep.Serwer.Galeria.Single();
                Assert.Equal(idP1, foto["products_id"]);
                byte[] jpeg = sklep.Serwer.PlikiZdjec[(int)foto["id"]];
                // The stored bytes must start with the JPEG start-of-image marker FF D8, even
                // though the file was saved as kubek.png.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));

                // A second run finds the products by fk_symbol and updates them.
                sklep.ZapiszTowary("towary.xml",
                    Towar("P1", "12.00", "9", "23", "Kowalski &amp; Syn", "A / B / C;D", zdjecie),
                    Towar("P4", "3.20", "2", "8", "Kowalski &amp; Syn", "D"),
                    Towar("P+5", "4", "1", "23", "Firma+", @"A\B\C"));
                // This run leaves out P2 and P3 and changes P1's price and stock.
                wtyczka.ZaimportujDużąPaczkęNaSklepie(wtyczka.ITranslacjaDuzaPaczka());

                // Every count stays as it was after the first run, and P1 keeps its id while
                // taking the new price and stock.
                Assert.Equal(3, sklep.Serwer.Produkty.Count);
                Assert.Equal(idP1, sklep.Produkt("P1")["products_id"]);
                Assert.Equal("12.00", sklep.Produkt("P1")["products_price_brutto"]);
                Assert.Equal("9", sklep.Produkt("P1")["quantity"]);
                Assert.Equal(4, sklep.Serwer.Kategorie.Count);
                Assert.Equal(new[] { "Kowalski   Syn", "Firma+" }, sklep.Serwer.Producenci.Select(p => (string)p["pr_name"]));
                Assert.Equal(4, sklep.Serwer.ProduktyWKategoriach.Count);
                Assert.Single(sklep.Serwer.Galeria);
            }
        }

        [Fact]
        public void MalaPaczkaAktualizujeCenyIStanyTowarowZeSklepu()
        {
            using (var sklep = new ZastepczySklep())
            {
                // Seeds products with ids 1 and 2, storing the price and quantity as strings, the
                // same form the checks below read back.
                foreach (var symbol in new[] { "S1", "S2" })
                {
                    sklep.Serwer.Produkty.Add(new Dictionary<string, object>
                    {
                        { "products_id", sklep.Serwer.Produkty.Count + 1 }, { "fk_symbol", symbol },
                        { "products_price_brutto", "5.00" }, { "quantity", "1" },
                    });
                }
                // S3 is not in the shop and S2 is not in the file. The product count must stay at
                // 2, S1 must take the new price and stock, and S2 must keep its old values.
                sklep.ZapiszTowary("towaryMaly.xml",
                    "<Towar><Symbol>S1</Symbol><CenaBrutto>7.25</CenaBrutto><StanDostepnyTowaru>14</StanDostepnyTowaru></Towar>",
                    "<Towar><Symbol>S3</Symbol><CenaBrutto>2</CenaBrutto><StanDostepnyTowaru>3</StanDostepnyTowaru></Towar>");
                var wtyczka = ZastepczySklep.Wtyczka();

                wtyczka.ZaimportujMałąPaczkęNaSklepie(wtyczka.ITranslacjaMalaPaczka());

                Assert.Equal(2, sklep.Serwer.Produkty.Count);
                Assert.Equal("7.25", sklep.Produkt("S1")["products_price_brutto"]);
                Assert.Equal("14", sklep.Produkt("S1")["quantity"]);
                Assert.Equal("5.00", sklep.Produkt("S2")["products_price_brutto"]);
                Assert.Equal("1", sklep.Produkt("S2")["quantity"]);
            }
        }

        [Fact]
        public void MalaPaczkaBezKluczaZglaszaBladLogowania()
        {
            using (var sklep = new ZastepczySklep())
            {
                // With no key, the server answers with an error. The plug-in's message reaches
                // Console.Error through Log.Error, so the test captures that stream and restores
                // it in finally, even if the call throws.
                Konfiguracja.KluczSklepu = null;
                var bledy = new StringWriter();
                TextWriter stary = Console.Error;
                Console.SetError(bledy);
                try
                {
                    ZastepczySklep.Wtyczka().ZaimportujMałąPaczkęNaSklepie("towaryMaly.xml");
                }
                finally
                {
                    Console.SetError(stary);
                }
                Assert.Contains("Wystąpił błąd logowania", bledy.ToString());
            }
        }

        [Fact]
        public void UsuwanieWszystkichZdjec()
        {
            using (var sklep = new ZastepczySklep())
            {
                // Three photos for one product are seeded directly, and one call must remove them
                // all.
                for (int id = 1; id <= 3; id++)
                    sklep.Serwer.Galeria.Add(new Dictionary<string, object> { { "id", id }, { "products_id", 10 }, { "image", id + ".jpg" } });

                RedCartLib.deleteAllPhotos(ZastepczySklep.Klucz);

                Assert.Empty(sklep.Serwer.Galeria);
            }
        }
    }
}
