/*
 * Converts objects to and from XML text with XmlSerializer, and can also write an object's XML
 * straight to a file. getInstance hands out one shared instance, but the class holds no state, so
 * the methods behave the same on any instance. Text passes through UTF-8 bytes in both directions.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;
using System.Xml;

public class CustomXMLData
{
    static CustomXMLData xmlData = null;

    /// <summary>
    /// Created on the first call and reused afterwards.
    /// </summary>
    public static CustomXMLData getInstance()
    {
        if (xmlData == null)
            xmlData = new CustomXMLData();

        return xmlData;
    }

    public string SerializeObject(object pObject, Type t)
    {
        MemoryStream memoryStream = new MemoryStream();
        XmlSerializer xs = new XmlSerializer(t);
        XmlTextWriter textWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

        xs.Serialize(textWriter, pObject);
        // BaseStream is the MemoryStream given to the writer, so this keeps the reference to the
        // written bytes.
        memoryStream = (MemoryStream)textWriter.BaseStream;

        string tempStr = UTF8ByteArrayToString(memoryStream.ToArray());
        Debug.Log(tempStr);
        return tempStr;
    }

    String UTF8ByteArrayToString(byte[] characters)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        String constructedString = encoding.GetString(characters);
        return constructedString;
    }

    public object DeserializeObject(string pXmlizedString, Type t)
    {
        XmlSerializer xs = new XmlSerializer(t);
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(pXmlizedString));
        XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
        XmlReaderSettings readerSettings = new XmlReaderSettings();
        // With the DTD ignored and the resolver cleared, the reader does not process DTD
        // declarations or load external resources.
        readerSettings.DtdProcessing = DtdProcessing.Ignore;
        readerSettings.XmlResolver = null;
        XmlReader reader = XmlReader.Create(memoryStream, readerSettings);
        // The caller receives a plain object and must cast it to t.
        return xs.Deserialize(reader);
    }

    Byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        Byte[] byteArray = encoding.GetBytes(pXmlString);
        return byteArray;
    }

    public void SerializeObjectXML(object pObject, Type t, string XMLPath)
    {
        XmlWriterSettings xmlSet = new XmlWriterSettings();
        xmlSet.Encoding = Encoding.UTF8;
        // XmlWriter.Create overwrites any file at XMLPath, and the using block closes the writer
        // so the content is written out.
        using (XmlWriter writer = XmlWriter.Create(XMLPath, xmlSet))
        {
            XmlSerializer xs = new XmlSerializer(t);
            xs.Serialize(writer, pObject);
        }
    }
}
