using System.Collections.Generic;

namespace Components.IEC61850.Util
{
    /// <summary>
    /// The string members are const, so their values are compiled into every assembly that uses
    /// them. After a value changes, those assemblies must be rebuilt or they keep the old text. The
    /// lists are static readonly, which stops the field from being reassigned but not the List from
    /// being changed. An Add or Remove anywhere is seen by every user in the process, so treat the
    /// contents as fixed.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Every element of a file in this schema lives in this XML namespace, so element names
        /// must be qualified with it before lookup. An unqualified name, or any change to this
        /// string, matches no element, because namespace comparison is exact.
        /// </summary>
        public const string NAMESPACENAME = @"http://www.iec.ch/61850/2003/SCL";

        // Common Logical Devices
        public const string LDEVICE_CONTROL = "CTRL";
        public const string LDEVICE_BSE = "BSE";
        public const string LDEVICE_BASE = "BASE";
        public const string LDEVICE_DIG = "DIG";
        public const string LDEVICE_MET = "MET";
        public const string LDEVICE_REC = "REC";
        public const string LDEVICE_PMU = "PMU";
        public const string LDEVICE_TRE = "TRE";
        public const string LDEVICE_FLO = "FLO";

        // Logical Devices
        public const string LDEVICE_CB01 = "CB01";
        public const string LDEVICE_CB02 = "CB02";
        public const string LDEVICE_CB03 = "CB03";
        public const string LDEVICE_CB04 = "CB04";
        public const string LDEVICE_CB05 = "CB05";
        public const string LDEVICE_CB06 = "CB06";
        public const string LDEVICE_SW01 = "SW01";
        public const string LDEVICE_SW02 = "SW02";
        public const string LDEVICE_MONITORING = "Monitoring";

        // Logical Node Classes
        public const string LNCLASS_LLN0 = "LLN0"; //Logical Node Zero
        public const string LNCLASS_LPHD = "LPHD"; //Physical Device
        public const string LNCLASS_LTIM = "LTIM"; //Time Management
        public const string LNCLASS_LTMS = "LTMS"; //Time Synchronization
        public const string LNCLASS_LSRL = "LSRL"; //Simple Recording Log
        public const string LNCLASS_GGIO = "GGIO"; //Simple I/O
        public const string LNCLASS_TCTR = "TCTR"; //Current Transformer
        public const string LNCLASS_TVTR = "TVTR"; //Voltage Transformer
        public const string LNCLASS_RADR = "RADR"; //Analogue Disturbance Recorder
        public const string LNCLASS_MMXU = "MMXU"; //Measurement
        public const string LNCLASS_MMXN = "MMXN"; //Non Phase Related Measurement
        public const string LNCLASS_MHAN = "MHAN"; //Non Phase Related Harmonic or Interharmonic
        public const string LNCLASS_MHAI = "MHAI"; //Harmonic Or Interharmonic
        public const string LNCLASS_MSQI = "MSQI"; //Sequence and Imbalance
        public const string LNCLASS_TGSN = "TGSN"; //Generic Transducer Statistics
        public const string LNCLASS_RDRE = "RDRE"; //Disturbance Recorder
        public const string LNCLASS_ZBAT = "ZBAT"; //Battery
        public const string LNCLASS_RBDR = "RBDR"; //Binary Counter
        public const string LNCLASS_RFLO = "RFLO"; //Fault Locator
        public const string LNCLASS_SIML = "SIML"; //SIML
        public const string LNCLASS_XCBR = "XCBR"; //Circuit Breaker
        public const string LNCLASS_XSWI = "XSWI"; //Circuit Switch
        public const string LNCLASS_SIMG = "SIMG"; //Insulated Medium
        public const string LNCLASS_LCCH = "LCCH"; //Physical Communication Channel Supervision
        public const string LNCLASS_LGOS = "LGOS"; //GOOSE Subscription

        // Node Types
        public const string NODE_IED = "IED"; //Intelligent Electronic Device
        public const string NODE_LDEVICE = "LDevice"; //Collection of Dos and DAs supporting one or more functions
        public const string NODE_GSECONTROL = "GSEControl"; //Control blocks for GOOSE messages
        public const string NODE_DATASET = "DataSet"; //Named set of DA or DOI data objects
        public const string NODE_COMMUNICATION = "Communication"; //Communication and network configuration
        public const string NODE_CONNECTEDAP = "ConnectedAP"; //Access point inside the subnetwork managed by station bus
        public const string NODE_PHYSCONN = "PhysConn"; //Physical connection for OLTE
        public const string NODE_P = "P"; //Network attribute of the IED
        public const string NODE_GSE = "GSE"; //Supports R-GOOSE and R-GSSE messages
        public const string NODE_SMV = "SMV"; //Supports R-SV messages
        public const string NODE_SAMPLED_VALUE_CONTROL = "SampledValueControl"; //Control blocks for SV messages
        public const string NODE_FCDA = "FCDA"; //Object Type and reference of a specific functional constraint
        public const string NODE_LNODETYPE = "LNodeType"; //Names and describes the data object kinds and attributes of a specific lnClass
        public const string NODE_DOTYPE = "DOType"; //Sub-hierarchy of DOType
        public const string NODE_DATYPE = "DAType"; //Sub-hierarchy of DAType
        public const string NODE_ENUMTYPE = "EnumType"; //List of labels with integer values
        public const string NODE_LN = "LN"; //Specific instance of the defined LN Type
        public const string NODE_LN0 = "LN0"; //Logical Node Zero
        public const string NODE_DO = "DO"; //Specific instance of the associated DOType
        public const string NODE_DA = "DA"; //Specific instance of the associated DAType
        public const string NODE_DOI = "DOI"; //Instantiates a new DO
        public const string NODE_DAI = "DAI"; //Instantiates a new DA
        public const string NODE_SDI = "SDI"; //Instantiates a new SDO
        public const string NODE_SDO = "SDO"; //Instantiates a new SDO
        public const string NODE_VAL = "Val"; //Value of a basic static data attribute
        public const string NODE_BDA = "BDA"; //Basic Data Attribute
        public const string NODE_DATATYPETEMPLATES = "DataTypeTemplates"; //Defines the data types

