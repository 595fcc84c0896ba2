/*
 * Turns a set of HTML files into one PDF by running wkhtmltopdf as a child process. Subclasses
 * supply the HTML files, the document title and the executable's location. GeneratePdf builds the
 * command line, blocks until the process exits and maps the exit code to a single Log for the
 * output file.
 */
using Components.ReportConfig.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Components.ReportConfig.Objects
{
  public abstract class Html2Pdf : ResourcesManager
  {
    protected abstract List<FileInfo> Htmls { get; }
    protected abstract string Title { get; }
    protected abstract FileInfo WkHtml2Pdf { get; }

    private string HtmlFilesName
    {
      get
      {
        // Only bare file names are passed, quoted for spaces, so they must sit in the executable's
        // directory, which is the working directory.
        var filesname = Htmls.ConvertAll((FileInfo html) =>
        {
          return string.Format("\"{0}\"", html.Name);
        });

        return string.Join(" ", filesname);
      }
    }

    protected Log GeneratePdf(string outputFilePath)
    {
      Func<Log.Status.Type, Log.Message.Type, Log> createLog = (Log.Status.Type status, Log.Message.Type message) =>
      {
        return new Log()
        {
          ObjectType = Log.Object.Type.File,
          OperationType = Log.Operation.Type.WkHtml2Pdf,
          StatusType = status,
          MessageType = message,
          ResourceInfo = new FileInfo(outputFilePath)
        };
      };

      // With title DR60 and files a.html and b.html this gives: --title "DR60" toc "a.html"
      // "b.html" "out.pdf", where toc asks for a table of contents before the pages.
      var arguments = string.Format("--title \"{0}\" toc {1} \"{2}\"",
        Title, HtmlFilesName, outputFilePath);

      var wkhtml2pdf = WkHtml2Pdf;

      Process process = new Process();
      process.StartInfo.WorkingDirectory = wkhtml2pdf.Directory.FullName;
      process.StartInfo.FileName = Path.Combine(wkhtml2pdf.Directory.FullName, wkhtml2pdf.Name);
      process.StartInfo.Arguments = arguments;
      process.StartInfo.RedirectStandardInput = false;
      process.StartInfo.RedirectStandardOutput = false;
      process.StartInfo.RedirectStandardError = false;
      process.StartInfo.CreateNoWindow = true;
      process.StartInfo.UseShellExecute = false;
      process.Start();
      process.WaitForExit();

      // Output streams aren't captured, so any nonzero exit is reported only as UnknownError.
      if (process.ExitCode != 0)
      {
        return createLog(
          Log.Status.Type.Failure,
          Log.Message.Type.UnknownError);
      }

      return createLog(Log.Status.Type.Success, Log.Message.Type.None);
    }
  }
}
