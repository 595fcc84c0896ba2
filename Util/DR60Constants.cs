using System.Collections.Generic;

namespace DR60Configurator.Util
{
    /**
     * <summary>
     * Constants used by the application.
     * </summary>
     */
    public static class DR60Constants
    {
        /// <value>Model name</value>
        public const string MODEL = "DR60";
        /// <value>Logical device of the measurements</value>
        public const string LD_MET = "MET";
        /// <value>Logical device of the binary inputs and outputs</value>
        public const string LD_DIG = "DIG";
        /// <value>IEC61850-7-4 logical node classes</value>
        public const string LN_MMXU = "MMXU";
        public const string LN_MMXN = "MMXN";
        public const string LN_MSQI = "MSQI";
        public const string LN_MHAI = "MHAI";
        public const string LN_MHAN = "MHAN";
        /// <value>IEC61850-7-4 data objects of MSQI, MHAI and MHAN</value>
        public const string DOI_SeqA = "SeqA";
        public const string DOI_SeqV = "SeqV";
        public const string DOI_ThdA = "ThdA";
        public const string DOI_ThdPhV = "ThdPhV";
        public const string DOI_ThdAmp = "ThdAmp";
        public const string DOI_ThdVol = "ThdVol";

        /// <summary>
        /// Kind of a node in the recorder measures tree (MeasuresHierarchicalObject.Type is a string).
        /// </summary>
        public static class ParentType
        {
            public const string GENERAL = "GENERAL";
            public const string ANALOG_CIRCUIT = "ANALOG_CIRCUIT";
            public const string TRANSDUCER_CHANNEL = "TRANSDUCER_CHANNEL";
            public const string DIGITAL = "DIGITAL";
            public const string GOOSE = "GOOSE";
            public const string OUTPUT = "OUTPUT";
            public const string STATISTICS_CIRCUIT = "STATISTICS_CIRCUIT";
            public const string STATISTICS_TRANSDUCER = "STATISTICS_TRANSDUCER";
        }
        /// <value>Model Name Private Configuration REASON_BINARY_INPUTS</value>
        public const string PRIVATE_REASON_BINARY_INPUTS = "REASON_BINARY_INPUTS"; 
        /// <value>Model Name Private Configuration BinaryInputs</value>
        public const string PRIVATE_BINARY_INPUTS = "BinaryInputs"; 
        /// <value>quantity expansion cards</value>
        public const int QTD_SLOTS = 6;
        /// <value>quantity of binary digital inputs</value>
        public const int QTD_BINARY_INPUTS = 6;
        /// <value>quantity of binary digital inputs</value>
        public const int QTD_BINARY_INPUTS_16 = 16;
        /// <value>quantity of binary digital outputs</value>
        public const int QTD_BINARY_OUTPUTS = 8;
        /// <value>quantity of analog inputs board</value>
        public const int QTD_ANALOG_INPUTS = 4;
        /// <value>quantity of transducers analog inputs</value>
        public const int QTD_TRANSDUCER_INPUTS = 8;
        /// <value>Quantity of analog inputs by slot</value>
        public const int QTD_ANALOG_INPUTS_BY_SLOT = 8;
        /// <value>quantity of binary or analog inputs by GOOSE</value>
        public const int QTD_GOOSE_INPUTS = 256;
        /// <value>Max SYNTHESIZE object instance number</value>
        public const int SYNTHESIZE_MAX_NUMBER = 8;
        /// <value>Board slot C was set in this cortec position</value>
        public const int CORTEC_SLOT_C_POSITION = 6;
        /// <value>Board slot D was set in this cortec position</value>
        public const int CORTEC_SLOT_D_POSITION = 8;
        /// <value>Board slot E was set in this cortec position</value>
        public const int CORTEC_SLOT_E_POSITION = 10;
        /// <value>Board slot F was set in this cortec position</value>
        public const int CORTEC_SLOT_F_POSITION = 12;
        /// <value>Board slot G was set in this cortec position</value>
        public const int CORTEC_SLOT_G_POSITION = 14;
        /// <value>Board slot H was set in this cortec position</value>
        public const int CORTEC_SLOT_H_POSITION = 16;
        /// <value>Position where are setting the hardware version</value>
        public const int CORTEC_HARDWARE_POSITION = 5;
        /// <value>Position where are setting the primary functions enabled</value>
        public const int CORTEC_PRIMARY_FUNCTIONS_POSITION = 18;
        /// <value>Quantity of PMUs allowed to be enabled</value>
        public const int ENABLED_PMU_MAXIMUM_NUMBER = 4;
        /// <value>Quantity of analog single circuits</value>
        public const int ANALOG_CIRCUITS_MAXIMUM_NUMBER = 32;
        /// <value>Quantity of statistics circuits</value>
        public const int STATISTICS_CIRCUITS_MAXIMUM_NUMBER = 96;
        /// <value>Quantity of analog inputs</value>
        public const int ANALOG_INPUTS_MAXIMUM_NUMBER = 32;
        /// <value>Quantity of statistics TGSN</value>
        public const int STATISTICS_TGSN_MAXIMUM_NUMBER = 96;
        /// <value>C = 0 | C = 1 | C = 2</value>
        public const string CORTEC_OPTION_0 = "0";
        /// <value>B1 = 1, B2 = 2 | P1 = 1 | MET = 1 | REN = 1 | RPV = 1</value>
        public const string CORTEC_OPTION_1 = "1";
        /// <value>B3 = 3, B4 = 4 </value>
        public const string CORTEC_OPTION_2 = "2";
        /// <value>B1 = 4 | DT = 7</value>
        public const string CORTEC_OPTION_3 = "3";
        /// <value>Not is being used</value>
        public const string CORTEC_OPTION_4 = "4";
        /// <value>Not is being used</value>
        public const string CORTEC_OPTION_5 = "5";
        /// <value>Not is being used</value>
        public const string CORTEC_OPTION_6 = "6";
        /// <value>Not is being used</value>
        public const string CORTEC_OPTION_7 = "7";
        /// <value>Hardware A</value>
        public const string CORTEC_OPTION_01 = "01";
        /// <value>Hardware B</value>
        public const string CORTEC_OPTION_02 = "02";
        /// <value>E = B1</value>
        public const string CORTEC_OPTION_E = "E";
        /// <value>O = B2 | O = B3 | O = B4</value>
        public const string CORTEC_OPTION_O = "O";
        /// <value>B = B1 | B = B3</value>
        public const string CORTEC_OPTION_B1 = "B1";
        /// <value>B = B2 | B = B4</value>
        public const string CORTEC_OPTION_B2 = "B2";
        /// <value>B = B3</value>
        public const string CORTEC_OPTION_B3 = "B3";
        /// <value>B = B4</value>
        public const string CORTEC_OPTION_B4 = "B4";
        /// <value>DC</value>
        public const string CORTEC_OPTION_DC = "DC";
        /// <value>ME</value>
        public const string CORTEC_OPTION_ME = "ME";
        /// <value>P1</value>
        public const string CORTEC_OPTION_P1 = "P1";
        /// <value>P5</value>
        public const string CORTEC_OPTION_P5 = "P5";
        /// <value>XX</value>
        public const string CORTEC_OPTION_XX = "XX";
        /// <value>LABEL of Primary Functions configuration C = 3</value>
        public const string CORTEC_PRIMARY_FUNCTIONS_PART1 = "PRIMARY_FUNCTIONS_PART1";
        /// <value>LABEL of Primary Functions configuration C = 4</value>
        public const string CORTEC_PRIMARY_FUNCTIONS_PART2 = "PRIMARY_FUNCTIONS_PART2";
        /// <value>LABEL of Primary Functions configuration C = 5</value>
        public const string CORTEC_SECONDARY_FUNCTIONS = "SECONDARY_FUNCTIONS";
        /// <value>Hardware A = 0</value>
        public const string CORTEC_HARDWARE_A = "A";
        /// <value>Hardware B = 3</value>
        public const string CORTEC_HARDWARE_B = "B";
        /// <value>XML tag convention for referring to tension level</value>
        public const string LABEL_VOLTAGE_LEVEL = "voltageLevel";
        /// <value>Model Name Constant GOOSEMSVCB MonMMxN</value>
        public const string MET_STATUS_MON_ADDR = "w6"; 
        /// <value>Model Name Constant GOOSEMSVCB MonMMxN</value>
        public const string GOOSE_STATUS_MON_ADDR = "w10"; 
        /// <value>Voltage level 24 VCC</value>
        public const int VOLTAGE_LEVEL_24 = 24;
        /// <value>Voltage level 48 VCC</value>
        public const int VOLTAGE_LEVEL_48 = 48;
        /// <value>Voltage level 125 VCC</value>
        public const int VOLTAGE_LEVEL_125 = 125;
        /// <value>Voltage level 250 VCC</value>
        public const int VOLTAGE_LEVEL_250 = 250;
        /// <value>IEC61850-7-3 object address TXTR</value>
        public const int TXTR_ADDR = 5;
        /// <value>IEC61850-7-4 object address MMXN</value>
        public const int MMXN_ADDR = 12;
        /// <value>IEC61850-7-4 object address MMXU</value>
        public const int MMXU_ADDR = 13;
        /// <value>IEC61850-7-4 object address MHAN</value>
        public const int MHAN_ADDR = 14;
        /// <value>IEC61850-7-4 object address MSQI</value>
        public const int MSQI_ADDR = 16;
        /// <value>IEC61850-7-4 object address MHAI</value>
        public const int MHAI_ADDR = 19;
        /// <value>IEC61850-7-4 object address RADR</value>
        public const int DISTURBANCE_ADDR = 21;
        /// <value>IEC61850-7-4 object address RFLO</value>
        public const int RFLO_ADDR = 26;
        /// <value>IEC61850-7-4 object address MMXN_PMU</value>
        public const int MMXN_PMU_ADDR = 28;
        /// <value>IEC61850-7-4 object address MMXU_PMU</value>
        public const int MMXU_PMU_ADDR = 29;
        /// <value>IEC61850-7-4 object address MSQI_PMU</value>
        public const int MSQI_PMU_ADDR = 30;
        /// <value>IEC61850-7-4 object address RBDR</value>
        public const int RBDR_ADDR = 31;
        /// <value>IEC61850-7-3 MMXN DOI #0 VOL VOL</value>
        public const int DOI_VOL_ADDR = 0;
        /// <value>IEC61850-7-3 MMXN DOI #1 AMP AMP</value>
        public const int DOI_AMP_ADDR = 1;
        /// <value>IEC61850-7-3 MMXN DOI #2 HZ Hz</value>
        public const int DOI_HZ_ADDR = 2;
        /// <value>IEC61850-7-3 MMXN DOI #3 WATT W</value>
        public const int DOI_WATT_ADDR = 3;
        /// <value>IEC61850-7-3 MMXN DOI #4 VOLAMPR VAr</value>
        public const int DOI_VOLAMPR_ADDR = 4;
        /// <value>IEC61850-7-3 MMXN DOI #5 VOLAMP VA</value>
        public const int DOI_VOLAMP_ADDR = 5;
        /// <value>IEC61850-7-3 MMXN DOI #6 PWRFACT cos j</value>
        public const int DOI_PWRFACT_ADDR = 6;
        /// <value>IEC61850-7-3 MMXU DOI #0 A A</value>
        public const int DOI_A_ADDR = 0;
        /// <value>IEC61850-7-3 MMXU DOI #1 PPV phase to phase voltages</value>
        public const int DOI_MINPHVPHS_ADDR = 1;
        /// <value>IEC61850-7-3 MMXU DOI #3 PPV phase to phase voltages</value> 
        public const int DOI_MAXPHVPHS_ADDR = 3;
        /// <value>IEC61850-7-3 MMXU DOI #6 AphsAvalue(A)</value>
        public const int DOI_MINAPHS_ADDR = 6;
        /// <value>IEC61850-7-3 MMXU DOI #7 AphsBvalue(A)</value>
        public const int DOI_MAXAPHS_ADDR = 7;
        /// <value>IEC61850-7-3 MMXU DOI #8 PPV phase to phase voltages</value>
        public const int DOI_PPV_ADDR = 8;
        /// <value>IEC61850-7-3 MMXU DOI #9 PHV phase to ground voltages</value>
        public const int DOI_PHV_ADDR = 9;
        /// <value>IEC61850-7-3 MMXU DOI #20 TotVA</value>
        public const int DOI_TOTVA_ADDR = 20;
        /// <value>IEC61850-7-3 MMXU DOI #21 TotW</value>
        public const int DOI_TOTW_ADDR = 21;
        /// <value>IEC61850-7-3 MMXU DOI #22 TotVAr</value>
        public const int DOI_TOTVAR_ADDR = 22;
        /// <value>IEC61850-7-3 MMXU DOI #23 TotPF</value>
        public const int DOI_TOTPF_ADDR = 23;
        /// <value>IEC61850-7-3 MMXU DOI #24 W</value>
        public const int DOI_W_ADDR = 24;
        /// <value>IEC61850-7-3 MMXU DOI #25 VA</value>
        public const int DOI_VA_ADDR = 25;
        /// <value>IEC61850-7-3 MMXU DOI #26 VAr</value>
        public const int DOI_VAR_ADDR = 26;
        /// <value>IEC61850-7-3 MMXU DOI #27 PF</value>
        public const int DOI_PF_ADDR = 27;
        /// <value>IEC61850-7-3 MMXU DOI #28 WphsAvalue(A)</value>
        public const int DOI_WIRA_ADDR = 28;
        /// <value>IEC61850-7-3 MMXU DOI #29 WphsBvalue(A)</value>
        public const int DOI_WIRPHV_ADDR = 29;
        /// <value>IEC61850-7-3 MMXU DOI #30  Device name plate</value>
        public const int DOI_NAMPLT_ADDR = 30;
        /// <value>IEC61850-7-3 MSQI DOI #0 SeqV SeqV</value>
        public const int DOI_SEQV_ADDR = 0;
        /// <value>IEC61850-7-3 MSQI DOI #1 SeqA SeqA</value>
        public const int DOI_SEQA_ADDR = 1;
        /// <value>IEC61850-7-3 MHAN DOI #0 ThdVol ThdVol</value>
        public const int DOI_THDPHV_ADDR = 0;
        /// <value>IEC61850-7-3 MHAN DOI #1 ThdAmp ThdAmp</value>
        public const int DOI_THDA_ADDR = 1;
        /// <value>IEC61850-7-3 MHAI DOI #0 ThdPhsVA ThdVol</value>
        public const int DOI_THDVOL_ADDR = 0;
        /// <value>IEC61850-7-3 MHAI DOI #1 ThdPhsA ThdAmp</value>
        public const int DOI_THDAMP_ADDR = 1;
        /// <value>IEC61850-7-3 MMXU DOI #10 INREF reference configuration INReferenceSettingGGIO object address</value>
        public const int DOI_INREF_INITIAL_ADDR = 10;
        /// <value>IEC61850-7-3 INREF reference configuration INReferenceSettingGGIO object address for fault recorder</value>
        public const int DOI_RECORDER_INREF_INITIAL_ADDR = 100;
        /// <value>IEC61850-7-3 TXTR DOI #0 ArtgValue ARtg</value>
        public const int DOI_ARTG_ADDR = 0;
        /// <value>IEC61850-7-3 TXTR DOI #0 VRtg VRtg</value>
        public const int DOI_VRTG_ADDR = 0;
        /// <value>IEC61850-7-3 TXTR DOI #1 HzRtg HzRtg</value>
        public const int DOI_HZRTG_ADDR = 1;
        /// <value>IEC61850-7-3 TXTR DOI #3 Rat Rat</value>
        public const int DOI_RAT_ADDR = 3;
        /// <value>IEC61850-7-3 TXTR DOI #4 D D</value>
        public const int DOI_D_ADDR = 4;
        /// <value>IEC61850-7-3 TXTR DOI #5 Cor Cor</value>
        public const int DOI_COR_ADDR = 5;
        /// <value>IEC61850-7-3 TXTR DOI #6 Ph Ph</value>
        public const int DOI_PH_ADDR = 6;
        /// <value>IEC61850-7-3 TXTR DOI #7 SynId SynId</value>
        public const int DOI_SYNID_ADDR = 7;
        /// <value>IEC61850-7-3 TXTR Name plate</value>
        public const int DOI_TXTR_NAMPLT_ADDR = 8;
        /// <value>IEC61850-7-3 RFLO DAI #0 Ix I</value>
        public const int DAI_I_ADDR = 0;
        /// <value>IEC61850-7-3 MMXN DAI #0 Frq f</value>
        public const int DAI_F_ADDR = 0;
        /// <value>IEC61850-7-3 MMXN DAI #1 Frq t</value>
        public const int DAI_T_ADDR = 1;
        /// <value>IEC61850-7-3 MMXN DAI #2 Frq q</value>
        public const int DAI_Q_ADDR = 2;
        /// <value>IEC61850-7-3 MMXU DAI #0 PhsA phsA.cval.mag.f</value>
        public const int DAI_CVAL_MAG_F_ADDR = 0;
        /// <value>IEC61850-7-3 MMXU DAI #3 PhsA phsA.cval.ang.f</value>
        public const int DAI_CVAL_ANG_F_ADDR = 3;
        /// <value>IEC61850-7-3 MMXU DAI #16 PhsA phsA.instCVal.mag.f</value>
        public const int DAI_INSTCVAL_MAG_F_ADDR = 16;
        /// <value>IEC61850-7-3 MMXU DAI #17 PhsA phsA.instCVal.ang.f</value>
        public const int DAI_INSTCVAL_ANG_F_ADDR = 17;
        /// <value>IEC61850-7-3 MMXU DAI #0 PhsA setSrcRef</value>
        public const int DAI_SETSRCREF_ADDR = 0;
        /// <value>IEC61850-7-3 RADR DAI #0 DirAlm[1] d</value>
        public const int DAI_D_ADDR = 0;
        /// <value>IEC61850-7-3 RADR DAI #12 DirAlm[1] DVAL_C1</value>
        public const int DAI_DVAL_C1_ADDR = 12;
        /// <value>IEC61850-7-3 RADR DAI #13 DirAlm[1] DVAL_C2</value>
        public const int DAI_DVAL_C2_ADDR = 13;
        /// <value>IEC61850-7-3 RADR DAI #14 DirAlm[1] DVAL_C3</value>
        public const int DAI_DVAL_C3_ADDR = 14;
        /// <value>IEC61850-7-3 PMU_MM DOI #0  name plate.</value>
        public const int PMU_NAMPLT_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DOI #0  name plate device.</value> 
        public const int PMU_NAMPLT_D_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DOI #1  Internal ID</value>
        public const int PMU_INTID_ADDR = 1;
        /// <value>ModelDescription IntIDSetting</value>
        public const int PMU_INTID_SETVAL_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DOI #2  Acsi object ID</value>
        public const int PMU_BASEID_ADDR = 2;
        /// <value>ModelDescription BaseIDSetting</value>
        public const int PMU_BASEID_SETVAL_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DOI #3  CommCfg.Hz</value>
        public const int PMU_HZ_ADDR = 3;
        /// <value>IEC61850-7-3 PMU_MM DOI #4  CommCfg.HzRte</value>
        public const int PMU_HZRTE_ADDR = 4;
        /// <value>IEC61850-7-3 MMXU_PMU DOI #5 voltages A (A)</value>
        public const int PMU_A_ADDR = 5;
        /// <value>IEC61850-7-3 MMXU_PMU DOI #5 voltages A (A)</value>
        public const int PMU_AMP_ADDR = 5;
        /// <value>IEC61850-7-3 MMXU_PMU DOI #6 phase to ground voltages</value>
        public const int PMU_PHV_ADDR = 6;
        /// <value>IEC61850-7-3 MMXU_PMU DOI #6 phase to ground voltages</value>
        public const int PMU_VOL_ADDR = 6;
        /// <value>IEC61850-7-3 PMU_MM DAI #CVAL MagnitudeValue.f</value>
        public const int PMU_CVAL_MAG_F_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DAI #CVAL AngleValue</value>
        public const int PMU_CVAL_ANG_F_ADDR = 1;
        /// <value>IEC61850-7-3 PMU_MMXN DAI #FRQ InstMag.f</value>
        public const int PMU_INSTMAG_F_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MMXN DAI #FRQ q</value>
        public const int PMU_Q_ADDR = 1;
        /// <value>IEC61850-7-3 PMU_MMXN DAI #FRQ t</value>
        public const int PMU_T_ADDR = 2;
        /// <value>IEC61850-7-3 PMU_MMXU DAI #A q</value>
        public const int PMU_VOL_Q_ADDR = 2;
        /// <value>IEC61850-7-3 PMU_MMXU DAI #A t</value>
        public const int PMU_VOL_T_ADDR = 3;
        /// <value>IEC61850-7-3 PMU_MM DAI #0 setSrcRef</value>
        public const int PMU_SETSRCREF_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DAI setVal</value>
        public const int PMU_SETVAL_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MM DAI setVal numOfCFFiles</value>
        public const int PMU_NUMCFF_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #7 INREF</value>
        public const int MMXN_PMU_INREF_ADDR = 7;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #8 ClcSrc</value>
        public const int MMXN_PMU_CLCSRC_ADDR = 8;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #9 ClcMth</value>
        public const int MMXN_PMU_CLCMTH_ADDR = 9;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #10 ClcMod</value>
        public const int MMXN_PMU_CLCMOD_ADDR = 10;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #11 ClcIntvTyp</value>
        public const int MMXN_PMU_CLCINTVTYP_ADDR = 11;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #12 ClcIntvPer</value>
        public const int MMXN_PMU_CLCINTVPER_ADDR = 12;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #13 WinWidth</value>
        public const int MMXN_PMU_WINWID_ADDR = 13;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #14 WinTyp</value>
        public const int MMXN_PMU_WINTYP_ADDR = 14;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #15 WinEven</value>
        public const int MMXN_PMU_WINCFF_ADDR = 15;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #16 AngCorHzRte</value>
        public const int MMXN_PMU_ANGCORHZRTE_ADDR = 16;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #17 MagCorHz</value>
        public const int MMXN_PMU_MAGCORHZ_ADDR = 17;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #18 MagCor</value>
        public const int MMXN_PMU_MAGCOR_ADDR = 18;
        /// <value>IEC61850-7-3 PMU_MMXN DOI #19 HzCor</value>
        public const int MMXN_PMU_HZCOR_ADDR = 19;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #7 INREF</value>
        public const int MMXU_PMU_INREF_ADDR = 7;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #8 ClcSrc</value>
        public const int MMXU_PMU_CLCSRC_ADDR = 8;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #9 ClcMth</value>
        public const int MMXU_PMU_CLCMTH_ADDR = 9;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #10 ClcMod</value>
        public const int MMXU_PMU_CLCMOD_ADDR = 10;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #11 ClcIntvTyp</value>
        public const int MMXU_PMU_CLCINTVTYP_ADDR = 11;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #12 ClcIntvPer</value>
        public const int MMXU_PMU_CLCINTVPER_ADDR = 12;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #13 WinWidth</value>
        public const int MMXU_PMU_WINWID_ADDR = 13;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #14 WinTyp</value>
        public const int MMXU_PMU_WINTYP_ADDR = 14;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #15 WinCff</value>
        public const int MMXU_PMU_WINCFF_ADDR = 15;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #16 AngCorHzRte</value>
        public const int MMXU_PMU_ANGCORHZRTE_ADDR = 16;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #17 MagCorHz</value>
        public const int MMXU_PMU_MAGCORHZ_ADDR = 17;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #18 MagCor</value>
        public const int MMXU_PMU_MAGCOR_ADDR = 18;
        /// <value>IEC61850-7-3 PMU_MMXU DOI #19 HzCor</value>
        public const int MMXU_PMU_HZCOR_ADDR = 19;
        /// <value>IEC61850-7-3 PMU_MSQI DOI #0 SeqA</value>
        public const int MSQI_PMU_SEQA_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MSQI DOI #1 SeqV</value>
        public const int MSQI_PMU_SEQV_ADDR = 1;
        /// <value>IEC61850-7-3 PMU_MSQI DOI #2 INREF</value>
        public const int MSQI_PMU_INREF_ADDR = 2;
        /// <value>IEC61850-7-3 PMU_MSQI DAI #1 SeqX CVAL MagnitudeValue.f</value>
        public const int MSQI_PMU_SEQ_CVAL_MAG_ADDR = 0;
        /// <value>IEC61850-7-3 PMU_MSQI DAI #1  SeqX CVAL AngleValue</value>
        public const int MSQI_PMU_SEQ_CVAL_ANG_ADDR = 1;
        /// <value>IEC61850-7-3 PMU_MSQI DAI #1  SeqX q</value>
        public const int MSQI_PMU_SEQ_Q_ADDR = 2;
        /// <value>IEC61850-7-3 PMU_MSQI DAI #1  SeqX t</value>
        public const int MSQI_PMU_SEQ_T_ADDR = 3;
        /// <value>IEC61850-7-3 RBDR DOI #0 Criterion 1  ChTrg ChTrgValue of struct</value>
        public const int RBDR_CHTRG = 0;
        /// <value>IEC61850-7-3 RBDR DOI DAI #0 setVal of struct</value>
        public const int RBDR_CHTRG_STVAL = 0;
        /// <value>IEC61850-7-3 RBDR DOI DAI #1 q quality</value>
        public const int RBDR_CHTRG_Q = 1;
        /// <value>IEC61850-7-3 RBDR DOI DAI #2 t timestamp</value>
        public const int RBDR_CHTRG_T = 2;
        /// <value>IEC61850-7-3 RBDR object address LevMod</value>
        public const int RBDR_LEVMOD = 1;
        /// <value>IEC61850-7-3 RBDR object address LevMod setVal</value>
        public const int RBDR_LEVMOD_SETVAL = 0;
        /// <value>IEC61850-7-3 RBDR object address LevMod srcRef</value>
        public const int RBDR_SRCREF = 2;
        /// <value>IEC61850-7-3 RBDR object address SrcRef setSrcRef</value>
        public const int RBDR_SRCREF_SETSRCREF = 0;
        /// <value>IEC61850-7-3 RFLO DOI #0 FltZ</value>
        public const int RFLO_FLTZ_ADDR = 0;
        /// <value>IEC61850-7-3 RFLO DOI #0 FltZ.Q SPS prepared for this DOI DAI is SP quality</value>
        public const int RFLO_FLTZ_Q_ADDR = 2;
        /// <value>IEC61850-7-3 RFLO DOI #0 FltZ.T SPS prepared for this DOI DAI is  SP timestamp</value>
        public const int RFLO_FLTZ_T_ADDR = 3;
        /// <value>IEC61850-7-3 RFLO DOI #1 FltDiskm</value>
        public const int RFLO_FLTDISKM_ADDR = 1;
        /// <value>IEC61850-7-3 RFLO DOI #1 FltDiskm.Q SPS prepared for this DOI DAI is SP quality</value>
        public const int RFLO_FLTDISKM_Q_ADDR = 1;
        /// <value>IEC61850-7-3 RFLO DOI #1 FltDiskm.T SPS prepared for this DOI DAI is SP timestamp</value>
        public const int RFLO_FLTDISKM_T_ADDR = 2;
        /// <value>IEC61850-7-3 RFLO DOI #2 CVal.mag.f</value>
        public const int RFLO_CVAL_MAG_F_ADDR = 0;
        /// <value>IEC61850-7-3 RFLO DOI #2 CVal.ang.f</value>
        public const int RFLO_CVAL_ANG_F_ADDR = 1;
        /// <value>IEC61850-7-3 RFLO DOI #3 INREF</value>
        public const int RFLO_INREF_ADDR = 2;
        /// <value>IEC61850-7-3 RFLO DOI #4 LinLenKm</value>
        public const int RFLO_LINLENKM_ADDR = 3;
        /// <value>IEC61850-7-3 RFLO DOI #5 In High Z0[1] TotalR physical resistance reference, in ohms</value>
        public const int RFLO_R0_ADDR = 4;
        /// <value>IEC61850-7-3 RFLO DOI #6 In High Z0[1] TotalX physical reactance reference, in ohms</value>
        public const int RFLO_X0_ADDR = 5;
        /// <value>IEC61850-7-3 RFLO DOI #7 In Low Z0 TotalR physical resistance reference, in ohms</value>
        public const int RFLO_R1_ADDR = 6;
        /// <value>IEC61850-7-3 RFLO DOI #7 In Low Z0[1] TotalX physical reactance reference, in ohms</value>
        public const int RFLO_X1_ADDR = 7;
        /// <value>IEC61850-7-3 GGIO object address value</value>
        public const int GOOSE_ADDR = 17;
        /// <value>IEC61850-7-3 GGIO SPS stVal address value</value>
        public const string GOOSE_STVAL_ADDR = "0";
        /// <value>IEC61850-7-3 GGIO SPS stVal address value</value>
        public const string GOOSE_T_ADDR = "1";
        /// <value>IEC61850-7-3 GGIO SPS stVal address value</value>
        public const string GOOSE_Q_ADDR = "2";
        /// <value>IEC61850-7-4 MMXN DAI #-1.voltatge.cval.mag.f address value</value>
        public const string MMXN_VOL_ADDR = "0";
        /// <value>IEC61850-7-4 MMXN DAI #-1.current.cval.mag.f address value</value>
        public const string MMXN_AMP_ADDR = "1";
        /// <value>IEC61850-7-4 MMXN DAI #2  Hz.mag.f address value</value>
        public const string MMXN_HZ_ADDR = "2";
        /// <value>IEC61850-7-4 MMXN DAI #0 Frq.f address value</value>
        public const string MMXN_F_ADDR = "0";
        /// <value>IEC61850-7-4 MMXN DAI #1 Frq.t address value</value>
        public const string MMXN_T_ADDR = "1";
        /// <value>IEC61850-7-4 MMXN DAI #2 Frq.q address value</value>
        public const string MMXN_Q_ADDR = "2";
        /// <value>IEC61850-7-4 MMXN DAI #10 Frq.INREF1 address value</value>
        public const string MMXN_INREF1_ADDR = "10";
        /// <value>IEC61850-7-3 MHAN DAI #0 _ThdVol address value</value>
        public const string MHAN_THDVOL_ADDR = "0";
        /// <value>IEC61850-7-3 MHAN DAI #1 _ThdAmp address value</value>
        public const string MHAN_THDAMP_ADDR = "1";
        /// <value>IEC61850-7-4 RADR DOI #0 RADR_ChTrg ChTrgValue of struct</value>
        public const string RADR_CHTRG_ADDR = "0";
        /// <value>IEC61850-7-4 RADR DOI DAI #0 setVal of struct</value>
        public const string RADR_CHTRG_STVAL_ADDR = "0";
        /// <value>IEC61850-7-4 RADR DOI DAI #2 q quality</value>
        public const string RADR_CHTRG_Q_ADDR = "2";
        /// <value>IEC61850-7-4 RADR DOI DAI #1 t timestamp</value>
        public const string RADR_CHTRG_T_ADDR = "1";
        /// <value>IEC61850-7-4 RADR DAI #1 LevMod address value</value>
        public const string RADR_LEVMOD_ADDR = "1";
        /// <value>IEC61850-7-4 RADR DAI #2 HiTrgLev address value</value>
        public const string RADR_HITRGLEV_ADDR = "2";
        /// <value>IEC61850-7-4 RADR DAI #3 LoTrgLev address value</value>
        public const string RADR_LOTRGLEV_ADDR = "3";
        /// <value>IEC61850-7-4 RADR DAI #4 D address value</value>
        public const string RADR_D_ADDR = "4";
        /// <value>IEC61850-7-4 RADR DAI #5 HiHstLev address value</value>
        public const string RADR_HIHSTLEV_ADDR = "5";
        /// <value>IEC61850-7-4 RADR DAI #6 LoHstLev address value</value>
        public const string RADR_LOHSTLEV_ADDR = "6";
        /// <value>IEC61850-7-4 RADR DAI #7 DebTmMs address value</value>
        public const string RADR_DEBTMMS_ADDR = "7";
        /// <value>IEC61850-7-4 RADR DAI #8 DFil address value</value>
        public const string RADR_DFIL_ADDR = "8";
        /// <value>IEC61850-7-4 RADR DAI #10 SrcRef address value</value>
        public const string RADR_SRCREF_ADDR = "10";
        /// <value>0-15 active bits at a time when all primary functions are enabled.</value>
        public const int ALL_PRIMARY_FUNCTIONS_ENABLED = 15;
        /// <value> bit indicating whether a function is active</value>
        public static int ACTIVE_BINARY_INPUTS = 12;
        /// <value> bit indicating whether a function is active</value>
        public static int ACTIVE_BINARY_OUTPUTS = 16;
        /// <value> bit indicating whether a function is active</value>
        public static int ACTIVE_ANALOG_INPUTS = 32;
        /// <value> bit indicating whether a function is active</value>
        public static int ACTIVE_TRANSDUCER_INPUTS = 32;
        /// <value> bit indicating first instance address synthesized is active</value>
        public static int FIRST_SYNTHESIZED_INSTANCE = DR60Constants.ACTIVE_TRANSDUCER_INPUTS + 1;