        // Data Objects
        public const string DONAME_PHYNAM = "PhyNam"; //{Public ready data}
        public const string DONAME_HZRTG = "HzRtg"; //Setting
        public const string DONAME_AMPSV = "AmpSv"; //Setting
        public const string DONAME_ARTG = "ARtg"; //Setting
        public const string DONAME_RAT = "Rat"; //Setting
        public const string DONAME_VOLSV = "VolSv"; //Setting
        public const string DONAME_VRTG = "VRtg"; //Setting
        public const string DONAME_IND = "Ind"; //{Data Object Index}
        /// <summary>
        /// This differs from DANAME_D ("d") only by case. XML names are case-sensitive, so the two
        /// never match each other.
        /// </summary>
        public const string DONAME_D = "D";
        public const string DONAME_BEH = "Beh"; //Behavior, Enumerated in IEC-61400-25-District,Page 109
        public const string DONAME_AUTOTMOFSTMM = "AutoTmOfsTmm"; //OffSet time clock control, Enumerated in IEC-61400-25-District Page 100
        public const string DONAME_TMOFSTMM = "TmOfsTmm"; //OffSet time clock control
        public const string DONAME_TMUSEDT = "TmUseDT"; //Status, Daylight Saving Time current status
        public const string DONAME_TMCHGDAYTM = "TmChgDayTm"; //Status, Daylight notice for next day, Enumerated in IED-61400-25-District, Page 101
        public const string DONAME_TMCHGSTDTM = "TmChgStdTm"; //Status, daylight saving time next change, Enumerated in IED-61400-25-District, Page 101
        public const string DONAME_MOD = "Mod"; //Mode, value of currently active mode, enumerated in IEC 61850-7-4 Ed.2
        public const string DONAME_SIM = "Sim"; //Simulation, is current value simulated
        public const string DONAME_NAMPLT = "NamPlt"; //{Public ready data}
        /// <summary>
        /// The underscore form differs from DONAME_NAMPLT ("NamPlt"), so the two match different
        /// names in the file.
        /// </summary>
        public const string DONAME_LPLNAMPLT = "LPL_NamPlt";
        public const string DONAME_TMDT = "TmDT"; //{Date of last time synchronization}
        public const string DONAME_INREF1 = "InRef1"; //Setting
        public const string DONAME_INREF2 = "InRef2"; //Setting
        public const string DONAME_HEALTH = "Health"; //Status, Indicates healthy, warning or failute, enumerated in IEC 61850-7-4 Ed. 2
        public const string DONAME_GRREF = "GrRef"; //Setting, Gram equivalent reference
        public const string DONAME_FUFAIL = "FuFail"; //Active/Inactive
        public const string DONAME_AMP = "Amp"; //Constant, Current
        public const string DONAME_VOL = "Vol"; //Constant, Voltage
        public const string DONAME_HZ = "Hz"; //Constant, Frequency
        public const string DONAME_HZRTE = "HzRte"; //Frequency change rate?
        public const string DONAME_INREF = "InRef"; //Setting
        public const string DONAME_THDAMP = "ThdAmp"; //Total harmonic distortion current
        public const string DONAME_THDVOL = "ThdVol"; //Total harmonic distortion voltage
        public const string DONAME_TMSRCSET1 = "TmSrcSet1"; //{Time-source set}
        public const string DONAME_NAMHOLDRTG = "NamHoldRtg"; //Constant {Nameplate red hold rating}
        public const string DONAME_SPD = "Spd"; //Setting {Speed}
        public const string DONAME_DATABITS = "DataBits"; //Setting
        public const string DONAME_PARITY = "Parity"; //Setting
        public const string DONAME_STOPBITS = "StopBits"; //Setting
        /// <summary>
        /// "ASecRTG" and "VSecRTG" end in capital RTG, unlike "ARtg" and "VRtg". The casing given
        /// here is what must appear in the file for a match.
        /// </summary>
        public const string DONAME_ASECRTG = "ASecRTG";
        public const string DONAME_VSECRTG = "VSecRTG";
        public const string DONAME_COR = "Cor"; //{Autocorrection class? Enumerated in IEC 61850-7-4 Ed. 2}
        public const string DONAME_SYNID = "SynId"; //Status, Synchronization source ID, enumerated in IEC 61850-7-4 Ed. 2
        public const string DONAME_PRETMMS = "PreTmms"; //{Sample pre-fault time (ms)} Initial setting is 100 milliseconds
        public const string DONAME_PSTTMMS = "PstTmms"; //Sample post-fault time (ms) Initial setting is 500 milliseconds. Time after last threshold stop crossing
        public const string DONAME_MAXTMMS = "MaxTmms"; //{Sample max file time (ms)} Initial setting is 1500 milliseconds
        public const string DONAME_STORTE = "StoRte"; //{Sampling rate} Initial setting is 500 Hz
        public const string DONAME_RETRGMOD = "ReTrgMod"; //Retrigger mode. Enumerated in IEC 61850-7-4 Ed. 2, Page 10.3.9.3.14
        public const string DONAME_INHTMM = "InhTmm"; //Reclose wait time
        public const string DONAME_INHTRGCNT = "InhTrgCnt"; //Inhibit trigger count
        public const string DONAME_INHTRGWINTMS = "InhTrgWinTms"; //Inhibit trigger window
        public const string DONAME_AGGRPERTMS = "AggrPerTms"; //Aggregation Period
        public const string DONAME_PHV = "PhV"; //Instance of PhaseWyeReadings's CMV type, Enumerated in IEC 61850-7-420 Page 18
        public const string DONAME_PPV = "PPV"; //Instance of PhasePPReadings' CMV type, Enumerated in IEC 61850-7-420 Page 18
        public const string DONAME_MINPHVPHS = "MinPhVPhs";
        public const string DONAME_MAXPHVPHS = "MaxPhVPhs";
        public const string DONAME_A = "A"; //Instance of PhaseWyeReadings' CMV type, Enumerated in IEC 61850-7-420 Page 18
        public const string DONAME_MINAPHS = "MinAPhs";
        public const string DONAME_MAXAPHS = "MaxAPhs";
        public const string DONAME_WATT = "Watt"; //Instance of BinarySPS type, Enumerated in IEC 61850-7-420 Page 40
        public const string DONAME_VOLAMP = "VolAmp"; //Instance of BinarySPS type, Enumerated in IEC 61850-7-420 Page 40
        public const string DONAME_VOLAMPR = "VolAmpr"; //Instance of BinarySPS type, Enumerated in IEC 61850-7-420 Page 40
        public const string DONAME_PWRFACT = "PwrFact"; //Instance of BinarySPS type, Enumerated in IEC 61850-7-420 Page 40
        public const string DONAME_W = "W";
        public const string DONAME_VA = "VA";
        public const string DONAME_VAR = "VAr";
        public const string DONAME_PF = "PF";
        public const string DONAME_TOTW = "TotW";
        public const string DONAME_TOTVA = "TotVA";
        public const string DONAME_TOTVAR = "TotVAr";
        public const string DONAME_TOTPF = "TotPF";
        public const string DONAME_SEQV = "SeqV"; //Electric sequence instance of SeqRPhReadings Type, Enumerated in IEC 61850-7-420 Page 19
        public const string DONAME_SEQA = "SeqA"; //Electric sequence instance of SeqRPhReadings Type, Enumerated in IEC 61850-7-420 Page 19
        public const string DONAME_THDPHV = "ThdPhV";
        public const string DONAME_THDA = "ThdA";
        public const string DONAME_WIRA = "WirA";
        public const string DONAME_WIRPHV = "WirPhV";
        public const string DONAME_CHTRG = "ChTrg"; //Trigger Channel
        public const string DONAME_LEVMOD = "LevMod"; //Level trigger mode. Enumerated in IEC 61850-7-4 Ed. 2, Page 10.3.9.3.14
        public const string DONAME_HITRGLEV = "HiTrgLev"; //Level trigger
        public const string DONAME_LOTRGLEV = "LoTrgLev"; //Lower Level Trigger
        public const string DONAME_HIHSTLEV = "HiHstLev"; //Maximum Value Hysterisis
        public const string DONAME_LOHSTLEV = "LoHstLev"; //Minimum Value Hysterisis
        public const string DONAME_DEBTMMS = "DebTmms"; //{Comparison debounce time (ms)}
        public const string DONAME_DFIL = "DFil";
        public const string DONAME_SRCREF = "SrcRef";
        public const string DONAME_GENSV = "GenSv";
        public const string DONAME_GENMV = "GenMv"; //{Generic status metrics value}
        public const string DONAME_INTID = "IntId"; //Setting; Enumerated in IEC 61850-6-Edition 2
        public const string DONAME_BASEID = "BaseId"; //Setting
        public const string DONAME_CLCSRC = "ClcSrc"; //{Input data source}
        public const string DONAME_CLCMTH = "ClcMth"; //Setting; Enumerated in IEC 61850-7-4 Ed. 2 Page 10.4.11.3.4; Complete/Partial Settings
        public const string DONAME_CLCMOD = "ClcMod"; //Setting; Enumerated in IEC 61850-7-4 Ed. 2 Page 10.4.11.3.5
        public const string DONAME_CLCINTVTYP = "ClcIntvTyp"; //Setting
        public const string DONAME_CLCINTVPER = "ClcIntvPer"; //{Calculation interval period time}
        public const string DONAME_CLCEXP = "ClcExp"; //Setting
        public const string DONAME_WINWID = "WinWid"; //Setting; Calculation window width. 0-17280 (5760 samples in one day), Setting Length
        public const string DONAME_WINTYP = "WinTyp"; //Setting; Enumerated in IEC 61850-7-4 Ed. 2 Page 10.4.11.3.7
        public const string DONAME_WINCFF = "WinCff"; //Setting; Window coefficient. 0 to 1.0000 in .0001 step, Dimensionless
        public const string DONAME_ANGCORHZRTE = "AngCorHzRte"; //{Angle correct input frequency base} Setting
        public const string DONAME_MAGCORHZ = "MagCorHz"; //Setting; Correct Frequency
        public const string DONAME_MAGCOR = "MagCor";
        public const string DONAME_HZCOR = "HzCor";
        public const string DONAME_RCDMADE = "RcdMade"; //{Current fault record}
        public const string DONAME_FLTNUM = "FltNum"; //{Current fault number}
        public const string DONAME_FLTZ = "FltZ"; //{Fault record faulted impedance}
        public const string DONAME_FLTDISKM = "FltDiskm"; //{Fault distance (km)}
        public const string DONAME_LINLENKM = "LinLenkm"; //{Line length (km)}
        public const string DONAME_R0 = "R0"; //Setting; {Zero sequence resistance (ohms per km)}
        public const string DONAME_X0 = "X0"; //Setting; {Zero sequence line reactance (ohms per km)}
        public const string DONAME_R1 = "R1"; //Setting; {Positive sequence line resistance (ohms per km)}
        public const string DONAME_X1 = "X1"; //Setting; {Positive sequence Line Reactance (ohms per km)}
        public const string DONAME_ASG_LEN = "ASG_Len";
        public const string DONAME_ASG_IMP = "ASG_Imp";
        public const string DONAME_MEMUSED = "MemUsed"; //{Percent memory used}
        public const string DONAME_PERTRGTMS = "PerTrgTms"; //{Periodic logging interval (ms)} Setting
        public const string DONAME_PERTRGSTRS = "PerTrgStrs"; //{Periodic logging interval (seconds)} Setting
        public const string DONAME_EEHEALTH = "EEHealth"; //Indicates external equipment health
        public const string DONAME_LOC = "Loc"; //Local operation
        public const string DONAME_OPCNT = "OpCnt"; //Operation Counter
        public const string DONAME_POS = "Pos"; //Switch position
        public const string DONAME_OPOPN = "OpOpn"; //Allow Open
        public const string DONAME_OPCLS = "OpCls"; //Allow Close
        public const string DONAME_BLKOPN = "BlkOpn"; //Open Blocked
        public const string DONAME_BLKCLS = "BlkCls"; //Close Blocked
        public const string DONAME_OPNCOL = "OpnCol"; //Open Command for Command Unit
        public const string DONAME_OPTR = "OpTr"; //Open Command in CILO Unit used for Trip
        public const string DONAME_CLSCOL = "ClsCol"; //Close Command for Command Unit
        public const string DONAME_INSALM = "InsAlm"; //Insulation alarm
        public const string DONAME_INSBLK = "InsBlk"; //Insulation block
        public const string DONAME_INSTR = "InsTr"; //Insulation trip
        public const string DONAME_PRESALM = "PresAlm"; //Pressure alarm
        /// <summary>
        /// The value is "DenAlm", without the S that appears in the constant name. Matching uses
        /// the value.
        /// </summary>
        public const string DONAME_DENSALM = "DenAlm"; //Density alarm
        public const string DONAME_TMPALM = "TmpAlm"; //Temperature alarm. Same type as the 2 above
        public const string DONAME_GASINSALM = "GasInsAlm"; //Insulation alarm
        public const string DONAME_GASINSTR = "GasInsTr"; //Insulation trip
        public const string DONAME_GASFLWTR = "GasFlwTr"; //Flow trip
        public const string DONAME_INSLEVMAX = "InsLevMax"; //Setting
        public const string DONAME_INSLEVMIN = "InsLevMin"; //Setting
        public const string DONAME_H2ALM = "H2Alm"; //Hydrogen alarm
        public const string DONAME_H2WRN = "H2Wrn"; //Hydrogen warning
        public const string DONAME_MSTALM = "MstAlm"; //Moisture alarm
        public const string DONAME_MSTWRN = "MstWrn"; //Moisture warning
        public const string DONAME_REDCHLIV = "RedChLiv";
        /// <summary>
        /// GoCBRef and St sit alongside the GOOSE subscription class LGOS.
        /// </summary>
        public const string DONAME_GOCBREF = "GoCBRef"; //Reference to GOOSE control block
        public const string DONAME_ST = "St"; //Is GOOSE published? GOOSE shall be sent for all past circumstances
        public const string DONAME_SIMST = "SimSt"; //GOOSE states

