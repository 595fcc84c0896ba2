/*
 * Status bar item that shows the state of a report run as an icon beside a progress bar. It
 * listens to a ReportBackgroundWorker. On Started it enables itself, shows the in-progress icon
 * and makes the bar indeterminate. On Finished it shows success in green or failure in red, then
 * starts a 10-second timer that disables the item again. Starting a new run stops that timer, so
 * an earlier run's delay can't disable the item mid-run.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Components.Base.Util;
using Components.Base.Properties;

namespace Components.ReportConfig.View 
{
  public class ReportStatusBarItem : StatusBarItem
  {
    private ReportBackgroundWorker worker;
    private BitmapImage failureImage = BitmapConversion.ToBitmapImage(ImageResources.report_cross);
    private Grid grid = new Grid();
    private Image image = new Image();
    private BitmapImage inProgressImage = BitmapConversion.ToBitmapImage(ImageResources.report_blue);
    private BitmapImage successImage = BitmapConversion.ToBitmapImage(ImageResources.report_blue_ok);
    /// <summary>
    /// With range 0 to 1, it is set to full below, so once it leaves indeterminate mode the whole
    /// bar shows the result colour.
    /// </summary>
    private ProgressBar bar = new ProgressBar()
    {
      Margin = new System.Windows.Thickness(5, 0, 5, 0),
      Width = 90,
      Minimum = 0,
      Maximum = 1
    };

    private DispatcherTimer disableDelay = new DispatcherTimer()
    {
      Interval = new TimeSpan(0, 0, 10)
    };

    public ReportStatusBarItem(ReportBackgroundWorker reportWorker)
    {
      worker = reportWorker;

      bar.Value = bar.Maximum;
      
      disableDelay.Tick += Disable;

      SetLayout();
      IsEnabled = false;

      worker.Started += OnStart;
      worker.Finished += OnFinished;
    }

    private void Disable(object sender, EventArgs e)
    {
      // Stopping here makes the timer fire only once per finished run.
      disableDelay.Stop();
      this.IsEnabled = false;
    }

    private void SetLayout()
    {
      grid.RowDefinitions.Add(new RowDefinition());
      int col = 0;

      // Each call adds one column and places the element in it, so the image takes column 0 and
      // the bar column 1.
      Action<UIElement> setItem = (elem) =>
      {
        grid.ColumnDefinitions.Add(new ColumnDefinition());
        grid.Children.Add(elem);
        Grid.SetRow(elem, 0);
        Grid.SetColumn(elem, col++);
      };

      setItem(image);
      setItem(bar);

      Content = grid;
    }

    private void OnFinished(object sender, RunWorkerCompletedEventArgs e)
    {
      // A run that threw or was cancelled counts as a failure; Result is only read otherwise.
      bool result = e.Error == null && !e.Cancelled && (bool)e.Result;

      image.Source =  result ? successImage : failureImage;
      bar.Foreground = result ? Brushes.Green : Brushes.Red;

      // Stops the animation so the full, coloured bar shows.
      bar.IsIndeterminate = false;
      
      disableDelay.Start();
    }

    private void OnStart(object sender, EventArgs e)
    {
      disableDelay.Stop();
      bar.IsIndeterminate = true;
      image.Source = inProgressImage;
      IsEnabled = true;
    }
  }
}