        /// <value>IEC61850-7-3 STATISTICS DOI #23 MMXN_STATISTICS ADDR value</value>
        public static readonly Dictionary<string, int> sAddrMMXNStatistics = new Dictionary<string, int>()
        {
            {"MMXN_STATISTICS_ADDR", 23},
            {"MMXN_STATISTICS_VOL_ADDR", 0 },
            {"MMXN_STATISTICS_VOL_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_VOL_T_ADDR", 1 },
            {"MMXN_STATISTICS_VOL_Q_ADDR", 2 },
            {"MMXN_STATISTICS_AMP_ADDR", 1 },
            {"MMXN_STATISTICS_AMP_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_AMP_T_ADDR", 1 },
            {"MMXN_STATISTICS_AMP_Q_ADDR", 2 },
            {"MMXN_STATISTICS_WATT_ADDR", 2 },
            {"MMXN_STATISTICS_WATT_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_WATT_T_ADDR", 1 },
            {"MMXN_STATISTICS_WATT_Q_ADDR", 2 },
            {"MMXN_STATISTICS_VOLAMPR_ADDR", 3 },
            {"MMXN_STATISTICS_VOLAMPR_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_VOLAMPR_T_ADDR", 1 },
            {"MMXN_STATISTICS_VOLAMPR_Q_ADDR", 2 },
            {"MMXN_STATISTICS_VOLAMP_ADDR", 4 },
            {"MMXN_STATISTICS_VOLAMP_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_VOLAMP_T_ADDR", 1 },
            {"MMXN_STATISTICS_VOLAMP_Q_ADDR", 2 },
            {"MMXN_STATISTICS_PWRFACT_ADDR", 5 },
            {"MMXN_STATISTICS_PWRFACT_MAG_F_ADDR", 0 },
            {"MMXN_STATISTICS_PWRFACT_T_ADDR", 1 },
            {"MMXN_STATISTICS_PWRFACT_Q_ADDR", 2 },
            {"MMXN_STATISTICS_CLCSRC_ADDR", 10 },
            {"MMXN_STATISTICS_CLCSRC_SETSRCREF_ADDR", 0 },
            {"MMXN_STATISTICS_CLCMTH_ADDR", 20 },
            {"MMXN_STATISTICS_CLCMTH_SETVAL_ADDR", 0 },
            {"MMXN_STATISTICS_CLCMOD_ADDR", 21 },
            {"MMXN_STATISTICS_CLCMOD_SETVAL_ADDR", 0 },
            {"MMXN_STATISTICS_CLCINTVTYP_ADDR", 22 },
            {"MMXN_STATISTICS_CLCINTVTYP_SETVAL_ADDR", 0 },
            {"MMXN_STATISTICS_CLCINTVPER_ADDR", 23 },
            {"MMXN_STATISTICS_CLCINTVPER_SETVAL_ADDR", 0 },
            {"MMXN_STATISTICS_CLCINTVPER_MINVAL_ADDR", 1 },
            {"MMXN_STATISTICS_CLCINTVPER_MAXVAL_ADDR", 2 },
            {"MMXN_STATISTICS_CLCINTVPER_STEPSIZE_ADDR", 3 },
            {"MMXN_STATISTICS_CLCEXP_ADDR", 24 },
            {"MMXN_STATISTICS_CLCEXP_STVAL_ADDR", 0 },
            {"MMXN_STATISTICS_CLCEXP_Q_ADDR", 1 },
            {"MMXN_STATISTICS_CLCEXP_T_ADDR", 2 },
            {"MMXN_STATISTICS_NAMPLT_ADDR", 25 },
            {"MMXN_STATISTICS_NAMPLT_D_ADDR", 0 },
        };

