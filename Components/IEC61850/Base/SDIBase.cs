/*
 * Models a structured data item whose attributes and nested items are found by reflection over the
 * concrete subclass's fields and then walked recursively. setFullName pushes dotted names down the
 * tree, CreateSCLObject builds the matching SCL element from the leaves up, and GetDAIList
 * flattens the subtree's attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using IEC61850.SCL;
using Components.IEC61850.Util;

namespace Components.IEC61850.Base {
	public abstract class SDIBase {
        /// <summary>
        /// Filled from fields of any access level whose type derives from SDIBase; this list's own
        /// type does not, so it is not picked up.
        /// </summary>
        private List<SDIBase> sdiList = new List<SDIBase>();

        private List<DABase> publicDaiList = new List<DABase>();
        private List<DABase> protectedDaiList = new List<DABase>();


		public string name { get; private set; }
		public string fullName { get; private set; }
		public string fullNameNoPrefix { get; private set; }
		public SDIBase(string name) {
			this.name = name;

            // Subclass field initializers run before this base constructor in C#, so child fields
            // already hold their objects here; a null field still gets added as null.
            FieldInfo[] fieldInfos = GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

            foreach ( FieldInfo field in fieldInfos.Where(o => o.FieldType.IsSubclassOf(typeof(DABase))  && o.IsPublic)) {
                publicDaiList.Add(field.GetValue(this) as DABase);
            }

            foreach (FieldInfo field in fieldInfos.Where(o => o.FieldType.IsSubclassOf(typeof(DABase)) && o.IsFamily)) {
                protectedDaiList.Add(field.GetValue(this) as DABase);
            }

            foreach (FieldInfo field in fieldInfos.Where(o => o.FieldType.IsSubclassOf(typeof(SDIBase)))) {
                sdiList.Add(field.GetValue(this) as SDIBase);
            }
        }



        public virtual void Load(tDOI Doi) {
		}
        public virtual void Save(tDOI Doi) {
        }


		public tSDI CreateSCLObject(string sAddr, string parentsAddrKey, Dictionary<string, int> sAddrDictionary) {
            // Parent key "LN1" and name "phsA" give "LN1_PHSA", which then serves as the parent
            // key for every child.
            var sAddrKey = String.Format("{0}_{1}", parentsAddrKey, name).ToUpper();
            var daiList = new List<tDAI>();
            publicDaiList.ForEach(dai => daiList.Add(dai.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));
            protectedDaiList.ForEach(dai => daiList.Add(dai.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));

            var targetSDIList = new List<tSDI>();
            sdiList.ForEach(sdi => targetSDIList.Add(sdi.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));

			return SCLObjectManagerBase.CreateSDI(name, null, daiList, targetSDIList);
		}


		public void setFullName(string fullName) {
			setFullName(fullName, String.Empty);
		}
		public void setFullName(string fullName, string fullNameNoPrefix) {
			this.fullName = String.Format("{0}.{1}", fullName, name);
			// An empty prefix-free name stays empty through the whole subtree, which is how the
			// one-argument overload switches it off.
			this.fullNameNoPrefix = String.IsNullOrEmpty(fullNameNoPrefix)
										? String.Empty
										: String.Format("{0}.{1}", fullNameNoPrefix, name);

            publicDaiList.ForEach(dai => dai.setFullName(this.fullName, this.fullNameNoPrefix));
            protectedDaiList.ForEach(dai => dai.setFullName(this.fullName, this.fullNameNoPrefix));
            sdiList.ForEach(sdi => sdi.setFullName(this.fullName, this.fullNameNoPrefix));
        }

        public virtual List<DABase> GetDAIList() {
            List<DABase> daiList = publicDaiList.Concat(protectedDaiList).ToList();
            // Depth-first: own public attributes, then own protected ones, then each nested item's
            // attributes.
            sdiList.ForEach(sdi => daiList.AddRange(sdi.GetDAIList()));
            return daiList;
        }

    }
}
