using System;
using System.Web.Script.Serialization;

namespace dalraRa.BAOClient
{
    /// <summary>
    /// JSON text of the objects exchanged with the online server (their public fields and
    /// properties).
    /// </summary>
    public static class Json
    {
        public static string Serialize(object value)
        {
            return CreateSerializer().Serialize(value);
        }

        public static T Deserialize<T>(string text)
        {
            return CreateSerializer().Deserialize<T>(text);
        }

        private static JavaScriptSerializer CreateSerializer()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            serializer.MaxJsonLength = int.MaxValue;
            return serializer;
        }
    }
}
