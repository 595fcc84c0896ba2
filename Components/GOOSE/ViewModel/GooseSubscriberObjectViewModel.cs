/*
 * Wraps a GooseSubscriberObject for binding and keeps association flags, a display name and a list
 * of DAAssociation entries in step with its ExtRef and ExtRefQuality references. Assigning either
 * reference sets its flag, and the flag setter rebuilds the display name (main reference only) and
 * the DA list before raising change notifications. The DA list is created on first update with a
 * "boolean" entry, plus a "quality" entry when hasQuality is true. Later updates rewrite those
 * same entries in place.
 */
using Components.Base.ViewModel;
using Components.GOOSE.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Components.GOOSE.ViewModel
{
    public class GooseSubscriberObjectViewModel : ControlViewModelBase
    {

        private bool isExpanded;
        private bool isSelected;
        private bool isQualitySelected;
        private bool isAssociated;
        private bool isQualityAssociated;
        private bool hasQuality;
        private string doName;
        /// <summary>
        /// Null until the first UpdateDaList call, which the constructor triggers. After that it
        /// holds the same one or two entries, and they are only mutated.
        /// </summary>
        private List<DAAssociation> daAssociations;

        public GooseSubscriberObject Data { get; private set; }

        public bool IsChild { get; set; }
        
        public string Input { get => Data.Input; }
        public int Index { get => Data.Index; }
        public int IndexQuality { get => Data.IndexQuality; }
        public ExtRefObject ExtRef
        {
            get => Data.ExtRef;
            set
            {
                Data.ExtRef = value;
                // Data.ExtRef is stored before the flag is set because the IsAssociated setter
                // calls UpdateDoName, which reads the new reference through DescriptionText.
                IsAssociated = value != null;
                UpdateDaList();
                RaisePropertyChanged(nameof(ExtRef));
                RaisePropertyChanged(nameof(IsAssociated));
            }
        }
        public ExtRefObject ExtRefQuality
        {
            get => Data.ExtRefQuality;
            set
            {
                Data.ExtRefQuality = value;
                IsQualityAssociated = value != null;
                UpdateDaList();
                RaisePropertyChanged(nameof(ExtRefQuality));
                RaisePropertyChanged(nameof(IsQualityAssociated));
            }
        }

        public bool IsAssociated
        {
            get => isAssociated;
            // There is no equality check, so every assignment re-runs the name and list updates
            // and raises a notification, even when the value is unchanged.
            set
            {
                isAssociated = value;
                UpdateDoName();
                UpdateDaList();
                RaisePropertyChanged(nameof(IsAssociated));
            }
        }

        public bool IsQualityAssociated
        {
            get => isQualityAssociated;
            set
            {
                isQualityAssociated = value;
                UpdateDaList();
                RaisePropertyChanged(nameof(IsQualityAssociated));
            }
        }

        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                if (value == isExpanded) return;
                isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (value == isSelected) return;
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsQualitySelected
        {
            get => isQualitySelected;
            set
            {
                isQualitySelected = value;
                RaisePropertyChanged(nameof(IsQualitySelected));
            }
        }

        public string DOName
        {
            get => doName;
            set
            {
                doName = value;
                RaisePropertyChanged(nameof(DOName));
            }
        }

        /// <summary>
        /// Each read copies the entries into a new collection. Adding or removing items in the
        /// returned collection does not affect daAssociations, but the DAAssociation objects
        /// themselves are shared.
        /// </summary>
        public ObservableCollection<DAAssociation> DAList
        {
            get
            {
                ObservableCollection<DAAssociation> list = new ObservableCollection<DAAssociation>();
                foreach (var association in daAssociations)
                {
                    list.Add(association);   
                }
                return list;
            }
        }

        public GooseSubscriberObjectViewModel(GooseSubscriberObject data, bool hasQuality)
        {
            Data = data;
            this.hasQuality = hasQuality;
            // This assignment already creates the DA list through the setter, so hasQuality must
            // be stored first; otherwise the quality entry would be left out.
            IsAssociated = Data.ExtRef != null;
            IsQualityAssociated = Data.ExtRefQuality != null;
            UpdateDoName();
            UpdateDaList();
        }

        /// <summary>
        /// Dereferences ExtRef without a check, so it relies on UpdateDoName calling it only while
        /// IsAssociated is true. For example, IED1, DS, empty prefix, GGIO, 1 and Ind1 give
        /// "IED1.DS.GGIO1.Ind1".
        /// </summary>
        public string DescriptionText()
        {
            return $"{Data.ExtRef.IEDName}.{Data.ExtRef.DataSetName}.{Data.ExtRef.Prefix}{Data.ExtRef.LNClass}{Data.ExtRef.LNInst}.{Data.ExtRef.DOName}";
        }

        public string DoNameDescription()
        {
            if (Data.ExtRef != null)
            {
                return $"{Data.ExtRef.Prefix}{Data.ExtRef.LNClass}{Data.ExtRef.LNInst}.{Data.ExtRef.DOName}";
            }
            return string.Empty;
        }
        /// <summary>
        /// With Input "In1" and the reference above, DOName becomes "In1 (IED1.DS.GGIO1.Ind1)".
        /// Without an association it is just "In1".
        /// </summary>
        private void UpdateDoName()
        {
            if (IsAssociated)
            {
                DOName = $"{Input} ({DescriptionText()})";
            }
            else
            {
                DOName = Input;
            }
        }

        /// <summary>
        /// The name is appended only to associated entries, so the "stVal" fallback shows only if
        /// IsAssociated is set true while ExtRef is null.
        /// </summary>
        private string BoolDaName
        {
            get
            {
                if (Data.ExtRef == null)
                {
                    return "stVal";
                }
                else
                {
                    return Data.ExtRef.DAName;
                }
            }
        }

        private string QualityDaName
        {
            get
            {
                if (Data.ExtRefQuality == null)
                {
                    return "q";
                }
                else
                {
                    return Data.ExtRefQuality.DAName;
                }
            }
        }

        private void UpdateDaList()
        {
            if (daAssociations == null)
            {
                daAssociations = new List<DAAssociation>()
            {
                new DAAssociation()
                {
                    DAName = "BOOLEAN".ToLower()
                }
            };
                if (hasQuality)
                {
                    daAssociations.Add(new DAAssociation()
                    {
                        DAName = "QUALITY".ToLower()
                    });
                }
            }
           
            // Entries are looked up with Contains because their names may already carry a " :
            // name" suffix. A missing entry yields null, which UpdateDAAssociation ignores.
            UpdateDAAssociation(daAssociations.Find(o => o.DAName.Contains("BOOLEAN".ToLower())), IsAssociated, BoolDaName, Index);
            if (hasQuality)
            {
                UpdateDAAssociation(daAssociations.Find(o => o.DAName.Contains("QUALITY".ToLower())), IsQualityAssociated, QualityDaName, IndexQuality);
            }
            RaisePropertyChanged(nameof(DAList));
        }

        /// <summary>
        /// Index and Input are refreshed on every call, but the suffix is added only when none is
        /// present. An entry therefore keeps its first suffix until it is unassociated.
        /// </summary>
        private void UpdateDAAssociation(DAAssociation daAssociation, bool isAssociated, string daname, int? index)
        {
            if (daAssociation != null)
            {
                daAssociation.IsAssociated = isAssociated;
                daAssociation.Index = index;
                daAssociation.Input = Input;
                string tmpDAName = daAssociation.DAName;
                if (isAssociated)
                {
                    if (!tmpDAName.Contains(" : "))
                    {
                        daAssociation.DAName = tmpDAName + " : " + daname;
                    }
                }
                else if (tmpDAName.Contains(" : "))
                {
                    // Cuts one character before the first ':' to drop the separator's leading
                    // space. For "boolean : stVal" the colon is at index 8, so Substring(0, 7)
                    // returns "boolean".
                    daAssociation.DAName = tmpDAName.Substring(0, tmpDAName.IndexOf(':') - 1);
                };
            }
        }
    }
}
