/*
 * For each input type, gives the resource key of its XSL stylesheet and the file extension its
 * input is written with.
 */
using System.Collections.Generic;

namespace Components.ReportConfig.Util
{
  public static class StyleSheet
  {
    public enum Type
    {
      SCL, ST, DNP3
    }

    public static readonly Dictionary<Type, string> DEFAULT_REPORT_MODELS = new Dictionary<Type, string>()
    {
      { Type.SCL, "SCLModel__xsl" },
      { Type.ST, "STModel__xsl" },
      { Type.DNP3, "DNP3Model__xsl" }
    };

    /// <summary>
    /// SCL text is written as a .cid file, and ST text is written as XML after serialization.
    /// </summary>
    public static readonly Dictionary<Type, string> FILE_TYPE = new Dictionary<Type, string>()
    {
      { Type.SCL, "cid" },
      { Type.ST, "xml" },
      { Type.DNP3, "xml" }
    };
  }
}
