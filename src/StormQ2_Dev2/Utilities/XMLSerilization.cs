using System.IO;
using System.Xml.Serialization;

namespace StormQ2_Dev2
{
    /// <summary>
    /// Writes the current project (SQ2.UserProject) to an XML project file (*.SQC) and reads a
    /// project back, with every list, nested class and DataTable it holds.
    /// </summary>
    public static class XMLSerilization
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(StormQ2ProjectClass));

        public static void WriteToFile(string filePath)
        {
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, SQ2.UserProject);
            }
        }

        public static StormQ2ProjectClass ReadFromFile(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                return (StormQ2ProjectClass)serializer.Deserialize(reader);
            }
        }
    }
}
