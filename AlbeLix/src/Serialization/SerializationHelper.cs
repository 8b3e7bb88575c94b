using System;

using System.IO;
using System.Xml.Serialization;

namespace AlbeLix.Serialization
{
    public class SerializationHelper
    {
        /// <summary>
        /// Creates or overwrites the file. Always returns true; failures surface as exceptions
        /// instead.
        /// </summary>
        public static bool Serialize(object o, string file)
        {
            // Uses the runtime type of o, which must not be null.
            XmlSerializer xs = new XmlSerializer(o.GetType());

            //Serialization of the object to the specified xml file, closed even when it fails
            using (TextWriter tw = new StreamWriter(file))
            {
                xs.Serialize(tw, o);
            }

            return true;
        }

        public static object Deserialize(Type type, string file)
        {
            // A missing file gives null, not an exception.
            if (!File.Exists(file)) return null;

            object instance;

            XmlSerializer xs = new XmlSerializer(type);

            // Closed even when the file can't be read, so it can be written again.
            using (TextReader tr = new StreamReader(file))
            {
                instance = xs.Deserialize(tr);
            }

            return instance;
        }
    }
}