        // Data Attributes
        public const string DANAME_SETSRCREF = "setSrcRef";
        public const string DANAME_STEPSIZE = "stepSize"; //Setting
        public const string DANAME_MAXVAL = "maxVal"; //Setting
        public const string DANAME_MINVAL = "minVal"; //Setting
        public const string DANAME_SETMAG = "setMag";
        public const string DANAME_SETVAL = "setVal"; //Setting
        public const string DANAME_STVAL = "stVal";
        public const string DANAME_UNITS = "units"; //Setting
        public const string DANAME_LOCATION = "location"; //Setting
        public const string DANAME_VENDOR = "vendor";
        public const string DANAME_HWREV = "hwRev";
        public const string DANAME_SWREV = "swRev";
        public const string DANAME_SERNUM = "serNum";
        public const string DANAME_MODEL = "model";
        public const string DANAME_NAME = "name";
        public const string DANAME_OWNER = "owner";
        public const string DANAME_EPSNAME = "ePSName"; //Setting
        public const string DANAME_PRIMEOPER = "primeOper"; //Setting
        public const string DANAME_SECONDOPER = "secondOper"; //Setting
        public const string DANAME_LATITUDE = "latitude"; //Setting
        public const string DANAME_LONGITUDE = "longitude"; //Setting
        public const string DANAME_ALTITUDE = "altitude"; //Setting
        public const string DANAME_MRID = "mRID"; //Setting
        public const string DANAME_SCALEFACTOR = "scaleFactor";
        public const string DANAME_OFFSET = "offset";
        public const string DANAME_CTLMODEL = "ctlModel";
        public const string DANAME_ORCAT = "orCat";
        public const string DANAME_OCC = "occ";
        public const string DANAME_WEEKDAY = "weekDay";
        public const string DANAME_MONTH = "month";
        public const string DANAME_HR = "hr";
        public const string DANAME_MN = "mn";
        public const string DANAME_Q = "q";
        public const string DANAME_T = "t";
        public const string DANAME_I = "i";
        public const string DANAME_F = "f";
        public const string DANAME_PURPOSE = "purpose"; //Setting
        public const string DANAME_MAG = "mag";
        public const string DANAME_VAL = "val";
        public const string DANAME_DEBTMMS = "debTmms"; //Setting
        public const string DANAME_INVERTED_POLARITY = "invertedPolarity"; //Setting
        public const string DANAME_LEVEL_SELECT = "levelSelect"; //Setting
        public const string DANAME_D = "d"; //{Description of the indication}
        public const string DANAME_NUMCFF = "numCff"; //{Value of discrete time filter coefficients of the numerator of a z transform of a transfer function}
        public const string DANAME_MULTIPLIER = "multiplier"; //Setting
        /// <summary>
        /// "SIUnit" is also the text of BDANAME_SIUNIT and ENUMTYPE_SIUNIT. The same string plays
        /// three roles, as a DA name, a BDA name and an EnumType id, each reached through its own
        /// constant.
        /// </summary>
        public const string DANAME_SIUNIT = "SIUnit"; //Setting, Enumerated in IEC 61850-7-3 Ed. 2 Pg. 35

