/*
 * Drives the plugin's settings tab against the fake shop. It locates the key text box by its
 * control name and runs the tab's test three times: with an empty key, the correct key and a wrong
 * key. After each run it checks the log text and the stored Konfiguracja.KluczSklepu.
 */
using System.Linq;
using System.Windows.Forms;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

namespace RedCartSklep.Tests
{
    public class UstawieniaTests
    {
        [Fact]
        public void TestZakladkiSprawdzaIZapisujeKlucz()
        {
            using (new ZastepczySklep())
            {
                // The stored key is cleared first, so the empty-key case cannot pass on a value
                // left by another test.
                Konfiguracja.KluczSklepu = null;
                Control zakladka = ZastepczySklep.Wtyczka().PobierzListeUstawien().Single();
                var pole = (Solex.CustomTextBox)zakladka.Controls.Find("RedCartSklep_Klucz", true).Single();
                var test = (ITabTest)zakladka;

                var pusty = new Testowanie();
                // An empty key fails with its own message and leaves the stored key null.
                Assert.False(test.TestujCechyIPola(pusty));
                Assert.Equal("Klucz API dla sklepu jest pusty", pusty.Log);
                Assert.Null(Konfiguracja.KluczSklepu);

                pole.TextBox = ZastepczySklep.Klucz;
                var dobry = new Testowanie();
                Assert.True(test.TestujCechyIPola(dobry));
                Assert.Equal("Logowanie do sklepu...OK", dobry.Log);
                Assert.Equal(ZastepczySklep.Klucz, Konfiguracja.KluczSklepu);

                // A wrong key still fails but is saved, and the log must report more than the
                // connecting message.
                pole.TextBox = "inny-klucz";
                var zly = new Testowanie();
                Assert.False(test.TestujCechyIPola(zly));
                Assert.False(string.IsNullOrEmpty(zly.Log));
                Assert.NotEqual("Łączenie ze sklepem...", zly.Log);
                Assert.Equal("inny-klucz", Konfiguracja.KluczSklepu);
            }
        }
    }
}
