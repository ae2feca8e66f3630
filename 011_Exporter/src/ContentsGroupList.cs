/*
 * Collects the main item of each file group from a parsed Dict tree. It descends from the root
 * Dict's first value into its "contentslist" array, then reads each entry's "files" array. For
 * each file entry, a FilesArray is analyzed and its main item is kept.
 */
using System;
using System.Collections;
using System.Xml;

namespace Exporter
{
	internal struct DictValueEntry
	{
		public string KEY;
		public XmlNode NODE;

		internal DictValueEntry(string key , XmlNode node)
		{
			this.KEY = key;
			this.NODE = node;
		}

		public bool IsEmpty
		{
			get {
				return String.IsNullOrEmpty(KEY) && null == NODE;
			}
		}

		internal static DictValueEntry Empty
		{
			get {
				return new DictValueEntry(String.Empty,null);
			}
		}
	}

	class ContentsGroupList : IPlayList
	{
		private Dict m_rootDict;

		internal ContentsGroupList(Dict rootDict)
		{
			m_rootDict = rootDict;
		}

		public ArrayList ReadFiles()
		{
			// Assumes the root Dict holds at least one value; only the first is read.
			DictValueEntry rootValue = (DictValueEntry)m_rootDict.ValueList[0];

			string[]  keys = { "contentslist" };
			DictArray rootArray = new DictArray(rootValue.NODE,keys);

			ArrayList list = new ArrayList();

			rootArray.Analyze();

			for (int i = 0 , countI = rootArray.Count ; i < countI ; ++i)
			{
				Dict tmpDictS = rootArray[i];
				DictValueEntry tmpValue = (DictValueEntry)tmpDictS.ValueList[0];

				// Reuses the keys array, so the second lookup searches "files" instead of
				// "contentslist".
				keys[0] = "files";
				DictArray filesArray = new DictArray(tmpValue.NODE,keys);

				filesArray.Analyze();

				// Returns as soon as one content group has files, so later groups are never read;
				// null means no group had any.
				if (0 < filesArray.Count)
				{
					for (int j = 0 , countJ = filesArray.Count; j < countJ; ++j)
					{
						Dict tmpDictF = filesArray[j];
						tmpValue = (DictValueEntry)tmpDictF.ValueList[0];

						// Entries with a key but no node pass IsEmpty, so NODE is checked
						// separately.
						if (!tmpValue.IsEmpty && tmpValue.NODE != null)
						{
							FilesArray tmpFiles = new FilesArray(tmpValue.NODE);

							tmpFiles.Analyze();

							list.Add(tmpFiles.GetMainItem());

							tmpFiles.Clear();
							tmpFiles = null;
						}
					}

					return list;
				}
			}

			return null;
		}
	}
}
