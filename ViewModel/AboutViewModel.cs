using Components.Base.ViewModel;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System;

namespace DR60Configurator.ViewModel
{
    /// <summary>
    /// Manages the "About" Window
    /// </summary>
    public class AboutViewModel : ControlViewModelBase
    {
        /// <summary>
        /// Returns a string that describes the related control
        /// </summary>
        public string TitleLabel 
        { 
            get
            {  
                return string.Format("{0} {1}", Resources.About, "DR60 Configurator");
            }
        }

        /// <summary>
        /// Returns a string that describes the software version
        /// </summary>
        public string VersionLabel 
        { 
            get
            { 
                try
                {
					// A failure to read the software version yields an empty label instead of an
					// exception in the binding.
					return string.Format("{0} {1}", Resources.Version, DR60Utility.GetSoftwareVersion());
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        
        /// <summary>
        /// Returns a string that describes the formal copyright
        /// </summary>
        public string CopyrightLabel 
        { 
            get
            {
				return string.Format("© {0} {1} {2} {3}", "2026", "Example Vendor", Resources.And_or_its_affiliates, AllRightText);
            }
        }

        /// <summary>
        /// Returns a string that describes the formal trademark
        /// </summary>
        public string TrademarkLabel 
        { 
            get
            {
                return Resources.GE_is_a_trademark_of_General_Electric_Company_and_is_used_under_trademark_license;
            }
        }

        /// <summary>
        /// Returns the URL of the company web page
        /// </summary>
        public string URL 
        { 
            get
            {
				return "https://www.vendor.example";
            }
        }        
        
        /// <summary>
        /// Close the About Window
        /// </summary>
        protected override void OkClick()
        {
            // Passing true closes the window with a positive result; the about box has nothing to
            // save.
            RaiseCloseRequested(true);
        }

        /// <summary>
        /// Returns the string "All right reserved"
        /// </summary>
        public string AllRightText
        { 
            get
            {
                return Resources.All_rights_reserved;
            }
        }
    }
}
