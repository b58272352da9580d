// Stand-in for the host SDK's serialisation helper (the host is not on these machines): XML.
using System;
using System.IO;
using System.Xml.Serialization;

namespace IR.Integriti.Integration.Interface
{
    public static class IntegrationSerializeHelper
    {
        public static string SerializeItem<T>(T item)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, item);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The item the text holds; the type's default for null, empty or unreadable text
        /// </summary>
        public static T DeserializeItem<T>(string text)
        {
            if (string.IsNullOrEmpty(text))
                return default(T);
            try
            {
                using (StringReader reader = new StringReader(text))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }
    }
}
