/*
 * Builds and loads logical nodes of class TCTR from an SCL model. The static Create overloads turn
 * plain string values into a list of DOIs (nameplate, ARtg, ASecRTG, HzRtg, Rat, Cor, D, SynId)
 * and wrap them in a "TCTR_TYPE" node. The constructors take either an existing node or an
 * instance name, then call Load. Nominal-value limits come from base helpers keyed on "ASG_ARtg",
 * with the local constants as fallbacks.
 */
using System.Collections.Generic;
using IEC61850.SCL;
using static Components.IEC61850.Util.SCLObjectManagerBase;

namespace DR60Configurator.Model
{
    public class TCTRInput: TXTRInput
    {
        public const decimal DEFAULT_NOMINAL_VALUE = 1000;
        protected const decimal DEFAULT_NOMINAL_VALUE_MIN_VALUE = 1;
        protected const decimal DEFAULT_NOMINAL_VALUE_MAX_VALUE = 1000000;

        public TCTRInput(tLN logicalNode)
        {
            this.logicalNode = logicalNode;
            this.instance = logicalNode.inst;
            this.lnClass = logicalNode.lnClass;
            this.Load();
        }

        /// <summary>
        /// Node-less variant: only the instance is given, and the class is fixed to "TCTR".
        /// </summary>
        public TCTRInput(string instance)
        {
            this.instance = instance;
            this.lnClass = "TCTR";

            this.Load();
        }

        public static decimal NominalValueMinimumValue()
        {
            return TXTRInput.NominalValueMinimumValue("ASG_ARtg", DEFAULT_NOMINAL_VALUE_MIN_VALUE);
        }

        public static decimal NominalValueMaximumValue()
        {
            return TXTRInput.NominalValueMaximumValue("ASG_ARtg", DEFAULT_NOMINAL_VALUE_MAX_VALUE);
        }

        public static tLN Create(int inst, int dataAddr, string prefix, decimal secundaryNominalValue)
        {
            // Ratio is primary 1000 over secondary; a secondary of 5 gives 200, and a secondary of
            // 0 throws DivideByZeroException.
            decimal ratio = 1000m / secundaryNominalValue;
            // Fills defaults: nominal 1000, frequency 60, correction 0.0000, not synchronized,
            // empty phase, sync id "0".
            return Create(inst, dataAddr, DEFAULT_NOMINAL_VALUE.ToString(), secundaryNominalValue.ToString(), 60m.ToString(), ratio.ToString(), 0.0000m.ToString(), "false", string.Empty, 0.ToString(), prefix);
        }
        public static tLN Create(int inst, int dataAddr, string nominalValue, string secondaryValue, string frequency, string ratio, string correction, string isSyn, string phase, string synId, string prefix = "", string description = "")
        {
            List<tDOI> dois = new List<tDOI>();
            dois.Add(CreateDOINamPlt(5, dataAddr, 8, 0, description));
            dois.Add(CreateDOIARtg(dataAddr, nominalValue));
            dois.Add(CreateDOIASecRtg(secondaryValue));
            dois.Add(CreateDOIHzRtg(dataAddr, frequency));
            dois.Add(CreateDOIRat(dataAddr, ratio));
            dois.Add(CreateDOICor(dataAddr, correction));
            dois.Add(CreateDOID(dataAddr, isSyn));
            dois.Add(CreateDOISynId(dataAddr, synId));
            return CreateLogicalNode("TCTR_TYPE", "TCTR", prefix, inst, dois);
        }

        protected static tDOI CreateDOIARtg(int lnAddress, string value)
        {
            // The address string is "5|lnAddress|0|0"; for example, lnAddress 12 gives "5|12|0|0".
            tDAI dai = CreateDAI("i", string.Format("{0}|{1}|{2}|{3}", 5, lnAddress, 0, 0), null, value);
            tSDI sdi = CreateSDI("setMag", null, new List<tDAI> { dai });
            return CreateDOI("ARtg", null, new List<tSDI> { sdi });
        }

        protected static tDOI CreateDOIASecRtg(string value)
        {
            // Unlike ARtg, the secondary rating gets no address string.
            tDAI dai = CreateDAI("i", null, null, value);
            tSDI sdi = CreateSDI("setMag", null, new List<tDAI> { dai });
            return CreateDOI("ASecRTG", null, new List<tSDI> { sdi });
        }

        private void Load()
        {
            // Without an active configuration, nothing is loaded and NominalValue stays
            // unassigned.
            if (Parameters.ActiveConfiguration != null)
            {
                base.Load();
                this.NominalValue = new SDIParameter(this.logicalNode, "", "ARtg");
            }
        }
    }
}
