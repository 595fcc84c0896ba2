/*
 * Supplies fixed lists of measurement attribute paths, grouped three ways: by quantity (complete,
 * current, voltage, power), by three-phase or single-phase wiring, and by tier (fundamental,
 * basic, others). It also returns three constant names for GOOSE inputs, binary inputs and binary
 * outputs. Every getter builds a new list on each call, so a caller may add or remove entries
 * without changing what the next caller receives. Within each tier and wiring, the Complete list
 * holds exactly the union of the Current, Voltage and Power lists that exist for it, with shared
 * entries such as Hz.mag.f listed once.
 */
using NLog;
using System;
using System.Collections.Generic;

namespace DR60Configurator.Model
{
    public class Measures
    {
        private static Logger logger = LogManager.GetLogger("Model.Measures");

        /// <summary>
        /// Twelve entries: the three power totals, Hz, then the four voltage and four current cVal
        /// magnitudes. Editing the Current, Voltage or Power three-phase fundamental lists without
        /// editing this one breaks the union rule.
        /// </summary>
        public static List<string> CompleteThreePhaseFundamentalNames
        {
            get
            {                
                return new List<string>() { "TotW.mag.f", "TotVAr.mag.f", "TotVA.mag.f", "Hz.mag.f", "PhV.phsA.cVal.mag.f", "PhV.phsB.cVal.mag.f", "PhV.phsC.cVal.mag.f", "PhV.neut.cVal.mag.f", "A.phsA.cVal.mag.f", "A.phsB.cVal.mag.f", "A.phsC.cVal.mag.f", "A.neut.cVal.mag.f" };
            }
        }
        /// <summary>
        /// Single-phase paths use flat names such as Vol and Amp, with no phase or cVal level,
        /// unlike the three-phase lists.
        /// </summary>
        public static List<string> CompleteSinglePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Hz.mag.f", "Vol.mag.f", "Amp.mag.f", "Watt.mag.f", "VolAmpr.mag.f", "VolAmp.mag.f" };
            }
        }
        public static List<string> CurrentThreePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Hz.mag.f", "A.phsA.cVal.mag.f", "A.phsB.cVal.mag.f", "A.phsC.cVal.mag.f", "A.neut.cVal.mag.f" };
            }
        }
        public static List<string> CurrentSinglePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Hz.mag.f", "Amp.mag.f" };
            }
        }
        public static List<string> VoltageThreePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Hz.mag.f", "PhV.phsA.cVal.mag.f", "PhV.phsB.cVal.mag.f", "PhV.phsC.cVal.mag.f", "PhV.neut.cVal.mag.f" };
            }
        }
        public static List<string> VoltageSinglePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Hz.mag.f", "Vol.mag.f" };
            }
        }
        /// <summary>
        /// Power lists carry no Hz entry, whereas the Current and Voltage fundamental lists both
        /// start with Hz.mag.f.
        /// </summary>
        public static List<string> PowerThreePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "TotW.mag.f", "TotVAr.mag.f", "TotVA.mag.f" };
            }
        }
        public static List<string> PowerSinglePhaseFundamentalNames
        {
            get
            {
                return new List<string>() { "Watt.mag.f", "VolAmpr.mag.f", "VolAmp.mag.f" };
            }
        }
        /// <summary>
        /// Twenty entries: six SeqA and six SeqV paths in magnitude/angle pairs for c1 to c3,
        /// followed by four ThdA and four ThdPhV magnitudes. No Power basic list exists, so the
        /// Current and Voltage three-phase basic lists together make up this one.
        /// </summary>
        public static List<string> CompleteThreePhaseBasicNames
        {
            get
            {
                return new List<string>() { "SeqA.c1.instCVal.mag.f", "SeqA.c1.instCVal.ang.f", "SeqA.c2.instCVal.mag.f", "SeqA.c2.instCVal.ang.f", "SeqA.c3.instCVal.mag.f", "SeqA.c3.instCVal.ang.f", "SeqV.c1.instCVal.mag.f", "SeqV.c1.instCVal.ang.f", "SeqV.c2.instCVal.mag.f", "SeqV.c2.instCVal.ang.f", "SeqV.c3.instCVal.mag.f", "SeqV.c3.instCVal.ang.f", "ThdA.phsA.cVal.mag.f", "ThdA.phsB.cVal.mag.f", "ThdA.phsC.cVal.mag.f", "ThdA.neut.cVal.mag.f", "ThdPhV.phsA.cVal.mag.f", "ThdPhV.phsB.cVal.mag.f", "ThdPhV.phsC.cVal.mag.f", "ThdPhV.neut.cVal.mag.f" };
            }
        }
        public static List<string> CompleteSinglePhaseBasicNames
        {
            get
            {
                return new List<string>() { "ThdAmp.mag.f", "ThdVol.mag.f" };
            }
        }
        public static List<string> CurrentThreePhaseBasicNames
        {
            get
            {
                return new List<string>() { "SeqA.c1.instCVal.mag.f", "SeqA.c1.instCVal.ang.f", "SeqA.c2.instCVal.mag.f", "SeqA.c2.instCVal.ang.f", "SeqA.c3.instCVal.mag.f", "SeqA.c3.instCVal.ang.f", "ThdA.phsA.cVal.mag.f", "ThdA.phsB.cVal.mag.f", "ThdA.phsC.cVal.mag.f", "ThdA.neut.cVal.mag.f" };
            }
        }
        public static List<string> CurrentSinglePhaseBasicNames
        {
            get
            {
                return new List<string>() { "ThdAmp.mag.f" };
            }
        }
        public static List<string> VoltageThreePhaseBasicNames
        {
            get
            {
                return new List<string>() { "SeqV.c1.instCVal.mag.f", "SeqV.c1.instCVal.ang.f", "SeqV.c2.instCVal.mag.f", "SeqV.c2.instCVal.ang.f", "SeqV.c3.instCVal.mag.f", "SeqV.c3.instCVal.ang.f", "ThdPhV.phsA.cVal.mag.f", "ThdPhV.phsB.cVal.mag.f", "ThdPhV.phsC.cVal.mag.f", "ThdPhV.neut.cVal.mag.f" };
            }
        }
        public static List<string> VoltageSinglePhaseBasicNames
        {
            get
            {
                return new List<string>() { "ThdVol.mag.f" };
            }
        }
        /// <summary>
        /// Twenty entries: TotPF, the three phase-to-phase PPV magnitudes, then instCVal
        /// magnitude/angle pairs for current and voltage on phases A, B, C and neutral. Unlike cVal
        /// entries, instCVal entries always appear as a mag.f and ang.f pair.
        /// </summary>
        public static List<string> CompleteThreePhaseOthersNames
        {
            get
            {
                return new List<string>() { "TotPF.mag.f", "PPV.phsAB.cVal.mag.f", "PPV.phsBC.cVal.mag.f", "PPV.phsCA.cVal.mag.f", "A.phsA.instCVal.mag.f", "A.phsA.instCVal.ang.f", "A.phsB.instCVal.mag.f", "A.phsB.instCVal.ang.f", "A.phsC.instCVal.mag.f", "A.phsC.instCVal.ang.f", "A.neut.instCVal.mag.f", "A.neut.instCVal.ang.f", "PhV.phsA.instCVal.mag.f", "PhV.phsA.instCVal.ang.f", "PhV.phsB.instCVal.mag.f", "PhV.phsB.instCVal.ang.f", "PhV.phsC.instCVal.mag.f", "PhV.phsC.instCVal.ang.f", "PhV.neut.instCVal.mag.f", "PhV.neut.instCVal.ang.f" };
            }
        }
        /// <summary>
        /// The single-phase others tier has only a Power counterpart and no Current or Voltage
        /// lists, so this equals PowerSinglePhaseOthersNames.
        /// </summary>
        public static List<string> CompleteSinglePhaseOthersNames
        {
            get
            {
                return new List<string>() { "PwrFact.mag.f" };
            }
        }
        public static List<string> CurrentThreePhaseOthersNames
        {
            get
            {
                return new List<string>() { "A.phsA.instCVal.mag.f", "A.phsA.instCVal.ang.f", "A.phsB.instCVal.mag.f", "A.phsB.instCVal.ang.f", "A.phsC.instCVal.mag.f", "A.phsC.instCVal.ang.f", "A.neut.instCVal.mag.f", "A.neut.instCVal.ang.f" };
            }
        }
        public static List<string> VoltageThreePhaseOthersNames
        {
            get
            {
                return new List<string>() { "PPV.phsAB.cVal.mag.f", "PPV.phsBC.cVal.mag.f", "PPV.phsCA.cVal.mag.f", "PhV.phsA.instCVal.mag.f", "PhV.phsA.instCVal.ang.f", "PhV.phsB.instCVal.mag.f", "PhV.phsB.instCVal.ang.f", "PhV.phsC.instCVal.mag.f", "PhV.phsC.instCVal.ang.f", "PhV.neut.instCVal.mag.f", "PhV.neut.instCVal.ang.f" };
            }
        }
        public static List<string> PowerThreePhaseOthersNames
        {
            get
            {
                return new List<string>() { "TotPF.mag.f" };
            }
        }
        public static List<string> PowerSinglePhaseOthersNames
        {
            get
            {
                return new List<string>() { "PwrFact.mag.f" };
            }
        }
        /// <summary>
        /// The three name properties return constant strings, not lists, so no new instance per
        /// call is needed.
        /// </summary>
        public static String GooseInputsName
        {
            get
            {
                return "GOOSEGGIO1";
            }
        }
        public static String BinaryInputsName
        {
            get
            {
                return "DIGITALGGIO1";
            }
        }
        public static String BinaryOutputsName
        {
            get
            {
                return "OUTPUTGGIO1";
            }
        }
    }
}
