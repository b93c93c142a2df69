using System;
using System.IO;
using System.Xml.Serialization;

namespace KLboxInbetriebnahme.Generic
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Tiefe Kopie über XmlSerializer (BinaryFormatter gibt es in .NET 10 nicht mehr).
        /// Kopiert werden die öffentlichen les- und schreibbaren Eigenschaften, Ereignisabonnenten nicht.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (MemoryStream stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
    }
}
