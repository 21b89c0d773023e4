// Stand-in for the Windows Runtime API: Windows.Data.Xml.Dom and Windows.Data.Xml.Xsl, handed on to
// System.Xml and System.Xml.Xsl.
using System.IO;
using System.Xml.Xsl;

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        internal readonly global::System.Xml.XmlDocument Document = new global::System.Xml.XmlDocument();

        public void LoadXml(string xml)
        {
            Document.LoadXml(xml);
        }
    }
}

namespace Windows.Data.Xml.Xsl
{
    using Windows.Data.Xml.Dom;

    public sealed class XsltProcessor
    {
        private readonly XslCompiledTransform transform = new XslCompiledTransform();

        public XsltProcessor(XmlDocument document)
        {
            transform.Load(document.Document);
        }

        /// <summary>
        /// Takes only an XmlDocument here, where the Windows method accepts any IXmlNode.
        /// </summary>
        public string TransformToString(XmlDocument inputNode)
        {
            var writer = new StringWriter();
            transform.Transform(inputNode.Document, null, writer);
            return writer.ToString();
        }
    }
}
