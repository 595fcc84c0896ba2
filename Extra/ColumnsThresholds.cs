/*
 * Holds fixed lookup tables that describe threshold columns for each measure type: device data
 * names, localized column captions, two header fragments, units, and default lower and upper
 * limits. Every table is a property that builds a new Dictionary each time it is read, so a caller
 * can change what it gets back without affecting later reads, at the cost of one allocation per
 * access. Name, header and unit tables are keyed by measure index starting at 1. Caption and limit
 * tables are keyed by column index, where measure n owns column 2n−1 for its upper value and
 * column 2n for its lower value. The General properties group the per-type tables under
 * MeasuresType keys, and GetTypeByName searches them to map a data name back to its type.
 */
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using System.Collections.Generic;
using System.Linq;

namespace DR60Configurator.Extra
{
    /// <summary>
    /// All members are static and none reads or writes stored state, so no call order is required
    /// and an instance of the class carries nothing. The aggregate General properties cover names,
    /// header fragments and units. Captions and limits are read through their per-type properties
    /// directly.
    /// </summary>
    public class ColumnsThresholds
    {
        #region general properties

        /// <summary>
        /// Returns the MeasuresType whose name table contains the given string as a value. The
        /// match uses the default string equality, so it is exact and case-sensitive. If no table
        /// holds the name, including when name is null, FirstOrDefault yields a default
        /// KeyValuePair and the method returns default(MeasuresType). A caller therefore gets the
        /// same result for an unknown name as for the enum's default member. The aggregate property
        /// is read once per call, and the lambda then runs once per type until a match is found.
        /// </summary>
        public static MeasuresType GetTypeByName(string name, bool isDerivative)
        {
            #region select dictionary

            // The flag decides which group is searched, because the same data string can appear in
            // both groups. For example, "TotW.mag.f" sits in FundamentalNames and in
            // DerivativeNames, so it resolves to a derivative type only on this branch.
            if (isDerivative)
            {
                // "Hz.mag.f" is present in both DerivativeNames and SinglePhaseDerivativeNames, so
                // for that string the type returned is whichever pair GeneralDerivativesNames
                // enumerates first.
                return GeneralDerivativesNames.FirstOrDefault(x => x.Value.ContainsValue(name)).Key;
            }
            // "Hz.mag.f" is also shared here, between FundamentalNames and SinglePhaseNames. The
            // result for it again depends on the enumeration order of the aggregate dictionary,
            // not on any priority set in this method.
            return GeneralNames.FirstOrDefault(x => x.Value.ContainsValue(name)).Key;

            #endregion select dictionary
        }

        /// <summary>
        /// Groups the name tables of the five non-derivative types. The two derivative types are
        /// kept in GeneralDerivativesNames instead, which lets GetTypeByName resolve one data
        /// string to different types depending on its flag. Each read calls five table getters and
        /// builds six dictionaries in total.
        /// </summary>
        public static Dictionary<MeasuresType, Dictionary<int, string>> GeneralNames
        {
            get
            {
                return new Dictionary<MeasuresType, Dictionary<int, string>>()
                {
                    { MeasuresType.Fundamental, FundamentalNames },
                    { MeasuresType.Basic, BasicNames },
                    { MeasuresType.SinglePhase, SinglePhaseNames },
                    { MeasuresType.Others, OtherNames },
                    { MeasuresType.Transducer, TransducerNames }
                };
            }
        }

        /// <summary>
        /// Groups the name tables of the two derivative types and is only searched when
        /// GetTypeByName receives isDerivative true. Its contents repeat strings from GeneralNames,
        /// so moving a type between the two groups changes what GetTypeByName returns for shared
        /// names.
        /// </summary>
        public static Dictionary<MeasuresType, Dictionary<int, string>> GeneralDerivativesNames
        {
            get
            {
                return new Dictionary<MeasuresType, Dictionary<int, string>>()
                {
                    { MeasuresType.Derivative, DerivativeNames },
                    { MeasuresType.SinglePhaseDerivative, SinglePhaseDerivativeNames }
                };
            }
        }

        /// <summary>
        /// Maps all seven types to their first header fragment, keyed by the same measure index as
        /// the name tables. For example, [Fundamental][1] is "P", while
        /// GeneralHeaderPart2[Fundamental][1] is "30", both paired with "TotW.mag.f". Indexing with
        /// a type absent from this dictionary raises KeyNotFoundException from the Dictionary
        /// indexer.
        /// </summary>
        public static Dictionary<MeasuresType, Dictionary<int, string>> GeneralHeaderPart1
        {
            get
            {
                return new Dictionary<MeasuresType, Dictionary<int, string>>()
                {
                    { MeasuresType.Fundamental, FundamentalHeaderPart1 },
                    { MeasuresType.Basic, BasicHeaderPart1 },
                    { MeasuresType.Derivative, DerivativeHeaderPart1 },
                    { MeasuresType.SinglePhase, SinglePhaseHeaderPart1 },
                    { MeasuresType.SinglePhaseDerivative, SinglePhaseDerivativeHeaderPart1 },
                    { MeasuresType.Others, OthersHeaderPart1 },
                    { MeasuresType.Transducer, TransducerHeaderPart1 }
                };
            }
        }

