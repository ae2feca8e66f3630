/*
 * Walks the children of one dictionary node as key/value pairs and collects the accepted pairs as
 * DictValueEntry objects in ValueList. Analyze does nothing for a null node or for one that
 * NodeFormater does not treat as a dictionary. For each key child it takes the next child as the
 * value, and PrepareItem keeps the pair only if the overridable IsUseaebleItem accepts the key
 * text.
 */
using System.Collections;
using System.Xml;

namespace Exporter
{
    /// <summary>
    /// XMLの解析を行うベースクラス
    /// </summary>
    internal class XmlAnalyzerBase : IXmlAnalyzer
    {
        #region メンバ変数
        /// <summary>留める項目群</summary>
        private ArrayList m_ValueList;

        /// <summary>解析するXmlNode</summary>
        private XmlNode m_AnalyzeNode;
        #endregion

        protected XmlAnalyzerBase(XmlNode analyzeNode)
        {
            m_AnalyzeNode = analyzeNode;
            m_ValueList = new ArrayList();
        }

        #region プロパティ

        /// <summary>
        /// ディクショナリ情報を取得する
        /// </summary>
        public ArrayList ValueList
        {
            get { return m_ValueList; }
        }

        /// <summary>
        /// 解析するXmlNodeを取得する
        /// </summary>
        public XmlNode AnalyzeNode
        {
            get { return m_AnalyzeNode; }
        }
        #endregion
        /// <summary>
        /// XMLのキーとなっているノードから、値を持つノードを検索し、
        /// ディクショナリを構築する。
        /// </summary>
        public void Analyze()
        {
            if (null == m_AnalyzeNode)
            {
                return;
            }
            if (!NodeFormater.IsDictNode(m_AnalyzeNode))
            {
                return;
            }
            for (int i=0; i<m_AnalyzeNode.ChildNodes.Count;i++)
            {
                XmlNode xmlNode = m_AnalyzeNode.ChildNodes[i];
                if (NodeFormater.IsKeyNode(xmlNode))
                {
                    // Steps past the value child. For children key A, string x, key B, integer 1,
                    // the keys at 0 and 2 pair with 1 and 3; a key that is the last child is
                    // paired with null, since XmlNodeList returns null past its end.
                    i = i + 1;
                    DictValueEntry item = PrepareItem(xmlNode, m_AnalyzeNode.ChildNodes[i]); 
                    if ( !(item.IsEmpty) )
                    {
                        // Entries accumulate across calls, so calling Analyze twice adds every
                        // entry again.
                        m_ValueList.Add(item);
                    }
                    
                }
            }
        }


        /// <summary>
        /// Default rule: KeyFormater.IsUseable on the key text. Dict replaces it when it is given a
        /// list of valid keys.
        /// </summary>
        protected virtual bool IsUseaebleItem(XmlNode keyNode)
        {
            return KeyFormater.IsUseable(keyNode.InnerText);
        }


        protected virtual DictValueEntry PrepareItem(XmlNode keyNode, XmlNode valueNode)
        {
            if (this.IsUseaebleItem(keyNode))
            {
                return new DictValueEntry(keyNode.InnerText, valueNode);
            }
            // A rejected key yields the empty entry, which Analyze drops through IsEmpty.
            return DictValueEntry.Empty;
        }
    }
}
