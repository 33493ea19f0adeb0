using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using RedCartApi;
using RedCartSklep;
using SynchronizatorECommerce2Ksiegowy;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RedCartSklep.Tests
{
    /// <summary>
    /// The API stand-in on a free local port, the plug-in pointed at it as the host sets it up,
    /// and an empty profile folder.
    /// </summary>
    public sealed class ZastepczySklep : IDisposable
    {
        public const string Klucz = "klucz-testowy";
        public readonly SerwerApi Serwer = new SerwerApi(Klucz);
        public readonly string Profil = Path.Combine(Path.GetTempPath(), "profil-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public ZastepczySklep()
        {
            // Binding to port 0 lets the OS choose a free port. The listener is then stopped so
            // the server can bind that same port.
            var wolnyPort = new TcpListener(IPAddress.Loopback, 0);
            wolnyPort.Start();
            int port = ((IPEndPoint)wolnyPort.LocalEndpoint).Port;
            wolnyPort.Stop();
            string adres = "http://127.0.0.1:" + port + "/";
            Serwer.Start(adres);
            RedCartLib.AdresAPI = adres;
            Directory.CreateDirectory(Profil);
            Konfiguracja.KatalogWybranegoProfilu = Profil;
            Konfiguracja.KluczSklepu = Klucz;
        }

        /// <summary>The plug-in's ISklep class, found and created as the host loads it.</summary>
        public static ISklep Wtyczka()
        {
            // Single throws if the plug-in assembly has no ISklep implementation or more than one.
            Type typ = typeof(RedCartLib).Assembly.GetTypes().Single(t => typeof(ISklep).IsAssignableFrom(t));
            return (ISklep)Activator.CreateInstance(typ);
        }

        /// <summary>Writes a product list in the host's XML form.</summary>
        public void ZapiszTowary(string plik, params string[] towary)
        {
            // The Towary root element matches the XmlRootAttribute that Helpers.CzytajTowary
            // deserializes with.
            File.WriteAllText(Profil + plik, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Towary>\n" + string.Join("\n", towary) + "\n</Towary>\n");
        }

        public string ZapiszZdjecie(string nazwa)
        {
            string sciezka = Profil + nazwa;
            using (var bitmapa = new Bitmap(16, 16))
            {
                bitmapa.SetPixel(3, 3, Color.Red);
                bitmapa.Save(sciezka, System.Drawing.Imaging.ImageFormat.Png);
            }
            return sciezka;
        }

        public Dictionary<string, object> Produkt(string symbol)
        {
            // Throws unless exactly one stored product has this fk_symbol.
            return Serwer.Produkty.Single(p => (string)p["fk_symbol"] == symbol);
        }

        public void Dispose()
        {
            Serwer.Stop();
            // The delete is recursive, so it also removes files the tests wrote into the folder.
            Directory.Delete(Profil, true);
        }
    }
}
