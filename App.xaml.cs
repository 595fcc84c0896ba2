using DR60Configurator.Extra;
using DR60Configurator.View;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace DR60Configurator
{
    /// <summary>
    /// Registers the services, applies the saved culture and opens the start window.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ServiceInjector.InjectServices();

            string culture = Settings.AppCulture;
            if (!string.IsNullOrEmpty(culture))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(culture);
            }

            new StartWindow().Show();
        }
    }
}
