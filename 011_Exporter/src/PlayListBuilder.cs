/*
 * Loads an XML file, set at construction or by Reset, and turns the root's first child into a
 * playlist, returning null when the file is absent.
 */
using System;
using System.IO;
using System.Xml;

namespace Exporter
{
	public sealed class PlayListBuilder
	{
		private string m_xmlFile = string.Empty;

		public PlayListBuilder(string xmlFile)
		{
			m_xmlFile = xmlFile;
		}
		//----------------------
		public IPlayList Build()
		{
			XmlDocument doc = new XmlDocument();
			// Load fetches no external resources such as DTDs.
			doc.XmlResolver = null;
			if(File.Exists(m_xmlFile)) {
				doc.Load(m_xmlFile);
				return Analyze(doc.DocumentElement);
			}
			return null;
		}

		//---------------
		public void Reset(string xmlFile)
		{
            m_xmlFile = xmlFile;
		}

		//---------------
		private IPlayList Analyze(XmlElement element)
		{
			IPlayList iplaylist = null;
			
			Dict dict = new Dict(element.ChildNodes[0]);
			dict.Analyze();

			// Only the first value entry decides, so an empty list, an empty entry or another key
			// gives null.
			if(0 < dict.ValueList.Count) {
				DictValueEntry entry = ( DictValueEntry )dict.ValueList[0];
				if(!entry.IsEmpty) {
					if(KeyFormater.IsContentsGroupList(entry.KEY)) {
						iplaylist = new ContentsGroupList(dict);
					}
				}
			}
			return iplaylist;
		}
	}
}
