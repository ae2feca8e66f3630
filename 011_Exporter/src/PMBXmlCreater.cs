/*
 * Builds the media browser's import file from the ImportArray singleton's items. Each item becomes
 * one File element under an ImportFiles root, whose Source attribute names the program. The
 * document is saved to the given path. With an empty list, the file holds only the root.
 */
using System;
using System.Xml;

namespace Exporter
{
    /// <summary>
    /// Writes the import file the media browser reads: one File element per exported file of the
    /// ImportArray, under a root naming the program that made them.
    /// </summary>
    public class PMBXmlCreater
    {
        public static PMBXmlCreater CreateInstance()
        {
            return new PMBXmlCreater();
        }

        public void WriteOutputFile(string sourceApp, string xmlPath)
        {
            XmlDocument doc = new XmlDocument();
            // XmlDocument.Save writes in the encoding the declaration names, here UTF-8.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("ImportFiles");
            root.SetAttribute("Source", sourceApp);
            doc.AppendChild(root);
            foreach (ImportFileInfo info in ImportArray.GetInstance().ItemList)
            {
                XmlElement file = doc.CreateElement("File");
                file.SetAttribute("Name", info.Name);
                file.SetAttribute("ImportDirPath", info.ImportDirPath);
                // The Tittle field is written under the attribute name Title.
                file.SetAttribute("Title", info.Tittle);
                // Local mode writes each time with the machine's UTC offset, for example
                // 2000-01-01T10:00:00+09:00.
                file.SetAttribute("DateTimeCreated", XmlConvert.ToString(info.DateTimeCreated, XmlDateTimeSerializationMode.Local));
                file.SetAttribute("DateTimeModified", XmlConvert.ToString(info.DateTimeModified, XmlDateTimeSerializationMode.Local));
                file.SetAttribute("DateTimeOriginal", XmlConvert.ToString(info.DateTimeOriginal, XmlDateTimeSerializationMode.Local));
                root.AppendChild(file);
            }
            // Save overwrites an existing file at xmlPath.
            doc.Save(xmlPath);
        }
    }
}
