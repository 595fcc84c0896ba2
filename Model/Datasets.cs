/*
 * Builds the datasets section of the configuration report from the datasets of logical device
 * "BSE" in the active configuration. Each dataset adds one block with its name and description.
 * When the dataset has member entries, a second block follows, listing the text of each FCDA
 * entry. With no datasets the section shows the no-settings text. Exceptions are logged, and the
 * section built so far is returned.
 */
using Components.Dataset.Model;
using DR60Configurator.Util;
using DR60Configurator.Util.Properties;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using System;
using System.Collections.Generic;

namespace DR60Configurator.Model
{
    public class Datasets
    {
        #region Fields
        private static readonly Logger logger = LogManager.GetLogger("Model.Datasets");
        #endregion Fields

        #region Methods
        public PDFSection LoadPDFSection()
        {
            PDFSection pdfSct = new PDFSection();
            Dictionary<string, string> dicText = new Dictionary<string, string>();
            PDFFields objField = new PDFFields();

            try
            {
                tLDevice ld = Parameters.ActiveConfiguration.GetLDevice("BSE");

                pdfSct.Subtitle = Resources.Datasets;
                pdfSct.Fields = new List<PDFFields>();

                // The datasets are read from the "BSE" logical device only; other logical devices
                // are not listed.
                List<DatasetObject> lDataset = DatasetModel.LoadDatasets(ld);

                if (lDataset.Count > 0)
                {
                    foreach (DatasetObject dataset in lDataset)
                    {
                        // dicText is replaced at the end of each loop pass, so these keys never
                        // collide across datasets.
                        dicText.Add(Resources.Dataset_Name, dataset.DatasetName);
                        dicText.Add(Resources.Description, dataset.DatasetDesc);

                        List<string> lFCDA = new List<string>();

                        foreach (FCDAObject fcda in dataset.ListFCDA)
                        {
                            lFCDA.Add(FCDAModel.GetFCDAText(fcda));
                        }

                        // The block title is "name - description", built from the same two values
                        // as the text fields.
                        objField.TitleFields = string.Format("{0} - {1}", dataset.DatasetName, dataset.DatasetDesc);
                        objField.TextFields = dicText;

                        pdfSct.Fields.Add(objField);

                        // The member block is added only when the dataset has FCDA entries, so an
                        // empty dataset gets just its name block.
                        if (lFCDA.Count > 0)
                        {
                            objField = new PDFFields();

                            objField.TitleFields = string.Format("{0} - {1}", dataset.DatasetName, Components.Dataset.Properties.Resources.Associated_Elements);
                            objField.StyleTitleFields = PDFManager.Style_HeadingTitle3;
                            objField.ValueFields = lFCDA;
                            objField.StyleValueFields = PDFManager.Style_FC3;

                            pdfSct.Fields.Add(objField);
                        }

                        // New objects are needed each pass because the previous ones are already
                        // referenced from pdfSct.Fields.
                        objField = new PDFFields();
                        dicText = new Dictionary<string, string>();
                    }
                }
                else
                {
                    pdfSct.Field = Util.Properties.Resources.No_settings;
                }
            }
            catch (Exception ex)
            {
                // Any exception during building is logged, and pdfSct is returned with the blocks
                // added so far.
                logger.ErrorException("Error loading goose's section to the configuration report.", ex);
            }

            return pdfSct;
        }
        #endregion Methods
    }
}