        // SubData Naming
        public const string SDINAME_PHSA = "phsA";
        public const string SDINAME_PHSB = "phsB";
        public const string SDINAME_PHSC = "phsC";
        public const string SDINAME_NEUT = "neut";
        public const string SDINAME_PHSAB = "phsAB";
        public const string SDINAME_PHSBC = "phsBC";
        public const string SDINAME_PHSCA = "phsCA";
        public const string SDINAME_SETCAL = "setCal";
        public const string SDINAME_SETMAG = "setMag";
        public const string SDINAME_CVAL = "cVal";
        public const string SDINAME_INSTCVAL = "instCVal";
        public const string SDINAME_INSTMAG = "instMag";
        public const string SDINAME_ANG = "ang";
        public const string SDINAME_C1 = "c1";
        public const string SDINAME_C2 = "c2";
        public const string SDINAME_C3 = "c3";
        public const string SDINAME_MAG = "mag";
        /// <summary>
        /// sVC sits at the same level as the phase names inside a measurement data object, not
        /// under cVal or instCVal.
        /// </summary>
        public const string SDINAME_SVC = "sVC";
        public const string SDINAME_UNITS = "units";
        public const string SDINAME_MAXVAL = "maxVal";

        // BDA Naming
        public const string BDANAME_F = "f";
        public const string BDANAME_I = "i";
        public const string BDANAME_SIUNIT = "SIUnit";

        // Attribute Names
        public const string ATTRIBUTE_IEDNAME = "iedName";
        public const string ATTRIBUTE_LDINST = "ldInst";
        public const string ATTRIBUTE_LNCLASS = "lnClass";
        /// <summary>
        /// This attribute on an LN holds one of the LNTYPE ids below. Its value has to equal the id
        /// attribute of an LNodeType for the type to be found.
        /// </summary>
        public const string ATTRIBUTE_LNTYPE = "lnType";
        public const string ATTRIBUTE_LNINST = "lnInst";
        public const string ATTRIBUTE_INST = "inst";
        /// <summary>
        /// "id" names the identifier attribute of the type templates (LNodeType, DOType, DAType,
        /// EnumType). A type's references point to it by this value.
        /// </summary>
        public const string ATTRIBUTE_ID = "id";
        public const string ATTRIBUTE_NAME = "name";
        public const string ATTRIBUTE_CBNAME = "cbName";
        public const string ATTRIBUTE_DATSET = "datSet";
        public const string ATTRIBUTE_DESC = "desc";
        public const string ATTRIBUTE_APPID = "appID";
        public const string ATTRIBUTE_TYPE = "type";
        public const string ATTRIBUTE_BTYPE = "bType";
        public const string ATTRIBUTE_DANAME = "daName";
        public const string ATTRIBUTE_DONAME = "doName";
        public const string ATTRIBUTE_FC = "fc";
        public const string ATTRIBUTE_PREFIX = "prefix";
        public const string ATTRIBUTE_CONFIGVERSION = "configVersion";
        public const string ATTRIBUTE_CONFREV = "confRev";
        public const string ATTRIBUTE_FIXEDOFFS = "fixedOffs";
        public const string ATTRIBUTE_MANUFACTURER = "manufacturer";

        // Oscillography
        public const string PREFIX_WAVEFORM = "WAVEFORM";
        public const string PREFIX_DISTURBANCE = "DISTURBANCE"; //Disturbance Recorder
        public const string PREFIX_TREND = "TREND";
        public const string PREFIX_RMS = "RMS";
        public const string PREFIX_GOOSE = "GOOSE";
        public const string PREFIX_DIGITAL = "DIGITAL";
        public const string PREFIX_OUTPUT = "OUTPUT";
        public const string PREFIX_MIN = "MIN"; //Trendline
        public const string PREFIX_MAX = "MAX"; //Trendline
        public const string PREFIX_AVG = "AVG";  //Trendline
        /// <summary>
        /// This is an LN prefix value, and the same text is also used as an lnType by
        /// LNTYPE_GGIO_BINARY_INPUT.
        /// </summary>
        public const string LNPREFIX_BINARY_INPUTS = "BININ"; //Binaries Inputs
        /// <summary>
        /// This is an LN prefix value, and the same text is also used as an lnType by
        /// LNTYPE_GGIO_BINARY_OUTPUT.
        /// </summary>
        public const string LNPREFIX_BINARY_OUTPUTS = "CMDOUT"; //Binaries Outputs

