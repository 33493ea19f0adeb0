/*
 * Checks that the plug-in's record classes read shop JSON records. Each case passes a JSON literal
 * through Rekord, builds a record from the resulting dictionary and asserts its typed fields. The
 * cases cover numbers sent as strings with a comma or a dot as the separator, nested objects and
 * arrays, mixed number and string array items, missing fields, and translations that end up empty
 * without a pl_PL entry.
 */
using System.Collections.Generic;
using System.Linq;
using RedCartSklep.Dostawy;
using RedCartSklep.Orders;
using RedCartSklep.Platnosci;
using Xunit;

namespace RedCartSklep.Tests
{
    public class DekodowanieTests
    {
        /// <summary>
        /// The parse result is cast to a dictionary, so each literal must be a JSON object at its
        /// top level; any other result makes the cast throw InvalidCastException.
        /// </summary>
        private static Dictionary<string, object> Rekord(string json)
        {
            return (Dictionary<string, object>)RedCartLib.FromJson(json);
        }

        [Fact]
        public void RekordySklepuSaOdczytywane()
        {
            // The same kind of value arrives in several forms: "15" becomes the integer 15,
            // "123,45" (comma) becomes 123.45m, "4.3215" (dot) becomes 4.3215m, and the bare
            // number 15.5 becomes 15.5m.
            var zamowienie = new Zamówienia(Rekord(@"{""order_id"":""15"",""user_id"":3,""date"":""2026-11-02 10:15:00"",""sum"":""123,45"",""currency_rate"":""4.3215"",
                ""shipping_cost"":15.5,""email"":""jan@example.pl"",""paid"":""0.00"",
                ""billingAddress"":{""type"":1,""firstname"":""Jan"",""city"":""Kraków"",""tax_id"":""1234563218""},
                ""deliveryAddress"":{""type"":2,""firstname"":""Anna"",""postcode"":""30-001""},
                ""products"":[{""product_id"":8,""quantity"":2,""price"":""10,50"",""name"":""Kubek"",""tax_value"":23},
                              {""product_id"":9,""quantity"":1,""price"":99.9,""weight"":""0.35"",""name"":""Talerz""}]}"));
            Assert.Equal(15, zamowienie.order_id);
            Assert.Equal(2026, zamowienie.date.Year);
            Assert.Equal(123.45m, zamowienie.sum);
            Assert.Equal(4.3215m, zamowienie.currency_rate);
            Assert.Equal(15.5m, zamowienie.shipping_cost);
            Assert.Equal("Kraków", zamowienie.billingAddress.city);
            Assert.Equal("1234563218", zamowienie.billingAddress.tax_id);
            Assert.Equal("Anna", zamowienie.deliveryAddress.firstname);
            Assert.Equal(new[] { "Kubek", "Talerz" }, zamowienie.products.Select(p => p.name));
            // The prices "10,50" (a string with a comma) and 99.9 (a JSON number) both give
            // decimals, and weight is read only where the product sends it.
            Assert.Equal(10.50m, zamowienie.products[0].price);
            Assert.Equal(2, zamowienie.products[0].quantity);
            Assert.Equal(99.9m, zamowienie.products[1].price);
            Assert.Equal(0.35m, zamowienie.products[1].weight);

            var platnosc = new Płatności(Rekord(@"{""payment_id"":2,""name"":""Przelew"",""translations"":{""pl_PL"":{""title"":""Przelew bankowy"",""description"":null,""notify"":null,""active"":1,""lang_id"":1}}}"));
            Assert.Equal(2, platnosc.payment_id);
            Assert.Equal("Przelew bankowy", platnosc.translations["pl_PL"].title);
            Assert.Equal(1, platnosc.translations["pl_PL"].active);
            Assert.Null(platnosc.translations["pl_PL"].description);
            // Translations without a Polish entry, or sent as an empty array, leave none.
            Assert.Empty(new Płatności(Rekord(@"{""payment_id"":3,""translations"":{""en_GB"":{""title"":""Transfer""}}}")).translations);
            // The translations field here is an empty JSON array rather than an object, and it
            // must still decode to an empty map rather than fail.
            Assert.Empty(new Płatności(Rekord(@"{""payment_id"":4,""translations"":[]}")).translations);

            // ranges is a single object here, not a list, and cost "15,50" must decode to the
            // double 15.5.
            var dostawa = new Dostawa(Rekord(@"{""shipping_id"":4,""name"":""Kurier"",""cost"":""15,50"",""max_weight"":30.5,
                ""ranges"":{""weight_id"":1,""shipping_id"":4,""from"":""0"",""to"":""10,5"",""price"":12.99}}"));
            Assert.Equal("Kurier", dostawa.name);
            Assert.Equal(15.5, dostawa.cost);
            Assert.Equal(30.5f, dostawa.max_weight);
            Assert.Equal(10.5, dostawa.ranges.to);
            Assert.Equal(12.99, dostawa.ranges.price);

            var podatek = new Tax(Rekord(@"{""tax_id"":1,""value"":""23,00"",""name"":""VAT 23%""}"));
            Assert.Equal(23.0, podatek.value);
            Assert.Equal("VAT 23%", podatek.name);

            // The mixed array [1,"2"] must give the integers 1 and 2, and the JSON key "default"
            // is read into default_.
            var grupa = new Atrybuty(Rekord(@"{""pres_id"":5,""name"":""Kolor"",""lang_id"":2,""active"":1,""categories"":[1,""2""],
                ""attributes"":[{""attribute_id"":7,""name"":""Czerwony"",""type"":1,""default"":""0""},{""attribute_id"":8,""name"":""Zielony"",""order"":2}]}"));
            Assert.Equal(5, grupa.pres_id);
            Assert.Equal(2, grupa.lang_id);
            Assert.Equal(1, grupa.active);
            Assert.Equal(new[] { 1, 2 }, grupa.categories);
            Assert.Equal(new[] { "Czerwony", "Zielony" }, grupa.attributes.Select(a => a.name));
            Assert.Equal("0", grupa.attributes[0].default_);
            Assert.Equal(2, grupa.attributes[1].order);

            var kategoria = new Kategorie(Rekord(@"{""id"":3,""treepath"":""1/3"",""ordering"":2,""name"":""Kuchnia""}"));
            Assert.Equal(3, kategoria.id);
            Assert.Equal("1/3", kategoria.treepath);
            // A field missing from the JSON, such as info, stays null.
            Assert.Null(kategoria.info);
        }
    }
}
