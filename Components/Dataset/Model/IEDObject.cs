/*
 * Holds one IED name, its source file name and the datasets belonging to it.
 */
using System.Collections.Generic;

namespace Components.Dataset.Model
{
    public class IEDObject
    {
        public string IEDName { get; set; }
        public string FileName { get; set; }
        public List<DatasetObject> DatasetList { get; set; }
    }
}
