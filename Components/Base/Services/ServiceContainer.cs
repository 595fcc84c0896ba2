/*
 * Process-wide registry that keeps one service implementation per contract type, shared through
 * the static Instance.
 */
using System;
using System.Collections.Generic;

namespace Services
{
    /// <summary>
    /// Holds the services shared by the view models (one instance per contract).
    /// </summary>
    public class ServiceContainer
    {
        public static readonly ServiceContainer Instance = new ServiceContainer();

        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService<TServiceContract>(TServiceContract implementation) where TServiceContract : class
        {
            // Uses indexer assignment, so registering the same contract again replaces the earlier
            // implementation instead of throwing.
            services[typeof(TServiceContract)] = implementation;
        }

        public TServiceContract GetService<TServiceContract>() where TServiceContract : class
        {
            object service;
            // TryGetValue leaves service null for an unregistered contract, so GetService returns
            // null rather than throwing.
            services.TryGetValue(typeof(TServiceContract), out service);
            return service as TServiceContract;
        }
    }
}