        /// <value>IEC61850-7-3 TREND_RECORDER DOI #27 RDRE_TREND ADDR value</value>
        public static readonly Dictionary<string, int> sAddrRDRETrend = new Dictionary<string, int>()
        {
            {"RDRE_TREND_ADDR", 27},
            {"RDRE_TREND_RCDMADE_ADDR", 0 },
            {"RDRE_TREND_RCDMADE_STVAL_ADDR", 0 },
            {"RDRE_TREND_RCDMADE_T_ADDR", 1 },
            {"RDRE_TREND_RCDMADE_Q_ADDR", 2 },
            {"RDRE_TREND_FLTNUM_ADDR", 1 },
            {"RDRE_TREND_FLTNUM_STVAL_ADDR", 0 },
            {"RDRE_TREND_FLTNUM_T_ADDR", 1 },
            {"RDRE_TREND_FLTNUM_Q_ADDR", 2 },
            {"RDRE_TREND_MEMUSED_ADDR", 2 },
            {"RDRE_TREND_MEMUSED_STVAL_ADDR", 0 },
            {"RDRE_TREND_MEMUSED_T_ADDR", 1 },
            {"RDRE_TREND_MEMUSED_Q_ADDR", 2 },
            {"RDRE_TREND_MAXTMMS_ADDR", 3 },
            {"RDRE_TREND_MAXTMMS_SETVAL_ADDR", 0 },
            {"RDRE_TREND_BEH_ADDR", 4 },
            {"RDRE_TREND_BEH_STVAL_ADDR", 0 },
            {"RDRE_TREND_BEH_T_ADDR", 1 },
            {"RDRE_TREND_BEH_Q_ADDR", 2 },
            {"RDRE_TREND_MOD_ADDR", 5 },
            {"RDRE_TREND_MOD_STVAL_ADDR", 0 },
            {"RDRE_TREND_MOD_T_ADDR", 1 },
            {"RDRE_TREND_MOD_Q_ADDR", 2 },
            {"RDRE_TREND_CLCINTVPER_ADDR", 6 },
            {"RDRE_TREND_CLCINTVPER_SETVAL_ADDR", 0 },
            {"RDRE_TREND_CLCINTVTYP_ADDR", 7 },
            {"RDRE_TREND_CLCINTVTYP_SETVAL_ADDR", 0 },
            {"RDRE_TREND_INREF1_ADDR", 100},
            {"RDRE_TREND_INREF1_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF2_ADDR", 101},
            {"RDRE_TREND_INREF2_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF3_ADDR", 102},
            {"RDRE_TREND_INREF3_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF4_ADDR", 103},
            {"RDRE_TREND_INREF4_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF5_ADDR", 104},
            {"RDRE_TREND_INREF5_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF6_ADDR", 105},
            {"RDRE_TREND_INREF6_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF7_ADDR", 106},
            {"RDRE_TREND_INREF7_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF8_ADDR", 107},
            {"RDRE_TREND_INREF8_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF9_ADDR", 108},
            {"RDRE_TREND_INREF9_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF10_ADDR", 109},
            {"RDRE_TREND_INREF10_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF11_ADDR", 110},
            {"RDRE_TREND_INREF11_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF12_ADDR", 111},
            {"RDRE_TREND_INREF12_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF13_ADDR", 112},
            {"RDRE_TREND_INREF13_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF14_ADDR", 113},
            {"RDRE_TREND_INREF14_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF15_ADDR", 114},
            {"RDRE_TREND_INREF15_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF16_ADDR", 115},
            {"RDRE_TREND_INREF16_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF17_ADDR", 116},
            {"RDRE_TREND_INREF17_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF18_ADDR", 117},
            {"RDRE_TREND_INREF18_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF19_ADDR", 118},
            {"RDRE_TREND_INREF19_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF20_ADDR", 119},
            {"RDRE_TREND_INREF20_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF21_ADDR", 120},
            {"RDRE_TREND_INREF21_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF22_ADDR", 121},
            {"RDRE_TREND_INREF22_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF23_ADDR", 122},
            {"RDRE_TREND_INREF23_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF24_ADDR", 123},
            {"RDRE_TREND_INREF24_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF25_ADDR", 124},
            {"RDRE_TREND_INREF25_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF26_ADDR", 125},
            {"RDRE_TREND_INREF26_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF27_ADDR", 126},
            {"RDRE_TREND_INREF27_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF28_ADDR", 127},
            {"RDRE_TREND_INREF28_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF29_ADDR", 128},
            {"RDRE_TREND_INREF29_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF30_ADDR", 129},
            {"RDRE_TREND_INREF30_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF31_ADDR", 130},
            {"RDRE_TREND_INREF31_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF32_ADDR", 131},
            {"RDRE_TREND_INREF32_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF33_ADDR", 132},
            {"RDRE_TREND_INREF33_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF34_ADDR", 133},
            {"RDRE_TREND_INREF34_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF35_ADDR", 134},
            {"RDRE_TREND_INREF35_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF36_ADDR", 135},
            {"RDRE_TREND_INREF36_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF37_ADDR", 136},
            {"RDRE_TREND_INREF37_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF38_ADDR", 137},
            {"RDRE_TREND_INREF38_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF39_ADDR", 138},
            {"RDRE_TREND_INREF39_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF40_ADDR", 139},
            {"RDRE_TREND_INREF40_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF41_ADDR", 140},
            {"RDRE_TREND_INREF41_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF42_ADDR", 141},
            {"RDRE_TREND_INREF42_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF43_ADDR", 142},
            {"RDRE_TREND_INREF43_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF44_ADDR", 143},
            {"RDRE_TREND_INREF44_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF45_ADDR", 144},
            {"RDRE_TREND_INREF45_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF46_ADDR", 145},
            {"RDRE_TREND_INREF46_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF47_ADDR", 146},
            {"RDRE_TREND_INREF47_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF48_ADDR", 147},
            {"RDRE_TREND_INREF48_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF49_ADDR", 148},
            {"RDRE_TREND_INREF49_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF50_ADDR", 149},
            {"RDRE_TREND_INREF50_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF51_ADDR", 150},
            {"RDRE_TREND_INREF51_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF52_ADDR", 151},
            {"RDRE_TREND_INREF52_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF53_ADDR", 152},
            {"RDRE_TREND_INREF53_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF54_ADDR", 153},
            {"RDRE_TREND_INREF54_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF55_ADDR", 154},
            {"RDRE_TREND_INREF55_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF56_ADDR", 155},
            {"RDRE_TREND_INREF56_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF57_ADDR", 156},
            {"RDRE_TREND_INREF57_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF58_ADDR", 157},
            {"RDRE_TREND_INREF58_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF59_ADDR", 158},
            {"RDRE_TREND_INREF59_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF60_ADDR", 159},
            {"RDRE_TREND_INREF60_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF61_ADDR", 160},
            {"RDRE_TREND_INREF61_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF62_ADDR", 161},
            {"RDRE_TREND_INREF62_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF63_ADDR", 162},
            {"RDRE_TREND_INREF63_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF64_ADDR", 163},
            {"RDRE_TREND_INREF64_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF65_ADDR", 164},
            {"RDRE_TREND_INREF65_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF66_ADDR", 165},
            {"RDRE_TREND_INREF66_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF67_ADDR", 166},
            {"RDRE_TREND_INREF67_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF68_ADDR", 167},
            {"RDRE_TREND_INREF68_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF69_ADDR", 168},
            {"RDRE_TREND_INREF69_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF70_ADDR", 169},
            {"RDRE_TREND_INREF70_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF71_ADDR", 170},
            {"RDRE_TREND_INREF71_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF72_ADDR", 171},
            {"RDRE_TREND_INREF72_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF73_ADDR", 172},
            {"RDRE_TREND_INREF73_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF74_ADDR", 173},
            {"RDRE_TREND_INREF74_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF75_ADDR", 174},
            {"RDRE_TREND_INREF75_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF76_ADDR", 175},
            {"RDRE_TREND_INREF76_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF77_ADDR", 176},
            {"RDRE_TREND_INREF77_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF78_ADDR", 177},
            {"RDRE_TREND_INREF78_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF79_ADDR", 178},
            {"RDRE_TREND_INREF79_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF80_ADDR", 179},
            {"RDRE_TREND_INREF80_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF81_ADDR", 180},
            {"RDRE_TREND_INREF81_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF82_ADDR", 181},
            {"RDRE_TREND_INREF82_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF83_ADDR", 182},
            {"RDRE_TREND_INREF83_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF84_ADDR", 183},
            {"RDRE_TREND_INREF84_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF85_ADDR", 184},
            {"RDRE_TREND_INREF85_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF86_ADDR", 185},
            {"RDRE_TREND_INREF86_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF87_ADDR", 186},
            {"RDRE_TREND_INREF87_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF88_ADDR", 187},
            {"RDRE_TREND_INREF88_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF89_ADDR", 188},
            {"RDRE_TREND_INREF89_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF90_ADDR", 189},
            {"RDRE_TREND_INREF90_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF91_ADDR", 190},
            {"RDRE_TREND_INREF91_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF92_ADDR", 191},
            {"RDRE_TREND_INREF92_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF93_ADDR", 192},
            {"RDRE_TREND_INREF93_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF94_ADDR", 193},
            {"RDRE_TREND_INREF94_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF95_ADDR", 194},
            {"RDRE_TREND_INREF95_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF96_ADDR", 195},
            {"RDRE_TREND_INREF96_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF97_ADDR", 196},
            {"RDRE_TREND_INREF97_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF98_ADDR", 197},
            {"RDRE_TREND_INREF98_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF99_ADDR", 198},
            {"RDRE_TREND_INREF99_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF100_ADDR", 199},
            {"RDRE_TREND_INREF100_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF101_ADDR", 200},
            {"RDRE_TREND_INREF101_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF102_ADDR", 201},
            {"RDRE_TREND_INREF102_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF103_ADDR", 202},
            {"RDRE_TREND_INREF103_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF104_ADDR", 203},
            {"RDRE_TREND_INREF104_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF105_ADDR", 204},
            {"RDRE_TREND_INREF105_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF106_ADDR", 205},
            {"RDRE_TREND_INREF106_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF107_ADDR", 206},
            {"RDRE_TREND_INREF107_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF108_ADDR", 207},
            {"RDRE_TREND_INREF108_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF109_ADDR", 208},
            {"RDRE_TREND_INREF109_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF110_ADDR", 209},
            {"RDRE_TREND_INREF110_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF111_ADDR", 210},
            {"RDRE_TREND_INREF111_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF112_ADDR", 211},
            {"RDRE_TREND_INREF112_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF113_ADDR", 212},
            {"RDRE_TREND_INREF113_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF114_ADDR", 213},
            {"RDRE_TREND_INREF114_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF115_ADDR", 214},
            {"RDRE_TREND_INREF115_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF116_ADDR", 215},
            {"RDRE_TREND_INREF116_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF117_ADDR", 216},
            {"RDRE_TREND_INREF117_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF118_ADDR", 217},
            {"RDRE_TREND_INREF118_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF119_ADDR", 218},
            {"RDRE_TREND_INREF119_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF120_ADDR", 219},
            {"RDRE_TREND_INREF120_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF121_ADDR", 220},
            {"RDRE_TREND_INREF121_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF122_ADDR", 221},
            {"RDRE_TREND_INREF122_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF123_ADDR", 222},
            {"RDRE_TREND_INREF123_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF124_ADDR", 223},
            {"RDRE_TREND_INREF124_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF125_ADDR", 224},
            {"RDRE_TREND_INREF125_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF126_ADDR", 225},
            {"RDRE_TREND_INREF126_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF127_ADDR", 226},
            {"RDRE_TREND_INREF127_SETSRCREF_ADDR", 0},
            {"RDRE_TREND_INREF128_ADDR", 227},
            {"RDRE_TREND_INREF128_SETSRCREF_ADDR", 0},
        };

