/*
 * Builds a list of Dict entries from the children of one XML node. The constructors only store the
 * node and an optional string array. Analyze then walks the children and keeps those
 * NodeFormater.IsDictNode accepts, each wrapped in a Dict that gets the same array and is analyzed
 * before being appended.
 */
using System.Collections.Generic;
using System.Xml;

namespace Exporter
{
    class DictArray : List<Dict>, IXmlAnalyzer
    {
        XmlNode m_AnalyzeNode;

        public DictArray(XmlNode arrayNode)
            : this(arrayNode, null)
        {
        }

        public DictArray(XmlNode arrayNode, string[] validArray)
        {
            m_AnalyzeNode = arrayNode;
            m_validArray = validArray;
        }

        string[] m_validArray;

        #region IXmlAnalyzer 成员

        public XmlNode AnalyzeNode
        {
            get { return m_AnalyzeNode; }
        }

        /// <summary>
        /// Analyze does not clear the list, so a second call appends the same entries again. With
        /// no node it returns and leaves the list unchanged.
        /// </summary>
        public void Analyze()
        {
            if (m_AnalyzeNode == null)
                return;

            for (int i = 0; i < m_AnalyzeNode.ChildNodes.Count; i++)
            {
                XmlNode childNode = m_AnalyzeNode.ChildNodes[i];
                if (NodeFormater.IsDictNode(childNode))
                {
                    Dict dict =new Dict(childNode, m_validArray);
                    dict.Analyze();
                    this.Add(dict);
                }
            }
        }
        #endregion
    }

}
