/*
 * Holds a set of referenced IEDs (IEDs_t) and moves it between two stores: a standalone XML file,
 * read by Read and written by Save(fileName, hash, ...), and a tPrivate section whose first Any
 * element holds either compressed serialized data or text starting with "empty". Both constructors
 * load from their source and then make sure References and its IED array are not null, so other
 * members can enumerate References.IED. Static helpers inspect SCL files to list IED names, detect
 * IED name clashes, and check that GSEControl datasets exist. Other static helpers format FCDA and
 * subnetwork data as strings. Most load, save and validate failures are logged through the shared
 * logger and reported as false or an emptied list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Components.Base.Util;
using Components.GOOSE.Objects;
using Components.IEC61850.Util;
using IEC61850.SCL;
using IED;
using NLog;

namespace Components.GOOSE.Model
{
    /// <summary>
    /// Class that encapsulate the external references data.
    /// </summary>
    public class ExternalReference
    {
        #region Properties

        /// <summary>
        /// Gets or sets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        public IEDs_t References { get; private set; }

        #endregion

        #region Fields

        /// <summary>
        /// Instance of Nlog object
        /// </summary>
        private static Logger logger = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName);

        /// <summary>
        /// The data
        /// </summary>
        private tPrivate data;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalReference" /> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public ExternalReference(string fileName)
        {
            // FileName must be set before Read, which uses it; a missing or unreadable file leaves
            // References null, and the check below replaces it with an empty list.
            FileName = fileName;
            Read();
            if (References == null)
            {
                ClearList();
            }
            else if (References.IED == null)
            {
                // An empty array replaces a missing one so callers such as ValidateIEDName and
                // SavePrivateData can enumerate References.IED without a null check.
                References.IED = new List<IED.IED>().ToArray();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalReference"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ExternalReference(tPrivate data)
        {
            this.data = data;
            // LoadPrivateData sets References only when the section holds serialized data; with no
            // section or an "empty" marker it stays null and is replaced below.
            LoadPrivateData();
            if (References == null)
            {
                ClearList();
            }
            else if (References.IED == null)
            {
                References.IED = new List<IED.IED>().ToArray();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads this instance.
        /// </summary>
        public void Read()
        {
            // A missing file is not treated as an error: References keeps its current value.
            if (!File.Exists(FileName))
            {
                return;
            }
            using (StreamReader sr = new StreamReader(FileName))
            {
                try
                {
                    // The whole file is read into memory and deserialized from the string; on a
                    // parse error the exception is logged and References keeps its previous value.
                    TextReader reader = new StringReader(sr.ReadToEnd());
                    XmlSerializer serializer = new XmlSerializer(typeof(IEDs_t));
                    References = (IEDs_t)serializer.Deserialize(reader);
                }
                catch (Exception exception)
                {
                    logger.ErrorException("Error reading the external references file. ", exception);
                }
            }
        }

        /// <summary>
        /// Saves the data
        /// </summary>
        /// <param name="fileName">Name of file</param>
        /// <param name="hash">File hash</param>
        /// <param name="activeConfig">To indicate if the saved file will be the active one</param>
        public void Save(string fileName, string hash, bool activeConfig = true)
        {
            // The data is serialized before the target is opened, so a serialization error leaves
            // the file untouched; the error is logged and FileName is kept.
            try
            {
                if (References == null)
                {
                    References = new IEDs_t();
                }

                // The hash is stored inside the serialized data, so it is written to the file
                // together with the references.
                References.hash = hash;
                XmlSerializer serializer = new XmlSerializer(typeof(IEDs_t));
                StringWriter stream = new StringWriter();
                serializer.Serialize(stream, References);
                // StreamWriter replaces any existing content of the target file.
                using (StreamWriter sw = new StreamWriter(fileName))
                {
                    sw.Write(stream.GetStringBuilder().ToString());
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Error saving IED references. ", exception);
                return;
            }

            // With activeConfig false the file is written as a copy only, and this instance keeps
            // its previous FileName for later Read calls.
            if (activeConfig)
            {
                FileName = fileName;
            }
        }

        /// <summary>
        /// Save the private data.
        /// </summary>
        public void Save()
        {
            if (References == null)
            {
                References = new IEDs_t();
            }
            // This writes only into the tPrivate given to the constructor; an instance built from
            // a file name has no such section, so the call only logs an info message.
            SavePrivateData();
        }

        /// <summary>
        ///  Clear REFERENCES object.
        /// </summary>
        public void ClearList()
        {
            // An empty array rather than null keeps the invariant set up by the constructors.
            References = new IEDs_t();
            References.IED = new List<IED.IED>().ToArray();
        }

        /// <summary>
        /// Gets the I ed names.
        /// </summary>
        /// <param name="file">The file.</param>
        public static List<string> GetIEDNames(SCLFileObject file)
        {
            // Every IED element in the scl namespace at any depth is selected, and its name
            // attribute is added in document order; duplicates are kept, and an IED without a name
            // attribute throws here uncaught.
            List<string> list = new List<string>();
            SCLManager manager = new SCLManager();
            XmlDocument doc = manager.Load(file.FilePath);
            XmlNodeList nodes = doc.SelectNodes(string.Format("//scl:{0}", "IED"), manager.XMLManager);
            foreach (XmlNode node in nodes)
            {
                string value = node.Attributes["name"].Value;
                list.Add(value);
            }
            return list;
        }


        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="files">The files.</param>
        /// <param name="externalReference">The external reference.</param>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="sclManager">The SCL manager.</param>
        /// <returns>Return true if all data is valid</returns>
        public static bool ValidateIEDName(List<SCLFileObject> files, ExternalReference externalReference, XmlDocument xmlDoc, SCLManager sclManager)
        {
            try
            {
                // The IEDs of the candidate document are captured before xmlDoc is reassigned in
                // the loop below; only the local parameter changes, not the caller's variable.
                XmlNodeList currentNodeList = xmlDoc.SelectNodes(string.Format("//scl:{0}", "IED"), sclManager.XMLManager);
                List<XmlNode> nodesIEDs = new List<XmlNode>();
                foreach (var file in files)
                {
                    xmlDoc = sclManager.Load(file.FilePath);
                    XmlNodeList  nodeList = xmlDoc.SelectNodes(string.Format("//scl:{0}", "IED"), sclManager.XMLManager);
                    foreach (XmlNode node in nodeList)
                    {
                        nodesIEDs.Add(node);
                    }
                }

                foreach (XmlNode node in currentNodeList)
                {
                    // Names are upper-cased on both sides for both the file check and the
                    // reference check.
                    string currentIedName = node.Attributes["name"].Value.ToUpper();
                    var lIedNodes = nodesIEDs.Where(t => t.Attributes["name"].Value.ToUpper() == currentIedName).ToList();
                    // The method returns false at the first clash. Example: the candidate declares
                    // "ied1" and a loaded file declares "IED1", or an existing reference is named
                    // "Ied1"; either gives a match. Reference names that are null compare as
                    // empty.
                    if (lIedNodes.Count > 0 || externalReference.References.IED.ToList().Exists(o => (o.name ?? string.Empty).ToUpper() == currentIedName))
                    {
                        return false;
                    }
                }
            }
            catch (Exception exception) 
            {
                logger.ErrorException("Error validating IED Name.", exception);
                // Any exception, such as an IED without a name attribute, is reported as a failed
                // validation.
                return false;
            }
            // True is also returned when the candidate document has no IED elements.
            return true;
        }

        /// <summary>
        /// Validates the dataset.
        /// </summary>
        /// <param name="file">The files.</param>
        public static bool ValidateDataset(SCLFileObject file)
        {
            int numberErrors = 0;
            try
            {
                SCLManager sclManager = new SCLManager();
                XmlDocument xmlDoc = sclManager.Load(file.FilePath);
                
                // Each LN0 is checked separately, together with every GSEControl anywhere below
                // it.
                XmlNodeList quoteLN0 = xmlDoc.SelectNodes(string.Format("//scl:{0}", "LN0"), sclManager.XMLManager);
                foreach (XmlNode ln0 in quoteLN0)
                {
                    XmlNodeList gseNodes = ln0.SelectNodes(string.Format("descendant::scl:{0}", "GSEControl"), sclManager.XMLManager);
                    // The DataSet lookup is scoped to the enclosing LDevice, so a DataSet of the
                    // same name in another LDevice does not satisfy the reference.
                    XmlNode lDeviceNode = ln0.SelectSingleNode(string.Format("ancestor::scl:{0}", "LDevice"), sclManager.XMLManager);
                    foreach (XmlNode node in gseNodes)
                    {
                        if (node.Attributes["datSet"] != null)
                        {
                            if (lDeviceNode.SelectSingleNode(string.Format("descendant::scl:{0}[@{1}='{2}']", "DataSet", "name", node.Attributes["datSet"].Value), sclManager.XMLManager) == null)
                            {
                                logger.Error(string.Format("The Dataset {0} of GSE Control {1} is undefined [{2}]", node.Attributes["datSet"].Value, node.Attributes["name"].Value, xmlDoc.BaseURI));
                                // Errors are counted instead of returning early, so every
                                // undefined dataset in the file is logged in one pass.
                                numberErrors++;
                            }
                        }
                        else
                        {
                            logger.Error(string.Format("Dataset undefined in {0} [{1}]",  node.Attributes["name"].Value, xmlDoc.BaseURI));
                            numberErrors++;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Error validating dataset.", exception);
                return false;
            }
            
            // Example: two GSEControls, one with a valid datSet and one without the attribute,
            // give numberErrors 1 and a result of false.
            return numberErrors == 0;
        }

        /// <summary>
        /// Gets the FCDA data as a string.
        /// </summary>
        /// <param name="fcda">The fcda.</param>
        public static string GetFcdaData(FCDA fcda)
        {

            // The string is built as ldInst/prefix lnClass lnInst.fc.doName.daName (type), with
            // each empty part skipped. Example: ldInst "LD0", empty prefix, lnClass "GGIO", lnInst
            // "1", fc "ST", doName "Ind1", daName "stVal", no type gives
            // "LD0/GGIO1.ST.Ind1.stVal".
            string fcdaString = fcda.ldInst + "/";

            if (!string.IsNullOrEmpty(fcda.prefix))
            {
                fcdaString += fcda.prefix;
            }

            if (!string.IsNullOrEmpty(fcda.lnClass))
            {
                fcdaString += fcda.lnClass;
            }
            if (!string.IsNullOrEmpty(fcda.lnInst))
            {
                fcdaString += fcda.lnInst;
            }

            if (!string.IsNullOrEmpty(fcda.doName))
            {
                // fc is written only together with doName, and it is placed before doName.
                fcdaString += string.Format(".{0}.{1}", fcda.fc, fcda.doName);
            }

            if (!string.IsNullOrEmpty(fcda.daName))
            {
                fcdaString = fcdaString + "." + fcda.daName;
            }

            if (!string.IsNullOrEmpty(fcda.type))
            {
                fcdaString += string.Format(" ({0})", fcda.type);
            }

            return fcdaString;
        }

        /// <summary>
        /// Gets the sub network data
        /// </summary>
        /// <param name="data">The data.</param>
        public static string GetSubNetworkData(subNetwork data)
        {
            // Each non-null GSE field is appended after a ';'. Example: name "W01", APPID 3, no
            // MAC address, VLAN ID 0, priority 4 gives "W01;3;0;4". A missing field shifts the
            // later values left, so field positions are not fixed.
            string subNetworkNameString = data.name;
            string extraData = ";";

            if (data.GSEAPPID != null)
            {
                subNetworkNameString = subNetworkNameString + extraData + data.GSEAPPID;
            }

            if (data.GSEMACAddress != null)
            {
                subNetworkNameString = subNetworkNameString + extraData + data.GSEMACAddress;
            }

            if (data.GSEVLANID != null)
            {
                subNetworkNameString = subNetworkNameString + extraData + data.GSEVLANID;
            }

            if (data.GSEVLANPRIORITY != null)
            {
                subNetworkNameString = subNetworkNameString + extraData + data.GSEVLANPRIORITY;
            }

            return subNetworkNameString;
        }

        #endregion

        #region Auxiliary


        /// <summary>
        /// Load Private data
        /// </summary>
        private void LoadPrivateData()
        {
            string subMessage = "Unable to load data from the GOOSE references private section";
            try
            {
                // A missing section is logged as info rather than as an error, and References is
                // left untouched.
                if (data == null || data.Any == null || data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", subMessage));
                    return;
                }
                // Text starting with "empty" after trimming means nothing is stored. Any other
                // text is decompressed by CompressManager before it is deserialized.
                if (!data.Any[0].Value.Trim().StartsWith("empty"))
                {
                    using (TextReader reader = new StringReader(CompressManager.Decompress(data.Any[0].Value)))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(IEDs_t));
                        References = (IEDs_t)serializer.Deserialize(reader);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException(string.Format("{0}: [{1}]", subMessage, exception.Message), exception);
                // After a failed load the list is cleared, so the instance holds an empty, usable
                // collection instead of partial or stale data.
                ClearList();
            }
        }

        /// <summary>
        /// Save private data
        /// </summary>
        private void SavePrivateData()
        {
            string subMessage = "Unable to save data in the GOOSE references private section";
            try
            {
                if (data == null || data.Any == null || data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", subMessage));
                    return;
                }
                // The "empty" marker is written when there are no IEDs, matching the check in
                // LoadPrivateData. A round trip with zero IEDs therefore reloads as an empty list.
                string value = "empty";
                if (References.IED.Count() > 0)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(IEDs_t));
                    using (StringWriter writer = new StringWriter())
                    {
                        serializer.Serialize(writer, References);
                        value = CompressManager.Compress(writer.GetStringBuilder().ToString());
                    }
                }
                // Only the first Any element is written. The change lands in the tPrivate object
                // passed to the constructor, which the caller is left to persist.
                data.Any[0].Value = value;
            }
            catch (Exception exception)
            {
                // On failure the section keeps its previous value.
                logger.ErrorException(string.Format("{0}: [{1}]", subMessage, exception.Message), exception);
            }
        }
        #endregion
    }
}