        /// <value>IEC61850-7-3 STATISTICS DOI #24 MMXU_STATISTICS ADDR value</value>
        public static readonly Dictionary<string, int> sAddrMMXUStatistics = new Dictionary<string, int>()
        {
            {"MMXU_STATISTICS_ADDR", 24},
            {"MMXU_STATISTICS_A_ADDR", 0 },
            {"MMXU_STATISTICS_A_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_A_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_A_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_A_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_A_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_A_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_A_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_A_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_A_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_A_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_A_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_A_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_PHV_ADDR", 1 },
            {"MMXU_STATISTICS_PHV_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_PHV_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_PHV_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_PHV_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_PHV_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_PHV_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_PHV_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_PHV_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_PHV_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_PHV_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_PHV_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_PHV_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_TOTVA_ADDR", 2 },
            {"MMXU_STATISTICS_TOTVA_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_TOTVA_T_ADDR", 1 },
            {"MMXU_STATISTICS_TOTVA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_TOTW_ADDR", 3 },
            {"MMXU_STATISTICS_TOTW_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_TOTW_T_ADDR", 1 },
            {"MMXU_STATISTICS_TOTW_Q_ADDR", 2 },
            {"MMXU_STATISTICS_TOTVAR_ADDR", 4 },
            {"MMXU_STATISTICS_TOTVAR_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_TOTVAR_T_ADDR", 1 },
            {"MMXU_STATISTICS_TOTVAR_Q_ADDR", 2 },
            {"MMXU_STATISTICS_TOTPF_ADDR", 5 },
            {"MMXU_STATISTICS_TOTPF_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_TOTPF_T_ADDR", 1 },
            {"MMXU_STATISTICS_TOTPF_Q_ADDR", 2 },
            {"MMXU_STATISTICS_W_ADDR", 6 },
            {"MMXU_STATISTICS_W_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_W_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_W_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_W_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_W_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_W_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_W_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_W_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_W_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_W_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_W_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_W_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_VA_ADDR", 7 },
            {"MMXU_STATISTICS_VA_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_VA_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_VA_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_VA_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_VA_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_VA_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_VA_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_VA_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_VA_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_VA_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_VA_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_VA_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_VAR_ADDR", 8 },
            {"MMXU_STATISTICS_VAR_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_VAR_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_VAR_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_VAR_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_VAR_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_VAR_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_VAR_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_VAR_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_VAR_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_VAR_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_VAR_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_VAR_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_PF_ADDR", 9 },
            {"MMXU_STATISTICS_PF_PHSA_CVAL_MAG_F_ADDR", 0 },
            {"MMXU_STATISTICS_PF_PHSA_T_ADDR", 1 },
            {"MMXU_STATISTICS_PF_PHSA_Q_ADDR", 2 },
            {"MMXU_STATISTICS_PF_PHSB_CVAL_MAG_F_ADDR", 4 },
            {"MMXU_STATISTICS_PF_PHSB_T_ADDR", 5 },
            {"MMXU_STATISTICS_PF_PHSB_Q_ADDR", 6 },
            {"MMXU_STATISTICS_PF_PHSC_CVAL_MAG_F_ADDR", 8 },
            {"MMXU_STATISTICS_PF_PHSC_T_ADDR", 9 },
            {"MMXU_STATISTICS_PF_PHSC_Q_ADDR", 10 },
            {"MMXU_STATISTICS_PF_NEUT_CVAL_MAG_F_ADDR", 12 },
            {"MMXU_STATISTICS_PF_NEUT_T_ADDR", 13 },
            {"MMXU_STATISTICS_PF_NEUT_Q_ADDR", 14 },
            {"MMXU_STATISTICS_CLCSRC_ADDR", 10 },
            {"MMXU_STATISTICS_CLCSRC_SETSRCREF_ADDR", 0 },
            {"MMXU_STATISTICS_CLCMTH_ADDR", 20 },
            {"MMXU_STATISTICS_CLCMTH_SETVAL_ADDR", 0 },
            {"MMXU_STATISTICS_CLCMOD_ADDR", 21 },
            {"MMXU_STATISTICS_CLCMOD_SETVAL_ADDR", 0 },
            {"MMXU_STATISTICS_CLCINTVTYP_ADDR", 22 },
            {"MMXU_STATISTICS_CLCINTVTYP_SETVAL_ADDR", 0 },
            {"MMXU_STATISTICS_CLCINTVPER_ADDR", 23 },
            {"MMXU_STATISTICS_CLCINTVPER_SETVAL_ADDR", 0 },
            {"MMXU_STATISTICS_CLCINTVPER_MINVAL_ADDR", 1 },
            {"MMXU_STATISTICS_CLCINTVPER_MAXVAL_ADDR", 2 },
            {"MMXU_STATISTICS_CLCINTVPER_STEPSIZE_ADDR", 3 },
            {"MMXU_STATISTICS_CLCEXP_ADDR", 24 },
            {"MMXU_STATISTICS_CLCEXP_STVAL_ADDR", 0 },
            {"MMXU_STATISTICS_CLCEXP_Q_ADDR", 1 },
            {"MMXU_STATISTICS_CLCEXP_T_ADDR", 2 },
            {"MMXU_STATISTICS_NAMPLT_ADDR", 25 },
            {"MMXU_STATISTICS_NAMPLT_D_ADDR", 0 },
        };

