/*
 * Serializes an object graph with BinaryFormatter and stores the bytes as a Base64 string, which
 * is plain text. Load reverses this and returns the root as object for the caller to cast.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZendeDor
{
    /// <summary>
    /// Turns a [Serializable] object graph into a string and back.
    /// </summary>
    public static class SerializeUtils
    {
        public static string Save(object _obj)
        {
            using (var stm = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stm, _obj);
                return Convert.ToBase64String(stm.ToArray());
            }
        }

        public static object Load(string _data)
        {
            // Text that is not valid Base64 throws a FormatException before deserialization
            // starts.
            using (var stm = new MemoryStream(Convert.FromBase64String(_data)))
                return new BinaryFormatter().Deserialize(stm);
        }
    }
}
