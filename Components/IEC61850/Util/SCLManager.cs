using NLog;
using System;
using System.Xml;

namespace Components.IEC61850.Util {
    /// <summary>
    /// Loads SCL files and provides their namespace manager.
    /// </summary>
    public class SCLManager {

        private static Logger logger = LogManager.GetLogger(typeof(SCLManager).FullName);
        public XmlNamespaceManager XMLManager { get; private set; }

        /// <summary>
        /// Loads the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public XmlDocument Load(string fileName)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, the load never fetches external DTDs or entities that the file
                // references.
                xml.XmlResolver = null;
                xml.Load(fileName);

                this.XMLManager = new XmlNamespaceManager(xml.NameTable);
                // XPath queries run with XMLManager must use the "scl" prefix for elements in this
                // namespace.
                this.XMLManager.AddNamespace("scl", "http://www.iec.ch/61850/2003/SCL");

                return xml;
            }
            catch (Exception ex)
            {
                logger.ErrorException(
                    string.Format("Error loading the SCL file '{0}': {1}", fileName, ex.Message),
                    ex);

                // On failure XMLManager keeps its previous value, which is null if no load has
                // succeeded.
                return null;
            }
        }

    }
}