        /// <summary>
        /// Second header fragment for each of the seven types, aligned key by key with
        /// GeneralHeaderPart1. Several measures share a first fragment and are told apart only by
        /// this second one, such as "V" with "P" and "V" with "N" for Fundamental keys 5 and 6.
        /// </summary>
        public static Dictionary<MeasuresType, Dictionary<int, string>> GeneralHeaderPart2
        {
            get
            {
                return new Dictionary<MeasuresType, Dictionary<int, string>>()
                {
                    { MeasuresType.Fundamental, FundamentalHeaderPart2 },
                    { MeasuresType.Basic, BasicHeaderPart2 },
                    { MeasuresType.Derivative, DerivativeHeaderPart2 },
                    { MeasuresType.SinglePhase, SinglePhaseHeaderPart2 },
                    { MeasuresType.SinglePhaseDerivative, SinglePhaseDerivativeHeaderPart2 },
                    { MeasuresType.Others, OthersHeaderPart2 },
                    { MeasuresType.Transducer, TransducerHeaderPart2 }
                };
            }
        }

        /// <summary>
        /// Groups the unit strings of all seven types by measure index. Derivative types carry the
        /// matching base unit with "/s" appended, for example "MW" for Fundamental key 1 and "MW/s"
        /// for Derivative key 1.
        /// </summary>
        public static Dictionary<MeasuresType, Dictionary<int, string>> GeneralUnits
        {
            get
            {
                return new Dictionary<MeasuresType, Dictionary<int, string>>()
                {
                    { MeasuresType.Fundamental, FundamentalUnits },
                    { MeasuresType.Basic, BasicUnits },
                    { MeasuresType.Derivative, DerivativeUnits },
                    { MeasuresType.SinglePhase, SinglePhaseUnits },
                    { MeasuresType.SinglePhaseDerivative, SinglePhaseDerivativeUnits },
                    { MeasuresType.Others, OthersUnits },
                    { MeasuresType.Transducer, TransducerUnits }
                };
            }
        }

        #endregion general properties

        #region default parameters

