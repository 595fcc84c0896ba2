/*
 * Resource key of the bundled wkhtmltopdf executable, which extracts as wkhtmltopdf.exe.
 */
namespace Components.ReportConfig.Util
{
  public static class Constants
  {
    public static readonly string WKHTML2PDF_RESOURCE_NAME = "wkhtmltopdf__exe";
  }
}
