/*
 * Defines a plain named unit with an id, a name, and a type given both as TypJednostki and as an
 * int. The three subclasses add no members, so they serve only as distinct types that share this
 * shape.
 */
using System.Windows.Forms;
using System.Security.Cryptography;
using SynchronizatorECommerce2Ksiegowy;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Extensions;
using RestSharp.Serializers;

//required RestSharp dll

namespace RedCartSklep
{
    public class Jednostka
    {
        public int ID { get; set; }
        public string Nazwa { get; set; }
        /// <summary>
        /// Typ and TypInt are independent properties; setting one does not update the other.
        /// </summary>
        public TypJednostki Typ { get; set; }
        public int TypInt { get; set; }
        public Jednostka()
        {
            
        }
        
    }
    public class CzasDostawy : Jednostka
    {
        public CzasDostawy() : base()
        {

        }
    }
    public class CzasRealizacji : Jednostka
    {
        public CzasRealizacji() : base()
        {

        }
    }
    public class CzasGwarancji : Jednostka
    {
        public CzasGwarancji() : base()
        {

        }
    }
}
