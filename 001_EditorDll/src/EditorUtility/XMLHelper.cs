/*
 * Small XML helpers: a recursive node search by name, an attribute read that turns a missing
 * attribute into an empty string, and a parser that turns text into an unsigned point value.
 */
using System;
using System.Xml;
using System.Windows;

namespace EditorDll.EditorUtility
{
    internal static class XMLHelper
    {
        internal static XmlNode FindNode(XmlNode parentNode, string childNodeName)
        {
            XmlNode resultNode = null;
            // Depth-first: each child is tested and then searched into before its next sibling, so
            // the first match in document order is returned.
            foreach (XmlNode node in parentNode)
            {
                if (node.Name == childNodeName)
                {
                    resultNode = node;
                    break;
                }
                else
                {
                    XmlNode childNode = FindNode(node, childNodeName);
                    if (childNode != null)
                    {
                        return childNode;
                    }
                }
            }
            return resultNode;
        }


        internal static string GetAttrValue(string attrName, XmlNode xmlNode)
        {
            if (xmlNode.Attributes[attrName] != null)
            {
                return xmlNode.Attributes[attrName].Value;
            }

            return string.Empty;
        }

        internal static uint GetPointValue(string value)
        {
            double point = 0;
            bool result = Double.TryParse(value, out point);
            if (result)
            {
                // Negative numbers and unparsable text both come back as uint.MaxValue. A
                // non-negative value has its fraction dropped, so 12.9 gives 12.
                if (point < 0)
                {
                    return uint.MaxValue;
                }
                else
                {
                    return (uint)point;
                }
            }

            return uint.MaxValue;
        }
    }
}
