/*
 * Data object base plus the concrete data object shapes built on it. DOBase finds its attributes
 * and nested structures by reflection over the concrete class's fields. Load, LoadShortAddress and
 * Save touch only the public attributes, while names, SCL creation and listing also include the
 * protected ones and the nested structures. Load, LoadShortAddress and Save each look up the DOI
 * by name in the given LN and cache it, which Exists and SetDescription then read. CreateSCLObject
 * builds a new DOI tree whose short addresses come from a shared key dictionary.
 */
using IEC61850.SCL;
using OpenSCL;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Components.IEC61850.Base
{
    public abstract class DOBase
    {
        public string name { get; private set; }
        public string fullName { get; private set; }
        public string fullNameNoPrefix { get; private set; }
        public string description { get; set; }

        /// <summary>
        /// False until a Load, LoadShortAddress or Save has found this DOI in an LN, and false
        /// again after one that did not.
        /// </summary>
        public bool Exists { get { return sclNode != null; } }

        private tDOI sclNode;
        
        private List<DABase> publicDaiList = new List<DABase>();
        private List<DABase> protectedDaiList = new List<DABase>();
        private List<SDIBase> sdiList = new List<SDIBase>();

        public void SetDescription()
        {
            // Does nothing until a lookup found the DOI. It copies the DOI description to this
            // object and to each public attribute's parentDoiDescription.
            if (sclNode != null)
            {
                description = ( (tUnNaming)sclNode ).desc;
                publicDaiList.ForEach(da => da.parentDoiDescription = ( (tUnNaming)sclNode ).desc);
            }
        }

        public virtual void Load(tLN lNode)
        {
            tDOI doi = SCLObjectManagerBase.GetDataObject(lNode, name);
            sclNode = doi;

            // When the DOI is missing, Exists becomes false and the attributes keep their current
            // values and descriptions.
            if (doi == null)
                return;

            description = doi.desc;
            publicDaiList.ForEach(da => da.Load(doi));
        }

        public virtual void LoadShortAddress(tLN lNode)
        {
            tDOI doi = SCLObjectManagerBase.GetDataObject(lNode, name);
            sclNode = doi;

            if (doi == null)
                return;

            publicDaiList.ForEach(da => da.LoadShortAddress(doi));
        }

        public virtual void Save(tLN lNode)
        {
            tDOI doi = SCLObjectManagerBase.GetDataObject(lNode, name);
            sclNode = doi;

            // Protected attributes and nested structures are not written here.
            publicDaiList.ForEach(da => da.Save(doi));
        }

        public virtual bool Validate()
        {
            return true;
        }

        public virtual tDOI CreateSCLObject(string parentsAddr, string parentsAddrKey, Dictionary<string, int> sAddrDictionary)
        {
            // Example: parent key "MMXU" and name "A" give key "MMXU_A". If "MMXU_A_ADDR" maps to
            // 3, the address becomes "parentAddr|3"; otherwise the parent's address is passed down
            // unchanged. Children receive "MMXU_A" without the suffix and add their own name to
            // it.
            string sAddrKey = string.Format("{0}_{1}", parentsAddrKey, name).ToUpper();
            string sAddr = parentsAddr;
            if (sAddrDictionary.ContainsKey(sAddrKey + "_ADDR"))
                sAddr = string.Format("{0}|{1}", parentsAddr, sAddrDictionary[sAddrKey + "_ADDR"]);

            List<tDAI> daiList = new List<tDAI>();
            // Child order in the new DOI is public attributes, then protected ones, then nested
            // structures.
            publicDaiList.ForEach(dai => daiList.Add(dai.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));
            protectedDaiList.ForEach(dai => daiList.Add(dai.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));

            List<tSDI> sdiObjects = new List<tSDI>();
            sdiList.ForEach(sdi => sdiObjects.Add(sdi.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));
            
            return SCLObjectManagerBase.CreateDOI(name, null, sdiObjects, daiList);
        }

        public void setFullName(string fullName)
        {
            setFullName(fullName, string.Empty);
        }

        /// <summary>
        /// Pushes this object's extended names to every attribute and structure. An empty
        /// prefix-free name keeps the children's prefix-free names empty as well.
        /// </summary>
        public void setFullName(string fullName, string fullNameNoPrefix)
        {
            this.fullName = string.Format("{0}.{1}", fullName, name);
            this.fullNameNoPrefix = string.IsNullOrEmpty(fullNameNoPrefix) ? string.Empty : string.Format("{0}.{1}", fullNameNoPrefix, name);
            publicDaiList.ForEach(dai => dai.setFullName(this.fullName, this.fullNameNoPrefix));
            protectedDaiList.ForEach(dai => dai.setFullName(this.fullName, this.fullNameNoPrefix));
            sdiList.ForEach(sdi => sdi.setFullName(this.fullName, this.fullNameNoPrefix));
        }

        public virtual List<DABase> GetDAIList()
        {
            List<DABase> daiList = publicDaiList.Concat(protectedDaiList).ToList();
            // Nested structures contribute their attributes flattened into the same list.
            sdiList.ForEach(sdi => daiList.AddRange(sdi.GetDAIList()));
            return daiList;
        }

        public virtual List<DABase> GetDAIMeasurementList()
        {
            List<DABase> daiList = publicDaiList.Concat(protectedDaiList).ToList();
            sdiList.ForEach(sdi => daiList.AddRange(sdi.GetDAIList()));
            // The type check is exact, so only DAI<int> and DAI<float> count as measurements.
            // Enum, bool, string and other numeric attributes are left out.
            return daiList.Where(o => o.GetType() == typeof(DAI<int>) || o.GetType() == typeof(DAI<float>)).ToList();
        }

        public DOBase(string name)
        {
            this.name = name;
            
            // Sorts the concrete class's fields by type and access. Public fields derived from
            // DABase go to publicDaiList, protected ones (IsFamily) go to protectedDaiList, and
            // fields derived from SDIBase go to sdiList whatever their access. Private attribute
            // fields land in neither attribute list. This works inside the base constructor
            // because C# runs the derived classes' field initializers first, so the fields already
            // hold their instances.
            FieldInfo[] fieldInfo = this.GetType().GetFields( BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance );
            foreach ( var field in fieldInfo.Where(o => o.FieldType.IsSubclassOf(typeof(DABase)) && o.IsPublic))
                this.publicDaiList.Add((DABase)field.GetValue(this));
            foreach (var field in fieldInfo.Where(o => o.FieldType.IsSubclassOf(typeof(DABase)) && o.IsFamily))
                this.protectedDaiList.Add((DABase)field.GetValue(this));
            foreach (var field in fieldInfo.Where(o => o.FieldType.IsSubclassOf(typeof(SDIBase))))
                this.sdiList.Add((SDIBase)field.GetValue(this));
            
        }
    }

    public class IngDOI : DOBase
    {
        public DAI<int> setVal = new DAI<int>("setVal");
        public IngDOI(string name) : base(name) { }
    }

    public class IngMinMaxStepDOI : IngDOI
    {
        public DAI<int> minVal = new DAI<int>("minVal");
        public DAI<int> maxVal = new DAI<int>("maxVal");
        /// <summary>
        /// The SCL attribute for this field is named "stepSize".
        /// </summary>
        public DAI<int> stepVal = new DAI<int>("stepSize");

        public IngMinMaxStepDOI(string name) : base(name) { }
        public override bool Validate()
        {
            // Example: setVal 15, minVal 0, maxVal 100, stepVal 5 is valid because 15 % 5 is 0,
            // while setVal 12 is not. A step of 0 skips the step check.
            return setVal.val >= minVal.val && setVal.val <= maxVal.val && ((stepVal.val == 0) || (setVal.val % stepVal.val == 0));
        }
    }

    public class IngUnitsDOI : IngMinMaxStepDOI
    {
        public UnitSDI unit = new UnitSDI("units");
        public IngUnitsDOI(string name) : base(name) { }
    }

    public class SpsDOI : DOBase
    {
        public DAI<bool> stVal = new DAI<bool>("stVal");
        /// <summary>
        /// Protected attributes such as q and t are named and created in SCL but are never loaded
        /// or saved.
        /// </summary>
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");
        
        public SpsDOI(string name) : base(name) {}       
    }

    public class InsDOI : DOBase
    {
        public DAI<int> stVal = new DAI<int>("stVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");

        public InsDOI(string name) : base(name) { }
    }

    public class EncDOI<T> : DOBase
    {
        public DAI<T> stVal = new DAI<T>("stVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");

        public EncDOI(string name) : base(name) { }
    }

    public class EnsDOI<T> : DOBase
    {
        public DAI<T> stVal = new DAI<T>("stVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");
        public EnsDOI(string name) : base(name) { }
    }

    public class OrgDOI : DOBase
    {
        public DAI<string> setSrcRef = new DAI<string>("setSrcRef");

        public OrgDOI(string name, string srcRef = "") : base(name)
        {
            // Runs after the base constructor has already listed setSrcRef, so the value set here
            // is the one later saved or created.
            setSrcRef.val = srcRef;
        }

    }

    public class EngDOI<T> : DOBase
    {
        public DAI<T> setVal = new DAI<T>("setVal");

        public EngDOI(string name) : base(name) { }
    }

    public class WyeDOI : DOBase
    {
        public CmvDOI phsA = new CmvDOI("phsA");
        public CmvDOI phsB = new CmvDOI("phsB");
        public CmvDOI phsC = new CmvDOI("phsC");
        public CmvDOI neut = new CmvDOI("neut");

        public WyeDOI(string name) : base(name) { }
    }

    /// <summary>
    /// Derives from SDIBase, so WyeDOI treats each phase as a nested structure of its own DOI and
    /// not as a separate data object.
    /// </summary>
    public class CmvDOI : SDIBase
    {
        public Vector cVal = new Vector("cVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");

        public CmvDOI(string name) : base(name) { }
    }

    public class MvDOI : DOBase
    {
        public AnalogueValue mag = new AnalogueValue("mag");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");

        public MvDOI(string name) : base(name) { }
    }

    public class MvUnitsDOI : DOBase
    {
        public AnalogueValue mag = new AnalogueValue("mag");
        public UnitSDI unit = new UnitSDI("units");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");

        public MvUnitsDOI(string name) : base(name) { }
    }
    
    public class LplDOI : DOBase
    {
        public DAI<string> d = new DAI<string>("d");
        private DAI<string> vendor = new DAI<string>("vendor");
        private DAI<string> swRev = new DAI<string>("swRev");

        public LplDOI(string name) : base(name) { }
    }

    public class DpcDOI : DOBase
    {
        public DAI<Types.DbPosEnum> stVal = new DAI<Types.DbPosEnum>("stVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");
        protected DAI<Types.CtlModelEnum> ctlModel = new DAI<Types.CtlModelEnum>("ctlModel");

        public DpcDOI(string name) : base(name) { }
    }

    public class SpcDOI : DOBase
    {
        public DAI<bool> stVal = new DAI<bool>("stVal");
        protected DAI<string> q = new DAI<string>("q");
        protected DAI<string> t = new DAI<string>("t");
        protected DAI<Types.CtlModelEnum> ctlModel = new DAI<Types.CtlModelEnum>("ctlModel");

        public SpcDOI(string name) : base(name) { }
    }
}
