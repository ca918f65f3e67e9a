// Stand-in for Mono.Xml.SecurityParser, which Unity's Mono runtime has public and .NET has not: it parses
// XML into a System.Security.SecurityElement tree.
using System.Security;
using System.Text;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement _root;

        public void LoadXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            _root = Convert(document.DocumentElement);
        }

        public SecurityElement ToXml()
        {
            return _root;
        }

        private static SecurityElement Convert(XmlElement element)
        {
            // Attributes of the element are not copied, unlike Mono's parser, which adds them to
            // the SecurityElement.
            SecurityElement converted = new SecurityElement(element.Name);
            StringBuilder text = new StringBuilder();
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child)
                {
                    converted.AddChild(Convert(child));
                }
                else if (node is XmlText || node is XmlCDataSection)
                {
                    text.Append(node.Value);
                }
            }
            if (text.Length > 0)
            {
                converted.Text = SecurityElement.Escape(text.ToString());
            }
            return converted;
        }
    }
}