        /// <value>IEC61850-7-3 TREND DOI #3 RDRE_WAVEFORM ADDR value</value>
        public static readonly Dictionary<string, int> sAddrRDREWaveform = new Dictionary<string, int>()
        {
            {"RDRE_WAVEFORM_ADDR", 3},
            {"RDRE_WAVEFORM_PERTRGTMS_ADDR", 15 },
            {"RDRE_WAVEFORM_PERTRGTMS_SETVAL_ADDR", 0 },
            {"RDRE_WAVEFORM_PERTRGSTRS_ADDR", 16 },
            {"RDRE_WAVEFORM_PERTRGSTRS_SETVAL_ADDR", 0 },
        };

        /// <value>IEC61850-7-3 TREND DOI #21 RDRE_DISTURBANCE ADDR value</value>
        public static readonly Dictionary<string, int> sAddrRDREDisturbance = new Dictionary<string, int>()
        {
            {"RDRE_DISTURBANCE_ADDR", 21},
            {"RDRE_DISTURBANCE_PERTRGTMS_ADDR", 15 },
            {"RDRE_DISTURBANCE_PERTRGTMS_SETVAL_ADDR", 0 },
            {"RDRE_DISTURBANCE_PERTRGSTRS_ADDR", 16 },
            {"RDRE_DISTURBANCE_PERTRGSTRS_SETVAL_ADDR", 0 },
        };

