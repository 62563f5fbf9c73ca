/*
 * Interface for XML serialization and deserialization, and for turning binary data into an
 * XmlDocument.
 */
using System.Xml;

namespace SoldaVel.Mobile.Helper.XML
{
    public interface XMLHelper
    {
        T DeSerialize<T>(XmlDocument xmlFile);
        XmlDocument Serialize<T>(T obj);
        XmlDocument ConvertFromBinaryData(byte[] BinaryData);
    }
}
