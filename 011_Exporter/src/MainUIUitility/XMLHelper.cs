/*
 * Small XML utilities: a depth-first search for a descendant by name, an attribute lookup that
 * returns an empty string when the attribute is missing, and a parser that turns numeric text into
 * a UInt32, with uint.MaxValue marking bad input.
 */
using System;
using System.Xml;

namespace Exporter.MainUIUitility
{
	/// <summary>
	/// XMLに基づいた処理クラス
	/// </summary>
	static class XMLHelper
	{
		/// <summary>
		/// NodeのんのChildノードからnodeName名があるNodeを検索
		/// </summary>
		/// <param name="parentNode"></param>
		/// <param name="childNodeName"></param>
		/// <returns></returns>
		internal static XmlNode FindNode(XmlNode parentNode, string childNodeName)
		{
			XmlNode findNode = null;
			// Pre-order search: each child's name is tested, then its subtree is searched before
			// the next sibling, so the first match in document order wins. parentNode itself is
			// never compared, and no match gives null.
			foreach (XmlNode current in parentNode)
			{
				if (current.Name == childNodeName)
				{
					findNode = current;
					break;
					
				}
				else
				{
					XmlNode node = FindNode(current, childNodeName);
						if (node != null)
						{
							return node;
						}
				}
			}
			return findNode;

		}
		/// <summary>
		/// ノードのAttribute値を取得する
		/// </summary>
		/// <param name="attrName"></param>
		/// <param name="xmlNode"></param>
		/// <returns></returns>
		internal static string GetAttrValue(string attrName, XmlNode xmlNode)
		{
			// A missing attribute yields string.Empty, so callers cannot tell it apart from an
			// empty value.
			if (xmlNode.Attributes[attrName] != null)
			{
				return xmlNode.Attributes[attrName].Value;
			}
			return string.Empty;
		}
		/// <summary>
		/// double値を変換する
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static UInt32 GetPointValue(string value)
		{
			double d = 0;
			// TryParse uses the current culture, so the accepted decimal separator depends on
			// system settings.
			bool flag = double.TryParse(value, out d);
			if (flag)
			{
				if (d < 0)
				{
					// Negative numbers and unparsable text both give uint.MaxValue.
					return uint.MaxValue;
				}
				// The cast drops any fraction, so 12.9 gives 12.
				return (uint)d;
			}
			return uint.MaxValue;
		}


	}
}