        /// <value>IEC61850-7-3 STATISTICS DOI #25 TGSN_STATISTICS ADDR value</value>
        public static readonly Dictionary<string, int> sAddrTGSNStatistics = new Dictionary<string, int>()
        {
            {"TGSN_STATISTICS_ADDR", 25},
            {"TGSN_STATISTICS_GENMV_ADDR", 0 },
            {"TGSN_STATISTICS_GENMV_MAG_F_ADDR", 0 },
            {"TGSN_STATISTICS_GENMV_T_ADDR", 1 },
            {"TGSN_STATISTICS_GENMV_Q_ADDR", 2 },
            {"TGSN_STATISTICS_GENMV_UNITS_SIUNIT_ADDR", 7 },
            {"TGSN_STATISTICS_CLCMTH_ADDR", 1 },
            {"TGSN_STATISTICS_CLCMTH_SETVAL_ADDR", 0 },
            {"TGSN_STATISTICS_CLCMOD_ADDR", 2 },
            {"TGSN_STATISTICS_CLCMOD_SETVAL_ADDR", 0 },
            {"TGSN_STATISTICS_CLCINTVTYP_ADDR", 3 },
            {"TGSN_STATISTICS_CLCINTVTYP_SETVAL_ADDR", 0 },
            {"TGSN_STATISTICS_CLCINTVPER_ADDR", 4 },
            {"TGSN_STATISTICS_CLCINTVPER_SETVAL_ADDR", 0 },
            {"TGSN_STATISTICS_CLCINTVPER_MINVAL_ADDR", 1 },
            {"TGSN_STATISTICS_CLCINTVPER_MAXVAL_ADDR", 2 },
            {"TGSN_STATISTICS_CLCINTVPER_STEPSIZE_ADDR", 3 },
            {"TGSN_STATISTICS_CLCEXP_ADDR", 5 },
            {"TGSN_STATISTICS_CLCEXP_STVAL_ADDR", 0 },
            {"TGSN_STATISTICS_CLCEXP_Q_ADDR", 1 },
            {"TGSN_STATISTICS_CLCEXP_T_ADDR", 2 },
            {"TGSN_STATISTICS_NAMPLT_ADDR", 6 },
            {"TGSN_STATISTICS_NAMPLT_D_ADDR", 0 },
            {"TGSN_STATISTICS_CLCSRC_ADDR", 10 },
            {"TGSN_STATISTICS_CLCSRC_SETSRCREF_ADDR", 0 },
        };

