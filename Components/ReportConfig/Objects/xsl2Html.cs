/*
 * Applies an XSL stylesheet to an XML file and returns the resulting HTML as a string. Stylesheets
 * can call methods of a TabPosition object under the urn:TabPosition namespace.
 */
using Components.ReportConfig.ExtensionObjects;
using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace Components.ReportConfig.Objects
{
  public class Xsl2Html
  {
    private XsltArgumentList args = new XsltArgumentList();
    private XslCompiledTransform xslt = new XslCompiledTransform();

    public Xsl2Html()
    {
      args.AddExtensionObject("urn:TabPosition", new TabPosition());
    }

    public string Transform(FileInfo inputFilePath, FileInfo styleSheet)
    {
      // DTDs are ignored and no resolver is set, so reading the input never fetches external
      // entities.
      var inputSettings = new XmlReaderSettings()
      {
        DtdProcessing = DtdProcessing.Ignore,
        XmlResolver = null
      };

      using (XmlReader reader = XmlReader.Create(styleSheet.FullName))
      {
        using (StringWriter htmlOutput = new StringWriter())
        {
          // The stylesheet is reloaded on every call into the one shared XslCompiledTransform, so
          // a single instance can serve different stylesheets one call at a time.
          xslt.Load(reader);
          using (XmlReader input = XmlReader.Create(inputFilePath.FullName, inputSettings))
          {
            xslt.Transform(input, args, htmlOutput);
          }
          return htmlOutput.ToString();
        }
      }
    }
  }
}
