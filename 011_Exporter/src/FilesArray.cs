/*
 * List of strings filled from an XmlNode given at construction. Analyze appends, in document
 * order, the inner text of each direct child that NodeFormater.IsStringNode accepts. GetMainItem
 * returns the first collected string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Exporter
{
	/// <summary>
	/// 英字文字列を格納するための配列の型
	/// </summary>
	public class FilesArray : List<string>,IXmlAnalyzer
	{
		/// <summary>
		/// 解析対象のノード
		/// </summary>
		private XmlNode	m_AnalyzeNode=null;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FilesArray(XmlNode arrayNode)
		{
			m_AnalyzeNode	= arrayNode;
		}
		/// <summary>
		/// 最初のアイテムを取得する
		/// </summary>
		public string GetMainItem()
		{
			// An empty list, including one read before Analyze, gives string.Empty.
			if(0<this.Count)
				return this[0];
			else
				return string.Empty;
		}
		/// <summary>
		/// 解析を行ったノード
		/// </summary>
		public XmlNode AnalyzeNode
		{
			get{return m_AnalyzeNode;}
		}
		/// <summary>
		/// 解析を行う
		/// </summary>
		public void Analyze()
		{
			// A null node leaves the list unchanged.
			if(null==m_AnalyzeNode)
			{
				return;
			}

			// Only direct children are read, and each call appends again, so calling Analyze twice
			// duplicates every entry.
			for(int i=0;i<m_AnalyzeNode.ChildNodes.Count;i++)
			{
				XmlNode	child	= m_AnalyzeNode.ChildNodes[i];
				if(NodeFormater.IsStringNode(child))
				{
					Add(child.InnerText);
				}
			}
		}

	}
}
