/*
 * Holds one RADIUS server row (address, shared secret and timeout) with change notification for
 * binding. Setting the address recomputes the lowest allowed timeout, which differs for the
 * loopback address. Rows are written to and read from a space-separated "server secret timeout"
 * string. IsValid checks the timeout and secret length against fixed bounds and the address
 * against Utility.ValidateIpAddress.
 */
using Components.Base.Util;
using Components.Base.ViewModel;
using Components.Radius.Properties;
using System;

namespace Components.Radius.ViewModel
{
	public class RadiusConfigRowViewModel : ControlViewModelBase
	{
		private String server;
		private String secret;
		private Int32 timeout;
		private Int32 timeoutMinimum;

		/// <summary>
		/// Server is set through its property so TimeoutMinimum gets computed, while timeout and
		/// secret go straight to the fields.
		/// </summary>
		public RadiusConfigRowViewModel()
		{
			Server = DefaultServer;
			timeout = 3;
			secret = DefaultSecret;
		}

		/// <summary>
		/// A null server leaves the field unchanged, so the setter logic never runs and
		/// TimeoutMinimum stays 0.
		/// </summary>
		public RadiusConfigRowViewModel(String server, String secret, Int32 timeout)
		{
			Server = server;
			this.secret = secret;
			this.timeout = timeout;
		}
		public String RemoveLabel
		{
			get => Resources.Remove_Server_Action;
		}

        public String Server
        {
            get
            {
                return server;
            }
            set
            {
                if (server != value)
                {
                    server = value;
                    RaisePropertyChanged("Server");

                    if (server == "127.0.0.1")
                    {
                        TimeoutMinimum = Util.Constants.MINIMUM_RADIUS_TIMEOUT_FOR_LOOPBACK;
                    }
                    else
                    {
                        TimeoutMinimum = Util.Constants.MINIMUM_RADIUS_TIMEOUT;
                    }
                }
            }
        }

		public String Secret
		{
			get
			{
				return secret;
			}
			set
			{
				if (secret != value)
				{
					secret = value;
					RaisePropertyChanged("Secret");
				}
			}
		}
		public Int32 Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				if (timeout != value)
				{
					timeout = value;
					RaisePropertyChanged("Timeout");
				}
			}
		}

        /// <summary>
        /// Produces the layout FromString parses. A secret containing a space would split into more
        /// than three parts when read back.
        /// </summary>
        public override string ToString()
        {
			return String.Format("{0} {1} {2}", server, secret, timeout);
		}

		public void FromString(string line)
		{
			if (line == null || line.Length == 0)
			{
				throw new ArgumentNullException("line");
			}

			// Splitting on single spaces means two spaces in a row create an empty entry and fail
			// the count check.
			String[] entries = line.Split(' ');
			if (entries.Length != 3)
			{
				throw new ArgumentException(String.Format("Wrong number of parameters expected 3 got {0}", entries.Length));
			}

			if (!Utility.ValidateIpAddress(entries[0]))
			{
				throw new Exception("Invalid IP");
			}

			// All checks and the parse happen before any field is written, so a bad address or a
			// non-numeric timeout throws and leaves the row as it was.
			Int32 timeout = Int32.Parse(entries[2]);

			// The address goes through Server so TimeoutMinimum is recalculated; secret and
			// timeout fields are written directly, so no change notifications are raised for them.
			Server = entries[0];
			this.secret = entries[1];
			this.timeout = timeout;

		}
		public string DefaultSecret
		{
			get => "secret";
		}
		public string DefaultServer
		{
			get => "127.0.0.1";
		}

		public Int32 TimeoutMinimum
		{
			get
			{
				return timeoutMinimum;
			}
			set
			{
				if (timeoutMinimum != value)
				{
					timeoutMinimum = value;
					RaisePropertyChanged("TimeoutMinimum");
				}
			}
		}

		public Int32 TimeoutMaximum
		{
			get => Util.Constants.MAXIMUM_RADIUS_TIMEOUT;
		}

		public Int32 SecretMinLength
		{
			get => Util.Constants.MINIMUM_RADIUS_SECRET_LENGTH;
		}

		public int SecretMaxLength
		{
			get => Util.Constants.MAXIMUM_RADIUS_SECRET_LENGTH;
		}

		/// <summary>
		/// All three conditions must hold. The result is computed on each read, so it follows later
		/// edits without its own notification.
		/// </summary>
		public Boolean IsValid
		{
			get
			{
				return timeout >= TimeoutMinimum && timeout <= TimeoutMaximum
					&& secret.Length >= SecretMinLength && secret.Length <= SecretMaxLength
					&& Utility.ValidateIpAddress(server);
			}
		}
    }
}
