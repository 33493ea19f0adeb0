/*
 * Checks the conversion rules between the bookkeeping data and the shop: building a category tree
 * from treepath strings, resolving a group path to a category id and name, sending the VAT rate as
 * a two-decimal multiplier, and reading a product list of more than 200 items. The category tests
 * work on in-memory lists. The product tests run inside a ZastepczySklep and reach it through
 * ZastepczySklep.Klucz.
 */
using System.Collections.Generic;
using System.Linq;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace RedCartSklep.Tests
{
    public class RegulyTests
    {
        /// <summary>
        /// Builds a Kategorie from the same id, treepath and name keys that a category record
        /// carries.
        /// </summary>
        private static Kategorie Kategoria(int id, string treepath, string nazwa)
        {
            return new Kategorie(new Dictionary<string, object> { { "id", id }, { "treepath", treepath }, { "name", nazwa } });
        }

        [Fact]
        public void DrzewoKategoriiUkladaDzieciPodRodzicami()
        {
            // Children come before their parents in this list, so the tree cannot rely on input
            // order. The treepath "1/2/3" places C under B, and B under A.
            var lista = new List<Kategorie> { Kategoria(3, "1/2/3", "C"), Kategoria(4, "4", "D"), Kategoria(1, "1", "A"), Kategoria(2, "1/2", "B") };

            var drzewo = RedCartLib.getCategoriesTree("", ref lista);

            // The roots are the one-segment paths. They come out as 1, 4 even though 4 precedes 1
            // in the input.
            Assert.Equal(new[] { 1, 4 }, drzewo.Select(k => k.id));
            var b = drzewo[0].children.Single();
            Assert.Equal("B", b.name);
            Assert.Equal("C", b.children.Single().name);
            Assert.Empty(drzewo[1].children);
        }

        [Fact]
        public void ZnajdzKategorieSzukaSciezkiGrupy()
        {
            // Category 5 makes "A / X" a real path, so the fallback check below shows that the
            // search stays on the B branch.
            var lista = new List<Kategorie> { Kategoria(1, "1", "A"), Kategoria(2, "1/2", "B"), Kategoria(3, "1/2/3", "C"), Kategoria(4, "4", "D"), Kategoria(5, "1/5", "X") };
            var drzewo = RedCartLib.getCategoriesTree("", ref lista);
            var slownik = RedCartHelper.StworzNormalnaListeZKategoriami(drzewo);
            string nazwa;

            Assert.Equal(3, RedCartHelper.ZnajdźKategorie(drzewo, slownik, "A / B / C", out nazwa));
            Assert.Equal("C", nazwa);

            // An unknown last level falls back to its deepest known ancestor, "A / B", not to "A / X".
            Assert.Equal(2, RedCartHelper.ZnajdźKategorie(drzewo, slownik, "A / B / X", out nazwa));
            Assert.Equal("B", nazwa);

            // The string holds two paths split by ';'. "X / Y" matches no category, and the result
            // comes from "D".
            Assert.Equal(4, RedCartHelper.ZnajdźKategorie(drzewo, slownik, "X / Y;D", out nazwa));
            Assert.Equal("D", nazwa);

            // A backslash path is looked up under the same " / " keys.
            Assert.Equal(2, RedCartHelper.ZnajdźKategorie(drzewo, slownik, @"A\B", out nazwa));
            Assert.Equal("B", nazwa);

            Assert.Equal(0, RedCartHelper.ZnajdźKategorie(drzewo, slownik, "", out nazwa));
            Assert.Equal("", nazwa);
        }

        [Fact]
        public void StawkaVatIdzieJakoMnoznikZDwiemaCyframi()
        {
            using (var sklep = new ZastepczySklep())
            {
                var towary = new[] { 8m, 0m }.Select(vat => new BuforTowaru(new Towar
                {
                    Symbol = "V" + vat, NazwaTowaru = "Towar", Opis = "", StawkaVAT = vat,
                    DodatkoweOpisy = { new DodatkowyOpis { Value = "" } },
                }, 1)).ToList();

                RedCartLib.addProduct(ZastepczySklep.Klucz, towary);

                // The rate becomes 1 + rate/100 with two decimals, so 8 gives "1.08" and 0 gives
                // "1.00".
                Assert.Equal("1.08", sklep.Produkt("V8")["tax_value"]);
                Assert.Equal("1.00", sklep.Produkt("V0")["tax_value"]);
                Assert.Equal("1.08", new RedCartTowar(new Dictionary<string, object>()).TowarDictionary(towary[0].Towar)["tax_value"]);
            }
        }

        [Fact]
        public void ListaTowarowPobieranaStronamiPonad200()
        {
            using (var sklep = new ZastepczySklep())
            {
                // The 250 products exceed the 200 in the test name. The expected sequence 1..250
                // in order shows that no page is lost or repeated.
                for (int id = 1; id <= 250; id++)
                    sklep.Serwer.Produkty.Add(new Dictionary<string, object> { { "products_id", id }, { "fk_symbol", "T" + id } });

                var towary = RedCartLib.getProducts(ZastepczySklep.Klucz);

                Assert.Equal(Enumerable.Range(1, 250), towary.Select(t => t.products_id));
            }
        }
    }
}