        /// <value>Configuration version 2.0 in 8 digits Example: 1.0 => '1 0 0 0 0 0 0 0'</value>
        public const decimal CONFIG_VERSION_2_0 = 2.0M;
        /// <value>Configuration version 2.1 in 8 digits Example: 1.1 => '1 0 0 0 0 0 0 1'</value>
        public const decimal CONFIG_VERSION_2_1 = 2.1M;
        /// <value>Configuration version 2.2 in 8 digits Example: 1.2 => '1 0 0 0 0 0 1 0'</value>
        public const decimal CONFIG_VERSION_2_2 = 2.2M;
        /// <value>Configuration version 2.3 in 8 digits Example: 1.3 => '1 0 0 0 0 0 1 1'</value>
        public const decimal CONFIG_VERSION_2_3 = 2.3M;
        /// <value>Configuration version 2.4 in 8 digits Example: 1.4 => '1 0 0 0 0 1 0 0'</value>
        public const decimal CONFIG_VERSION_2_4 = 2.4M;
        /// <value>Configuration version 2.5 in 8 digits Example: 1.5 => '1 0 0 0 0 1 0 1'</value>
        public const decimal CONFIG_VERSION_2_5 = 2.5M;

        /// <value>Analog digital PDR options WAVEFORM</value>
        public static readonly List<string> CortecWaveformOptions = new List<string>()
        { "1", "3", "5", "7", "9", "B", "D", "F" };

