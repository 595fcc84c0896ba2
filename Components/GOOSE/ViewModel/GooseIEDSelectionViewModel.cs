/*
 * Holds the IED names offered in a subscription selection dialog, each wrapped in an IEDData entry
 * that starts enabled. OkClick copies the names of entries that are still enabled into
 * selectedIEDs, and ClearSelected empties that list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Components.Base.Properties;
using Components.GOOSE.Model;
using Components.GOOSE.Util;
using Components.Base.ViewModel;
using Components.Base.Util;
using IEC61850.SCL;
using NLog;
using Services;
using Commands;

namespace Components.GOOSE.ViewModel
{
    public class GooseIEDSelectionViewModel
    {
        #region Public Properties

        public string Cancel => Resources.Cancel;

        public string Ok => Resources.Ok;

        public string IEDSelectionInstructionsLabel => LanguageResources.Properties.Resources.IED_Selection_Instructions;        

        public string Title => LanguageResources.Properties.Resources.IED_Subscription_Selection;

        #endregion

        public ObservableCollection<IEDData> IEDDatas => itemsSource;

        public List<string> selectedIEDs;

        private ObservableCollection<IEDData> itemsSource = new ObservableCollection<IEDData>();

        public GooseIEDSelectionViewModel(List<string> iedNames)
        {
            selectedIEDs = new List<string>();

            ObservableCollection<IEDData> gooseSelectionIEDs = new ObservableCollection<IEDData>();

            foreach (var ied in iedNames)
            {
                gooseSelectionIEDs.Add(new IEDData(ied));
            }

            // The filled collection replaces the initial empty one, and IEDDatas always returns
            // the current collection.
            itemsSource = gooseSelectionIEDs;
        }

        /// <summary>
        /// Appends to selectedIEDs without clearing it, so two calls without ClearSelected in
        /// between list each enabled name twice.
        /// </summary>
        public void OkClick()
        {
            List<IEDData> iedsToSelect = IEDDatas.Where(o => o.IsEnabled).ToList();

            foreach (var item in iedsToSelect)
            {
                selectedIEDs.Add(item.Name);
            }
        }

        public void ClearSelected()
        {
            selectedIEDs.Clear();
        }

        /// <summary>
        /// One selectable IED; IsEnabled starts true, so every IED counts as selected until its
        /// IsEnabled is set false.
        /// </summary>
        public class IEDData
        {
            #region Public Properties

            public bool IsEnabled { get; set; }

            public string Name { get; set; }

            #endregion

            #region Constructor

            public IEDData(string name)
            {
                this.Name = name;
                this.IsEnabled = true;
            }

            #endregion
        }
    }
}
