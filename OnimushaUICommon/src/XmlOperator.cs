using System;
using System.Xml;

namespace OnimushaUICommon
{
	/// <summary>
	/// Element names of the hand-off file the entrance writes for AutoMode (ToString() is the name).
	/// </summary>
	public enum XmlNodeName
	{
		RecordingMode,
		RecordingDuration,
		OpusInfoTitle,
		MenuThemeID,
		CategoryInfoID,
		InputIndex,
		CaptureFromHeader,
		TEMUJIN_DETAILSETTING_EXITCODE
	}

	/// <summary>
	/// Names of the common settings values in the registry (ToString() is the value name).
	/// </summary>
	public enum RegeditItemsSysCom
	{
		VideoSystem,
		VideoMode,
		OutputTranscodeMode,
		RecDateStop,
		UseTranscodeOnCapture
	}

	/// <summary>
	/// Writes and reads the hand-off XML file between the programs (the file set in XMLPath).
	/// Paths are XPath paths from the document, e.g. "PELVOVAN_VPS/AutoMode".
	/// </summary>
	public static class XmlOperator
	{
		private static string m_xmlPath;

		public static string XMLPath
		{
			set { m_xmlPath = value; }
		}

		/// <summary>
		/// A new file: the comment, then &lt;root&gt;&lt;child attrName="attrValue"/&gt;&lt;/root&gt;.
		/// </summary>
		public static void CreateXML(string comment, string root, string child, string attrName, string attrValue)
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
			doc.AppendChild(doc.CreateComment(comment));
			XmlElement rootElement = doc.CreateElement(root);
			XmlElement childElement = doc.CreateElement(child);
			childElement.SetAttribute(attrName, attrValue);
			rootElement.AppendChild(childElement);
			doc.AppendChild(rootElement);
			doc.Save(m_xmlPath);
		}

		/// <summary>
		/// Appends &lt;name&gt;text&lt;/name&gt; under the node at parentPath and saves the file.
		/// </summary>
		public static void AddNode(string parentPath, string name, string text)
		{
			XmlDocument doc = Load();
			XmlNode parent = doc.SelectSingleNode(parentPath);
			XmlElement element = doc.CreateElement(name);
			element.InnerText = text;
			parent.AppendChild(element);
			doc.Save(m_xmlPath);
		}

		/// <summary>
		/// Text of parentPath/name; null when there is no such node.
		/// </summary>
		public static string GetNodeText(string parentPath, string name)
		{
			XmlNode node = Load().SelectSingleNode(parentPath + "/" + name);
			return node == null ? null : node.InnerText;
		}

		/// <summary>
		/// Value of an attribute of the node at path; null when the node or attribute is absent.
		/// </summary>
		public static string GetAttrivuteValue(string path, string attrName)
		{
			XmlElement element = Load().SelectSingleNode(path) as XmlElement;
			if (element == null || !element.HasAttribute(attrName))
			{
				return null;
			}
			return element.GetAttribute(attrName);
		}

		private static XmlDocument Load()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(m_xmlPath);
			return doc;
		}
	}
}
