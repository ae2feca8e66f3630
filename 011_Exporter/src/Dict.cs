/*
 * Dictionary analyzer whose key filter can be narrowed: given a list of valid keys, a key is kept
 * only if KeyFormater.IsValid accepts its text against that list; with no list, as from the
 * one-argument constructor, the base rule applies.
 */
using System.Xml;



namespace Exporter
{
    class Dict : XmlAnalyzerBase
    {
        private string[] m_validArray;

        internal Dict(XmlNode analyzeNode) : this(analyzeNode, null)
        {
        }

        internal Dict(XmlNode analyzeNode,
                      string[] validArray) : base(analyzeNode)
        {

            m_validArray = validArray;
        }

        protected override bool IsUseaebleItem(XmlNode keyNode)
        {
            if (m_validArray == null)
            {
                return base.IsUseaebleItem(keyNode);
            }
            return KeyFormater.IsValid(m_validArray, keyNode.InnerText);
        }

    }

}
