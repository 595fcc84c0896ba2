using Components.ReportConfig.Util;
using System.Linq;

namespace Components.ReportConfig.Objects
{
  public abstract class AbstractReportInput
  {
    public abstract StyleSheet.Type Style { get; }
    public abstract byte[] ToByteArray();

    protected string Text { get; set; }

    public string FileName
    {
      get { return string.Format("{0}.{1}", FileNamePrefix, FileNameSuffix); }
    }

    public string FileNamePrefix
    {
      get { return System.Enum.GetName(typeof(StyleSheet.Type), Style); }
    }

    public string FileNameSuffix
    {
      get { return StyleSheet.FILE_TYPE[Style]; }
    }

    public AbstractReportInput(string text)
    {
      Text = text;
    }
  }

  public class SclReportInput : AbstractReportInput
  {
    public override StyleSheet.Type Style
    {
      get { return StyleSheet.Type.SCL; }
    }

    public SclReportInput(string text) : base(text)
    {}

    public override byte[] ToByteArray()
    {
      return System.Text.Encoding.UTF8.GetBytes(Text);
    }
  }

  public class StReportInput : AbstractReportInput
  {
    private static readonly string tab = "\t";

    public override StyleSheet.Type Style
    {
      get { return StyleSheet.Type.ST; }
    }

    public StReportInput(string text) : base(text)
    {}

    private System.Collections.Generic.List<Line> GetLines()
    {
      var lines = new System.Collections.Generic.List<Line>();

      foreach (var line in Text.Split('\n'))
      {
        var text = line;
        var tabs = text.Count(val => val == tab[0]);
        
        text = text.Replace(tab, string.Empty);
        
        lines.Add(new Line()
        {
          Value = text,
          tabs = tabs.ToString()
        });
      }
      
      return lines;
    }

    public override byte[] ToByteArray()
    {
      return System.Text.Encoding.UTF8.GetBytes(TextToXml());
    }

    private string TextToXml()
    {
      var structuredFile = new StructuredFile()
      {
        Line = GetLines().ToArray()
      };

      var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(StructuredFile));
      using (var writer = new Base.Util.Utf8StringWriter())
      {
        xmlSerializer.Serialize(writer, structuredFile);
        return writer.GetStringBuilder().ToString();
      }
    }
  }
  
  [System.Serializable]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
  [System.Diagnostics.DebuggerStepThroughAttribute]
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/ReportConfig/StructuredFile.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("ST",
    Namespace="http://schemas.example/ReportConfig/StructuredFile.xsd",
    IsNullable=false)]
  public class StructuredFile
  {
    private Line[] lineField;

    [System.Xml.Serialization.XmlElementAttribute("Line")]
    public Line[] Line
    {
      get
      {
        return this.lineField;
      }
      set
      {
        this.lineField = value;
      }
    }
  }

  /// <summary>
  /// One line of a structured file: its text and its indentation (number of tabs)
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.example/ReportConfig/StructuredFile.xsd")]
  public class Line
  {
    [System.Xml.Serialization.XmlAttributeAttribute]
    public string tabs { get; set; }

    [System.Xml.Serialization.XmlTextAttribute]
    public string Value { get; set; }
  }
}
