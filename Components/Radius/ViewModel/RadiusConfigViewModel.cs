/*
 * Manages the RADIUS server list: it reads the device's configuration with a remote command and
 * parses it into row view models, at most five. After validation it sends the edited rows back as
 * arguments of another remote command. Load and Save share one pattern: ConnectIfNecessary may ask
 * for credentials on the calling thread, then a BackgroundWorker opens the connection if needed
 * and runs the command. Its completion handler restores the UI state and reports the result. While
 * a command runs, Enable is false and the service is marked busy, and Save does nothing unless
 * Enable is true.
 */
using Components.Base.Util;
using Components.Base.ViewModel;
using Components.Radius.Properties;
using Components.Radius.Service;
using Components.Radius.Util;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Components.Radius.ViewModel
{
	public class RadiusConfigViewModel : ControlViewModelBase
	{
		private IRadiusConnectionService radiusConnectionService;
		private ObservableCollection<RadiusConfigRowViewModel> rows;

		private Boolean enable;
		private Boolean hasLoadedInfo;

		public RadiusConfigViewModel(IRadiusConnectionService radiusConnectionService)
		{
			this.radiusConnectionService = radiusConnectionService;
			rows = new ObservableCollection<RadiusConfigRowViewModel>();
			enable = true;
		}

		public ObservableCollection<RadiusConfigRowViewModel> Rows
		{
			get
			{
				return rows;
			}
			// Replacing or changing the collection raises Rows, which the view uses to refresh its
			// list.
			set
			{
				rows = value;
				RaisePropertyChanged("Rows");
			}
		}

		public Int32 MaxRows
		{
			get => 5;
		}

		public Boolean CanAddRows
		{
			get => rows.Count < MaxRows;
		}

		public String ServerHeader
		{
			get => Resources.Server_Address_Header;
		}

		public String SecretHeader
		{
			get => Resources.Secret_Header;
		}

		public String TimeoutHeader
		{
			get => Resources.Timeout_Header;
		}

		public String ApplyLabel
		{
			get => Resources.Apply;
		}

		public String ReadConfigLabel
		{
			get => Resources.Read_config;
		}

		public String AddServerLabel
		{
			get => Resources.Add_Server;
		}

		public String RadiusConfigurationLabel
		{
			get => Resources.Radius_Configuration;
		}

		public Boolean Enable
		{
			get
			{
				return enable;
			}
			set
			{
				if (enable != value)
				{
					enable = value;
					RaisePropertyChanged("Enable");
				}
			}
		}

		public Boolean HasLoadedInfo
		{
			get
			{
				return hasLoadedInfo;
			}
			set
			{
				if (hasLoadedInfo != value)
				{
					hasLoadedInfo = value;
					RaisePropertyChanged("HasLoadedInfo");
				}
			}
		}

		/// <summary>
		/// The locals result and commandResult are captured by both worker lambdas: DoWork writes
		/// them on a background thread and RunWorkerCompleted reads them afterwards.
		/// </summary>
		public void Load()
		{
			RadiusResult result;
			bool openConnection;

			ConnectIfNecessary(out result, out openConnection);

			// These steps run before the worker starts, so the UI stays locked and the status
			// shown for the whole run; the completion handler undoes each of them.
			radiusConnectionService.SetProcessRunning(true);
			RaiseEditStarted();
			RaiseUpdateStatus(Resources.Loading_radius_configuration_please_wait);
			ProgressBarVisibility = true;
			Enable = false;

			String commandResult = string.Empty;

			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += (s, args) =>
			{
				// If ConnectIfNecessary already failed, result is not OK, so neither remote step
				// runs and completion reports the failure.
				if (result == RadiusResult.RESULT_OK && openConnection)
				{
					// Open connection
					result = radiusConnectionService.OpenConnection(false);
				}

				// read the radiusd configuration
				if (result == RadiusResult.RESULT_OK)
				{
					result = radiusConnectionService.RunCommand("sudo radiusupdate getRadiusInfo", ref commandResult);
				}
			};
			backgroundWorker.RunWorkerCompleted += (s, args) =>
			{
				radiusConnectionService.SetProcessRunning(false);
				RaiseEditEnded();
				RaiseUpdateStatus(Resources.Administrative_Tools);
				ProgressBarVisibility = false;
				Enable = true;

				// Any failure empties the table, so earlier rows are not left looking like the
				// device's state.
				if(result != RadiusResult.RESULT_OK)
                {
					Rows.Clear();
                }

				switch (result)
				{
					case RadiusResult.RESULT_OK:
						HasLoadedInfo = true;
						LoadRadiusConfigValues(commandResult);
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoaded, this);
						break;

					case RadiusResult.RESULT_AUTHENTICATION_FAIL:
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoadFailed, this);
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
						break;

					case RadiusResult.RESULT_DISCONNECTED:
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoadFailed, this);
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
						break;

					// A read failure shows a message but sends no mediator notification, unlike
					// authentication and connection failures.
					case RadiusResult.RESULT_READ_INFO_NOK:
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_read_info_from_device);
						break;

					default:
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_load_radius_configuration);
						break;
				}
			};

			try
			{
				backgroundWorker.RunWorkerAsync();
			}
			catch
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
			}
			
		}

		/// <summary>
		/// A new connection is needed when none is open or when the connection's user is not the
		/// admin user. In either case, or when no password is stored, credentials are requested
		/// through the dialog event and read again afterwards. If the user or password is still
		/// empty, result becomes RESULT_NOK and the worker skips all remote calls.
		/// </summary>
		private void ConnectIfNecessary(out RadiusResult result, out Boolean openConnection)
		{
			result = RadiusResult.RESULT_OK;
			openConnection = !radiusConnectionService.IsConnected();
			openConnection = openConnection || radiusConnectionService.GetConnectionUser() != radiusConnectionService.GetAdminUser();
			string adminUser = radiusConnectionService.GetAdminUser();

			if (openConnection || String.IsNullOrEmpty(radiusConnectionService.GetConnectionPassword()))
			{
				// Request password
				RaiseOpenDialog(radiusConnectionService.GetAuthenticationWindowType(), adminUser);
				if (String.IsNullOrEmpty(radiusConnectionService.GetConnectionUser()) || String.IsNullOrEmpty(radiusConnectionService.GetConnectionPassword()))
				{
					result = RadiusResult.RESULT_NOK;
				}
			}
		}

		private void LoadRadiusConfigValues(String commandResult)
		{
			try
			{
				String[] servers = Regex.Matches(commandResult, @"[a-zA-Z\d.]+\s\S+\s[a-zA-Z\d.]+").Cast<Match>().Select(m => m.Value).ToArray();
                for (Int32 i = 0; i < servers.Length; i++)
                {
                    if (i <= MaxRows)
                    {
						RadiusConfigRowViewModel radiusConfigRowViewModel = new RadiusConfigRowViewModel();
						if(Rows.Count < (i + 1))
                        {
							Add(radiusConfigRowViewModel);
                        }

						Rows[i].FromString(servers[i]);
					}
                }
			}
			catch(Exception) 
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_load_radius_configuration);
			}
		}

		public void Save()
		{
			if (Enable == true && IsValid())
			{
				try
				{
					String parameters = Rows.Select(row => String.Format("{0} {1} {2}", row.Server, QuoteArgument(row.Secret), row.Timeout)).Aggregate((acc, x) => {
						if (acc.Length == 0)
						{
							acc = x;
						}
						else
						{
							acc = acc + " " + x;
						}
						return acc; 
					});

					SaveRadiusConfiguration(parameters);
				}
				catch(Exception)
				{
					GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_save_radius_configuration);
				}
			}
		}

		/// <summary>
		/// Wraps the value in single quotes for the remote shell. Each embedded quote becomes
		/// quote, backslash, quote, quote, which closes the quoted part, adds an escaped quote and
		/// reopens it, so ab'c becomes 'ab'\''c'.
		/// </summary>
		private static String QuoteArgument(String value)
		{
			return "'" + value.Replace("'", "'\\''") + "'";
		}

		/// <summary>
		/// Follows the same connect, run and report steps as Load, with the joined rows appended to
		/// the update command.
		/// </summary>
		private void SaveRadiusConfiguration(String servers)
		{
			RadiusResult result;
			bool openConnection;

			ConnectIfNecessary(out result, out openConnection);

			radiusConnectionService.SetProcessRunning(true);
			RaiseEditStarted();
			RaiseUpdateStatus(Resources.Saving_radius_configuration_please_wait);
			ProgressBarVisibility = true;
			Enable = false;

			String commandResult = string.Empty;

			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += (s, args) =>
			{
				if (result == RadiusResult.RESULT_OK && openConnection)
				{
					// Open connection
					result = radiusConnectionService.OpenConnection(false);
				}

				// send the radius configuration
				if (result == RadiusResult.RESULT_OK)
				{
					result = radiusConnectionService.RunCommand(String.Format("sudo radiusupdate {0}", servers), ref commandResult);
				}
			};
			backgroundWorker.RunWorkerCompleted += (s, args) =>
			{
				radiusConnectionService.SetProcessRunning(false);
				RaiseEditEnded();
				RaiseUpdateStatus(Resources.Administrative_Tools);
				ProgressBarVisibility = false;
				Enable = true;

				switch (result)
				{
					case RadiusResult.RESULT_OK:
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoaded, this);
						GetService<IMessageBoxService>().ShowInfoMessage(Resources.Radius_Configuration_successfully_sent);

						// Reloading after success replaces the edited rows with what the device
						// now reports.
						Reload();
						break;
					case RadiusResult.RESULT_AUTHENTICATION_FAIL:
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoadFailed, this);
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Authentication_fail);
						break;

					case RadiusResult.RESULT_DISCONNECTED:
						Mediator.NotifyColleagues(ViewModelMessages.RadiusLoadFailed, this);
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_connect_to_device);
						break;

					case RadiusResult.RESULT_READ_INFO_NOK:
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_read_info_from_device);
						break;

					default:
						GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unable_to_save_radius_configuration);
						break;
				}
			};

			try
			{
				backgroundWorker.RunWorkerAsync();
			}
			catch
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.An_illegal_operation_was_performed_See_log_for_details);
			}
		}

		/// <summary>
		/// Clearing first lets Load fill the table from index 0 with newly added rows.
		/// </summary>
		public void Reload()
		{
			Rows.Clear();
			Load();
		}

		public void Add()
		{
			Add(new RadiusConfigRowViewModel());
		}

		/// <summary>
		/// A null model is replaced by a default row. At MaxRows the row is refused with a message
		/// instead of being added.
		/// </summary>
		public void Add(RadiusConfigRowViewModel model)
		{
			if (Rows.Count < MaxRows)
			{
				if (model == null)
				{
					model = new RadiusConfigRowViewModel();
				}

				Rows.Add(model);
				RaisePropertyChanged("Rows");
				RaisePropertyChanged("CanAddRows");
			}
			else
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.Maximum_Number_Of_Radius_Servers);
			}
		}

		/// <summary>
		/// Removing a row that is not in the list changes nothing but still raises both
		/// notifications.
		/// </summary>
		public void Remove(RadiusConfigRowViewModel model)
		{
			Rows.Remove(model);
			RaisePropertyChanged("Rows");
			RaisePropertyChanged("CanAddRows");
		}

		/// <summary>
		/// The checks run in order, and the first failure shows its message and returns false:
		/// every row must be valid, the timeout sum must stay within MAX_TOTAL_RADIUS_TIMEOUT, and
		/// no address may repeat.
		/// </summary>
		public Boolean IsValid()
		{
			// Test validity
			if (Rows.Any(row => !row.IsValid))
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.Invalid_Parameter);
				return false;
			}

			if (Rows.Select(row => row.Timeout).Sum() > Util.Constants.MAX_TOTAL_RADIUS_TIMEOUT)
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.Timeout_sum_exceeded);
				return false;
			}

			// Check for duplicate server entries
			List<String> Seen = new List<String>();
			// Any stops at the first address already in Seen. Comparison is exact text, so
			// differently written forms of one address are not caught.
			if (Rows.Any(row =>
			{
				if (Seen.Contains(row.Server))
				{
					return true;
				}
				
				Seen.Add(row.Server);

				return false;
			}))
			{
				GetService<IMessageBoxService>().ShowErrorMessage(Resources.Unique_server_address);
				return false;
			}


			return true;
		}
	}
}