        // LNTypes can be found by IED.LDevice(LD).LN(LN).LNType
        public const string LNTYPE_RADR_HI_TYPE = "RADR_HI_TYPE";
        public const string LNTYPE_RADR_LO_TYPE = "RADR_LO_TYPE"; // lnType of RADR Logical Node in Trendline section
        public const string LNTYPE_RDRE_SOE_TYPE = "RDRE_SOE_TYPE"; // lnType of RDRE Logical Node in SoE section
        public const string LNTYPE_RDRE_WAVEFORM_TYPE = "RDRE_WAVEFORM_TYPE"; // lnType of RDRE Logical Node in Waveformline section
        public const string LNTYPE_RDRE_DISTURBANCE_TYPE = "RDRE_DISTURBANCE_TYPE";
        public const string LNTYPE_RDRE_TREND_TYPE = "RDRE_TREND_TYPE";
        public const string LNTYPE_TCTR_TYPE = "TCTR_TYPE";
        public const string LNTYPE_TVTR_TYPE = "TVTR_TYPE";
        public const string LNTYPE_TGSN_TYPE = "TGSN_TYPE";
        public const string LNTYPE_MMXU_COMPLETE_TYPE = "MMXU_COMPLETE_TYPE";
        public const string LNTYPE_MMXU_CUR_TYPE = "MMXU_CUR_TYPE";
        public const string LNTYPE_MMXU_VOL_TYPE = "MMXU_VOL_TYPE";
        public const string LNTYPE_MMXU_PMU_COMPLETE_TYPE = "MMXU_PMU_COMPLETE_TYPE";
        public const string LNTYPE_MMXU_PMU_CUR_TYPE = "MMXU_PMU_CUR_TYPE";
        public const string LNTYPE_MMXU_PMU_VOL_TYPE = "MMXU_PMU_VOL_TYPE";
        public const string LNTYPE_MMXN_COMPLETE_TYPE = "MMXN_COMPLETE_TYPE";
        public const string LNTYPE_MMXN_CUR_TYPE = "MMXN_CUR_TYPE";
        public const string LNTYPE_MMXN_VOL_TYPE = "MMXN_VOL_TYPE";
        public const string LNTYPE_MMXN_PMU_COMPLETE_TYPE = "MMXN_PMU_COMPLETE_TYPE";
        public const string LNTYPE_MMXN_PMU_CUR_TYPE = "MMXN_PMU_CUR_TYPE";
        public const string LNTYPE_MMXN_PMU_VOL_TYPE = "MMXN_PMU_VOL_TYPE";
        public const string LNTYPE_MHAN_COMPLETE_TYPE = "MHAN_COMPLETE_TYPE";
        public const string LNTYPE_MHAN_CUR_TYPE = "MHAN_CUR_TYPE";
        public const string LNTYPE_MHAN_VOL_TYPE = "MHAN_VOL_TYPE";
        public const string LNTYPE_MHAI_COMPLETE_TYPE = "MHAI_COMPLETE_TYPE";
        public const string LNTYPE_MHAI_CUR_TYPE = "MHAI_CUR_TYPE";
        public const string LNTYPE_MHAI_VOL_TYPE = "MHAI_VOL_TYPE";
        public const string LNTYPE_MSQI_COMPLETE_TYPE = "MSQI_COMPLETE_TYPE";
        public const string LNTYPE_MSQI_CUR_TYPE = "MSQI_CUR_TYPE";
        public const string LNTYPE_MSQI_VOL_TYPE = "MSQI_VOL_TYPE";
        public const string LNTYPE_MSQI_PMU_COMPLETE_TYPE = "MSQI_PMU_COMPLETE_TYPE";
        public const string LNTYPE_MSQI_PMU_CUR_TYPE = "MSQI_PMU_CUR_TYPE";
        public const string LNTYPE_MSQI_PMU_VOL_TYPE = "MSQI_PMU_VOL_TYPE";
        public const string LNTYPE_GGIO_DIGITAL = "GGIO_DIGITAL";
        public const string LNTYPE_GGIO_OUTPUT = "GGIO_OUTPUT";
        public const string LNTYPE_GGIO_GOOSE = "GGIO_GOOSE";
        public const string LNTYPE_LLN0_TYPE = "LLN0_TYPE";
        public const string LNTYPE_BASELN0 = "BaseLN0";
        public const string LNTYPE_MMXU_CUR_STATISTICS_TYPE = "MMXU_CUR_STATISTICS_TYPE";
        public const string LNTYPE_MMXU_VOL_STATISTICS_TYPE = "MMXU_VOL_STATISTICS_TYPE";
        public const string LNTYPE_MMXU_COMPLETE_STATISTICS_TYPE = "MMXU_COMPLETE_STATISTICS_TYPE";
        public const string LNTYPE_MMXN_CUR_STATISTICS_TYPE = "MMXN_CUR_STATISTICS_TYPE";
        public const string LNTYPE_MMXN_VOL_STATISTICS_TYPE = "MMXN_VOL_STATISTICS_TYPE";
        public const string LNTYPE_MMXN_COMPLETE_STATISTICS_TYPE = "MMXN_COMPLETE_STATISTICS_TYPE";
        public const string LNTYPE_TGSN_STATISTICS_TYPE = "TGSN_STATISTICS_TYPE";
        public const string LNTYPE_RFLO_TYPE = "RFLO_TYPE";
        public const string LNTYPE_SIML_TYPE = "SIML_TYPE";
        public const string LNTYPE_XCBR_TYPE = "XCBR_TYPE";
        public const string LNTYPE_XSWI_TYPE = "XSWI_TYPE";
        public const string LNTYPE_SIMG_TYPE = "SIMG_TYPE";
        /// <summary>
        /// This has the same text as LNPREFIX_BINARY_INPUTS, so the string serves both as an lnType
        /// and as an LN prefix. The two constants are separate, and changing one does not change
        /// the other.
        /// </summary>
        public const string LNTYPE_GGIO_BINARY_INPUT = "BININ";
        /// <summary>
        /// This has the same text as LNPREFIX_BINARY_OUTPUTS. As with the input pair, the two
        /// constants are separate and must be changed together if they are meant to stay equal.
        /// </summary>
        public const string LNTYPE_GGIO_BINARY_OUTPUT = "CMDOUT";
        public const string LNTYPE_LGOS_TYPE = "LGOS_TYPE";
        /// <summary>
        /// The value carries the _TYPE suffix even though the constant name does not.
        /// </summary>
        public const string LNTYPE_LCCH = "LCCH_TYPE";

        // Data Attribute Types
        public const string DOTYPE_ASG = "ASG";
        public const string DOTYPE_ENG_LEVMOD = "ENG_LevMod";
        public const string DOTYPE_SPS = "SPS";
        public const string DOTYPE_SPS_DEBOUNCER = "SPS_DEBOUNCER";
        public const string DOTYPE_ORG = "ORG";
        public const string DOTYPE_ASG_HSTLEV = "ASG_HstLev";
        public const string DOTYPE_ASG_ARTG = "ASG_ARtg";
        /// <summary>
        /// These DOType ids are used as the type attribute of DO and SDO elements, and each must
        /// equal the id of a DOType in the templates.
        /// </summary>
        public const string DOTYPE_ASG_VRTG = "ASG_VRtg";
        public const string DOTYPE_ASG_ASECRTG = "ASG_ASecRTG";
        public const string DOTYPE_ASG_VSECRTG = "ASG_VSecRTG";
        public const string DOTYPE_ASG_RAT = "ASG_Rat";
        public const string DOTYPE_ING_DEBTMMS = "ING_DebTmms";
        public const string DOTYPE_NAMPLT = "NamPlt";
        public const string DOTYPE_NAMPLT_LSR = "NamPlt_LSR";
        public const string DOTYPE_SEQ = "SEQ";
        public const string DOTYPE_CMV_SEQ = "CMV_SEQ";

