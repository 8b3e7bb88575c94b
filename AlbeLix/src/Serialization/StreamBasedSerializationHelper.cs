/*
 * Adds a stream-based Deserialize to the file-based helper: it reads one XML object of the given
 * type, then closes the caller's stream.
 */
using System;

using System.IO;
using System.Xml.Serialization;

namespace AlbeLix.Serialization
{
    public class StreamBasedSerializationHelper : SerializationHelper
    {
        public static object Deserialize(Type type, Stream stream)
        {
            object instance;
            XmlSerializer xs = new XmlSerializer(type);

            instance = xs.Deserialize(stream);

            stream.Close();

            return instance;
        }
    }
}
