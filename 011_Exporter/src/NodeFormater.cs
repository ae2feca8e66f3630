/*
 * Classifies XML nodes by element name against four fixed names: key, array, dict and string. Each
 * check lower-cases the node name before comparing and returns false for a null node.
 */
using System;
using System.Xml;

namespace Exporter
{
    static class NodeFormater
    {
        /// <summary>
        /// key node
        /// </summary>
        static private string[] m_keyList = new string[] {
                                                    "key",
                                                    "array",
                                                    "dict",
                                                    "string"
                                               };

        /// <summary>
        /// Each predicate reads a fixed slot of m_keyList (0 key, 1 array, 2 dict, 3 string), so
        /// reordering that array changes which test matches. For example, a node named "KEY"
        /// lower-cases to "key" and passes this test.
        /// </summary>
        static internal bool IsKeyNode(XmlNode node)
        {
            if (node != null && m_keyList[0] == node.Name.ToLower())
            {
                return true;
            }

            return false;
        }

        static internal bool IsArrayNode(XmlNode node)
        {
            if (node != null && m_keyList[1] == node.Name.ToLower())
            {
                return true;
            }

            return false;
        }

        static internal bool IsDictNode(XmlNode node)
        {
            if (node != null && m_keyList[2] == node.Name.ToLower())
            {
                return true;
            }

            return false;
        }

        static internal bool IsStringNode(XmlNode node)
        {
            if (node != null && m_keyList[3] == node.Name.ToLower())
            {
                return true;
            }

            return false;
        }

    }
}