        // Basic Types
        public const string BTYPE_ENUM = "Enum";
        public const string BTYPE_STRUCT = "Struct";
        public const string BTYPE_FLOAT32 = "FLOAT32";
        public const string BTYPE_INT32 = "INT32";
        public const string BTYPE_BOOLEAN = "BOOLEAN";
        public const string BTYPE_QUALITY = "QUALITY";

        // Enumeration Types
        public const string ENUMTYPE_SIUNIT = "SIUnit";
        public const string ENUMTYPE_MONTHKIND = "MonthKind";
        public const string ENUMTYPE_WEEKDAYKIND = "WeekdayKind";
        public const string ENUMTYPE_LEVMOD = "LevMod";

        //Communication Parameters
        public const string P_IP = "IP";
        public const string P_IP_SUBNET = "IP-SUBNET";
        public const string P_IP_GATEWAY = "IP-GATEWAY";
        /// <summary>
        /// "APPID" is a value used with NODE_P and differs in case from ATTRIBUTE_APPID ("appID"),
        /// which is an attribute name. XML is case-sensitive, so the two cannot be swapped.
        /// </summary>
        public const string P_APPID = "APPID"; //Number, 4 bytes
        public const string P_MAC_ADDRESS = "MAC-Address";
        public const string P_VLAN_ID = "VLAN-ID";
        public const string P_VLAN_PRIORITY = "VLAN-PRIORITY";

        // FC Designations
        public const string FC_MX = "MX";
        public const string FC_ST = "ST";

        /// <summary>
        /// The trailing dot is part of the value, so this can be put straight in front of the next
        /// segment: "phsA." + "cVal.mag.f" gives "phsA.cVal.mag.f". Joining with another dot would
        /// leave an empty segment between the two.
        /// </summary>
        public const string PHSA_DOT = "phsA."; //Phase A

