using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Deep copy of a [Serializable] project item, independent of the original, nested lists and
    /// tables included. Events are [field: NonSerialized], so the copy has no subscribers.
    /// </summary>
    public static class ObjectExtensions
    {
        public static T Copy<T>(this T source)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, source);
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
