/*
 * Base for one data attribute inside an SCL data object instance. It keeps the attribute's name,
 * its dotted full names, its short address and its descriptions, and subclasses decide how the
 * value is loaded, saved and built into a new DAI. The owning data object pushes its own names
 * down through setFullName.
 */
using IEC61850.SCL;
using OpenSCL;
using Components.IEC61850.Util;
using System;
using System.Collections.Generic;

namespace Components.IEC61850.Base
{
    public abstract class DABase
    {
        public string name { get; private set; }
        public string fullNameNoPrefix { get; private set; }
        public string fullName { get; private set; }

        public string sAddr { get; set; }
        public string description { get; set; }
        public string parentDoiName { get; set; }
        public string parentLnNameNoPrefix { get; set; }
        public string parentDoiDescription { get; set; }

        public void setFullName(string fullName)
        {
            setFullName(fullName, string.Empty);
        }

        public void setFullName(string fullName, string fullNameNoPrefix)
        {
            this.fullName = string.Format("{0}.{1}", fullName, name);
            // Example: name "setVal" with "LD0/PMUMMXU1.A" and "LD0/MMXU1.A" gives
            // "LD0/PMUMMXU1.A.setVal" and "LD0/MMXU1.A.setVal". An empty prefix-free argument
            // leaves fullNameNoPrefix empty.
            this.fullNameNoPrefix = string.IsNullOrEmpty(fullNameNoPrefix) ? string.Empty : string.Format("{0}.{1}", fullNameNoPrefix, name);

            string[] fullNameNoPrefixSplit = this.fullNameNoPrefix.Split('.');
            // For "LD0/MMXU1.A.setVal" the parent DOI is "A" and the LN is "MMXU1", the part after
            // the slash. With three or fewer parts, including the empty case, the parent names
            // keep their earlier values.
            if (fullNameNoPrefixSplit.Length > 2)
            {
                parentDoiName = fullNameNoPrefixSplit[1];
                string[] lnSplit = fullNameNoPrefixSplit[0].Split('/');
                parentLnNameNoPrefix = lnSplit.Length > 1 ? lnSplit[1] : lnSplit[0];
            }
        }

        public abstract void Load(tDOI Doi);
        public abstract void Save(tDOI Doi);
        public abstract tDAI CreateSCLObject(string parentsAddr, string parentsAddrKey, Dictionary<string, int> sAddrDictionary);

        /// <summary>
        /// Every string starts empty rather than null, and name is fixed from here on.
        /// </summary>
        public DABase(string name)
        {
            this.name = name;            
            fullName = string.Empty;
            sAddr = string.Empty;
            fullNameNoPrefix = string.Empty;
            fullName = string.Empty;
            description = string.Empty;
            parentLnNameNoPrefix = string.Empty;
            parentDoiName = string.Empty;
            parentDoiDescription = string.Empty;
        }

        public void LoadShortAddress(tDOI Doi)
        {
            // An attribute absent from the DOI keeps its current short address.
            tDAI daiObject = SCLObjectManagerBase.GetDataAttribute(Doi, name);
            if (daiObject != null)
                sAddr = daiObject.sAddr;
        }
    }
}