        //Possible Display Lists
        public const string MMXU_TOTAL_ACTIVE_POWER = "TotW.mag.f";
        /// <summary>
        /// The total power paths have no phase level and end directly in mag.f, for example
        /// "TotVAr.mag.f".
        /// </summary>
        public const string MMXU_TOTAL_REACTIVE_POWER = "TotVAr.mag.f";
        public const string MMXU_TOTAL_APPARENT_POWER = "TotVA.mag.f";
        public const string MMXU_AVERAGE_POWER_FACTOR = "TotPF.mag.f";
        public const string MMXU_FREQUENCY = "Hz.mag.f";
        /// <summary>
        /// Line-to-line voltage uses PPV with the pair names phsAB, phsBC and phsCA. PPV has no
        /// neutral entry, unlike PhV.
        /// </summary>
        public const string MMXU_LINE_VOLTAGE_MAGNITUDE_AB = "PPV.phsAB.cVal.mag.f";
        public const string MMXU_LINE_VOLTAGE_MAGNITUDE_BC = "PPV.phsBC.cVal.mag.f";
        public const string MMXU_LINE_VOLTAGE_MAGNITUDE_CA = "PPV.phsCA.cVal.mag.f";
        public const string MMXU_VOLTAGE_MAGNITUDE_A = "PhV.phsA.cVal.mag.f";
        public const string MMXU_VOLTAGE_MAGNITUDE_B = "PhV.phsB.cVal.mag.f";
        public const string MMXU_VOLTAGE_MAGNITUDE_C = "PhV.phsC.cVal.mag.f";
        /// <summary>
        /// The neutral has its own entry, "neut", alongside phsA, phsB and phsC. Each phase-related
        /// quantity here therefore has four paths.
        /// </summary>
        public const string MMXU_VOLTAGE_MAGNITUDE_N = "PhV.neut.cVal.mag.f";
        public const string MMXU_CURRENT_MAGNITUDE_A = "A.phsA.cVal.mag.f";
        public const string MMXU_CURRENT_MAGNITUDE_B = "A.phsB.cVal.mag.f";
        public const string MMXU_CURRENT_MAGNITUDE_C = "A.phsC.cVal.mag.f";
        public const string MMXU_CURRENT_MAGNITUDE_N = "A.neut.cVal.mag.f";
        public const string MMXU_PHASE_ACTIVE_POWER_A = "W.phsA.cVal.mag.f";
        public const string MMXU_PHASE_ACTIVE_POWER_B = "W.phsB.cVal.mag.f";
        public const string MMXU_PHASE_ACTIVE_POWER_C = "W.phsC.cVal.mag.f";
        public const string MMXU_PHASE_ACTIVE_POWER_N = "W.neut.cVal.mag.f";
        public const string MMXU_PHASE_REACTIVE_POWER_A = "VAr.phsA.cVal.mag.f";
        public const string MMXU_PHASE_REACTIVE_POWER_B = "VAr.phsB.cVal.mag.f";
        public const string MMXU_PHASE_REACTIVE_POWER_C = "VAr.phsC.cVal.mag.f";
        public const string MMXU_PHASE_REACTIVE_POWER_N = "VAr.neut.cVal.mag.f";
        public const string MMXU_PHASE_APPARENT_POWER_A = "VA.phsA.cVal.mag.f";
        public const string MMXU_PHASE_APPARENT_POWER_B = "VA.phsB.cVal.mag.f";
        public const string MMXU_PHASE_APPARENT_POWER_C = "VA.phsC.cVal.mag.f";
        public const string MMXU_PHASE_APPARENT_POWER_N = "VA.neut.cVal.mag.f";
        public const string MMXU_PHASE_POWER_FACTOR_A = "PF.phsA.cVal.mag.f";
        public const string MMXU_PHASE_POWER_FACTOR_B = "PF.phsB.cVal.mag.f";
        public const string MMXU_PHASE_POWER_FACTOR_C = "PF.phsC.cVal.mag.f";
        public const string MMXU_PHASE_POWER_FACTOR_N = "PF.neut.cVal.mag.f";
        /// <summary>
        /// Phasor paths read instCVal and come in pairs, magnitude as mag.f and angle as ang.f. The
        /// magnitude-only paths above read cVal instead. So "A.phsA.cVal.mag.f" and
        /// "A.phsA.instCVal.mag.f" are different values of the same phase.
        /// </summary>
        public const string MMXU_CURRENT_PHASOR_MAGNITUDE_A = "A.phsA.instCVal.mag.f";
        public const string MMXU_CURRENT_PHASOR_ANGLE_A = "A.phsA.instCVal.ang.f";
        public const string MMXU_CURRENT_PHASOR_MAGNITUDE_B = "A.phsB.instCVal.mag.f";
        public const string MMXU_CURRENT_PHASOR_ANGLE_B = "A.phsB.instCVal.ang.f";
        public const string MMXU_CURRENT_PHASOR_MAGNITUDE_C = "A.phsC.instCVal.mag.f";
        public const string MMXU_CURRENT_PHASOR_ANGLE_C = "A.phsC.instCVal.ang.f";
        public const string MMXU_CURRENT_PHASOR_MAGNITUDE_N = "A.neut.instCVal.mag.f";
        public const string MMXU_CURRENT_PHASOR_ANGLE_N = "A.neut.instCVal.ang.f";
        public const string MMXU_VOLTAGE_PHASOR_MAGNITUDE_A = "PhV.phsA.instCVal.mag.f";
        public const string MMXU_VOLTAGE_PHASOR_ANGLE_A = "PhV.phsA.instCVal.ang.f";
        public const string MMXU_VOLTAGE_PHASOR_MAGNITUDE_B = "PhV.phsB.instCVal.mag.f";
        public const string MMXU_VOLTAGE_PHASOR_ANGLE_B = "PhV.phsB.instCVal.ang.f";
        public const string MMXU_VOLTAGE_PHASOR_MAGNITUDE_C = "PhV.phsC.instCVal.mag.f";
        public const string MMXU_VOLTAGE_PHASOR_ANGLE_C = "PhV.phsC.instCVal.ang.f";
        public const string MMXU_VOLTAGE_PHASOR_MAGNITUDE_N = "PhV.neut.instCVal.mag.f";
        public const string MMXU_VOLTAGE_PHASOR_ANGLE_N = "PhV.neut.instCVal.ang.f";
        /// <summary>
        /// This has the same text as MMXU_FREQUENCY. A lookup keyed only on the path cannot tell
        /// the two classes apart, so the lnClass has to be checked as well.
        /// </summary>
        public const string MMXN_FREQUENCY = "Hz.mag.f";
        /// <summary>
        /// Non-phase paths have no phase or cVal level and go straight from the data object to
        /// mag.f, for example "Vol.mag.f". That shape matches MMXN being listed in
        /// SinglePhaseLogicalNodes.
        /// </summary>
        public const string MMXN_VOLTAGE_MAGNITUDE = "Vol.mag.f";
        public const string MMXN_CURRENT_MAGNITUDE = "Amp.mag.f";
        public const string MMXN_PHASE_ACTIVE_POWER = "Watt.mag.f";
        public const string MMXN_PHASE_REACTIVE_POWER = "VolAmpr.mag.f";
        public const string MMXN_PHASE_APPARENT_POWER = "VolAmp.mag.f";
        public const string MMXN_PHASE_POWER_FACTOR = "PwrFact.mag.f";
        /// <summary>
        /// In SeqA and SeqV, c1, c2 and c3 carry positive, negative and zero sequence, as the
        /// constant names give. All six paths per quantity read instCVal, with one magnitude and
        /// one angle each.
        /// </summary>
        public const string MSQI_CURRENT_POSITIVE_SEQUENCE_MAGNITUDE = "SeqA.c1.instCVal.mag.f";
        public const string MSQI_CURRENT_POSITIVE_SEQUENCE_ANGLE = "SeqA.c1.instCVal.ang.f";
        public const string MSQI_CURRENT_NEGATIVE_SEQUENCE_MAGNITUDE = "SeqA.c2.instCVal.mag.f";
        public const string MSQI_CURRENT_NEGATIVE_SEQUENCE_ANGLE = "SeqA.c2.instCVal.ang.f";
        public const string MSQI_CURRENT_ZERO_SEQUENCE_MAGNITUDE = "SeqA.c3.instCVal.mag.f";
        public const string MSQI_CURRENT_ZERO_SEQUENCE_ANGLE = "SeqA.c3.instCVal.ang.f";
        public const string MSQI_VOLTAGE_POSITIVE_SEQUENCE_MAGNITUDE = "SeqV.c1.instCVal.mag.f";
        public const string MSQI_VOLTAGE_POSITIVE_SEQUENCE_ANGLE = "SeqV.c1.instCVal.ang.f";
        public const string MSQI_VOLTAGE_NEGATIVE_SEQUENCE_MAGNITUDE = "SeqV.c2.instCVal.mag.f";
        public const string MSQI_VOLTAGE_NEGATIVE_SEQUENCE_ANGLE = "SeqV.c2.instCVal.ang.f";
        public const string MSQI_VOLTAGE_ZERO_SEQUENCE_MAGNITUDE = "SeqV.c3.instCVal.mag.f";
        public const string MSQI_VOLTAGE_ZERO_SEQUENCE_ANGLE = "SeqV.c3.instCVal.ang.f";
        /// <summary>
        /// The MHAN harmonic paths likewise skip the phase level. The MHAI ones below go through
        /// phsA, phsB, phsC or neut and then cVal.
        /// </summary>
        public const string MHAN_CURRENT_TOTAL_HARMONIC_DISTORTION = "ThdAmp.mag.f";
        public const string MHAN_VOLTAGE_TOTAL_HARMONIC_DISTORTION = "ThdVol.mag.f";
        public const string MHAI_CURRENT_TOTAL_HARMONIC_DISTORTION_A = "ThdA.phsA.cVal.mag.f";
        public const string MHAI_CURRENT_TOTAL_HARMONIC_DISTORTION_B = "ThdA.phsB.cVal.mag.f";
        public const string MHAI_CURRENT_TOTAL_HARMONIC_DISTORTION_C = "ThdA.phsC.cVal.mag.f";
        public const string MHAI_CURRENT_TOTAL_HARMONIC_DISTORTION_N = "ThdA.neut.cVal.mag.f";
        public const string MHAI_VOLTAGE_TOTAL_HARMONIC_DISTORTION_A = "ThdPhV.phsA.cVal.mag.f";
        public const string MHAI_VOLTAGE_TOTAL_HARMONIC_DISTORTION_B = "ThdPhV.phsB.cVal.mag.f";
        public const string MHAI_VOLTAGE_TOTAL_HARMONIC_DISTORTION_C = "ThdPhV.phsC.cVal.mag.f";
        public const string MHAI_VOLTAGE_TOTAL_HARMONIC_DISTORTION_N = "ThdPhV.neut.cVal.mag.f";
        /// <summary>
        /// This reads instMag directly under GenSv, with no phase or cVal level between them.
        /// </summary>
        public const string TRANSDUCER_MAGNITUDE = "GenSv.instMag.f";
        /// <summary>
        /// The statistics value reads mag, whereas the transducer path above reads instMag.
        /// </summary>
        public const string TGSN_STATISTICS_MAGNITUDE = "GenMv.mag.f";

        //Depth Search Param
        public const int MAX_DO_SUBLEVELS = 10;
        public const int MAX_DA_SUBLEVELS = 10;

        /// <summary>
        /// Only these seventeen classes are listed. RBDR, RFLO, SIML, XCBR, XSWI, SIMG, LCCH and
        /// LGOS are defined above but are absent, so Contains returns false for them.
        /// List&lt;string&gt;.Contains compares strings ordinally and case-sensitively, so "mmxu"
        /// does not match "MMXU".
        /// </summary>
        public static readonly List<string> LogicalNodes = new List<string>()
        {
            LNCLASS_GGIO,
            LNCLASS_LLN0,
            LNCLASS_LPHD,
            LNCLASS_LSRL,
            LNCLASS_LTMS,
            LNCLASS_LTIM,
            LNCLASS_MHAI,
            LNCLASS_MHAN,
            LNCLASS_MMXN,
            LNCLASS_MMXU,
            LNCLASS_MSQI,
            LNCLASS_RADR,
            LNCLASS_TCTR,
            LNCLASS_TGSN,
            LNCLASS_TVTR,
            LNCLASS_RDRE,
            LNCLASS_ZBAT
        };

