using System;
using Components.Base.Objects;
using Components.Base.Util;

namespace Components.GOOSE.Objects
{
    /// <summary>
    /// Class that encapsulate the data of the external references
    /// </summary>
    public class ExtRefObject : ICloneable
    {
        /// <summary>
        /// Gets or sets the iedName
        /// </summary>
        public string IEDName { get; set; }

        /// <summary>
        /// Gets or sets the LDInst
        /// </summary>
        /// <value>
        /// The value of LDInst property.
        /// </value>
        public string LDInst { get; set; }

        /// <summary>
        /// Gets or sets the prefix
        /// </summary>
        /// <value>
        /// The value of prefix property.
        /// </value>
        public string Prefix { get; set; }

        /// <summary>
        /// Gets or sets the lnClass
        /// </summary>
        /// <value>
        /// The value of lnClass property.
        /// </value>
        public string LNClass { get; set; }

        /// <summary>
        /// Gets or sets the lnInst
        /// </summary>
        /// <value>
        /// The value of lnInst property.
        /// </value>
        public string LNInst { get; set; }

        /// <summary>
        /// Gets or sets the doName
        /// </summary>
        /// <value>
        /// The value of doName property.
        /// </value>
        public string DOName { get; set; }

        /// <summary>
        /// Gets or sets the daName
        /// </summary>
        /// <value>
        /// The value of daName property.
        /// </value>
        public string DAName { get; set; }

        /// <summary>
        /// Gets or sets the DAType
        /// </summary>
        /// <value>
        /// The value of DAType property.
        /// </value>
        public string DAType { get; set; }

        /// <summary>
        /// Gets or sets the intAddr
        /// </summary>
        /// <value>
        /// The value of intAddr property.
        /// </value>
        public string IntAddr { get; set; }

        /// <summary>
        /// Gets or sets the dataSetName
        /// </summary>
        /// <value>
        /// The value of dataSetName property.
        /// </value>
        public string DataSetName { get; set; }

        /// <summary>
        /// Gets or sets the gooseControlBlockAddress
        /// </summary>
        /// <value>
        /// The value of gooseControlBlockAddress property.
        /// </value>
        public string GooseControlBlockAddress { get; set; }

        /// <summary>
        /// Gets or sets the srcLDInst
        /// </summary>
        /// <value>
        /// The value of srcLDInst property.
        /// </value>
        public string SrcLDInst { get; set; }

        /// <summary>
        /// Gets or sets the srcLNClass
        /// </summary>
        /// <value>
        /// The value of srcLNClass property.
        /// </value>
        public string SrcLNClass { get; set; }

        /// <summary>
        /// Gets or sets the SrcCBName
        /// </summary>
        /// <value>
        /// The value of SrcCBName property.
        /// </value>
        public string SrcCBName { get; set; }

        /// <summary>
        /// Gets or sets subNetworkName
        /// </summary>
        public string SubNetworkName { get; set; }

        /// <summary>
        /// Return the signal id as a string 
        /// </summary>
        /// <returns>String with the signal id</returns>
        public string Signal()
        {
            // Null parts format as empty text, so the separators stay in place:
            // "IED1.DS1.LLN0..Ind.stVal" has an empty LNInst.
            return string.Format("{0}.{1}.{2}{3}{4}.{5}.{6}", IEDName, DataSetName, Prefix, LNClass, LNInst, DOName, DAName);
        }

        /// <summary>
        /// Creates a new object that is a copy of the ExtRefObject
        /// </summary>
        /// <returns>
        /// Clone of ExtRefObject
        /// </returns>
        public object Clone()
        {
            // Shallow copy: every member is a string, so the clone shares no state that either
            // copy could change.
            return MemberwiseClone();
        }
    }
}
