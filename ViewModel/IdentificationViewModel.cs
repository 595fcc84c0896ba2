namespace DR60Configurator.ViewModel
{ 
    #region Using Directives

    using Components.Base.ViewModel;
    using DR60Configurator.Model;
    using System;
    using Properties = DR60Configurator.Util.Properties;

    #endregion // Using Directives

    /// <summary>
    /// Edits the device's identification, owner, operator and GPS data. The values live in an
    /// Identification instance, and these properties read from and write to it directly. Model,
    /// vendor, versions and serial number are read-only.
    /// </summary>
    public class IdentificationViewModel : ControlViewModelBase
    {
        #region Properties

        /// <summary>
        /// Gets the string that represents the LPHD Prefix label from the Resource file.
        /// </summary>
        public string PrefixLabel
        {
            get
            {
                return Properties.Resources.LphdPrefix;
            }
        }

        /// <summary>
        /// Gets the string that represents the Physical Device (LPHD) label from the Resource file.
        /// </summary>
        public string PhysicalDeviceLPHDLabel
        {
            get
            {
                return Properties.Resources.Physical_Device_LPHD;
            }
        }

        /// <summary>
        /// Gets the string that represents the Model label from the Resource file.
        /// </summary>
        public string ModelLabel
        {
            get
            {
                return Properties.Resources.Model;
            }
        }

        /// <summary>
        /// Gets the string that represents the Identifier label from the Resource file.
        /// </summary>
        public string IdentifierLabel
        {
            get
            {
                return Properties.Resources.Identifier;
            }
        }

        /// <summary>
        /// Gets the string that represents the Location label from the Resource file.
        /// </summary>
        public string LocationLabel
        {
            get
            {
                return Properties.Resources.Location;
            }
        }

        /// <summary>
        /// Gets the string that represents the Owner label from the Resource file.
        /// </summary>
        public string OwnerLabel
        {
            get
            {
                return Properties.Resources.Owner;
            }
        }

        /// <summary>
        /// Gets the string that represents the Vendor label from the Resource file.
        /// </summary>
        public string VendorLabel
        {
            get
            {
                return Properties.Resources.Vendor;
            }
        }

        /// <summary>
        /// Gets the string that represents the Hardware Version label from the Resource file.
        /// </summary>
        public string HardwareVersionLabel
        {
            get
            {
                return Properties.Resources.Hardware_Version;
            }
        }

        /// <summary>
        /// Gets the string that represents the Firmware Version label from the Resource file.
        /// </summary>
        public string FirmwareVersionLabel
        {
            get
            {
                return Properties.Resources.Firmware_Version;
            }
        }

        /// <summary>
        /// Gets the string that represents the Serial Number label from the Resource file.
        /// </summary>
        public string SerialNumberLabel
        {
            get
            {
                return Properties.Resources.Serial_Number;
            }
        }

        /// <summary>
        /// Gets the string that represents the EletricPowerSystem label from the Resource file.
        /// </summary>
        public string EletricPowerSystemLabel
        {
            get
            {
                return Properties.Resources.Electric_Power_System;
            }
        }

        /// <summary>
        /// Gets the string that represents the PrimaryOperator label from the Resource file.
        /// </summary>
        public string PrimaryOperatorLabel
        {
            get
            {
                return Properties.Resources.Primary_Operator;
            }
        }

        /// <summary>
        /// Gets the string that represents the SecondaryOperator label from the Resource file.
        /// </summary>
        public string SecondaryOperatorLabel
        {
            get
            {
                return Properties.Resources.Secondary_Operator;
            }
        }

        /// <summary>
        /// Gets the string that represents the Latitude label from the Resource file.
        /// </summary>
        public string LatitudeLabel
        {
            get
            {
                return Properties.Resources.Latitude;
            }
        }

        /// <summary>
        /// Gets the string that represents the Longitude label from the Resource file.
        /// </summary>
        public string LongitudeLabel
        {
            get
            {
                return Properties.Resources.Longitude;
            }
        }

        /// <summary>
        /// Gets the string that represents the Altitude label from the Resource file.
        /// </summary>
        public string AltitudeLabel
        {
            get
            {
                return Properties.Resources.Altitude;
            }
        }

        /// <summary>
        /// Gets the string that represents the Master Resource Id label from the Resource file.
        /// </summary>
        public string MasterResourceIdLabel
        {
            get
            {
                return Properties.Resources.Master_Resource_Id;
            }
        }

        /// <summary>
        /// Gets the device model.
        /// </summary>
        public string Model
        {
            get
            {
                return Identification.Model;
            }
        }

        /// <summary>
        /// Gets the device vendor.
        /// </summary>
        public string Vendor
        {
            get
            {
                return Identification.Vendor;
            }
        }

        /// <summary>
        /// Gets the device hardware version.
        /// </summary>
        public string HardwareVersion
        {
            get
            {
                return Identification.HardwareVersion;
            }
        }

        /// <summary>
        /// Gets the device firmware version.
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return Identification.FirmwareVersion;
            }
        }

        /// <summary>
        /// Gets the device serial number.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return Identification.SerialNumber;
            }
        }

        /// <summary>
        /// Numeric format used both for the GPS values and their tooltips. F1 keeps one decimal
        /// place, so 12.34 is stored as "12.3" and the limit 90 is shown as "90.0".
        /// </summary>
        private string format = "F1";

        /// <summary>
        /// Gets or sets the LPHD prefix.
        /// </summary>
        public string Prefix
        {
            get
            {
                return Identification.Prefix;
            }

            set
            {
                // Each setter writes to the Identification object only when the value differs, and
                // raises a change only then.
                if (Identification.Prefix != value)
                {
                    Identification.Prefix = value;
                    this.RaisePropertyChanged("Prefix");
                }
            }
        }

        /// <summary>
        /// Gets or sets the LPHD identifier.
        /// </summary>
        public string Identifier
        {
            get
            {
                return Identification.Identifier;
            }

            set
            {
                if (Identification.Identifier != value)
                {
                    Identification.Identifier = value;
                    this.RaisePropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// Gets or sets the LPHD Location.
        /// </summary>
        public string Location
        {
            get
            {
                return Identification.Location;
            }

            set
            {
                if (Identification.Location != value)
                {
                    Identification.Location = value;
                    this.RaisePropertyChanged("Location");
                }
            }
        }

        /// <summary>
        /// Gets or sets the LPHD Owner.
        /// </summary>
        public string Owner
        {
            get
            {
                return Identification.Owner;
            }

            set
            {
                if (Identification.Owner != value)
                {
                    Identification.Owner = value;
                    this.RaisePropertyChanged("Owner");
                }
            }
        }


        /// <summary>
        /// Gets or sets the EletricPowerSystem.
        /// </summary>
        public string EletricPowerSystem
        {
            get
            {
                return Identification.EletricPowerSystem;
            }

            set
            {
                if (Identification.EletricPowerSystem != value)
                {
                    Identification.EletricPowerSystem = value;
                    this.RaisePropertyChanged("EletricPowerSystem");
                }
            }
        }

        /// <summary>
        /// Gets or sets the PrimaryOperator.
        /// </summary>
        public string PrimaryOperator
        {
            get
            {
                return Identification.PrimaryOperator;
            }

            set
            {
                if (Identification.PrimaryOperator != value)
                {
                    Identification.PrimaryOperator = value;
                    this.RaisePropertyChanged("PrimaryOperator");
                }
            }
        }

        /// <summary>
        /// Gets or sets the SecondaryOperator.
        /// </summary>
        public string SecondaryOperator
        {
            get
            {
                return Identification.SecondaryOperator;
            }

            set
            {
                if (Identification.SecondaryOperator != value)
                {
                    Identification.SecondaryOperator = value;
                    this.RaisePropertyChanged("SecondaryOperator");
                }
            }
        }

        /// <summary>
        /// Gets or sets the MasterResourceId.
        /// </summary>
        public string MasterResourceId
        {
            get
            {
                return Identification.MasterResourceId;
            }

            set
            {
                if (Identification.MasterResourceId != value)
                {
                    Identification.MasterResourceId = value;
                    this.RaisePropertyChanged("MasterResourceId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the GPS Latitude.
        /// </summary>
        public string Latitude
        {
            get
            {
                return Identification.Latitude;
            }

            set
            {
                // The incoming text is compared before formatting. Typing "12.30" when "12.3" is
                // stored therefore still counts as a change and is rewritten to "12.3".
                if (Identification.Latitude != value)
                {
                    // decimal.Parse uses the current culture and throws on text that is not a
                    // number. Null or empty text is stored unchanged, so the field can be cleared.
                    Identification.Latitude = !string.IsNullOrEmpty(value) ? decimal.Parse(value).ToString(this.format) : value;
                    this.RaisePropertyChanged("Latitude");
                }
            }
        }

        /// <summary>
        /// Gets or sets the GPS Longitude.
        /// </summary>
        public string Longitude
        {
            get
            {
                return Identification.Longitude;
            }

            set
            {
                if (Identification.Longitude != value)
                {
                    // Same rule as Latitude: one decimal place, parsed in the current culture,
                    // with empty or null text kept as is.
                    Identification.Longitude = !string.IsNullOrEmpty(value) ? decimal.Parse(value).ToString(this.format) : value;
                    this.RaisePropertyChanged("Longitude");
                }
            }
        }

        /// <summary>
        /// Gets or sets the GPS Altitude.
        /// </summary>
        public string Altitude
        {
            get
            {
                return Identification.Altitude;
            }

            set
            {
                if (Identification.Altitude != value)
                {
                    // Same rule as Latitude: one decimal place, parsed in the current culture,
                    // with empty or null text kept as is.
                    Identification.Altitude = !string.IsNullOrEmpty(value) ? decimal.Parse(value).ToString(this.format) : value;
                    this.RaisePropertyChanged("Altitude");
                }
            }
        }

        /// <summary>
        /// Gets the string that represents the GPS Latitude TextBox tooltip.
        /// </summary>
        public string LatitudeToolTip
        {
            get
            {
                // Shows "-90.0 - 90.0" with the F1 format.
                return this.GetTooltip(-90m, 90m);
            }
        }

        /// <summary>
        /// Gets the string that represents the GPS Longitude TextBox tooltip.
        /// </summary>
        public string LongitudeToolTip
        {
            get
            {
                // Shows "-180.0 - 180.0" with the F1 format.
                return this.GetTooltip(-180m, 180m);
            }
        }

        /// <summary>
        /// Gets the string that represents the GPS Altitude TextBox tooltip.
        /// </summary>
        public string AltitudeToolTip
        {
            get
            {
                // Shows "0.0 - 10000.0" with the F1 format.
                return this.GetTooltip(decimal.Zero, 10000m);
            }
        }
        #endregion // Properties

        /// <summary>
        /// The field is named after its type, and the properties above reach it as Identification.
        /// It is created with the view model, so the properties can be read before Load runs.
        /// </summary>
        private Identification Identification = new Identification();
        /// <summary>
        /// Update View Data.
        /// Call this method when is needed that the view update its data.
        /// </summary>
        public void Load()
        {
            // Reloads the stored values, then raises a change for every bound property, since
            // their getters read straight from the reloaded object. A property left out of this
            // list would keep showing the old value.
            this.Identification.Load();
            this.RaisePropertyChanged("Model");
            this.RaisePropertyChanged("Vendor");
            this.RaisePropertyChanged("HardwareVersion");
            this.RaisePropertyChanged("FirmwareVersion");
            this.RaisePropertyChanged("SerialNumber");
            this.RaisePropertyChanged("Prefix");
            this.RaisePropertyChanged("Identifier");
            this.RaisePropertyChanged("Location");
            this.RaisePropertyChanged("Owner");
            this.RaisePropertyChanged("EletricPowerSystem");
            this.RaisePropertyChanged("PrimaryOperator");
            this.RaisePropertyChanged("SecondaryOperator");
            this.RaisePropertyChanged("MasterResourceId");
            this.RaisePropertyChanged("Latitude");
            this.RaisePropertyChanged("Longitude");
            this.RaisePropertyChanged("Altitude");
        }

        /// <summary>
        /// Validation runs before saving, so an invalid value is never saved. Any exception from
        /// either step keeps the edit open and shows its message.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                this.Identification.Validate();
                this.Identification.Save();
                // The edit ends only after a successful save.
                RaiseEditEnded();
            }
            catch (Exception ex)
            {
                this.GetService<Services.IMessageBoxService>().ShowErrorMessage(ex.Message);
                // When the exception carries a "ParameterName" entry in its Data, that value is
                // passed on as the name of the control to focus.
                if (ex.Data.Contains("ParameterName"))
                {
                    this.RaiseSetFocusRequested(ex.Data["ParameterName"].ToString());
                }
            }
        }

        /// <summary>
        /// Formats the tooltip with a line like this: 'minimumValue - maximumValue'.
        /// </summary>
        /// <param name="min">The minimum value.</param>
        /// <param name="max">The maximum value.</param>
        /// <returns>The formatted string.</returns>
        private string GetTooltip(decimal min, decimal max)
        {
            // Any formatting failure yields an empty tooltip instead of an exception escaping a
            // binding.
            try
            {
                return min.ToString(this.format) + " - " + max.ToString(this.format);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
