/*
 * Shared model for logical nodes whose class is fixed to "RDRE", declaring Beh, RcdMade, FltNum
 * and MemUsed plus a variable number of InRef entries, each an OrgDOI holding one measure
 * reference. Load reads the InRef entries from an SCL logical device, GetMeasuresList hands their
 * references back, and UpdateInRef rebuilds them from a new measure list and writes them into the
 * SCL node. All three share inRefList, and each subclass supplies sAddrDictionary and sAddrType
 * for addressing written entries.
 */
using DR60Configurator.Util;
using IEC61850.SCL;
using Components.IEC61850.Base;
using Components.IEC61850.Util;
using Components.IEC61850.Base.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Model.IEC61850
{
    public abstract class RdreBaseLN : LNBase
    {
        /// <summary>
        /// Current InRef entries in index order; Load and UpdateInRef both empty it before
        /// refilling.
        /// </summary>
        private List<OrgDOI> inRefList = new List<OrgDOI>();
        //Control
        protected EnsDOI<BehEnum> Beh = new EnsDOI<BehEnum>("Beh");

        //Status
        protected SpsDOI RcdMade = new SpsDOI("RcdMade");
        protected InsDOI FltNum = new InsDOI("FltNum");
        protected InsDOI MemUsed = new InsDOI("MemUsed");

        #region constructor
        public RdreBaseLN(string lnPrefix, string lnInst, string lnType) : base("RDRE", lnPrefix, lnInst, lnType)
        {
        }
        #endregion

        /// <summary>
        /// The list is emptied before the null check, so a null device or measure list leaves it
        /// empty and writes nothing to the SCL node.
        /// </summary>
        public void UpdateInRef(tLDevice device, int dataIndex, List<string> measuresList)
        {
            inRefList.Clear();
            inRefList.TrimExcess();

            if (measuresList == null || device == null)
                return;

            int inRefIndex = 1;
            // Names are numbered from 1 in list order, so ["x", "y"] becomes InRef1 with source x
            // and InRef2 with source y.
            foreach (var item in measuresList)
                inRefList.Add(new OrgDOI("InRef" + (inRefIndex++).ToString(), item));

            protectedDoiList = protectedDoiList.Concat(inRefList).Distinct().ToList();

            var ln = SCLObjectManagerBase.GetLN(device, lnClass, lnPrefix, lnInst);
            var lnDOIList = SCLObjectManagerBase.GetAllDOI(ln);
            if (lnDOIList == null)
                return;

            // Keeps every DOI of the node except those whose name starts with InRef, so previous
            // entries are replaced rather than duplicated.
            lnDOIList = ((tAnyLN)ln).DOI.Where(p => p.name.StartsWith("InRef") == false).ToList();
            

            string sAddrKey = sAddrType;

            string sAddr = string.Empty;
            
            // The key is sAddrType plus "_ADDR", for example "RDRE_TREND_ADDR". If that entry is 7
            // and dataIndex is 2, sAddr becomes "7|2"; without the key it stays empty.
            if (sAddrDictionary.ContainsKey(sAddrKey + "_ADDR"))
            {
                sAddr = string.Format("{0}|{1}", sAddrDictionary[sAddrKey + "_ADDR"], dataIndex);
            }
            List<tDOI> doList = new List<tDOI>();

            //Update DOI
            inRefList.ForEach(doi => doList.Add(doi.CreateSCLObject(sAddr, sAddrKey, sAddrDictionary)));

            // Kept DOIs come first and the new InRef DOIs follow in index order; the assignment
            // below replaces the node's whole DOI array.
            doList = lnDOIList.Concat(doList).Distinct().ToList();

            ((tAnyLN)ln).DOI = doList.ToArray();
        }

        public List<string> GetMeasuresList()
        {
            var measuresList = new List<string>();

            // Yields the setSrcRef value of each entry in list order, reflecting whichever of Load
            // or UpdateInRef ran last.
            inRefList.ForEach(doi => measuresList.Add(doi.setSrcRef.val));

            return measuresList;
        }

        public override void Load(tLDevice device)
        {
            base.Load(device);

            inRefList.Clear();
            inRefList.TrimExcess();

            var currentList = SCLObjectManagerBase.GetAllDOI(SCLObjectManagerBase.GetLN(device, lnClass, lnPrefix, lnInst));
            if (currentList == null)
                return;

            // Only DOIs named InRef… are taken, with their names and setSrcRef values copied as
            // found, in SCL order, without renumbering.
            currentList = currentList.Where(p => p.name.StartsWith("InRef") == true).ToList();

            foreach (var item in currentList)
                inRefList.Add(new OrgDOI(item.name, SCLObjectManagerBase.GetDataAttributeValue(item, "setSrcRef")));

            protectedDoiList = protectedDoiList.Concat(inRefList).Distinct().ToList();
        }
    }
}
