/*
 * Wraps a TVTR logical node as a transformer input and builds new TVTR nodes for the SCL
 * configuration. Either constructor fixes the instance and node class and then calls Load, which
 * reads settings only while an active configuration exists and binds NominalValue to the node's
 * VRtg entry. The static Create overloads assemble the data object list (nameplate, ratings,
 * frequency, ratio, correction, sync flag and id) and pass it to the shared logical node factory.
 * The secondary rating is included only for newer configuration versions.
 */
using Components.GOOSE.Util;
using Components.IEC61850.Util;
using IEC61850.SCL;
using System.Collections.Generic;

namespace DR60Configurator.Model
{
    public class TVTRInput : TXTRInput
    {
        /// <summary>
        /// Takes the instance and class from an existing node rather than assuming TVTR, so the
        /// loaded values match that node.
        /// </summary>
        public TVTRInput(tLN logicalNode)
        {
            this.logicalNode = logicalNode;

            instance = logicalNode.inst;
            lnClass = logicalNode.lnClass;

            Load();
        }

        /// <summary>
        /// Used when no node object is at hand; the class name comes from the LogicalNodes enum.
        /// </summary>
        public TVTRInput(string instance)
        {
            this.instance = instance;

            lnClass = LogicalNodes.TVTR.ToString();

            Load();
        }

        public static readonly decimal DEFAULT_NOMINAL_VALUE = 230000;

        public static readonly decimal DEFAULT_SECONDARY_NOMINAL_VALUE = 115;

        protected new static readonly decimal DEFAULT_NOMINAL_VALUE_MIN_VALUE = 1;

        protected new static readonly decimal DEFAULT_NOMINAL_VALUE_MAX_VALUE = 1000000;

        /// <summary>
        /// The new modifier hides the base versions, so these limits apply to VRtg through the
        /// ASG_VRtg key, with local defaults of 1 and 1000000.
        /// </summary>
        public new static decimal NominalValueMinimumValue() => NominalValueMinimumValue("ASG_VRtg", DEFAULT_NOMINAL_VALUE_MIN_VALUE);

        public new static decimal NominalValueMaximumValue() => NominalValueMaximumValue("ASG_VRtg", DEFAULT_NOMINAL_VALUE_MAX_VALUE);

        /// <summary>
        /// Creates a LogicalNode for a TVTR element
        /// </summary>
        public static tLN Create(int inst, int dataAddr, string prefix)
        {
            var ratio = new decimal(2000);
            // Default node: nominal 230000, secondary 115, frequency 60, ratio 2000, correction
            // 0.0000, sync flag "false" and sync id "0", all passed as strings.
            return Create(inst, dataAddr, DEFAULT_NOMINAL_VALUE.ToString(), DEFAULT_SECONDARY_NOMINAL_VALUE.ToString(), 60M.ToString(), ratio.ToString(), 0.0000M.ToString(), false.ToString().ToLower(), string.Empty, 0.ToString(), prefix);
        }

        /// <summary>
        /// Creates a LogicalNode for a TVTR element
        /// </summary>
        public static tLN Create(int inst, int dataAddr, string nominalValue, string secondaryValue, string frequency, string ratio, string correction, string isSyn, string phase, string synId, string prefix = "", string description = "")
        {
            var dois = new List<tDOI>();

            dois.Add(SCLObjectManagerBase.CreateDOINamPlt(5, dataAddr, 8, 0, description)); // NamPlt
            dois.Add(CreateDOIVRtg(dataAddr, nominalValue));    //VRtg
            // Strict comparison: version 2.0 omits VSecRTG and 2.1 includes it.
            if (Parameters.ConfigVersion > 2.0M)
            {
                dois.Add(CreateDOIVSecRtg(secondaryValue));     //VSecRTG
            }
            dois.Add(CreateDOIHzRtg(dataAddr, frequency));      //HzRtg
            dois.Add(CreateDOIRat(dataAddr, ratio));            //Rat
            dois.Add(CreateDOICor(dataAddr, correction));       //Cor
            dois.Add(CreateDOID(dataAddr, isSyn));              //D
            dois.Add(CreateDOISynId(dataAddr, synId));          //SynId

            return SCLObjectManagerBase.CreateLogicalNode("TVTR_TYPE", LogicalNodes.TVTR.ToString(), prefix, inst, dois);
        }

        protected static tDOI CreateDOIVRtg(int lnAddress, string value)
        {
            // Gives the value a pipe-joined address, for example dataAddr 12 yields "5|12|0|0".
            var dai01 = SCLObjectManagerBase.CreateDAI("i", string.Format("{0}|{1}|{2}|{3}", 5, lnAddress, 0, 0), null, value);
            var sdi = SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>() { dai01 });
            return SCLObjectManagerBase.CreateDOI("VRtg", null, new List<tSDI>() { sdi });
        }

        protected static tDOI CreateDOIVSecRtg(string value)
        {
            // Unlike VRtg, the secondary rating value gets no address string.
            var dai01 = SCLObjectManagerBase.CreateDAI("i", null, null, value);
            var sdi = SCLObjectManagerBase.CreateSDI("setMag", null, new List<tDAI>() { dai01 });
            return SCLObjectManagerBase.CreateDOI("VSecRTG", null, new List<tSDI>() { sdi });
        }

        private void Load()
        {
            if (Parameters.ActiveConfiguration != null)
            {
                base.Load();

                // NominalValue is only assigned here, after base.Load has run.
                NominalValue = new SDIParameter(logicalNode, string.Empty, "VRtg");
            }
        }
    }
}
