/*
 * XmlSerializer-based conversions between objects, XmlDocument and raw bytes. Deserialize reads
 * from the root element, so a document without one fails. Serialize writes the object to a string
 * and parses it back into a new document, and bytes are parsed as an XML stream that can declare
 * its own encoding.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using SoldaVel.Mobile.Helper.XML;

[assembly: Xamarin.Forms.Dependency(typeof(SoldaVel.Mobile.Droid.XMLHelperAndroid))]
namespace SoldaVel.Mobile.Droid
{
    public class XMLHelperAndroid : XMLHelper
    {
        public T DeSerialize<T>(XmlDocument xmlFile)
        {
            using (var reader = new XmlNodeReader(xmlFile.DocumentElement))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        public XmlDocument Serialize<T>(T obj)
        {
            var doc = new XmlDocument();
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
                doc.LoadXml(writer.ToString());
            }
            return doc;
        }

        public XmlDocument ConvertFromBinaryData(byte[] BinaryData)
        {
            var doc = new XmlDocument();
            using (var ms = new MemoryStream(BinaryData))
                doc.Load(ms);
            return doc;
        }
    }
}
