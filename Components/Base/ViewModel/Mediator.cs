/*
 * Lets view models talk without referencing each other. A component registers a callback for a
 * message value on the shared Mediator instance, and NotifyColleagues calls every callback
 * registered for that value with the given argument. The callback table is locked during
 * registration and lookup, but the callbacks themselves run outside the lock on a snapshot.
 */
using System;
using System.Collections.Generic;

namespace Components.Base.ViewModel
{
    /// <summary>
    /// Messages exchanged between view models through the mediator
    /// </summary>
    public enum ViewModelMessages
    {
        ActiveConfigurationChanged,
        CheckedItem,
        CloseColumnConfiguration,
        CloseSettings,
        CommunicationChanged,
        ConfigurationHistory,
        ConnectDisconnect,
        ConnectionChanged,
        DataChanging,
        DeviceConfigurationSent,
        DeviceHasConnected,
        DeviceHasDisconnected,
        DISCONNECTED,
        Disconnect,
        HideProgressDialog,
        LanguageChanged,
        RadiusLoaded,
        RadiusLoadFailed,
        REFRESH_USER,
        UncheckedItem,
        UpdateDeviceStatus,
        UpdateNumberOfPMUsEnabled
    }

    /// <summary>
    /// Delivers a message to the callbacks registered for it
    /// </summary>
    public class Mediator<T>
    {
        /// <summary>
        /// There is one instance per closed generic type, so Mediator&lt;ViewModelMessages&gt; and
        /// any other Mediator&lt;T&gt; keep separate tables.
        /// </summary>
        private static readonly Mediator<T> instance = new Mediator<T>();

        private readonly Dictionary<T, List<Action<object>>> callbacks = new Dictionary<T, List<Action<object>>>();

        public static Mediator<T> Instance
        {
            get { return instance; }
        }

        public void Register(T message, Action<object> callback)
        {
            Register(message, callback, false);
        }

        /// <summary>
        /// Registers a callback for a message
        /// </summary>
        /// <param name="unique">When true, the callback replaces the ones registered before for this message</param>
        public void Register(T message, Action<object> callback, bool unique)
        {
            lock (callbacks)
            {
                List<Action<object>> list;
                if (!callbacks.TryGetValue(message, out list))
                    callbacks[message] = list = new List<Action<object>>();
                if (unique)
                    list.Clear();
                list.Add(callback);
            }
        }

        public void Unregister(T message, Action<object> callback)
        {
            lock (callbacks)
            {
                List<Action<object>> list;
                if (callbacks.TryGetValue(message, out list))
                    list.Remove(callback);
            }
        }

        public void NotifyColleagues(T message, object args)
        {
            List<Action<object>> list;
            lock (callbacks)
            {
                if (!callbacks.TryGetValue(message, out list))
                    return;
                // The copy lets a callback register or unregister while the loop runs without
                // changing the list being enumerated. It also keeps the lock from being held while
                // callbacks execute.
                list = new List<Action<object>>(list);
            }
            foreach (Action<object> callback in list)
                callback(args);
        }
    }
}
