/*
 * Builds the configuration-history section of the configuration report. The constructor fetches
 * the history entries once, using the header of the active configuration. LoadPDFSection turns
 * those entries into one table with version, when, who and what columns. With no entries, the
 * section carries the no-settings text instead. Exceptions are logged, and the section is returned
 * as far as it was filled.
 */
using System;
using System.Collections.Generic;
using Components.ConfigurationHistory.Model;
using Components.ConfigurationHistory.Objects;
using Components.LanguageResources.Properties;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;

namespace DR60Configurator.Model
{
    public class ConfigurationHistory
    {
        private static readonly Logger logger = LogManager.GetLogger("Model.ConfigurationHistory");

        /// <summary>
        /// Read once in the constructor and never refreshed, so entries added later appear only in
        /// a new instance.
        /// </summary>
        private List<ConfigurationHistoryObject> cfgHstObjects;


        public ConfigurationHistory()
        {
            // GetHeader returns null when no configuration is active, and that null is passed to
            // the manager as is.
            cfgHstObjects = ConfigurationHistoryManager.GetItems(GetHeader());
        }


        public PDFSection LoadPDFSection()
        {
            PDFSection pdfSct = new PDFSection();
            Dictionary<string, string> dicText = new Dictionary<string, string>();
            PDFFields objField = new PDFFields();
            List<string> lstHeader = new List<string>();
            List<string> lstRows = new List<string>();

            try
            {
                pdfSct.Subtitle = Resources.Configuration_History;

                if (cfgHstObjects != null && cfgHstObjects.Count > 0)
                {
                    pdfSct.Fields = new List<PDFFields>();

                    // Column order here must match the cell order of every row added below.
                    lstHeader.AddRange(new List<string> { Resources.Version, Resources.When, Resources.Who, Resources.What });

                    objField.Rows = new List<List<string>>();

                    foreach (ConfigurationHistoryObject cfgHstObj in cfgHstObjects)
                    {
                        // Each history entry becomes one row of four cells, in the same order as
                        // the header.
                        lstRows.AddRange(new List<string> { cfgHstObj.Version, cfgHstObj.When, cfgHstObj.Who, cfgHstObj.What });

                        objField.Rows.Add(lstRows);

                        // A new list is allocated after each add, so each row keeps its own cells
                        // instead of every row sharing one list.
                        lstRows = new List<string>();
                    }

                    objField.HeaderFields = lstHeader;
                    objField.TextFields = dicText;
                    objField.IsTable = true;

                    pdfSct.Fields.Add(objField);
                }
                else
                {
                    // Reached when the history list is null or empty; no table is built in that
                    // case.
                    pdfSct.Field = Util.Properties.Resources.No_settings;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading the Configuration History's section to the configuration report.", ex);
            }

            return pdfSct;
        }

        /// <summary>
        /// Returns the header of the active configuration, or null if none is loaded.
        /// </summary>
        private tHeader GetHeader()
        {
            if (Parameters.ActiveConfiguration == null)
            {
                return null;
            }

            return Parameters.ActiveConfiguration.Header();
        }
    }
}
