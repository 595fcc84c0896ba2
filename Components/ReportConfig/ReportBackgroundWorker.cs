/*
 * Runs report generation on a BackgroundWorker. Start records the output name, raises Started on
 * the calling thread and queues the StartData. Run creates the report through ReportFactory and
 * stores Generate's bool as the worker result, which Finished passes on with the completion
 * arguments.
 */
using System;
using System.ComponentModel;
using Components.ReportConfig.Util;

namespace Components.ReportConfig
{
  public class ReportBackgroundWorker
  {
    /// <summary>
    /// Empty default handlers let the events be raised without null checks.
    /// </summary>
    public event EventHandler Started = (e, i) => { };
    public event RunWorkerCompletedEventHandler Finished = (e, i) => { };

    private BackgroundWorker worker = new BackgroundWorker();

    public string LastOutputFilename { get; set; }
    public bool IsBusy { get { return worker.IsBusy; } }

    public ReportBackgroundWorker()
    {
      worker.DoWork += Run;
      worker.RunWorkerCompleted += Completed;
    }

    public void Start(StartData data)
    {
      LastOutputFilename = data.OutputFilename;
      Started(this, EventArgs.Empty);
      // A BackgroundWorker throws if started while busy, so callers should check IsBusy first.
      worker.RunWorkerAsync(data);
    }

    private void Run(object sender, DoWorkEventArgs e)
    {
      StartData input = (e.Argument as StartData);
      var report = ReportFactory.Create(input.DeviceType, input.DriverVersion);

      if (report == null)
      {
        // A device without a generator yields false instead of an error.
        e.Result = false;
        return;
      }

      e.Result = report.Generate(input.SCL, input.ST, input.OutputFilename);
      // Skipped if Generate throws; the exception then reaches Finished through the completion
      // arguments' Error.
      report.Clear();
    }

    private void Completed(object sender, RunWorkerCompletedEventArgs e)
    {
      Finished(this, e);
    }

    public class StartData
    {
      public Device.Type DeviceType { get; set; }
      public decimal DriverVersion { get; set; }
      public string SCL { get; set; }
      public string ST { get; set; }
      public string OutputFilename { get; set; }
    }
  }
}