        /// <value>Analog digital PDR options DISTURBNCE</value>
        public static readonly List<string> CortecDisturbanceOptions = new List<string>()
        { "2", "3", "6", "7", "A", "B", "E", "F" };

        /// <value>Analog digital PDR options WAVEFORM and DISTURBANCE</value>
        public static readonly List<string> CortecContinuousDisturbanceOptions = new List<string>()
        { "4", "5", "6", "7", "C", "D", "E", "F" };

        /// <value>Analog digital PDR options TREND</value>
        public static readonly List<string> CortecTrendOptions = new List<string>()
        { "8", "9", "A", "B", "C", "D", "E", "F" };

        /// <value>Firmware and Configuration version</value>
        public static readonly Dictionary<string, string> ConfigVersionByFirmwareVersion = new Dictionary<string, string>()
        { {"01", "1.1"}, {"02", "2.0"} };

        /// <summary>
        /// The analog input type codes, holding the same strings as CORTEC_OPTION_ME,
        /// CORTEC_OPTION_P1 and CORTEC_OPTION_P5, so a change to one of those constants has to be
        /// repeated here for the two to stay equal. CORTEC_OPTION_XX and CORTEC_OPTION_DC are not
        /// in the list, so a Contains check on either of them returns false. Contains uses ordinal,
        /// case-sensitive string equality, so "me" or "p1" do not match. The field is readonly but
        /// the list is not: any caller can Add or Remove entries, and the change is seen by every
        /// later reader in the process.
        /// </summary>
        public static readonly List<string> AnalogInputsType = new List<string>()
        { "ME", "P1", "P5" };
    }
}
