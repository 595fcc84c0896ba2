/*
 * Keeps one shared stack of EventHandler delegates and invokes them when the current application
 * domain unloads or the process exits. The static constructor creates the lock and then the single
 * instance, whose constructor subscribes SingletonDomainUnload to both events. AddHandler pushes
 * under that lock, and the unload handler enumerates under the same lock, so registration and
 * invocation never overlap. A serializable exception type with no members of its own is declared
 * alongside.
 */
namespace CrtImplementationDetails
{
    using System;
    using System.Collections;

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        /// <summary>
        /// Needed for deserialization; it only forwards to the base Exception.
        /// </summary>
        protected OpenMPWithMultipleAppdomainsException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}

namespace CrtImplementationDetails
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Threading;

    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the try/finally as a constrained execution region, so the finally that
            // releases the lock gets prepared ahead of time.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref flag is set only once the lock is really held, so the finally exits the
                // monitor only in that case.
                Monitor.Enter(@lock, ref lockTaken);
                // Prepares the delegate now so it can later run inside the unload handler's
                // constrained region.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            // The lock is assigned first because the instance constructor subscribes handlers that
            // take it.
            CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
        }

        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler e = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += e;
            // The same delegate handles both events, so if both fire, every registered handler
            // runs once per event.
            AppDomain.CurrentDomain.ProcessExit += e;
        }

        [PrePrepareMethod, SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // A Stack enumerates from the top, so the most recently added handler runs first.
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler) enumerator.Current).Invoke(source, arguments);
                    }
                }
                finally
                {
                    // Disposes the enumerator only when it implements IDisposable.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