        /// <summary>
        /// This list and ThreePhaseLogicalNodes share no class. A class such as GGIO, TCTR or TVTR
        /// is in neither, so a membership test on either list returns false for it. The lnTypes of
        /// these two classes are grouped separately in SinglePhaseLogicalNodeTypes.
        /// </summary>
        public static readonly List<string> SinglePhaseLogicalNodes = new List<string>()
        {
            LNCLASS_MHAN,
            LNCLASS_MMXN
        };

        /// <summary>
        /// MSQI is grouped here with MHAI and MMXU. Its lnTypes, including the PMU variants, are in
        /// ThreePhaseLogicalNodeTypes.
        /// </summary>
        public static readonly List<string> ThreePhaseLogicalNodes = new List<string>()
        {
            LNCLASS_MHAI,
            LNCLASS_MMXU,
            LNCLASS_MSQI
        };

        /// <summary>
        /// This holds the twelve lnTypes of the MHAN and MMXN classes. MHAN contributes three
        /// (current, voltage, complete), and MMXN contributes nine (the same three plus PMU and
        /// statistics variants). A new MHAN or MMXN lnType constant is not in this group until it
        /// is added here.
        /// </summary>
        public static readonly List<string> SinglePhaseLogicalNodeTypes = new List<string>()
        {
            LNTYPE_MHAN_CUR_TYPE,
            LNTYPE_MHAN_VOL_TYPE,
            LNTYPE_MHAN_COMPLETE_TYPE,
            LNTYPE_MMXN_CUR_TYPE,
            LNTYPE_MMXN_VOL_TYPE,
            LNTYPE_MMXN_COMPLETE_TYPE,
            LNTYPE_MMXN_PMU_CUR_TYPE,
            LNTYPE_MMXN_PMU_VOL_TYPE,
            LNTYPE_MMXN_PMU_COMPLETE_TYPE,
            LNTYPE_MMXN_COMPLETE_STATISTICS_TYPE,
            LNTYPE_MMXN_VOL_STATISTICS_TYPE,
            LNTYPE_MMXN_CUR_STATISTICS_TYPE
        };

        /// <summary>
        /// This holds eighteen lnTypes: three MHAI; nine MMXU covering basic, PMU and statistics
        /// variants; and six MSQI covering basic and PMU. It shares no entry with
        /// SinglePhaseLogicalNodeTypes. TGSN, RADR, RDRE, GGIO and the other types are in neither
        /// list.
        /// </summary>
        public static readonly List<string> ThreePhaseLogicalNodeTypes = new List<string>()
        {
            LNTYPE_MHAI_CUR_TYPE,
            LNTYPE_MHAI_VOL_TYPE,
            LNTYPE_MHAI_COMPLETE_TYPE,
            LNTYPE_MMXU_CUR_TYPE,
            LNTYPE_MMXU_VOL_TYPE,
            LNTYPE_MMXU_COMPLETE_TYPE,
            LNTYPE_MMXU_PMU_CUR_TYPE,
            LNTYPE_MMXU_PMU_VOL_TYPE,
            LNTYPE_MMXU_PMU_COMPLETE_TYPE,
            LNTYPE_MSQI_CUR_TYPE,
            LNTYPE_MSQI_VOL_TYPE,
            LNTYPE_MSQI_COMPLETE_TYPE,
            LNTYPE_MSQI_PMU_CUR_TYPE,
            LNTYPE_MSQI_PMU_VOL_TYPE,
            LNTYPE_MSQI_PMU_COMPLETE_TYPE,
            LNTYPE_MMXU_COMPLETE_STATISTICS_TYPE,
            LNTYPE_MMXU_VOL_STATISTICS_TYPE,
            LNTYPE_MMXU_CUR_STATISTICS_TYPE
        };

        /// <summary>
        /// Every entry here also appears in SinglePhaseLogicalNodeTypes or
        /// ThreePhaseLogicalNodeTypes, so a PMU type always falls in one phase group as well. The
        /// statistics types and the MHAN and MHAI types have no PMU variant and are not listed.
        /// </summary>
        public static readonly List<string> PMULogicalNodeTypes = new List<string>()
        {
            LNTYPE_MMXN_PMU_CUR_TYPE,
            LNTYPE_MMXN_PMU_VOL_TYPE,
            LNTYPE_MMXN_PMU_COMPLETE_TYPE,
            LNTYPE_MMXU_PMU_CUR_TYPE,
            LNTYPE_MMXU_PMU_VOL_TYPE,
            LNTYPE_MMXU_PMU_COMPLETE_TYPE,
            LNTYPE_MSQI_PMU_CUR_TYPE,
            LNTYPE_MSQI_PMU_VOL_TYPE,
            LNTYPE_MSQI_PMU_COMPLETE_TYPE
        };

        /// <summary>
        /// The current, voltage and power lists share no data object name, so a name falls in at
        /// most one of them. Hz and HzRte appear in none of the three, so frequency belongs to no
        /// measurement group.
        /// </summary>
        public static readonly List<string> CurrentMeasurements = new List<string>()
        {
            DONAME_A,
            DONAME_MINAPHS,
            DONAME_MAXAPHS,
            DONAME_AMP,
            DONAME_SEQA,
            DONAME_THDAMP,
            DONAME_THDA
        };

        public static readonly List<string> VoltageMeasurements = new List<string>()
        {
            DONAME_PHV,
            DONAME_PPV,
            DONAME_MINPHVPHS,
            DONAME_MAXPHVPHS,
            DONAME_VOL,
            DONAME_SEQV,
            DONAME_THDVOL,
            DONAME_THDPHV
        };

        /// <summary>
        /// This is a subset of VoltageMeasurements holding only PhV, PPV, Vol and SeqV. MinPhVPhs,
        /// MaxPhVPhs, ThdVol and ThdPhV are voltage measurements but are left out. No current or
        /// power name is in this list.
        /// </summary>
        public static readonly List<string> MeasurementsInPU = new List<string>()
        {
            DONAME_PHV,
            DONAME_PPV,
            DONAME_VOL,
            DONAME_SEQV
        };

        /// <summary>
        /// This holds both the phase-related names (W, VA, VAr, PF and their Tot forms) and the
        /// non-phase names (Watt, VolAmp, VolAmpr, PwrFact). These are the power names used by the
        /// MMXU and MMXN display paths above.
        /// </summary>
        public static readonly List<string> PowerMeasurements = new List<string>()
        {
            DONAME_TOTVA,
            DONAME_TOTW,
            DONAME_TOTVAR,
            DONAME_TOTPF,
            DONAME_W,
            DONAME_VA,
            DONAME_VAR,
            DONAME_PF,
            DONAME_WATT,
            DONAME_VOLAMPR,
            DONAME_VOLAMP,
            DONAME_PWRFACT
        };
    }
}