        /// <summary>
        /// Eight data names indexed 1 to 8. Each index also selects the header fragments and unit
        /// of the same measure, and selects columns 2n−1 and 2n in the caption and limit tables.
        /// The same eight strings appear in DerivativeNames.
        /// </summary>
        public static Dictionary<int, string> FundamentalNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "TotW.mag.f" },
                    { 2, "TotVAr.mag.f" },
                    { 3, "TotVA.mag.f" },
                    { 4, "Hz.mag.f" },
                    { 5, "PhV.phsA.cVal.mag.f" },
                    { 6, "PhV.neut.cVal.mag.f" },
                    { 7, "A.phsA.cVal.mag.f" },
                    { 8, "A.neut.cVal.mag.f" }
                };
            }
        }

        /// <summary>
        /// Sixteen captions, two for each of the eight measures, built by combining a measure
        /// caption with the upper or lower value text. Odd keys are upper and even keys are lower.
        /// For example, measure 4 "Hz.mag.f" maps to column 7, Frequency (upper), and column 8,
        /// Frequency (lower). The strings are taken from Resources on every read, so a change in
        /// what Resources returns appears on the next access.
        /// </summary>
        public static Dictionary<int, string> FundamentalColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Total_Active_Power, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Total_Active_Power, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Total_Reactive_Power, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Total_Reactive_Power, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Total_Apparent_Power, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Total_Apparent_Power, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Frequency, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Frequency, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Phase_Voltages_RMS, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Phase_Voltages_RMS, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Neutral_Voltage_RMS, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Neutral_Voltage_RMS, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Phase_Currents_RMS, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Phase_Currents_RMS, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Neutral_Current_RMS, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Neutral_Current_RMS, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// First header fragment per measure index. Keys 5–6 and 7–8 repeat "V" and "I" for the
        /// phase and neutral measures, so the second fragment is needed to tell them apart.
        /// </summary>
        public static Dictionary<int, string> FundamentalHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "P" },
                    { 2, "Q" },
                    { 3, "S" },
                    { 4, "F" },
                    { 5, "V" },
                    { 6, "V" },
                    { 7, "I" },
                    { 8, "I" }
                };
            }
        }

        /// <summary>
        /// Second header fragment, aligned with FundamentalHeaderPart1. Keys 1 to 3 share "30", and
        /// key 4 has an empty second fragment. Keys 5 to 8 alternate "P" and "N", matching the phsA
        /// and neut data names at the same keys.
        /// </summary>
        public static Dictionary<int, string> FundamentalHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "30" },
                    { 2, "30" },
                    { 3, "30" },
                    { 4, "" },
                    { 5, "P" },
                    { 6, "N" },
                    { 7, "P" },
                    { 8, "N" }
                };
            }
        }

        /// <summary>
        /// Unit for each of the eight measures, keyed by measure index rather than column index, so
        /// both the upper and lower columns of a measure share one entry here.
        /// </summary>
        public static Dictionary<int, string> FundamentalUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "MW" },
                    { 2, "MVAr" },
                    { 3, "MVA" },
                    { 4, "Hz" },
                    { 5, "PU" },
                    { 6, "PU" },
                    { 7, "kA" },
                    { 8, "kA" }
                };
            }
        }

        /// <summary>
        /// Default lower limits keyed by column index 1 to 16, not by measure index. Columns 1 to
        /// 4, the upper and lower columns of measures 1 and 2, carry no number. Columns 7 and 8,
        /// the two Frequency columns, start at 15.00m. All other columns start at zero.
        /// </summary>
        public static Dictionary<int, decimal?> FundamentalMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null },
                    { 3, null },
                    { 4, null },
                    { 5, decimal.Zero },
                    { 6, decimal.Zero },
                    { 7, 15.00m },
                    { 8, 15.00m },
                    { 9, decimal.Zero },
                    { 10, decimal.Zero },
                    { 11, decimal.Zero },
                    { 12, decimal.Zero },
                    { 13, decimal.Zero },
                    { 14, decimal.Zero },
                    { 15, decimal.Zero },
                    { 16, decimal.Zero }
                };
            }
        }

        /// <summary>
        /// Default upper limits aligned with FundamentalMinimumValue column by column: null where
        /// the minimum is null, and decimal.MaxValue as an effectively open top elsewhere. The
        /// exception is the Frequency pair, columns 7 and 8, whose default range is 15.00m to
        /// 70.00m.
        /// </summary>
        public static Dictionary<int, decimal?> FundamentalMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null },
                    { 3, null },
                    { 4, null },
                    { 5, decimal.MaxValue },
                    { 6, decimal.MaxValue },
                    { 7, 70.00m },
                    { 8, 70.00m },
                    { 9, decimal.MaxValue },
                    { 10, decimal.MaxValue },
                    { 11, decimal.MaxValue },
                    { 12, decimal.MaxValue },
                    { 13, decimal.MaxValue },
                    { 14, decimal.MaxValue },
                    { 15, decimal.MaxValue },
                    { 16, decimal.MaxValue }
                };
            }
        }

        /// <summary>
        /// Ten data names. Keys 1 to 3 and 4 to 6 are the c1, c2 and c3 sequence values for voltage
        /// and current, and keys 7 to 10 are the harmonic distortion values. Through the 2n−1, 2n
        /// rule, key 3 "SeqV.c3" maps to columns 5 and 6, whose caption is Zero_Sequence_Voltage.
        /// </summary>
        public static Dictionary<int, string> BasicNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "SeqV.c1.instCVal.mag.f" },
                    { 2, "SeqV.c2.instCVal.mag.f" },
                    { 3, "SeqV.c3.instCVal.mag.f" },
                    { 4, "SeqA.c1.instCVal.mag.f" },
                    { 5, "SeqA.c2.instCVal.mag.f" },
                    { 6, "SeqA.c3.instCVal.mag.f" },
                    { 7, "ThdPhV.phsA.cVal.mag.f" },
                    { 8, "ThdPhV.neut.cVal.mag.f" },
                    { 9, "ThdA.phsA.cVal.mag.f" },
                    { 10, "ThdA.neut.cVal.mag.f" }
                };
            }
        }

        /// <summary>
        /// Twenty captions, upper at odd keys and lower at even keys, covering the ten Basic
        /// measures in name order. Columns 13 to 20 belong to the four distortion measures at name
        /// keys 7 to 10.
        /// </summary>
        public static Dictionary<int, string> BasicColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Positive_Sequence_Voltage, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Positive_Sequence_Voltage, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Negative_Sequence_Voltage, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Negative_Sequence_Voltage, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Zero_Sequence_Voltage, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Zero_Sequence_Voltage, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Positive_Sequence_Current, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Positive_Sequence_Current, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Negative_Sequence_Current, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Negative_Sequence_Current, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Zero_Sequence_Current, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Zero_Sequence_Current, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Phase_Voltage_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Phase_Voltage_Total_Harmonic_Distortion, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Neutral_Voltage_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Neutral_Voltage_Total_Harmonic_Distortion, Resources.Lower_Value) },
                    { 17, string.Format("{0} ({1})", Resources.Phase_Current_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 18, string.Format("{0} ({1})", Resources.Phase_Current_Total_Harmonic_Distortion, Resources.Lower_Value) },
                    { 19, string.Format("{0} ({1})", Resources.Neutral_Current_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 20, string.Format("{0} ({1})", Resources.Neutral_Current_Total_Harmonic_Distortion, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// First header fragment for the ten measures. Keys 7 to 10 all read "THD" and differ only
        /// in BasicHeaderPart2.
        /// </summary>
        public static Dictionary<int, string> BasicHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "V" },
                    { 2, "V" },
                    { 3, "V" },
                    { 4, "I" },
                    { 5, "I" },
                    { 6, "I" },
                    { 7, "THD" },
                    { 8, "THD" },
                    { 9, "THD" },
                    { 10, "THD" }
                };
            }
        }

        /// <summary>
        /// Second fragment: "1", "2" and "0" for the c1, c2 and c3 sequence measures, then "VP",
        /// "VN", "IP" and "IN" to separate the four distortion measures that share "THD" in part 1.
        /// </summary>
        public static Dictionary<int, string> BasicHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "1" },
                    { 2, "2" },
                    { 3, "0" },
                    { 4, "1" },
                    { 5, "2" },
                    { 6, "0" },
                    { 7, "VP" },
                    { 8, "VN" },
                    { 9, "IP" },
                    { 10, "IN" }
                };
            }
        }

        /// <summary>
        /// Units by measure index. The sequence voltages use "PU", the sequence currents use "kA",
        /// and the four distortion measures use "%".
        /// </summary>
        public static Dictionary<int, string> BasicUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "PU" },
                    { 2, "PU" },
                    { 3, "PU" },
                    { 4, "kA" },
                    { 5, "kA" },
                    { 6, "kA" },
                    { 7, "%" },
                    { 8, "%" },
                    { 9, "%" },
                    { 10, "%" }
                };
            }
        }

        /// <summary>
        /// Every one of the twenty columns defaults to a lower limit of zero, and no Basic column
        /// has a null minimum.
        /// </summary>
        public static Dictionary<int, decimal?> BasicMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.Zero },
                    { 2, decimal.Zero },
                    { 3, decimal.Zero },
                    { 4, decimal.Zero },
                    { 5, decimal.Zero },
                    { 6, decimal.Zero },
                    { 7, decimal.Zero },
                    { 8, decimal.Zero },
                    { 9, decimal.Zero },
                    { 10, decimal.Zero },
                    { 11, decimal.Zero },
                    { 12, decimal.Zero },
                    { 13, decimal.Zero },
                    { 14, decimal.Zero },
                    { 15, decimal.Zero },
                    { 16, decimal.Zero },
                    { 17, decimal.Zero },
                    { 18, decimal.Zero },
                    { 19, decimal.Zero },
                    { 20, decimal.Zero }
                };
            }
        }

        /// <summary>
        /// Columns 1 to 12 keep decimal.MaxValue as an open top. Columns 13 to 20 cap at 100m;
        /// these are the columns of measures 7 to 10, whose unit is "%". For example, measure 9
        /// "ThdA.phsA" owns columns 17 and 18, both limited to the range 0 to 100.
        /// </summary>
        public static Dictionary<int, decimal?> BasicMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.MaxValue },
                    { 2, decimal.MaxValue },
                    { 3, decimal.MaxValue },
                    { 4, decimal.MaxValue },
                    { 5, decimal.MaxValue },
                    { 6, decimal.MaxValue },
                    { 7, decimal.MaxValue },
                    { 8, decimal.MaxValue },
                    { 9, decimal.MaxValue },
                    { 10, decimal.MaxValue },
                    { 11, decimal.MaxValue },
                    { 12, decimal.MaxValue },
                    { 13, 100m },
                    { 14, 100m },
                    { 15, 100m },
                    { 16, 100m },
                    { 17, 100m },
                    { 18, 100m },
                    { 19, 100m },
                    { 20, 100m }
                };
            }
        }

        /// <summary>
        /// Repeats the eight strings of FundamentalNames in the same order. GetTypeByName reaches
        /// this table only when isDerivative is true, so the flag alone decides whether
        /// "TotW.mag.f" resolves to Derivative or Fundamental.
        /// </summary>
        public static Dictionary<int, string> DerivativeNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "TotW.mag.f" },
                    { 2, "TotVAr.mag.f" },
                    { 3, "TotVA.mag.f" },
                    { 4, "Hz.mag.f" },
                    { 5, "PhV.phsA.cVal.mag.f" },
                    { 6, "PhV.neut.cVal.mag.f" },
                    { 7, "A.phsA.cVal.mag.f" },
                    { 8, "A.neut.cVal.mag.f" }
                };
            }
        }

        /// <summary>
        /// Captions identical to FundamentalColumnNames, with no rate marker in the text. The rate
        /// shows only in DerivativeUnits.
        /// </summary>
        public static Dictionary<int, string> DerivativeColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Total_Active_Power, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Total_Active_Power, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Total_Reactive_Power, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Total_Reactive_Power, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Total_Apparent_Power, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Total_Apparent_Power, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Frequency, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Frequency, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Phase_Voltages_RMS, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Phase_Voltages_RMS, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Neutral_Voltage_RMS, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Neutral_Voltage_RMS, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Phase_Currents_RMS, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Phase_Currents_RMS, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Neutral_Current_RMS, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Neutral_Current_RMS, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// Same first fragments as FundamentalHeaderPart1 for the same keys, so headers built from
        /// these fragments do not separate a derivative column from its fundamental counterpart.
        /// </summary>
        public static Dictionary<int, string> DerivativeHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "P" },
                    { 2, "Q" },
                    { 3, "S" },
                    { 4, "F" },
                    { 5, "V" },
                    { 6, "V" },
                    { 7, "I" },
                    { 8, "I" }
                };
            }
        }

        /// <summary>
        /// Same second fragments as FundamentalHeaderPart2, including the empty entry at key 4.
        /// </summary>
        public static Dictionary<int, string> DerivativeHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "30" },
                    { 2, "30" },
                    { 3, "30" },
                    { 4, "" },
                    { 5, "P" },
                    { 6, "N" },
                    { 7, "P" },
                    { 8, "N" }
                };
            }
        }

        /// <summary>
        /// Each unit is the matching FundamentalUnits entry with "/s" appended. For example, key 4
        /// is "Hz" there and "Hz/s" here.
        /// </summary>
        public static Dictionary<int, string> DerivativeUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "MW/s" },
                    { 2, "MVAr/s" },
                    { 3, "MVA/s" },
                    { 4, "Hz/s" },
                    { 5, "PU/s" },
                    { 6, "PU/s" },
                    { 7, "kA/s" },
                    { 8, "kA/s" }
                };
            }
        }

        /// <summary>
        /// Limits alternate by column parity. Odd, upper columns start at zero, and even, lower
        /// columns carry null. For example, column 7 (Frequency upper) is zero and column 8
        /// (Frequency lower) is null. Unlike the Fundamental table, there is no 15.00m entry here.
        /// </summary>
        public static Dictionary<int, decimal?> DerivativeMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.Zero },
                    { 2, null },
                    { 3, decimal.Zero },
                    { 4, null },
                    { 5, decimal.Zero },
                    { 6, null },
                    { 7, decimal.Zero },
                    { 8, null },
                    { 9, decimal.Zero },
                    { 10, null },
                    { 11, decimal.Zero },
                    { 12, null },
                    { 13, decimal.Zero },
                    { 14, null },
                    { 15, decimal.Zero },
                    { 16, null }
                };
            }
        }

        /// <summary>
        /// Mirrors the parity of DerivativeMinimumValue. Each upper column spans zero to
        /// decimal.MaxValue, and each lower column carries null for both limits.
        /// </summary>
        public static Dictionary<int, decimal?> DerivativeMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.MaxValue },
                    { 2, null },
                    { 3, decimal.MaxValue },
                    { 4, null },
                    { 5, decimal.MaxValue },
                    { 6, null },
                    { 7, decimal.MaxValue },
                    { 8, null },
                    { 9, decimal.MaxValue },
                    { 10, null },
                    { 11, decimal.MaxValue },
                    { 12, null },
                    { 13, decimal.MaxValue },
                    { 14, null },
                    { 15, decimal.MaxValue },
                    { 16, null }
                };
            }
        }

        /// <summary>
        /// Sixteen data names. Keys 13 to 16 use "instCVal", where the Fundamental keys 5 to 8 use
        /// "cVal". ContainsValue compares whole strings, so "PhV.phsA.instCVal.mag.f" resolves to
        /// Others and "PhV.phsA.cVal.mag.f" resolves to a Fundamental or Derivative type.
        /// </summary>
        public static Dictionary<int, string> OtherNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "TotPF.mag.f" },
                    { 2, "PPV.phsAB.cVal.mag.f" },
                    { 3, "PPV.phsBC.cVal.mag.f" },
                    { 4, "PPV.phsCA.cVal.mag.f" },
                    { 5, "W.phsA.cVal.mag.f" },
                    { 6, "W.neut.cVal.mag.f" },
                    { 7, "VAr.phsA.cVal.mag.f" },
                    { 8, "VAr.neut.cVal.mag.f" },
                    { 9, "VA.phsA.cVal.mag.f" },
                    { 10, "VA.neut.cVal.mag.f" },
                    { 11, "PF.phsA.cVal.mag.f" },
                    { 12, "PF.neut.cVal.mag.f" },
                    { 13, "PhV.phsA.instCVal.mag.f" },
                    { 14, "PhV.neut.instCVal.mag.f" },
                    { 15, "A.phsA.instCVal.mag.f" },
                    { 16, "A.neut.instCVal.mag.f" }
                };
            }
        }

        /// <summary>
        /// Thirty-two captions for the sixteen measures. Columns 3 to 8 belong to the three
        /// line-to-line measures at name keys 2 to 4 and repeat the same Line_Voltage caption text.
        /// Only OthersHeaderPart2, with "AB", "BC" and "CA", separates them.
        /// </summary>
        public static Dictionary<int, string> OthersColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Line_Voltage, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Phase_Active_Power, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Phase_Active_Power, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Neutral_Active_Power, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Neutral_Active_Power, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Phase_Reactive_Power, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Phase_Reactive_Power, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Neutral_Reactive_Power, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Neutral_Reactive_Power, Resources.Lower_Value) },
                    { 17, string.Format("{0} ({1})", Resources.Phase_Apparent_Power, Resources.Upper_Value) },
                    { 18, string.Format("{0} ({1})", Resources.Phase_Apparent_Power, Resources.Lower_Value) },
                    { 19, string.Format("{0} ({1})", Resources.Neutral_Apparent_Power, Resources.Upper_Value) },
                    { 20, string.Format("{0} ({1})", Resources.Neutral_Apparent_Power, Resources.Lower_Value) },
                    { 21, string.Format("{0} ({1})", Resources.Phase_Power_Factor, Resources.Upper_Value) },
                    { 22, string.Format("{0} ({1})", Resources.Phase_Power_Factor, Resources.Lower_Value) },
                    { 23, string.Format("{0} ({1})", Resources.Neutral_Power_Factor, Resources.Upper_Value) },
                    { 24, string.Format("{0} ({1})", Resources.Neutral_Power_Factor, Resources.Lower_Value) },
                    { 25, string.Format("{0} ({1})", Resources.Phase_Voltages_Phasor, Resources.Upper_Value) },
                    { 26, string.Format("{0} ({1})", Resources.Phase_Voltages_Phasor, Resources.Lower_Value) },
                    { 27, string.Format("{0} ({1})", Resources.Neutral_Voltage_Phasor, Resources.Upper_Value) },
                    { 28, string.Format("{0} ({1})", Resources.Neutral_Voltage_Phasor, Resources.Lower_Value) },
                    { 29, string.Format("{0} ({1})", Resources.Phase_Currents_Phasor, Resources.Upper_Value) },
                    { 30, string.Format("{0} ({1})", Resources.Phase_Currents_Phasor, Resources.Lower_Value) },
                    { 31, string.Format("{0} ({1})", Resources.Neutral_Current_Phasor, Resources.Upper_Value) },
                    { 32, string.Format("{0} ({1})", Resources.Neutral_Current_Phasor, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// First fragment per measure index. "PF" appears at key 1 and again at keys 11 and 12, and
        /// "VP" and "IP" at keys 13 to 16 mark the instCVal measures.
        /// </summary>
        public static Dictionary<int, string> OthersHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "PF" },
                    { 2, "V" },
                    { 3, "V" },
                    { 4, "V" },
                    { 5, "P" },
                    { 6, "P" },
                    { 7, "Q" },
                    { 8, "Q" },
                    { 9, "S" },
                    { 10, "S" },
                    { 11, "PF" },
                    { 12, "PF" },
                    { 13, "VP" },
                    { 14, "VP" },
                    { 15, "IP" },
                    { 16, "IP" }
                };
            }
        }

        /// <summary>
        /// Second fragment. Key 1 is "avg", keys 2 to 4 name the line pairs, and keys 5 to 16
        /// alternate "P" and "N", following the phsA and neut parts of the data names at the same
        /// keys.
        /// </summary>
        public static Dictionary<int, string> OthersHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "avg" },
                    { 2, "AB" },
                    { 3, "BC" },
                    { 4, "CA" },
                    { 5, "P" },
                    { 6, "N" },
                    { 7, "P" },
                    { 8, "N" },
                    { 9, "P" },
                    { 10, "N" },
                    { 11, "P" },
                    { 12, "N" },
                    { 13, "P" },
                    { 14, "N" },
                    { 15, "P" },
                    { 16, "N" }
                };
            }
        }

        /// <summary>
        /// Units by measure index. Keys 1, 11 and 12, the power factor measures, have an empty
        /// unit; the rest follow the same unit strings as the fundamental tables.
        /// </summary>
        public static Dictionary<int, string> OthersUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" },
                    { 2, "PU" },
                    { 3, "PU" },
                    { 4, "PU" },
                    { 5, "MW" },
                    { 6, "MW" },
                    { 7, "MVAr" },
                    { 8, "MVAr" },
                    { 9, "MVA" },
                    { 10, "MVA" },
                    { 11, "" },
                    { 12, "" },
                    { 13, "PU" },
                    { 14, "PU" },
                    { 15, "kA" },
                    { 16, "kA" }
                };
            }
        }

        /// <summary>
        /// Lower limits by column index. Null covers columns 1 and 2 (measure 1), 9 to 16 (measures
        /// 5 to 8) and 21 to 24 (measures 11 and 12). Zero covers columns 3 to 8, 17 to 20 and 25
        /// to 32. For example, column 9, Phase_Active_Power upper, is null, while column 17,
        /// Phase_Apparent_Power upper, starts at zero.
        /// </summary>
        public static Dictionary<int, decimal?> OthersMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null },
                    { 3, decimal.Zero },
                    { 4, decimal.Zero },
                    { 5, decimal.Zero },
                    { 6, decimal.Zero },
                    { 7, decimal.Zero },
                    { 8, decimal.Zero },
                    { 9, null },
                    { 10, null },
                    { 11, null },
                    { 12, null },
                    { 13, null },
                    { 14, null },
                    { 15, null },
                    { 16, null },
                    { 17, decimal.Zero },
                    { 18, decimal.Zero },
                    { 19, decimal.Zero },
                    { 20, decimal.Zero },
                    { 21, null },
                    { 22, null },
                    { 23, null },
                    { 24, null },
                    { 25, decimal.Zero },
                    { 26, decimal.Zero },
                    { 27, decimal.Zero },
                    { 28, decimal.Zero },
                    { 29, decimal.Zero },
                    { 30, decimal.Zero },
                    { 31, decimal.Zero },
                    { 32, decimal.Zero }
                };
            }
        }

        /// <summary>
        /// Upper limits matched column by column to OthersMinimumValue. Every column whose minimum
        /// is zero gets decimal.MaxValue, and every column whose minimum is null is null here too.
        /// No Others column has a finite cap.
        /// </summary>
        public static Dictionary<int, decimal?> OthersMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null },
                    { 3, decimal.MaxValue },
                    { 4, decimal.MaxValue },
                    { 5, decimal.MaxValue },
                    { 6, decimal.MaxValue },
                    { 7, decimal.MaxValue },
                    { 8, decimal.MaxValue },
                    { 9, null },
                    { 10, null },
                    { 11, null },
                    { 12, null },
                    { 13, null },
                    { 14, null },
                    { 15, null },
                    { 16, null },
                    { 17, decimal.MaxValue },
                    { 18, decimal.MaxValue },
                    { 19, decimal.MaxValue },
                    { 20, decimal.MaxValue },
                    { 21, null },
                    { 22, null },
                    { 23, null },
                    { 24, null },
                    { 25, decimal.MaxValue },
                    { 26, decimal.MaxValue },
                    { 27, decimal.MaxValue },
                    { 28, decimal.MaxValue },
                    { 29, decimal.MaxValue },
                    { 30, decimal.MaxValue },
                    { 31, decimal.MaxValue },
                    { 32, decimal.MaxValue }
                };
            }
        }

        /// <summary>
        /// Nine data names without phase parts. "Hz.mag.f" at key 1 also occurs in
        /// FundamentalNames, so GetTypeByName with isDerivative false may return either type for
        /// it, depending on enumeration order.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "Hz.mag.f" },
                    { 2, "Vol.mag.f" },
                    { 3, "Amp.mag.f" },
                    { 4, "Watt.mag.f" },
                    { 5, "VolAmpr.mag.f" },
                    { 6, "VolAmp.mag.f" },
                    { 7, "PwrFact.mag.f" },
                    { 8, "ThdVol.mag.f" },
                    { 9, "ThdAmp.mag.f" }
                };
            }
        }

        /// <summary>
        /// Eighteen captions, upper at odd keys and lower at even keys, for the nine single-phase
        /// measures. Columns 15 to 18 belong to the two distortion measures at name keys 8 and 9.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Frequency, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Frequency, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Voltage, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Voltage, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Current, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Current, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Active_Power, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Active_Power, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Reactive_Power, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Reactive_Power, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Apparent_Power, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Apparent_Power, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Voltage_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Voltage_Total_Harmonic_Distortion, Resources.Lower_Value) },
                    { 17, string.Format("{0} ({1})", Resources.Current_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 18, string.Format("{0} ({1})", Resources.Current_Total_Harmonic_Distortion, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// First fragment per measure index, one letter group per measure. Keys 8 and 9 share "THD"
        /// and are separated by the second fragment.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "F" },
                    { 2, "V" },
                    { 3, "I" },
                    { 4, "P" },
                    { 5, "Q" },
                    { 6, "S" },
                    { 7, "PF" },
                    { 8, "THD" },
                    { 9, "THD" }
                };
            }
        }

        /// <summary>
        /// Only keys 8 and 9 have a non-empty second fragment, "V" and "I", which separate the two
        /// "THD" measures. Keys 1 to 7 are empty.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" },
                    { 2, "" },
                    { 3, "" },
                    { 4, "" },
                    { 5, "" },
                    { 6, "" },
                    { 7, "" },
                    { 8, "V" },
                    { 9, "I" }
                };
            }
        }

        /// <summary>
        /// Units by measure index. Key 7, the power factor measure, has an empty unit, and keys 8
        /// and 9 use "%".
        /// </summary>
        public static Dictionary<int, string> SinglePhaseUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "Hz" },
                    { 2, "PU" },
                    { 3, "kA" },
                    { 4, "MW" },
                    { 5, "MVAr" },
                    { 6, "MVA" },
                    { 7, "" },
                    { 8, "%" },
                    { 9, "%" }
                };
            }
        }

        /// <summary>
        /// Lower limits by column. Columns 1 and 2, the Frequency pair, start at 15.00m. Columns 7
        /// to 10 (active and reactive power) and 13 to 14 (power factor) are null. Every other
        /// column starts at zero.
        /// </summary>
        public static Dictionary<int, decimal?> SinglePhaseMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, 15.00m },
                    { 2, 15.00m },
                    { 3, decimal.Zero },
                    { 4, decimal.Zero },
                    { 5, decimal.Zero },
                    { 6, decimal.Zero },
                    { 7, null },
                    { 8, null },
                    { 9, null },
                    { 10, null },
                    { 11, decimal.Zero },
                    { 12, decimal.Zero },
                    { 13, null },
                    { 14, null },
                    { 15, decimal.Zero },
                    { 16, decimal.Zero },
                    { 17, decimal.Zero },
                    { 18, decimal.Zero }
                };
            }
        }

        /// <summary>
        /// Upper limits matched to SinglePhaseMinimumValue. The Frequency pair caps at 70.00m, the
        /// distortion columns 15 to 18 cap at 100m to match their "%" unit, the nulls sit in the
        /// same columns, and the remaining columns use decimal.MaxValue.
        /// </summary>
        public static Dictionary<int, decimal?> SinglePhaseMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, 70.00m },
                    { 2, 70.00m },
                    { 3, decimal.MaxValue },
                    { 4, decimal.MaxValue },
                    { 5, decimal.MaxValue },
                    { 6, decimal.MaxValue },
                    { 7, null },
                    { 8, null },
                    { 9, null },
                    { 10, null },
                    { 11, decimal.MaxValue },
                    { 12, decimal.MaxValue },
                    { 13, null },
                    { 14, null },
                    { 15, 100m },
                    { 16, 100m },
                    { 17, 100m },
                    { 18, 100m }
                };
            }
        }

        /// <summary>
        /// Repeats the nine strings of SinglePhaseNames. GetTypeByName reaches them only with
        /// isDerivative true, and "Hz.mag.f" is shared with DerivativeNames as well.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseDerivativeNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "Hz.mag.f" },
                    { 2, "Vol.mag.f" },
                    { 3, "Amp.mag.f" },
                    { 4, "Watt.mag.f" },
                    { 5, "VolAmpr.mag.f" },
                    { 6, "VolAmp.mag.f" },
                    { 7, "PwrFact.mag.f" },
                    { 8, "ThdVol.mag.f" },
                    { 9, "ThdAmp.mag.f" }
                };
            }
        }

        /// <summary>
        /// Captions identical to SinglePhaseColumnNames; the derivative nature of these columns
        /// shows only in the unit table.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseDerivativeColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, string.Format("{0} ({1})", Resources.Frequency, Resources.Upper_Value) },
                    { 2, string.Format("{0} ({1})", Resources.Frequency, Resources.Lower_Value) },
                    { 3, string.Format("{0} ({1})", Resources.Voltage, Resources.Upper_Value) },
                    { 4, string.Format("{0} ({1})", Resources.Voltage, Resources.Lower_Value) },
                    { 5, string.Format("{0} ({1})", Resources.Current, Resources.Upper_Value) },
                    { 6, string.Format("{0} ({1})", Resources.Current, Resources.Lower_Value) },
                    { 7, string.Format("{0} ({1})", Resources.Active_Power, Resources.Upper_Value) },
                    { 8, string.Format("{0} ({1})", Resources.Active_Power, Resources.Lower_Value) },
                    { 9, string.Format("{0} ({1})", Resources.Reactive_Power, Resources.Upper_Value) },
                    { 10, string.Format("{0} ({1})", Resources.Reactive_Power, Resources.Lower_Value) },
                    { 11, string.Format("{0} ({1})", Resources.Apparent_Power, Resources.Upper_Value) },
                    { 12, string.Format("{0} ({1})", Resources.Apparent_Power, Resources.Lower_Value) },
                    { 13, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Upper_Value) },
                    { 14, string.Format("{0} ({1})", Resources.Power_Factor, Resources.Lower_Value) },
                    { 15, string.Format("{0} ({1})", Resources.Voltage_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 16, string.Format("{0} ({1})", Resources.Voltage_Total_Harmonic_Distortion, Resources.Lower_Value) },
                    { 17, string.Format("{0} ({1})", Resources.Current_Total_Harmonic_Distortion, Resources.Upper_Value) },
                    { 18, string.Format("{0} ({1})", Resources.Current_Total_Harmonic_Distortion, Resources.Lower_Value) }
                };
            }
        }

        /// <summary>
        /// Matches SinglePhaseHeaderPart1 except at key 7, whose first fragment here is "PF/s"
        /// instead of "PF".
        /// </summary>
        public static Dictionary<int, string> SinglePhaseDerivativeHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "F" },
                    { 2, "V" },
                    { 3, "I" },
                    { 4, "P" },
                    { 5, "Q" },
                    { 6, "S" },
                    { 7, "PF/s" },
                    { 8, "THD" },
                    { 9, "THD" }
                };
            }
        }

        /// <summary>
        /// Identical to SinglePhaseHeaderPart2: empty for keys 1 to 7, and "V" and "I" for the two
        /// "THD" keys.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseDerivativeHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" },
                    { 2, "" },
                    { 3, "" },
                    { 4, "" },
                    { 5, "" },
                    { 6, "" },
                    { 7, "" },
                    { 8, "V" },
                    { 9, "I" }
                };
            }
        }

        /// <summary>
        /// Each unit has "/s" appended to its SinglePhaseUnits counterpart, so "%" becomes "%/s" at
        /// keys 8 and 9. Key 7 stays empty.
        /// </summary>
        public static Dictionary<int, string> SinglePhaseDerivativeUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "Hz/s" },
                    { 2, "PU/s" },
                    { 3, "kA/s" },
                    { 4, "MW/s" },
                    { 5, "MVAr/s" },
                    { 6, "MVA/s" },
                    { 7, "" },
                    { 8, "%/s" },
                    { 9, "%/s" }
                };
            }
        }

        /// <summary>
        /// Same parity rule as DerivativeMinimumValue across eighteen columns: odd, upper columns
        /// start at zero and even, lower columns are null. For example, column 1 (Frequency upper)
        /// is zero and column 2 is null.
        /// </summary>
        public static Dictionary<int, decimal?> SinglePhaseDerivativeMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.Zero },
                    { 2, null },
                    { 3, decimal.Zero },
                    { 4, null },
                    { 5, decimal.Zero },
                    { 6, null },
                    { 7, decimal.Zero },
                    { 8, null },
                    { 9, decimal.Zero },
                    { 10, null },
                    { 11, decimal.Zero },
                    { 12, null },
                    { 13, decimal.Zero },
                    { 14, null },
                    { 15, decimal.Zero },
                    { 16, null },
                    { 17, decimal.Zero },
                    { 18, null }
                };
            }
        }

        /// <summary>
        /// Odd columns cap at decimal.MaxValue and even columns are null, mirroring
        /// SinglePhaseDerivativeMinimumValue column for column.
        /// </summary>
        public static Dictionary<int, decimal?> SinglePhaseDerivativeMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, decimal.MaxValue },
                    { 2, null },
                    { 3, decimal.MaxValue },
                    { 4, null },
                    { 5, decimal.MaxValue },
                    { 6, null },
                    { 7, decimal.MaxValue },
                    { 8, null },
                    { 9, decimal.MaxValue },
                    { 10, null },
                    { 11, decimal.MaxValue },
                    { 12, null },
                    { 13, decimal.MaxValue },
                    { 14, null },
                    { 15, decimal.MaxValue },
                    { 16, null },
                    { 17, decimal.MaxValue },
                    { 18, null }
                };
            }
        }

        /// <summary>
        /// A single measure at key 1. This string appears in no other table, so GetTypeByName with
        /// isDerivative false always resolves it to Transducer.
        /// </summary>
        public static Dictionary<int, string> TransducerNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "GenSv.instMag.f" }
                };
            }
        }

        /// <summary>
        /// Two captions for the one measure, columns 1 and 2 by the 2n−1, 2n rule. They are the
        /// plain upper and lower value texts, without a measure caption in front.
        /// </summary>
        public static Dictionary<int, string> TransducerColumnNames
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, Resources.Upper_Value },
                    { 2, Resources.Lower_Value }
                };
            }
        }

        /// <summary>
        /// A single empty fragment at key 1 keeps this table aligned with TransducerNames, so
        /// GeneralHeaderPart1 can be indexed with key 1 for every type without a missing key.
        /// </summary>
        public static Dictionary<int, string> TransducerHeaderPart1
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" }
                };
            }
        }

        /// <summary>
        /// Empty second fragment at key 1, aligned with TransducerHeaderPart1 and TransducerNames.
        /// </summary>
        public static Dictionary<int, string> TransducerHeaderPart2
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" }
                };
            }
        }

        /// <summary>
        /// Empty unit at key 1, present so GeneralUnits[Transducer][1] exists like the first entry
        /// of every other type.
        /// </summary>
        public static Dictionary<int, string> TransducerUnits
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 1, "" }
                };
            }
        }

        /// <summary>
        /// Both transducer columns carry null as their lower limit.
        /// </summary>
        public static Dictionary<int, decimal?> TransducerMinimumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null }
                };
            }
        }

        /// <summary>
        /// Both transducer columns also carry null as their upper limit, matching
        /// TransducerMinimumValue.
        /// </summary>
        public static Dictionary<int, decimal?> TransducerMaximumValue
        {
            get
            {
                return new Dictionary<int, decimal?>()
                {
                    { 1, null },
                    { 2, null }
                };
            }
        }
        #endregion default parameters
    }
}
