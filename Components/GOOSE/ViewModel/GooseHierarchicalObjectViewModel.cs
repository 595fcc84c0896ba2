/*
 * Builds a read-only display tree from the parsed subnetwork model: a root, then subnetworks,
 * IEDs, datasets labelled by their GOOSE control block, FCDA entries and data attributes. Each
 * constructor overload handles one level and creates its children through the overload that
 * matches the child's type, passing down the same subscriber list, model string and
 * subnetwork-name flag. Leaf nodes for Boolean or Quality attributes build an ExtRef describing
 * the source signal and search the subscriber list for an entry holding an equivalent reference.
 * On a match they hand their ExtRef to that subscriber and record its index as the association.
 * Lower levels find their subnetwork by walking up Parent links and reading that ancestor's Text,
 * so the Text of subnetwork nodes must stay equal to the subnetwork name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.Base.ViewModel;
using Components.GOOSE.Model;
using Components.GOOSE.Objects;
using Components.GOOSE.Util;
using Components.GOOSE.Properties;
using Components.Dataset.Model;

namespace Components.GOOSE.ViewModel
{
    /// <summary>
    /// Class responsible for retrieving the elements in the SCD file hierarchically
    /// </summary>
    public class GooseHierarchicalObjectViewModel : ControlViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Root node: its label comes from resources, it starts expanded, it has one child per
        /// subnetwork, and its Parent stays null.
        /// </summary>
        public GooseHierarchicalObjectViewModel(List<SubNetworkObject> subNetWorkList, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            this.Text = Resources.SubNetworks;
            this.IsExpanded = true;

            this.Children = new List<GooseHierarchicalObjectViewModel>(subNetWorkList.Select(child => new GooseHierarchicalObjectViewModel(this, child, lstGooseSubscriber, model, supportSubNetworkName)).ToList());
        }

        /// <summary>
        /// Subnetwork node; its Text is the subnetwork name, which IED, FCDA and DA descendants
        /// later compare against to find their SubNetworkObject.
        /// </summary>
        public GooseHierarchicalObjectViewModel(GooseHierarchicalObjectViewModel parent, SubNetworkObject subNetObj, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            this.Text = subNetObj.Name;
            this.IsExpanded = true;
            this.Parent = parent;

            this.Children = new List<GooseHierarchicalObjectViewModel>(subNetObj.IEDs.Select(child => new GooseHierarchicalObjectViewModel(this, child, lstGooseSubscriber, model, supportSubNetworkName)).ToList());
        }

        public GooseHierarchicalObjectViewModel(GooseHierarchicalObjectViewModel parent, IEDObject iedObject, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            this.Text = "IED - " + iedObject.IEDName;
            this.Parent = parent;

            // Keeps only the IED's datasets that list this subnetwork, matched through the parent
            // node's Text, so an IED on two subnetworks shows under each only the datasets
            // published there.
            var lstFCDA = iedObject.DatasetList.Select(o => o).Where(o => o.SubNetWorks.Any(p => p.Name == parent.Text)).ToList();

            this.Children = new List<GooseHierarchicalObjectViewModel>(lstFCDA.Select(child => new GooseHierarchicalObjectViewModel(this, child, lstGooseSubscriber, model, supportSubNetworkName)).ToList());
        }

        /// <summary>
        /// Dataset node, labelled with the control block string that Goose.GetGooseControlBlock
        /// returns for the dataset's owning IED.
        /// </summary>
        public GooseHierarchicalObjectViewModel(GooseHierarchicalObjectViewModel parent, DatasetObject datasetObject, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            this.Text = "Control Block = " + Goose.GetGooseControlBlock(datasetObject.Parent, datasetObject);
            this.Parent = parent;

            this.Children = new List<GooseHierarchicalObjectViewModel>(datasetObject.ListFCDA.Select(child => new GooseHierarchicalObjectViewModel(this, child, lstGooseSubscriber, model, supportSubNetworkName)).ToList());
        }

        public GooseHierarchicalObjectViewModel(GooseHierarchicalObjectViewModel parent, FCDAObject fcdaObject, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            // An FCD entry, a whole data object, becomes a branch with one child per data
            // attribute; any other entry names a single attribute, and this node is then the leaf
            // that takes part in subscription matching.
            if (fcdaObject.IsFCD)
            {
                // The functional constraint is inserted into the format string itself; for example
                // an empty Prefix, LNClass "XCBR", LNInst "1", DOName "Pos" and FC "ST" give
                // "XCBR1.Pos (ST)".
                string format = "{0}{1}{2}.{3}" + $" ({fcdaObject.FC})";
                this.Text = string.Format(format, fcdaObject.Prefix, fcdaObject.LNClass, fcdaObject.LNInst, fcdaObject.DOName);
                this.Parent = parent;
                // Without an attribute list the node keeps Children null.
                if (fcdaObject.ListDA == null)
                    return;

                this.Children = new List<GooseHierarchicalObjectViewModel>(fcdaObject.ListDA.Select(child => new GooseHierarchicalObjectViewModel(this, child, lstGooseSubscriber, model, supportSubNetworkName)).ToList());
            }
            else
            {
                this.Text = string.Format("{0}{1}{2}.{3}.{4}", fcdaObject.Prefix, fcdaObject.LNClass, fcdaObject.LNInst, fcdaObject.DOName, fcdaObject.DAName);
                this.Parent = parent;
                if (fcdaObject.ListDA == null)
                    return;

                // For this leaf, parent is the dataset node, parent.Parent the IED node and
                // parent.Parent.Parent the subnetwork node, whose Text is the name looked up among
                // the dataset's subnetworks.
                SubNetworkObject subNetwork = fcdaObject.Parent.SubNetWorks.Find(o => o.Name == parent.Parent.Parent.Text);

                // A dataset not published on this subnetwork yields a plain label with no ExtRef
                // and no association.
                if (subNetwork == null)
                    return;

                // Only the first attribute in ListDA is used for matching, since this node stands
                // for a single attribute.
                LoadDataAttribute(subNetwork, fcdaObject.ListDA[0], lstGooseSubscriber, supportSubNetworkName);
            }
        }

        /// <summary>
        /// Attribute leaf under an FCD node; here the subnetwork node sits four levels up, past the
        /// FCD, dataset and IED nodes.
        /// </summary>
        public GooseHierarchicalObjectViewModel(GooseHierarchicalObjectViewModel parent, DAObject daObject, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, string model, bool supportSubNetworkName)
        {
            this.Text = daObject.DAName;
            this.Parent = parent;

            SubNetworkObject subNetwork = daObject.Parent.Parent.SubNetWorks.Find(o => o.Name == parent.Parent.Parent.Parent.Text);

            if (subNetwork == null)
                return;

            // The shared FCDA's DAName is overwritten with this attribute's name before
            // LoadDataAttribute, because the ExtRef built there copies DAName from the FCDA; each
            // sibling overwrites it in turn, so after construction it holds the name of the last
            // attribute that found its subnetwork.
            daObject.Parent.DAName = daObject.DAName;

            LoadDataAttribute(subNetwork, daObject, lstGooseSubscriber, supportSubNetworkName);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Backing fields for the notifying properties below.
        /// </summary>
        private bool isExpanded;
        private bool isSelected;
        private bool isAssociated;
        private bool isQualityAssociated;
        private int? associatedIndex;
        private int? associatedQualityIndex;

        #endregion

        #region Public Properties

        public string Text { get; private set; }

        public string GooseControlBlock { get; private set; }

        public string GooseDataset { get; private set; }

        public bool IsBoolean { get; private set; }

        public bool IsQuality { get; private set; }

        /// <summary>
        /// Copied from the attribute only for Boolean leaves.
        /// </summary>
        public int? BooleanIndex { get; private set; }

        /// <summary>
        /// Built for Boolean leaves and handed to the matched subscriber, so that subscriber and
        /// this node then refer to the same instance.
        /// </summary>
        public ExtRefObject ExtRef { get; set; }

        /// <summary>
        /// Quality counterpart of ExtRef, built only for Quality leaves.
        /// </summary>
        public ExtRefObject ExtRefQuality { get; set; }

        /// <summary>
        /// Constructors follow these links to read ancestor Text values.
        /// </summary>
        public GooseHierarchicalObjectViewModel Parent { get; set; }

        public List<GooseHierarchicalObjectViewModel> Children { get; set; }

        /// <summary>
        /// Notifies only on a real change; root and subnetwork nodes start expanded, deeper nodes
        /// collapsed.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }
            set
            {
                if (value != this.isExpanded)
                {
                    this.isExpanded = value;
                    this.RaisePropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (value != this.isSelected)
                {
                    this.isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// Driven only by AssociatedIndex through its private setter, and notifies only when the
        /// value flips.
        /// </summary>
        public bool IsAssociated
        {
            get
            {
                return isAssociated;
            }
            private set
            {
                if (value != this.isAssociated)
                {
                    this.isAssociated = value;
                    this.RaisePropertyChanged("IsAssociated");
                }
            }
        }

        public bool IsQualityAssociated
        {
            get
            {
                return isQualityAssociated;
            }
            private set
            {
                if (value != this.isQualityAssociated)
                {
                    this.isQualityAssociated = value;
                    this.RaisePropertyChanged("IsQualityAssociated");
                }
            }
        }

        /// <summary>
        /// Setting this, even to the same value, always notifies and recomputes IsAssociated from
        /// HasValue: 3 gives true, null gives false.
        /// </summary>
        public int? AssociatedIndex
        {
            get
            {
                return this.associatedIndex;
            }
            set
            {
                this.associatedIndex = value;
                this.IsAssociated = this.associatedIndex.HasValue;
                this.RaisePropertyChanged("AssociatedIndex");
            }
        }

        /// <summary>
        /// Quality counterpart of AssociatedIndex, driving IsQualityAssociated in the same way.
        /// </summary>
        public int? AssociatedQualityIndex
        {
            get
            {
                return this.associatedQualityIndex;
            }
            set
            {
                this.associatedQualityIndex = value;
                this.IsQualityAssociated = this.associatedQualityIndex.HasValue;
                this.RaisePropertyChanged("AssociatedQualityIndex");
            }
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Builds the data object reference Prefix+LNClass+LNInst.DOName, for example "XCBR1.Pos";
        /// the Boolean ExtRef is checked first, and an empty string comes back for nodes without
        /// the matching ExtRef.
        /// </summary>
        public string DoNameDescription()
        {
            if (IsBoolean && ExtRef != null)
            {
                return $"{ExtRef.Prefix}{ExtRef.LNClass}{ExtRef.LNInst}.{ExtRef.DOName}";
            }
            else if (IsQuality && ExtRefQuality != null)
            {
                return $"{ExtRefQuality.Prefix}{ExtRefQuality.LNClass}{ExtRefQuality.LNInst}.{ExtRefQuality.DOName}";
            }

            return string.Empty;
        }

        #endregion

        #region Help Private Methods

        /// <summary>
        /// Classifies the attribute by basic type and, for Boolean or Quality, builds the ExtRef
        /// and looks for a subscriber already holding an equivalent reference.
        /// </summary>
        private void LoadDataAttribute(SubNetworkObject subNetWork, DAObject daObject, List<GooseSubscriberObjectViewModel> lstGooseSubscriber, bool supportSubNetworkName)
        {            
            // The comparison ignores case through ToUpper; any other type leaves both flags false,
            // and the node gets no ExtRef and no association.
            this.IsBoolean = (daObject.BType.ToUpper() == "BOOLEAN") ? true : false;
            this.IsQuality = (daObject.BType.ToUpper() == "QUALITY") ? true : false;
            // Resetting both indices first clears IsAssociated and IsQualityAssociated, so a leaf
            // without a match ends up unassociated.
            this.AssociatedIndex = null;
            this.AssociatedQualityIndex = null;

            if (IsBoolean)
            {
                // Walks up from the attribute to its FCDA, dataset and IED to collect the source
                // identifiers.
                FCDAObject fcda = daObject.Parent;
                DatasetObject dataset = fcda.Parent;
                IEDObject iedObj = dataset.Parent;
                this.GooseControlBlock = Goose.GetGooseControlBlock(iedObj, dataset);
                this.GooseDataset = Goose.GetGooseDataset(iedObj, dataset);
                this.BooleanIndex = daObject.BooleanIndex;

                // The address joins the subnetwork MAC, AppID and VLAN, the dataset's GSE AppID,
                // the dataset name and the subnetwork name, followed by ":index-booleanIndex"; DA
                // index 4 with Boolean index 7 ends in ":4-7".
                string intAddr = $"{subNetWork.MACAddress};{subNetWork.AppID};{subNetWork.VlanID};{dataset.GSEAppID};{dataset.DatasetName};{subNetWork.Name}:{daObject.Index}-{daObject.BooleanIndex}";

                ExtRef = new ExtRefObject();
                ExtRef.IEDName = iedObj.IEDName;
                ExtRef.LDInst = fcda.LDInst;
                ExtRef.Prefix = fcda.Prefix;
                ExtRef.LNClass = fcda.LNClass;
                ExtRef.LNInst = fcda.LNInst;
                ExtRef.DOName = fcda.DOName;
                ExtRef.DAName = fcda.DAName;
                ExtRef.DAType = daObject.BType.ToUpper();
                ExtRef.IntAddr = intAddr;

                ExtRef.SrcCBName = dataset.GSEControlName;
                ExtRef.SrcLDInst = dataset.LDInst;
                ExtRef.SrcLNClass = dataset.LNClass;
                ExtRef.DataSetName = dataset.DatasetName;
                ExtRef.GooseControlBlockAddress = GooseControlBlock;
                ExtRef.SubNetworkName = subNetWork.Name;

                // A subscriber matches when every name field of its ExtRef equals the new one and
                // its IntAddr agrees up to the last '-', so the Boolean index itself is not
                // compared.
                List<GooseSubscriberObjectViewModel> lstGooseSubs = lstGooseSubscriber.Where(t =>
                                                           ((t.ExtRef != null)
                                                    && (t.ExtRef.DAName == ExtRef.DAName) 
                                                    && (t.ExtRef.DataSetName == ExtRef.DataSetName) 
                                                    && (t.ExtRef.DOName == ExtRef.DOName)
                                                    && (t.ExtRef.IEDName == ExtRef.IEDName) 
                                                    && (t.ExtRef.LDInst == ExtRef.LDInst) 
                                                    && (t.ExtRef.LNClass == ExtRef.LNClass)
                                                    && (t.ExtRef.LNInst == ExtRef.LNInst) 
                                                    && (t.ExtRef.Prefix == ExtRef.Prefix) 
                                                    && (t.ExtRef.SrcCBName == ExtRef.SrcCBName) 
                                                    && (t.ExtRef.SrcLDInst == ExtRef.SrcLDInst)
                                                    && (t.ExtRef.SrcLNClass == ExtRef.SrcLNClass) 
                                                    && (t.ExtRef.SubNetworkName == ExtRef.SubNetworkName)
                                                    && ValidateIntAddr(t.ExtRef, daObject.Index, string.Empty, supportSubNetworkName))).ToList();
                                                      
                // Only the first match is used: its ExtRef is replaced by this node's new
                // instance, and its Index becomes AssociatedIndex, which also sets IsAssociated.
                if (lstGooseSubs != null && lstGooseSubs.Count > 0)
                {
                    lstGooseSubs[0].ExtRef = ExtRef;
                    this.AssociatedIndex = lstGooseSubs[0].Index;
                }                
            }
            else if (IsQuality)
            {
                FCDAObject fcda = daObject.Parent;
                DatasetObject dataset = fcda.Parent;
                IEDObject iedObj = dataset.Parent;
                GooseControlBlock = Goose.GetGooseControlBlock(iedObj, dataset);
                GooseDataset = Goose.GetGooseDataset(iedObj, dataset);

                // Same address layout as the Boolean case, except that the part after '-' is the
                // quality index.
                string intAddr = $"{subNetWork.MACAddress};{subNetWork.AppID};{subNetWork.VlanID};{dataset.GSEAppID};{dataset.DatasetName};{subNetWork.Name}:{daObject.Index}-{daObject.QualityIndex}";

                ExtRefQuality = new ExtRefObject();
                ExtRefQuality.IEDName = iedObj.IEDName;
                ExtRefQuality.LDInst = fcda.LDInst;
                ExtRefQuality.Prefix = fcda.Prefix;
                ExtRefQuality.LNClass = fcda.LNClass;
                ExtRefQuality.LNInst = fcda.LNInst;
                ExtRefQuality.DOName = fcda.DOName;
                ExtRefQuality.DAName = fcda.DAName;
                ExtRefQuality.DAType = daObject.BType.ToUpper();
                ExtRefQuality.IntAddr = intAddr;

                ExtRefQuality.SrcCBName = dataset.GSEControlName;
                ExtRefQuality.SrcLDInst = dataset.LDInst;
                ExtRefQuality.SrcLNClass = dataset.LNClass;
                ExtRefQuality.DataSetName = dataset.DatasetName;
                ExtRefQuality.GooseControlBlockAddress = GooseControlBlock;
                ExtRefQuality.SubNetworkName = subNetWork.Name;

                // Same match rule as for Booleans but against ExtRefQuality; the expected address
                // is passed explicitly because ValidateIntAddr otherwise reads this.ExtRef, which
                // a Quality leaf never sets.
                List<GooseSubscriberObjectViewModel> lstGooseSubs = lstGooseSubscriber.Where(t => ((t.ExtRefQuality != null) && (t.ExtRefQuality.DAName == ExtRefQuality.DAName) && (t.ExtRefQuality.DataSetName == ExtRefQuality.DataSetName) && (t.ExtRefQuality.DOName == ExtRefQuality.DOName)
                                                            && (t.ExtRefQuality.IEDName == ExtRefQuality.IEDName) && (t.ExtRefQuality.LDInst == ExtRefQuality.LDInst) && (t.ExtRefQuality.LNClass == ExtRefQuality.LNClass)
                                                            && (t.ExtRefQuality.LNInst == ExtRefQuality.LNInst) && (t.ExtRefQuality.Prefix == ExtRefQuality.Prefix) && (t.ExtRefQuality.SrcCBName == ExtRefQuality.SrcCBName) 
                                                            && (t.ExtRefQuality.SrcLDInst == ExtRefQuality.SrcLDInst) && (t.ExtRefQuality.SrcLNClass == ExtRefQuality.SrcLNClass)
                                                            && (t.ExtRefQuality.SubNetworkName == ExtRefQuality.SubNetworkName) && ValidateIntAddr(t.ExtRefQuality, daObject.Index, ExtRefQuality.IntAddr, supportSubNetworkName))).ToList();

                // The first match wins, and its IndexQuality becomes AssociatedQualityIndex.
                if (lstGooseSubs != null && lstGooseSubs.Count > 0)
                {
                    lstGooseSubs[0].ExtRefQuality = ExtRefQuality;
                    this.AssociatedQualityIndex = lstGooseSubs[0].IndexQuality;
                }
            }
        }

        /// <summary>
        /// Compares a stored reference's IntAddr with the expected address, ignoring everything
        /// after the last '-'; the expected address is this.ExtRef.IntAddr unless a quality address
        /// is given.
        /// </summary>
        private bool ValidateIntAddr(ExtRefObject extRef, int? fcdaIndex, string extRefQualityIntAddr = "", bool supportSubNetworkName = false)
        {
            string extRefIntAddr = extRef != null ? extRef.IntAddr : string.Empty;
            string extRefSubNetworkName = extRef != null ? extRef.SubNetworkName : string.Empty;

            string intAdrrExp = extRefQualityIntAddr == string.Empty ? this.ExtRef.IntAddr : extRefQualityIntAddr;

            // With the flag false, the expected address first goes through
            // Utility.RemoveSubNetworkNameFromIntAddr using the stored reference's subnetwork
            // name.
            if (!supportSubNetworkName)
                intAdrrExp = Utility.RemoveSubNetworkNameFromIntAddr(intAdrrExp, extRefSubNetworkName);

            // Both addresses must contain a '-'; a stored address without one never matches, and
            // Remove throws on the -1 from LastIndexOf otherwise.
            if (string.IsNullOrEmpty(extRefIntAddr) || extRefIntAddr.LastIndexOf('-') < 0)
                return false;

            // Example: the expected "M;1;2;3;DS;SN:4-7" becomes "M;1;2;3;DS;SN:4", and a stored
            // "M;1;2;3;DS;SN:4-0" reduces to the same string and matches.
            intAdrrExp = intAdrrExp.Remove(intAdrrExp.LastIndexOf('-'));

            return extRefIntAddr.Remove(extRefIntAddr.LastIndexOf("-")) == intAdrrExp;
        }

        #endregion
    }
}
