/*
 * Interface exposing a read-only XmlNode and a parameterless Analyze method.
 */
using System.Xml;


namespace Exporter
{
   /// <summary>
   /// xml处理接口
   /// </summary>
    interface IXmlAnalyzer
    {
        XmlNode AnalyzeNode { get; }
        void Analyze();
    }
}
