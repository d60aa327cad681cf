using System.IO;
using System.Xml.Serialization;

namespace XmlSettingsSerializer
{
    /// <summary>
    /// Reads and writes one settings object of type T as plain XML.
    /// </summary>
    public class XmlSettings<T>
    {
        private readonly T settings;

        public XmlSettings()
        {
        }

        public XmlSettings(T settings)
        {
            this.settings = settings;
        }


        public T Load(string path)
        {
            using (Stream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }


        /// <summary>
        /// Creates the file's folder when it is missing, then replaces the file.
        /// </summary>
        public void Save(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Stream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, settings);
            }
        }
    }
}
