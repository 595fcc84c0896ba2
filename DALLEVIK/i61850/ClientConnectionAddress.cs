/*
 * Wraps a pointer to a native client connection address and exposes each of its fields as a
 * property that forwards to a matching Module1 getter or setter. Every member works through the
 * shared m_clientAddress pointer, so it must point at a live native object before any property is
 * read or written. String setters copy the managed text into a temporary ANSI buffer, hand its
 * pointer across, and free it right away, while getters copy the returned native text into a new
 * managed string. Disposal is routed to NativeDispose or NativeFinalize depending on whether it
 * was called explicitly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using dallevik;
namespace DALLEVIK.i61850
{
    public partial class ClientConnectionAddress:IDisposable
    {
        public unsafe String ServerName
        {
            set
            {
                // The ANSI copy lives only for the duration of the call, because it is freed on
                // the next line; a null value gives a zero pointer, which is passed on as is and
                // which FreeHGlobal ignores.
                sbyte* s = (sbyte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerName(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                // PtrToStringAnsi copies the characters up to the first zero byte, so the returned
                // string stays valid after the native buffer changes; a zero pointer comes back as
                // null.
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerName(m_clientAddress));
            }
        }
        public unsafe String ServerIPAddress
        {
            set
            {
                // Follows the same buffer pattern as ServerName: allocate an ANSI copy, pass it,
                // then free it immediately after the native setter returns.
                sbyte* s = (sbyte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerIPAddress(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerIPAddress(m_clientAddress));
            }
        }
        public unsafe int ServerAPInvokeID
        {
            set
            {
                // The int setters in this class always pass true as the third argument; the
                // getters return the stored value without checking it.
                Module1.SetServerAPInvokeID(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetServerAPInvokeID(m_clientAddress);
            }
        }

        public unsafe int ServerAEInvokeID
        {
            set
            {
                Module1.SetServerAEInvokeID(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetServerAEInvokeID(m_clientAddress);
            }
        }
        public unsafe String ServerAppTitle
        {
            set
            {
                // From here on the string setters cast the buffer to byte* rather than sbyte*,
                // matching a different pointer type in the native setter signature; the buffer
                // contents and lifetime are the same.
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerAppTitle(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerAppTitle(m_clientAddress));
            }
        }
        public unsafe int ServerAEQual
        {
            set
            {
                Module1.SetServerAEQual(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetServerAEQual(m_clientAddress);
            }
        }
        public unsafe String ServerSSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerSSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerSSelector(m_clientAddress));
            }
        }
        public unsafe String ServerPSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerPSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerPSelector(m_clientAddress));
            }
        }
        public unsafe String ServerTSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetServerTSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetServerTSelector(m_clientAddress));
            }
        }

        public unsafe int ClientAPInvokeID
        {
            set
            {
                Module1.SetClientAPInvokeID(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetClientAPInvokeID(m_clientAddress);
            }
        }

        public unsafe int ClientAEInvokeID
        {
            set
            {
                Module1.SetClientAEInvokeID(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetClientAEInvokeID(m_clientAddress);
            }
        }
        public unsafe String ClientAppTitle
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetClientAppTitle(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetClientAppTitle(m_clientAddress));
            }
        }
        public unsafe int ClientAEQual
        {
            set
            {
                Module1.SetClientAEQual(m_clientAddress, value, true);
            }
            get
            {
                return Module1.GetClientAEQual(m_clientAddress);
            }
        }
        public unsafe String ClientSSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetClientSSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetClientSSelector(m_clientAddress));
            }
        }
        public unsafe String ClientPSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetClientPSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetClientPSelector(m_clientAddress));
            }
        }
        public unsafe String ClientTSelector
        {
            set
            {
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetClientTSelector(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetClientTSelector(m_clientAddress));
            }
        }
        public unsafe AuthenticationMechanism AuthMechanism
        {
            set
            {
                // The cast converts between the public AuthenticationMechanism enum and
                // EnumDefs.AuthMechanism by their underlying number, so the two enums must keep
                // matching values; no range check is done, so an undefined number passes straight
                // through in both directions.
                Module1.SetAuthMechanism(m_clientAddress, (EnumDefs.AuthMechanism)value);
            }
            get
            {
                return (AuthenticationMechanism)Module1.GetAuthMechanism(m_clientAddress);
            }
        }
        public unsafe String AuthPassword
        {
            set
            {
                // The password text is copied into unmanaged memory only for this call and freed
                // immediately afterwards.
                byte* s = (byte*)Marshal.StringToHGlobalAnsi(value).ToPointer();
                Module1.SetAuthPassword(m_clientAddress, s);
                Marshal.FreeHGlobal((IntPtr)s);
            }
            get
            {
                return Marshal.PtrToStringAnsi((IntPtr)Module1.GetAuthPassword(m_clientAddress));
            }
        }
        /// <summary>
        /// Raw pointer to the native address object that every property reads and writes; nothing
        /// in this class checks it for null before use.
        /// </summary>
        internal unsafe dallevik.ClientConnectionAddress* m_clientAddress;
        internal bool m_free;

        /// <summary>
        /// The parameterless constructor always throws, so it can never produce a usable instance;
        /// m_free is set to false before the throw.
        /// </summary>
        internal ClientConnectionAddress()
        {
            m_free = false;
            throw new System.Exception("No default constructor");
        }

        #region IDisposable Members
        /// <summary>
        /// MarshalAs U1 marshals the flag as a single byte; the attribute lets this method handle
        /// corrupted-state exceptions raised during native cleanup.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True means an explicit Dispose call and goes to NativeDispose; false goes to
            // NativeFinalize, the path used when cleanup is not requested explicitly.
            if (disposing)
                NativeDispose();
            else
            {
                NativeFinalize();
            }
        }


        public void Dispose()
        {
            // Native cleanup runs first, and only then is finalization suppressed, so the object
            // is not handed to the finalizer after its native resources have already been
            // released.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
