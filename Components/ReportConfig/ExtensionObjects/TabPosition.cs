/*
 * Counts parent steps from a given XPath node up to a stored reference node and returns the count
 * as text; without SetReference the result is always "0".
 */
using System.Xml.XPath;

namespace Components.ReportConfig.ExtensionObjects
{
    public class TabPosition
    {
        private XPathNavigator reference;

        public void SetReference(XPathNavigator nav)
        {
            reference = nav;
        }

        public string TabIndex(XPathNavigator nav)
        {
            int i = 0;
            while (reference != null)
            {
                // Nodes are compared by their serialized XML, so two distinct nodes with identical
                // markup count as a match; the loop also ends at the root, returning the steps
                // taken so far.
                if (reference.OuterXml == nav.OuterXml) break;
                if (!nav.MoveToParent()) break;
                i++;
            }
            return i.ToString();
        }
    }
}
