using Services;

namespace DR60Configurator
{
    /// <summary>
    /// Service Injector.
    /// </summary>
    public static class ServiceInjector
    {
        /// <summary>
        /// Injects the services.
        /// </summary>
        public static void InjectServices()
        {
            // Registers one shared instance, so every GetService call for the message box service
            // resolves to it. This has to run before any view shows a message.
            ServiceContainer.Instance.AddService<IMessageBoxService>(new MessageBoxService());
        }
    }
}
