/*
 * Generic envelope that puts any reference-type payload under a response property, and converts it
 * to and from JSON text with Json.NET.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Common.Library.Models
{
    [DataContract]
    public class JsonResponse<T> where T : class
    {
        public JsonResponse() { }

        public JsonResponse(T responseObject)
        {
            this.response = responseObject;
        }

        [DataMember]
        public T response { get; set; }

        public static JsonResponse<T> ParseJsonString(string jsonString)
        {
            return JsonConvert.DeserializeObject<JsonResponse<T>>(jsonString);
        }

        /// <summary>
        /// Serializes the whole envelope, so the output has the form {"response": ...}.
        /// </summary>
        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
