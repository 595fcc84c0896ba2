/*
 * Logical node base that, like DOBase, finds its data objects by reflection over the concrete
 * class's public and protected DOBase fields. It builds its names from the prefix, class, instance
 * and logical device. The load and save methods locate the LN in an SCL device or configuration
 * and forward to the public data objects only. CreateSCLObject builds a new LN whose short
 * addresses come from the overridable sAddrDictionary and sAddrType. Every prefix change must be
 * followed by SetName so that the names cached in each data object and attribute follow.
 */
using IEC61850.SCL;
using NLog;
using OpenSCL;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Components.IEC61850.Base
{
    public abstract class LNBase
    {
        public string ldInst { get; private set; }
        public string lnClass { get; private set; }
        public string lnPrefix { get; set; }
        public string lnInst { get; private set; }
        public string lnType { get; private set; }

        public string dataIndex { get; private set; }

        public string lnName { get; private set; }
        public string name { get; private set; }
        public string nameNoPrefix { get; private set; }
        public string lnNameNoPrefix { get; private set; }

        public string description { get; private set; }
        
        protected List<DOBase> publicDoiList = new List<DOBase>();
        protected List<DOBase> protectedDoiList = new List<DOBase>();

        /// <summary>
        /// The base returns a new empty dictionary on every read, so without an override no short
        /// address is found and every address stays empty.
        /// </summary>
        protected virtual Dictionary<string, int> sAddrDictionary { get { return new Dictionary<string, int>(); } }
        protected virtual string sAddrType { get { return string.Empty; } }


        public LNBase(string lnClass, string lnPrefix, string lnInst, string lnType, string ldInst = "")
        {
            this.ldInst = ldInst;
            this.lnClass = lnClass;
            this.lnPrefix = lnPrefix;
            this.lnInst = lnInst;
            this.lnType = lnType;

            // Derived field initializers have already run, so the fields hold their data objects
            // here. Private DOBase fields are in neither list.
            FieldInfo[] fieldInfo = this.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach ( var field in fieldInfo.Where(o => o.FieldType.IsSubclassOf(typeof(DOBase)) && o.IsPublic))
                this.publicDoiList.Add((DOBase)field.GetValue(this));
            foreach (var field in fieldInfo.Where(o => o.FieldType.IsSubclassOf(typeof(DOBase)) && o.IsFamily))
                this.protectedDoiList.Add((DOBase)field.GetValue(this));

            // SetName is virtual, so a subclass override runs here, before the subclass
            // constructor body.
            SetName();
        }

        public virtual void Load(tLDevice lDevice)
        {
            if (lDevice == null)
            {
                logger.Warn(string.Format("Error loading the LN {0}.", name));
                return;
            }

            tLN lNode = SCLObjectManagerBase.GetLN(lDevice, lnClass, lnPrefix, lnInst);
            // A missing LN is not reported. Description and values stay as they were.
            if (lNode != null)
            {
                description = lNode.desc;

                publicDoiList.ForEach(doi => doi.Load(lNode));
            }
        }

        public virtual bool Load(OpenSCL.Object configuration)
        {
            tLDevice lDevice = SCLObjectManagerBase.GetLDevice(ldInst, configuration);
            if (lDevice == null)
            {
                logger.Warn(string.Format("Error loading the LN {0}.", name));
                return false;
            }

            tLN lNode = SCLObjectManagerBase.GetLN(lDevice, lnClass, lnPrefix, lnInst);
            // Unlike the device-only overload, a missing LN is reported as a failure.
            if (lNode == null)
            {
                logger.Warn(string.Format("Error loading the LN {0}.", name));
                return false;
            }
            description = lNode.desc;

            publicDoiList.ForEach(doi => doi.Load(lNode));

            return true;
        }

        public virtual bool LoadShortAddress(OpenSCL.Object configuration)
        {
            tLDevice lDevice = SCLObjectManagerBase.GetLDevice(ldInst, configuration);
            if (lDevice == null)
            {
                logger.Warn(string.Format("Error loading the LN {0} short address.", name));
                return false;
            }

            // The LN lookup is not checked here. Each data object does its own lookup and records
            // whether its DOI exists.
            tLN lNode = SCLObjectManagerBase.GetLN(lDevice, lnClass, lnPrefix, lnInst);
            publicDoiList.ForEach(doi => doi.LoadShortAddress(lNode));

            return true;
        }

        public virtual bool SavePrefix(string prefix, OpenSCL.Object configuration)
        {
            tLDevice lDevice = SCLObjectManagerBase.GetLDevice(ldInst, configuration);
            if (lDevice == null)
            {
                logger.Warn(string.Format("Error saving the LN {0} prefix.", name));
                return false;
            }

            // The lookup does not pass the current prefix.
            tLN lNode = SCLObjectManagerBase.GetLN(lDevice, lnClass, lnInst);
            if(lNode == null)
            {
                logger.Warn(string.Format("Error saving the LN {0} prefix.", name));
                return false;
            }

            // The prefix is changed both in this model and in the SCL node. SetName then rebuilds
            // the names down to every attribute.
            lnPrefix = prefix;
            lNode.prefix = lnPrefix;

            SetName();
            return true;
        }

        public virtual void Save(tLDevice lDevice)
        {
            tLN lNode = SCLObjectManagerBase.GetLN(lDevice, lnClass, lnPrefix, lnInst);

            publicDoiList.ForEach(doi => doi.Save(lNode));
        }

        public virtual void SetName()
        {
            // Example: prefix "PMU", class "MMXU", inst "1", ldInst "LD0" give lnName "PMUMMXU1",
            // name "LD0/PMUMMXU1", lnNameNoPrefix "MMXU1" and nameNoPrefix "LD0/MMXU1". An empty
            // ldInst drops the "LD0/" part.
            lnName = string.Format("{0}{1}{2}", lnPrefix, lnClass, lnInst);
            name = string.IsNullOrEmpty(ldInst) ? lnName : string.Format("{0}/{1}", ldInst, lnName);
            lnNameNoPrefix = string.Format("{0}{1}", lnClass, lnInst);
            nameNoPrefix = string.IsNullOrEmpty(ldInst) ? lnNameNoPrefix : string.Format("{0}/{1}", ldInst, lnNameNoPrefix);
            SetFullName();
        }

        protected void SetFullName()
        {
            publicDoiList.ForEach(doi => doi.setFullName(name, nameNoPrefix));
            protectedDoiList.ForEach(doi => doi.setFullName(name, nameNoPrefix));
        }

        public virtual bool Validate()
        {
            Boolean isValid = true;
            // The non-short-circuit &= runs Validate on every public data object even after one
            // fails. Protected ones are not checked.
            publicDoiList.ForEach(doi => isValid &= doi.Validate());
            return isValid;
        }

        public virtual tLN CreateSCLObject(int dataIndex = 0)
        {
            string sAddrKey = sAddrType;
            string sAddr = string.Empty;
            // Example: sAddrType "PMU" with "PMU_ADDR" mapped to 4 and dataIndex 2 gives the base
            // address "4|2". The data objects then extend both the address and the key "PMU".
            if (sAddrDictionary.ContainsKey(sAddrKey + "_ADDR"))
                sAddr = string.Format("{0}|{1}", sAddrDictionary[sAddrKey + "_ADDR"], dataIndex);

            List<tDOI> doiList = new List<tDOI>();
            publicDoiList.ForEach(doi => doiList.Add(doi.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));
            protectedDoiList.ForEach(doi => doiList.Add(doi.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));

            return SCLObjectManagerBase.CreateLogicalNode(lnType, lnClass, lnPrefix, lnInst, doiList);
        }

        public virtual List<DOBase> GetDOList()
        {
            return new List<DOBase>(publicDoiList.Concat(protectedDoiList));
        }

        public virtual List<DOBase> GetDOMeasurementList()
        {
            List<DOBase> returnValue;

            // The type check is exact, so subclasses of these three types are not counted as
            // measurements.
            returnValue = publicDoiList.Concat(protectedDoiList).Where(o => o.GetType() == typeof(WyeDOI) || o.GetType() == typeof(MvDOI) || o.GetType() == typeof(MvUnitsDOI)).ToList();

            return returnValue;
        }

        #region Private
        private static Logger logger = LogManager.GetLogger("Components.IEC61850.Base");
        #endregion
    }
}
