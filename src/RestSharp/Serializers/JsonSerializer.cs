/*
 * Implements RestSharp's ISerializer with a Newtonsoft.Json serializer, so request bodies are
 * written as indented JSON with double-quoted names and strings. The default constructor ignores
 * members missing from the target type, which matters only when reading. It also includes null and
 * default values, so every field and property is written even when it is null or 0.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp.Extensions;

//required RestSharp dll
namespace RestSharp.Serializers
{
    public class JsonSerializer : ISerializer
    {
        private readonly Newtonsoft.Json.JsonSerializer _serializer;

        public JsonSerializer()
        {
            ContentType = "application/json";
            _serializer = new Newtonsoft.Json.JsonSerializer
            {
                MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Include,
                DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include
            };
        }

        /// <summary>
        /// Default serializer
        /// </summary>
        /// <param name="serializer">Serializer to use</param>
        public JsonSerializer(Newtonsoft.Json.JsonSerializer serializer)
        {
            ContentType = "application/json";
            // The given serializer is used with its own settings; none of the defaults from the
            // parameterless constructor are applied to it.
            _serializer = serializer;
        }

        /// <summary>
        /// Serialize the object as JSON
        /// </summary>
        /// <param name="obj">Object to serialize</param>
        /// <returns>JSON as String</returns>
        public string Serialize(object obj)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var jsonTextWriter = new JsonTextWriter(stringWriter))
                {
                    jsonTextWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonTextWriter.QuoteChar = '"';

                    _serializer.Serialize(jsonTextWriter, obj);

                    var result = stringWriter.ToString();
                    return result;
                }
            }
        }

        public string DateFormat { get; set; }

        public string RootElement { get; set; }

        public string Namespace { get; set; }

        /// <summary>
        /// Both constructors set ContentType to "application/json".
        /// </summary>
        public string ContentType { get; set; }
    }
}
