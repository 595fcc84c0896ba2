/*
 * Builds a device report as a PDF. Generate writes the SCL and ST texts as input files into the
 * build subdirectory and extracts the embedded resources. It then turns each input into an HTML
 * file beside it using the subclass's XSL stylesheet for that input type, and runs wkhtmltopdf
 * over the HTML files found there. Each step adds its logs to one Logs list, so the result is true
 * only when no failure or warning was logged. Subclasses supply the device type and the stylesheet
 * lookup, and may load further resource sets.
 */
using Components.ReportConfig.Objects;
using Components.ReportConfig.Util;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Components.ReportConfig
{
  public abstract class AbstractReport : Html2Pdf
  {
    public abstract Device.Type DeviceType { get; }
    protected abstract FileInfo XslModel(StyleSheet.Type type);
    public Xsl2Html xsl2Html = new Xsl2Html();

    private string BuildSubDir { get; set; }
    public decimal DriverVersion { get; private set; }

    protected override List<FileInfo> Htmls
    {
      // Picks up every .html file at the top of the build subdirectory, not only those written by
      // the current Generate call.
      get { return GetFilesFrom(BuildSubDir, "*.html", SearchOption.TopDirectoryOnly); }
    }
    protected override string Title
    {
      get { return System.Enum.GetName(typeof(Device.Type), DeviceType); }
    }
    protected override FileInfo WkHtml2Pdf
    {
      get { return GetFileInfo<Resources.Build.Resources>(Constants.WKHTML2PDF_RESOURCE_NAME); }
    }

    public AbstractReport(decimal driverVersion)
    {
      // Inputs and HTML go into the same subdirectory the build resources extract to, which is
      // where wkhtmltopdf also lands, so its working directory resolves the bare HTML names.
      BuildSubDir = GetSubDirFromNamespace<Resources.Build.Resources>();
      DriverVersion = driverVersion;
    }

    ~AbstractReport()
    {
      Clear();
    }

    public bool Generate(string scl, string st, string outputFilePath)
    {
      Logs logs = new Logs();

      var inputs = new List<AbstractReportInput>
      {
        new SclReportInput(scl),
        new StReportInput(st)
      };

      logs.AddRange(WriteInputs(inputs));
      
      // Must run before WriteHtmls and GeneratePdf, because the stylesheets and the executable
      // exist only once their resources are extracted.
      LoadResources();

      logs.AddRange(WriteHtmls(inputs));
      // Runs even when earlier steps logged failures.
      logs.Add(GeneratePdf(outputFilePath));

      return logs.IsSuccess;
    }

    protected virtual void LoadResources()
    {
      LoadResourcesFrom<Resources.Build.Resources>();
      LoadResourcesFrom<Resources.Common.Resources>();
    }

    private Logs WriteInputs(List<AbstractReportInput> inputs)
    {
      var logs = new Logs();

      inputs.ForEach(input =>
      {
        logs.AddRange(Write(BuildSubDir, input.FileName, input.ToByteArray()));
      });

      return logs;
    }

    private Logs WriteHtml(AbstractReportInput input)
    {
      var htmlName = string.Format("{0}.html", input.FileNamePrefix);

      var data = xsl2Html.Transform(
        GetFileInfo(BuildSubDir, input.FileName),
        XslModel(input.Style));

      return Write(BuildSubDir, htmlName, Encoding.UTF8.GetBytes(data));
    }

    private Logs WriteHtmls(List<AbstractReportInput> inputs)
    {
      var logs = new Logs();
      inputs.ForEach(input => logs.AddRange(WriteHtml(input)));
      return logs;
    }
  }
}
