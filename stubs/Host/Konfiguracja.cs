// Stand-in for the host program's settings: the values that the plug-in reads.
namespace SynchronizatorECommerce2Ksiegowy
{
    public static class Konfiguracja
    {
        /// <summary>The shop's API key.</summary>
        public static string KluczSklepu;

        /// <summary>The chosen profile's folder, ending in a separator.</summary>
        public static string KatalogWybranegoProfilu;
    }
}
