/*
 * Deserializes an object of type T from an XML file or from a resource embedded in this assembly;
 * Converter uses the file form to load its mapping tables.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace NaccsDataConverter.Classes {
    /// <summary>
    /// XML関連
    /// </summary>
    public class XmlUtil {
        public static T LoadFromFile<T>(string xmlFileName) where T : class {
            XmlSerializer xml = new XmlSerializer(typeof(T));
            using (Stream stream = new FileStream(xmlFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                // The using block closes the file even when Deserialize throws on malformed XML.
                return xml.Deserialize(stream) as T;
            }
        }
        public static T LoadFromAssemblyResource<T>(string xmlResourceName) where T : class {
            XmlSerializer xml = new XmlSerializer(typeof(T));
            Assembly asm = Assembly.GetExecutingAssembly();
            using (Stream stream = asm.GetManifestResourceStream(xmlResourceName)) {
                return xml.Deserialize(stream) as T;
            }
        }
    }
}
