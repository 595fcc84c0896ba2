/*
 * Reads and writes the per-input default values of GOOSE inputs kept in an eGE:GooseInputs element
 * inside the Any array of a tPrivate section. The constructor loads any existing element first and
 * builds defaults only when nothing was loaded and an input count was given. Save serializes
 * GooseInputStates and writes the resulting element back into Any. Load and save errors are
 * logged, not thrown.
 */
using IEC61850.SCL;
using System;
using System.Linq;
using Components.Base.Util;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using NLog;

namespace Components.GOOSE.Model
{
    public class GooseInputDefaultState
    {
        private static Logger logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.ToString());
        private tPrivate data;
        public GooseStates GooseInputStates { get; private set; }
        public int numGooseInputs { get; private set; }

        /// <summary>
        /// Element name used both to find the section when loading and to accept the serialized
        /// output when saving, so it must equal the root name GooseStates serializes to.
        /// </summary>
        private string gooseRootElement = string.Format("{0}:{1}", "eGE", "GooseInputs");
        public GooseInputDefaultState(tPrivate data, int gooseInputs = 0, string status = "OFF")
        {
            this.data = data;
            this.numGooseInputs = gooseInputs;
            this.LoadPrivateData();
            // When no section is loaded and gooseInputs is 0, GooseInputStates stays null until
            // Save creates an empty instance.
            if (GooseInputStates == null && numGooseInputs > 0) this.LoadDefault(status);
        }

        public void Save()
        {
            // Ensures the serializer always receives an object, even when nothing was loaded or
            // defaulted.
            if (GooseInputStates == null) GooseInputStates = new GooseStates();
            this.SavePrivateData();
        }

        // number of gooseRootElement states is defined by defined GOOSE Inputs
        // the GOOSE Input name is preserved in the private section as populated by LoadPrivateData
        // other wise the default GOOSE Input name is populated 
        private void LoadDefault(string status = "OFF")
        {
            this.GooseInputStates = new GooseStates();
            // The range is 1-based and inclusive: with numGooseInputs = 3, properties GooseInput1
            // to GooseInput3 each receive the given status.
            for (int i = 1; i <= numGooseInputs; i++)
            {
                tGooseInput input = new tGooseInput { defaultValue = status };
                Utility.SetPropValue(GooseInputStates, "GooseInput" + i.ToString(), input);
            }
        }

        private void LoadPrivateData()
        {
            var errorMsg = "Unable to load data from the GOOSE INPUTS private section";
            try
            {
                // With no private data or an empty Any, nothing is loaded and GooseInputStates
                // keeps its prior value.
                if (this.data == null || this.data.Any == null || this.data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", errorMsg));
                    return;
                }
                var node = this.data.Any.FirstOrDefault(o => o.Name == this.gooseRootElement);
                if (node != null && node.HasChildNodes)
                {
                    this.GooseInputStates = new GooseStates();
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        var state = new tGooseInput();
                        // Strips the "eGE" prefix and the character after it, e.g.
                        // "eGE:GooseInput2" becomes "GooseInput2"; a shorter name throws and is
                        // logged below.
                        var gooseInputName = childNode.Name.Substring("eGE".Length + 1);
                        // A child without a defaultValue attribute throws here; states set for
                        // earlier children remain in GooseInputStates.
                        state.defaultValue = childNode.Attributes["defaultValue"].Value;
                        Utility.SetPropValue(this.GooseInputStates, gooseInputName, state);
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(string.Format("{0}: [{1}]", errorMsg, ex.Message));
            }
        }

        private void SavePrivateData()
        {
            var errorMsg = "Unable to save data in the GOOSE INPUTS private section";
            try
            {
                // An empty Any also stops the save, so the section is never added to a private
                // element that has no content.
                if (this.data == null || this.data.Any == null || this.data.Any.Length == 0)
                {
                    logger.Info(string.Format("{0}: [section not found].", errorMsg));
                    return;
                }

                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(GooseStates));

                // Create our own namespaces for the output
                XmlDocument xmlDoc = new XmlDocument();
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("eGE", "http://www.vendor.example");
                using (StringWriter stringWriter = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                    {
                        xmlSerializer.Serialize(xmlWriter, GooseInputStates, ns);
                        xmlDoc.LoadXml(stringWriter.ToString());
                        var nodes = xmlDoc.ChildNodes;
                        // The parsed document is expected to hold the XML declaration followed by
                        // the root element; any other shape is skipped without a log entry.
                        if (nodes.Count == 2 && nodes[1].Name == gooseRootElement)
                        {
                            // Replaces the existing GOOSE section in Any, or appends it when absent.
                            int index = Array.FindIndex(this.data.Any, o => o != null && o.Name == gooseRootElement);
                            if (index >= 0)
                            {
                                // Replacing in place keeps the section's position among the other
                                // elements.
                                this.data.Any[index] = nodes[1];
                            }
                            else
                            {
                                // Any is an array, so appending goes through a list and reassigns
                                // a new array.
                                var any = this.data.Any.ToList();
                                any.Add(nodes[1]);
                                this.data.Any = any.ToArray();
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                logger.Error(string.Format("{0}: [{1}]", errorMsg, ex.Message));
            }
        }
    }
}
