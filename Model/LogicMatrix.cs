/*
 * Builds and saves a logic matrix that links inputs to outputs. Inputs are thresholds, binary
 * inputs, GOOSE inputs and equations. Outputs are recorders, the fault locator and binary outputs.
 * Load reads columns from the DIG, REC and FLO logical devices and rows from thresholds, input
 * GGIO nodes and structured-text equations. It then uses GetMatrixValues, ExistsRow and
 * GetMatchedLimitName to check stored links against those rows and marks each cell ON, OFF or
 * DISABLED. Save reverses this: it turns each column's ON and DISABLED cells into structured-text
 * items and replaces the Content and Comments of Parameters.ActiveStructuredTextConfiguration. The
 * timer helpers set each column's timer flags and tooltip, and LoadPDFSection reuses Load and
 * GetMatrixValues to write the same links as report text.
 */
namespace DR60Configurator.Model
{
    using DR60Configurator.Extra;
    using DR60Configurator.Objects;
    using DR60Configurator.Util;
    using DR60Configurator.Util.Properties;
    using global::IEC61850.SCL;
    using NLog;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Load, Save and the timer helpers are static and work only on the active configurations in
    /// Parameters; only LoadPDFSection and its text helpers need an instance.
    /// </summary>
    public class LogicMatrix
    {
        /// <summary>
        /// Load, Save, LoadRFLO and LoadPDFSection log through this in their catch blocks. They
        /// then return an empty grid, false, a partial list or a partial section instead of
        /// rethrowing.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("Model.LogicMatrix");

        /// <summary>
        /// Load Logic Matrix Grid data
        /// </summary>
        public static MatrixDataGrid Load()
        {
            // An absent device gives null, and every block below checks for it, so the grid simply
            // has no columns or rows from that device.
            tLDevice digDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");
            tLDevice recDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
            tLDevice floDevice = Parameters.ActiveConfiguration.GetLDevice("FLO");
            MatrixDataGrid resultMatrix = new MatrixDataGrid()
            {
                ColumnHeaders = new List<MatrixColumnHeader>(),
                Rows = new List<MatrixDataRow>()
            };
            // Any exception in the steps below, such as an sAddr with too few fields or a recorder
            // without Mod/stVal, is caught. Load then returns an empty grid, not the partly built
            // one.
            try
            {
                // Columns - Header  
                int index = 0;
                MatrixColumnHeader columnHeader = null;
                // Columns are added as recorders, then the fault locator, then binary outputs, and
                // index runs across all three groups. With two recorders, RFLO gets Index 2 and
                // the first binary output Index 3. Each row's cell list is later built in this
                // same column order.
                if (recDevice != null && recDevice.LN != null)
                {
                    // Only logical nodes of the two recorder types with inst "1" become recorder
                    // columns.
                    List<tLN> recordersList = recDevice.LN.Where(p => ((p.lnType == "RDRE_WAVEFORM_TYPE" || p.lnType == "RDRE_DISTURBANCE_TYPE") && p.inst == "1")).ToList();
                    if (recordersList != null && recordersList.Count > 0)
                    {
                        foreach (tLN ln in recordersList)
                        {
                            // The column key is "OUT" plus the recorder's index from
                            // Constants.MatrixRecorderIndex. The same key names the recorder's
                            // entry in the structured-text Content and Comments, which Save and
                            // GetMatrixValues depend on.
                            string sufix = string.Format("{0}{1}", "OUT", Constants.MatrixRecorderIndex[ln.lnType]);
                            // The recorder counts as disabled when the first value of its
                            // Mod.stVal is "off". Its linked cells then show DISABLED, and Save
                            // keeps those links in Comments instead of Content.
                            tDAI disabledControl = (ln.DOI.FirstOrDefault(o => o.name == "Mod")).DAI.FirstOrDefault(p => p.name == "stVal");

                            columnHeader = new MatrixColumnHeader()
                            {
                                Caption = Utility.GetRecorderTypes()[ln.lnType],
                                ItemName = sufix,
                                Type = Resources.Recorders,
                                SubType = string.Empty,
                                Index = index++,
                                Function = ln.lnClass,
                                Instance = int.Parse(ln.inst),
                                Node = ln.prefix,
                                IsDisabled = (disabledControl.Val[0].Value == "off")
                            };
                            resultMatrix.ColumnHeaders.Add(columnHeader);
                        }
                    }
                }
                // One RFLO column stands for all fault locator nodes. Its cells come from LoadRFLO
                // and Save skips it, so they are derived each time and never stored.
                if (floDevice != null && floDevice.LN != null && floDevice.LN.Count() > 0)
                {
                    columnHeader = new MatrixColumnHeader()
                    {
                        Caption = "RFLO",
                        ItemName = "RFLO",
                        Type = Resources.Fault_Locator,
                        SubType = string.Empty,
                        Index = index++,
                        Function = "RFLO"
                    };
                    resultMatrix.ColumnHeaders.Add(columnHeader);
                }
                // Columns - Binary Outputs
                if (digDevice != null && digDevice.LN != null)
                {
                    // lnType is compared after upper-casing both sides, so letter case in the
                    // configuration does not matter.
                    tLN ggio_output = digDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_OUTPUT".ToUpper());
                    if (ggio_output != null)
                    {
                        foreach (tDOI doi in ggio_output.DOI)
                        {
                            // The output's instance is the third '|'-separated field of its stVal
                            // sAddr. For an sAddr "a|b|5" the instance is 5 and the column key is
                            // "DIGOUT5". Fewer than three fields, or a non-numeric third field,
                            // throws and Load returns the empty grid.
                            int instance = int.Parse(doi.DAI.FirstOrDefault(o => o.name == "stVal").sAddr.Split('|')[2]);
                            columnHeader = new MatrixColumnHeader()
                            {
                                Caption = doi.name.Substring("Ind".Length),
                                ItemName = string.Format("{0}{1}", "DIGOUT", instance),
                                Type = Resources.Binary_Outputs,
                                Index = index++,
                                Function = "DIGOUT",
                                Instance = instance,
                                Node = string.Empty
                            };
                            resultMatrix.ColumnHeaders.Add(columnHeader);
                        }
                    }
                }
                // Rows - Channels Thresholds
                // Get Logic Matrix Thresholds
                // Remove derivatives not included in Logic Matrix
                List<string> itemsNotIncluded = new List<string>()
                {
                    "phsB.",
                    "phsC."
                };
                // A threshold whose Name contains "phsB." or "phsC." gets no row. Every other
                // threshold becomes one row, in the order LoadThresholds returns.
                foreach (ThresholdObject threshold in Thresholds.LoadThresholds().Where(p => !itemsNotIncluded.Any(o => p.Name.Contains(o))).ToList())
                {
                    // Row names are zero-based while threshold instances are one-based, so
                    // Instance 3 gives "LIMIT2". Save and UpdateCaptionRADR add 1 back to find the
                    // threshold again.
                    int instance = threshold.Instance - 1;
                    // LevMod 1 marks a rising threshold (">" and Type "RISE"); any other value is
                    // shown as falling ("<" and "FALL").
                    string type = threshold.LevMod == 1 ? ">" : "<";
                    MeasuresType _types = ColumnsThresholds.GetTypeByName(threshold.Name, threshold.IsDerivative);
                    // metersIndex is the key whose name equals the threshold's Name in the general
                    // or derivative table for its measure type. If no name matches, FirstOrDefault
                    // yields a default pair and the index falls back to 0.
                    int metersIndex;
                    string letterDerivative = string.Empty;

                    // Derivative thresholds use the derivative name table and get a "d" before
                    // Caption1.
                    if (threshold.IsDerivative)
                    {
                        letterDerivative = "d";
                        metersIndex = ColumnsThresholds.GeneralDerivativesNames[_types].FirstOrDefault(p=>p.Value == threshold.Name).Key;
                    }
                    else
                    {
                        metersIndex = ColumnsThresholds.GeneralNames[_types].FirstOrDefault(p => p.Value == threshold.Name).Key;
                    }


                    MatrixRowHeader rowHeader = new MatrixRowHeader();

                    rowHeader.Equation = string.Empty;
                    // Thresholds tied to a TGSN node are captioned from that node's class and
                    // instance, with the unit from TransducerChannels. Caption2 still comes from
                    // the general table at metersIndex.
                    if (threshold.LnAssociated.lnClass == "TGSN")
                    {
                        rowHeader.Caption1 = threshold.LnAssociated.lnClass + threshold.LnAssociated.inst;
                        rowHeader.Caption3 = string.Format(" {0} {1} {2}", type, threshold.ValueUI, TransducerChannels.GetUnit(threshold.LnAssociated));
                    }
                    else
                    {
                        rowHeader.Caption1 = string.Format("{0}{1}", letterDerivative , ColumnsThresholds.GeneralHeaderPart1[_types][metersIndex]);
                        rowHeader.Caption3 = string.Format(" {0} {1} {2}", type, threshold.ValueUI, ColumnsThresholds.GeneralUnits[_types][metersIndex]);
                    }
                    rowHeader.Caption2 = string.Format("{0}", ColumnsThresholds.GeneralHeaderPart2[_types][metersIndex]);
                    // Description holds prefix, lnClass and inst of the associated node. LoadRFLO
                    // searches this text for each fault locator's reference circuit.
                    rowHeader.Description = string.Format(" {0}{1}{2}", threshold.LnAssociated.prefix, threshold.LnAssociated.lnClass, threshold.LnAssociated.inst);
                    rowHeader.ItemName = string.Format("{0}{1}", "LIMIT", instance);
                    rowHeader.GroupName = Resources.Thresholds;
                    rowHeader.Instance = instance;
                    // Node, ItemValue, Type and IsDerivative are the fields ExistsRow and
                    // GetMatchedLimitName compare with a stored limit description to find this row
                    // again.
                    rowHeader.Node = threshold.SrcRefValue;
                    rowHeader.ItemValue = threshold.ValueUI.ToString();
                    rowHeader.IsDerivative = threshold.IsDerivative;
                    rowHeader.Type = threshold.LevMod == 1 ? "RISE" : "FALL";

                    MatrixDataRow row = new MatrixDataRow()
                    {
                        RowHeader = rowHeader
                    };
                    resultMatrix.Rows.Add(row);
                }

                // Sets the RADR tooltip on LIMIT rows only, so the input rows added afterwards are
                // not affected.
                resultMatrix.Rows = UpdateCaptionRADR(resultMatrix.Rows);

                // Digital Inputs & GOOSE Inputs Logic type
                Dictionary<string, string> digitalInputsLogic = DigitalInputsLogic.LoadDigitalInputsLogic();

                if (digDevice != null && digDevice.LN != null)
                {
                    tLN ggio_digital = digDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_DIGITAL".ToUpper());
                    if (ggio_digital != null)
                    {
                        // Digital Inputs 
                        foreach (tDOI doi in ggio_digital.DOI)
                        {
                            // Same sAddr rule as for binary outputs: the third '|' field is the
                            // instance, giving keys such as "DIGIN4".
                            int instance = int.Parse((doi.DAI.FirstOrDefault(o => o.name == "stVal")).sAddr.Split('|')[2]);
                            int number = int.Parse(doi.name.Substring("Ind".Length));
                            // A DOI "Ind3" with desc "Trip" is labelled "Ind3 - Trip"; with an
                            // empty desc the label is just "Ind3".
                            string label = doi.name + ((doi.desc != string.Empty) ? string.Format(" - {0}", doi.desc) : doi.desc);

                            MatrixRowHeader rowHeader = new MatrixRowHeader();

                            rowHeader.Equation = string.Empty;
                            rowHeader.Caption1 = label;
                            rowHeader.Caption2 = string.Empty;
                            rowHeader.Caption3 = string.Empty;
                            rowHeader.Description = string.Empty;
                            rowHeader.ItemName = string.Format("{0}{1}", "DIGIN", instance);
                            rowHeader.GroupName = Resources.Binary_Inputs;
                            rowHeader.Instance = instance;
                            rowHeader.Node = string.Empty;
                            rowHeader.CanSetType = true;
                            // The edge type comes from the saved per-input logic keyed by item
                            // name, for example "DIGIN4". An input never saved defaults to "RISE".
                            // Save writes the type back for inputs linked to at least one column.
                            rowHeader.Type = digitalInputsLogic.ContainsKey(rowHeader.ItemName) ? digitalInputsLogic[rowHeader.ItemName] : "RISE";
                            MatrixDataRow row = new MatrixDataRow()
                            {
                                RowHeader = rowHeader
                            };
                            resultMatrix.Rows.Add(row);
                        }
                    }

                    // GOOSE Inputs
                    tLN ggio_goose = digDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());
                    if (ggio_goose != null)
                    {
                        foreach (tDOI doi in ggio_goose.DOI)
                        {
                            // GOOSE rows follow the digital input rows, with key prefix "GOOSE"
                            // and the same saved logic dictionary.
                            int instance = int.Parse(doi.DAI.FirstOrDefault(o => o.name == "stVal").sAddr.Split('|')[2]);
                            int number = int.Parse(doi.name.Substring("Ind".Length));
                            string label = doi.name + ((doi.desc != string.Empty) ? string.Format(" - {0}", doi.desc) : doi.desc);

                            MatrixRowHeader rowHeader = new MatrixRowHeader();

                            rowHeader.Equation = string.Empty;
                            rowHeader.Caption1 = label;
                            rowHeader.Caption2 = string.Empty;
                            rowHeader.Caption3 = string.Empty;
                            rowHeader.Description = string.Empty;
                            rowHeader.ItemName = string.Format("{0}{1}", "GOOSE", instance);
                            rowHeader.GroupName = Resources.Goose_Inputs;
                            rowHeader.Instance = instance;
                            rowHeader.Node = string.Empty;
                            rowHeader.CanSetType = true;
                            rowHeader.Type = digitalInputsLogic.ContainsKey(rowHeader.ItemName) ? digitalInputsLogic[rowHeader.ItemName] : "RISE";
                            MatrixDataRow row = new MatrixDataRow()
                            {
                                RowHeader = rowHeader
                            };
                            resultMatrix.Rows.Add(row);
                        }
                    }
                }

                // Rows - Equations
                Dictionary<string, string> equations = Parameters.ActiveStructuredTextConfiguration.Equations;
                // Equation keys are read as "EQ" followed by a number, so "EQ7" gives Instance 7.
                // A key whose remainder is not a number throws, and Load returns the empty grid.
                if (equations.Keys.Count > 0)
                {
                    foreach (KeyValuePair<string, string> equation in equations)
                    {
                        MatrixRowHeader rowHeader = new MatrixRowHeader();

                        string equationDesc = Parameters.ActiveStructuredTextConfiguration.GetEquationDesc(equation.Key);
                        // The caption appends the equation's description after " - " only when
                        // that description is not empty.
                        rowHeader.Caption1 = equation.Key + (equationDesc != string.Empty ? string.Format(" - {0}", equationDesc) : equationDesc);
                        rowHeader.Caption2 = string.Empty;
                        rowHeader.Caption3 = string.Empty;
                        rowHeader.Description = string.Empty;
                        rowHeader.ItemName = equation.Key;
                        rowHeader.GroupName = Resources.Equations;
                        rowHeader.Instance = int.Parse(equation.Key.Substring("EQ".Length));
                        rowHeader.Node = string.Empty;
                        rowHeader.CanSetType = false;
                        // The tooltip shows the expression as rendered by
                        // Equation.GetExpressionUI. Type is fixed at RISE, and CanSetType false
                        // keeps it from being changed.
                        rowHeader.ToolTip = Equation.GetExpressionUI(equation.Value);
                        rowHeader.Type = "RISE";
                        MatrixDataRow row = new MatrixDataRow()
                        {
                            RowHeader = rowHeader
                        };
                        resultMatrix.Rows.Add(row);
                    }
                }

                // Get STXT Contents
                Dictionary<string, List<string>> content = GetMatrixValues(resultMatrix.Rows);
                // Stored links are first checked against the rows just built. RFLO links are then
                // added from the device topology, since Save never stores them.
                if (floDevice != null && floDevice.LN != null)
                {
                    List<string> rfloRowItens = LoadRFLO(floDevice, resultMatrix);
                    content.Add("RFLO", rfloRowItens);
                }

                // Matching STXT content with PCM
                foreach (MatrixDataRow row in resultMatrix.Rows)
                {
                    // Each row gets one status per column in ColumnHeaders order, so Row[i] is the
                    // cell of ColumnHeaders[i]. Save and SetConfigurationTimer read cells through
                    // IndexOf(column).
                    row.Row = new List<MatrixStatus>();
                    foreach (MatrixColumnHeader column in resultMatrix.ColumnHeaders)
                    {
                        // The column key and row name are upper-cased before lookup, but the
                        // stored list entries are used as they are. A match therefore needs
                        // upper-case entries, as the DIGIN, GOOSE, EQ and LIMIT names built here
                        // are.
                        if (content.ContainsKey(column.ItemName.ToUpper()) && content[column.ItemName.ToUpper()].Contains(row.RowHeader.ItemName.ToUpper()))
                        {
                            // When it's disabled, the logic does not make sense anymore
                            if (column.IsDisabled)
                            {
                                // The logic does not make sense anymore
                                row.Row.Add(MatrixStatus.DISABLED);
                            }
                            else
                            {
                                // The relationship exists
                                row.Row.Add(MatrixStatus.ON);
                            }
                        }
                        else
                        {
                            // There is no relationship
                            row.Row.Add(MatrixStatus.OFF);
                        }
                    }
                }

                // Runs last because a column's CanConfigureTimer depends on the ON cells just
                // computed.
                resultMatrix.ColumnHeaders = SetConfigurationTimer(resultMatrix);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error loading Logic Matrix. ", ex);
                // A new empty grid replaces whatever was partly built before the exception.
                return new MatrixDataGrid()
                {
                    ColumnHeaders = new List<MatrixColumnHeader>(),
                    Rows = new List<MatrixDataRow>()
                };
            }
            return resultMatrix;
        }

        /// <summary>
        /// Save Logic Matrix Grid data
        /// </summary>
        public static bool Save(MatrixDataGrid matrix)
        {
            // A grid without columns is what a failed Load returns; saving it would erase every
            // stored link.
            if (matrix.ColumnHeaders.Count == 0)
                return false;

            // records becomes the whole new Content. A column with no ON or DISABLED cells gets no
            // entry, so any links it had before are dropped.
            Dictionary<string, List<string>> records = new Dictionary<string, List<string>>();
            // Comments are rebuilt from scratch, kept sorted by key. Only equation descriptions
            // (keys starting "DESC EQ") are carried over, then one description per linked LIMIT
            // name and the link text of disabled columns are added.
            SortedDictionary<string, string> comments = new SortedDictionary<string, string>();
            // Maps each DIGIN or GOOSE name linked to any column to its edge type. The first
            // column that links an input decides its entry.
            Dictionary<string, string> digitalInputsLogic = new Dictionary<string, string>();
            Thresholds thresholds = new Thresholds();
            // Loaded once so each linked LIMIT row can be mapped back to its threshold object.
            List<ThresholdObject> thresholdsObjects = Thresholds.LoadThresholds();

            try
            {
                // Save comments
                string text = "DESC EQ";
                foreach (string key in Parameters.ActiveStructuredTextConfiguration.Comments.Keys.Where(o => o.StartsWith(text)).ToList())
                {
                    comments.Add(key, Parameters.ActiveStructuredTextConfiguration.Comments[key]);
                }
                // we have to discard FAULT_LOCATOR to get all the columns
                foreach (MatrixColumnHeader column in matrix.ColumnHeaders.Where(o => o.Function != "RFLO"))
                {
                    // We need all the rows where the intersect between column and row is equal ON or DISABLED
                    List<MatrixRowHeader> rowHeaders = matrix.Rows.Where(line => line.Row[matrix.ColumnHeaders.IndexOf(column)] == MatrixStatus.ON || line.Row[matrix.ColumnHeaders.IndexOf(column)] == MatrixStatus.DISABLED).Select(line => line.RowHeader).ToList();
                    // Columns with no linked rows are skipped and so leave no record or comment.
                    if (rowHeaders.Count > 0)
                    {
                        List<string> itensFormat = new List<string>();
                        List<ThresholdObject> thresholdAux = new List<ThresholdObject>();

                        foreach (MatrixRowHeader rowHeader in rowHeaders)
                        {
                            int index = rowHeader.Instance;
                            string itemName = rowHeader.ItemName;

                            // Inputs are written with their edge. RISE gives "RISE ( DIGIN3 )".
                            // BOTH gives both "RISE ( DIGIN3 )" and "FALL ( DIGIN3 )", which
                            // GetMatrixValues reads back as BOTH because the input appears twice.
                            if (itemName.StartsWith("DIGIN") || (itemName.StartsWith("GOOSE")))
                            {
                                if (rowHeader.Type == "BOTH")
                                {
                                    itensFormat.Add(string.Format("{0} ( {1} )", "RISE", itemName));
                                    itensFormat.Add(string.Format("{0} ( {1} )", "FALL", itemName));
                                }
                                else if (rowHeader.Type == "OTHER")
                                {
                                    // OTHER is written as the bare name only on binary output
                                    // columns. On recorder columns it is written as RISE, which
                                    // ExistsRow accepts on an OUT column for a row typed OTHER or
                                    // FALL.
                                    if (column.ItemName.StartsWith("DIGOUT"))
                                    {
                                        itensFormat.Add(string.Format("{0}", itemName));
                                    }
                                    else
                                    {
                                        itensFormat.Add(string.Format("{0} ( {1} )", "RISE", itemName));
                                    }
                                }
                                else
                                {
                                    itensFormat.Add(string.Format("{0} ( {1} )", rowHeader.Type, itemName));
                                }

                                if (!digitalInputsLogic.ContainsKey(itemName))
                                {
                                    digitalInputsLogic.Add(itemName, rowHeader.Type);
                                }
                            }
                            else if (itemName.StartsWith("LIMIT"))
                            {
                                // LIMIT2 looks up the threshold with Instance 3. Thresholds are
                                // gathered here and written after this loop, so
                                // GetCompleteThresholdList can work on the whole set.
                                ThresholdObject threshold = thresholdsObjects.Find(o => o.Instance == rowHeader.Instance + 1);
                                thresholdAux.Add(threshold);
                            }
                            else if (itemName.StartsWith("EQ") && column.ItemName.StartsWith("OUT"))
                            {
                                // Equations on recorder columns (keys starting "OUT") get an
                                // explicit RISE edge.
                                itensFormat.Add(string.Format("{0} ( {1} )", "RISE", itemName));
                            }
                            else
                            {
                                // Anything else, including equations on binary output columns, is
                                // written as its bare name.
                                itensFormat.Add(itemName);
                            }
                        }
                        if (thresholdAux.Count > 0)
                        {
                            // GetCompleteThresholdList turns the chosen thresholds into the list
                            // actually written. Its entries are again named by Instance - 1, so
                            // LIMIT numbering stays zero-based.
                            List<ThresholdObject> thresholdsOrdered = thresholds.GetCompleteThresholdList(thresholdAux);
                            string thresholdItemName = string.Empty;
                            foreach (ThresholdObject t in thresholdsOrdered)
                            {
                                int index = t.Instance - 1;
                                thresholdItemName = "LIMIT" + index;
                                if (column.ItemName.StartsWith("OUT"))
                                {
                                    // force RISE is linked only with output columns
                                    itensFormat.Add(string.Format("{0} ( {1} )", "RISE", thresholdItemName));
                                }
                                else
                                {
                                    itensFormat.Add(thresholdItemName);
                                }
                                // Each LIMIT name gets its description comment once.
                                // GetMatrixValues later splits that comment on " | " to find the
                                // matching row, even after limits are renumbered.
                                if (!comments.ContainsKey(thresholdItemName))
                                {
                                    comments.Add(thresholdItemName, Parameters.ActiveStructuredTextConfiguration.GetLimitDescription(t));
                                }
                            }
                        }
                        // We need to remake the comment for each row where the intersect between column and row is equal DISABLED
                        if (column.IsDisabled)
                        {
                            // For a disabled recorder, GetVariableValue turns the items into a
                            // comment under the column key instead of a Content entry.
                            // GetMatrixValues reads them back through GetVariableList.
                            comments[column.ItemName] = Parameters.ActiveStructuredTextConfiguration.GetVariableValue(column.ItemName, itensFormat);
                        }
                        // We need to remake the content for each row where the intersect between column and row is equal ON
                        else
                        {
                            records[column.ItemName] = itensFormat;
                        }
                    }
                }

                // Both dictionaries are replaced wholesale, and only here. An exception during the
                // column loop returns false and leaves the stored Content and Comments as they
                // were.
                Parameters.ActiveStructuredTextConfiguration.Comments = comments;
                Parameters.ActiveStructuredTextConfiguration.Content = records;

                DigitalInputsLogic.SaveDigitalInputsLogic(digitalInputsLogic);

                // Marks the active configuration as modified.
                Parameters.MustSave = true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving Logic Matrix. ", ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get equations from current Settings File
        /// </summary>
        private static Dictionary<string, List<string>> GetMatrixValues(List<MatrixDataRow> rows)
        {
            // The result maps each column key to the stored row names that still match the given
            // rows. Keys whose filtered list ends up empty are left out.
            Dictionary<string, List<string>> newMatrix = new Dictionary<string, List<string>>();

            if (Parameters.ActiveStructuredTextConfiguration.Content != null)
            {
                // Stored Content is copied into a new dictionary, so the recorder entries added
                // below do not add keys to it.
                Dictionary<string, List<string>> records = new Dictionary<string, List<string>>(Parameters.ActiveStructuredTextConfiguration.Content); // clone list

                if (Parameters.ActiveStructuredTextConfiguration.Comments != null) // System Configuration File is version 3.0 or higher and PCM was updated. If there isn't comments, there is no description
                {
                    List<string> recordersSufix = new List<string>()
                    {
                        "RDRE_WAVEFORM_TYPE",
                        "RDRE_DISTURBANCE_TYPE"
                    };

                    foreach (string sufix in recordersSufix)
                    {
                        // Disabled recorders keep their links in Comments under their "OUT" key
                        // (see Save). These are parsed back into item lists so the grid can show
                        // those cells as DISABLED.
                        string key = string.Format("{0}{1}", "OUT", Constants.MatrixRecorderIndex[sufix]);
                        if (Parameters.ActiveStructuredTextConfiguration.Comments.ContainsKey(key))
                        {
                            string thresholdsComment = Parameters.ActiveStructuredTextConfiguration.Comments[key];
                            records.Add(key, Parameters.ActiveStructuredTextConfiguration.GetVariableList(thresholdsComment));
                        }
                    }
                }

                foreach (KeyValuePair<string, List<string>> record in records)
                {
                    List<string> list = new List<string>();

                    foreach (string variable in record.Value)
                    {
                        if (variable.StartsWith("LIMIT"))
                        {
                            // A stored LIMIT name may be stale after thresholds are renumbered, so
                            // it is resolved through its comment. The comment is split on " | "
                            // into edge, derivative marker, value and node, which ExistsRow
                            // compares with the threshold rows.
                            string[] descriptions = Parameters.ActiveStructuredTextConfiguration.Comments[variable].Trim().Split(new string[] { " | " }, StringSplitOptions.RemoveEmptyEntries);
                            if (ExistsRow(rows, descriptions, record.Key))
                            {
                                // Adds the name of the row that matches now. A stored "LIMIT5"
                                // whose threshold now sits in row LIMIT3 becomes "LIMIT3".
                                list.Add(GetMatchedLimitName(rows, descriptions, variable));
                            }
                        }
                        else if (variable.StartsWith("FALL") || variable.StartsWith("RISE"))
                        {
                            // Example: "RISE ( GOOSE1 )"
                            string[] descriptions = variable.Trim(' ', ')').Split(new string[] { " ( " }, StringSplitOptions.RemoveEmptyEntries);
                            // Trimming spaces and ')' from "RISE ( GOOSE1 )" leaves "RISE (
                            // GOOSE1". Splitting on " ( " gives ["RISE", "GOOSE1"], so input is
                            // "GOOSE1".
                            string input = descriptions[1];
                            // An input listed twice under this column, as RISE and FALL, was saved
                            // from a BOTH row, so it is checked as BOTH.
                            if (FindInputs(input, record.Value).Count == 2)
                            {
                                descriptions = new string[] { "BOTH", input };
                            }
                            // The link is kept only if the row of that name has a matching edge
                            // type, so changing an input's type drops links saved under the old
                            // type.
                            if (ExistsRow(rows, descriptions, record.Key))
                            {
                                list.Add(input);
                            }
                        }
                        else if (rows.Exists(o => o.RowHeader.ItemName == variable))
                        {
                            list.Add(variable);
                        }
                    }
                    if (list.Count > 0)
                    {
                        newMatrix.Add(record.Key, list);
                    }
                }
            }
            return newMatrix;
        }

        /// <summary>
        /// Find all entries of an input in the content on the output list
        /// </summary>
        private static List<string> FindInputs(string input, List<string> output)
        {
            // Collects entries shaped "EDGE ( name )" whose name equals input; bare entries split
            // into one part and are ignored. For ["RISE ( DIGIN2 )", "FALL ( DIGIN2 )", "DIGIN3"]
            // and "DIGIN2", two items are returned.
            List<string> classType = new List<string>();
            foreach (string o in output)
            {
                string[] descriptions = o.Trim(' ', ')').Split(new string[] { " ( " }, StringSplitOptions.RemoveEmptyEntries);
                if ((descriptions.Length == 2) && (descriptions[1] == input))
                {
                    classType.Add(descriptions[1]);
                }
            }
            return classType;
        }

        /// <summary>
        /// Search if a row is on Matrix Grid
        /// </summary>
        private static bool ExistsRow(List<MatrixDataRow> rows, string[] description, string output)
        {
            // The edge type is read from the prefix of the first part, and a first part starting
            // with "DIGIN" stands for OTHER. Any other first part leaves type empty, and the
            // method returns false.
            string type = string.Empty;
            if (description[0].StartsWith("RISE"))
            {
                type = "RISE";
            }
            else if (description[0].StartsWith("FALL"))
            {
                type = "FALL";
            }
            else if (description[0].StartsWith("BOTH"))
            {
                type = "BOTH";
            }
            else if (description[0].StartsWith("DIGIN"))
            {
                type = "OTHER";
            }
            if (type != string.Empty)
            {
                // GGIO and GOOSE Connections
                if (description.Length == 2)
                {
                    // Two-part descriptions are checked only when the name has one of these four
                    // prefixes; any other name returns false.
                    if (description[1].StartsWith("DIGIN") || (description[1].StartsWith("GOOSE")) || (description[1].StartsWith("EQ")) || (description[1].StartsWith("LIMIT")))
                    {
                        // Matches when a row of that name has exactly this edge type.
                        if (rows.Exists(o => o.RowHeader.ItemName == description[1] && o.RowHeader.Type == type))
                        {
                            return true;
                        }
                        // On recorder columns Save writes OTHER inputs as RISE. A stored RISE
                        // therefore also matches a row now typed OTHER or FALL.
                        if (output.StartsWith("OUT") && type == "RISE")
                        {
                            // RISE GOOSE = GOOSE
                            if (rows.Exists(o => o.RowHeader.ItemName == description[1] && (o.RowHeader.Type == "OTHER" || o.RowHeader.Type == "FALL")))
                            {
                                return true;
                            }
                        }
                    }
                }
                // RTMMXU
                else if (description.Length == 4)
                {
                    // Four-part descriptions read as edge, a derivative marker ("DERIVATIVE" or
                    // anything else), threshold value and node.
                    bool isDerivative = (description[1] == "DERIVATIVE") ? true : false;
                    string itemValue = description[2];
                    string node = description[3];
                    // Values compare as numbers: an edited threshold is written "1.30"
                    // (UpdateValueThresholds) where its row shows "1.3000".
                    if (rows.Exists(o => o.RowHeader.Node == node && o.RowHeader.Type == type && decimal.Parse(o.RowHeader.ItemValue) == decimal.Parse(itemValue) && o.RowHeader.IsDerivative == isDerivative))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the name of the threshold row matched by a four-part description; values compare
        /// as numbers, as in ExistsRow
        /// </summary>
        private static string GetMatchedLimitName(List<MatrixDataRow> rows, string[] description, string variable)
        {
            // Only LIMIT rows are searched, and a row matches when description[0] starts with its
            // Type. A description that is not four parts, or has no match, returns the stored name
            // unchanged.
            if (description.Length == 4)
            {
                bool isDerivative = description[1] == "DERIVATIVE";
                MatrixDataRow match = rows.Find(o => o.RowHeader.ItemName.StartsWith("LIMIT") && o.RowHeader.Node == description[3] && !string.IsNullOrEmpty(o.RowHeader.Type) && description[0].StartsWith(o.RowHeader.Type) && decimal.Parse(o.RowHeader.ItemValue) == decimal.Parse(description[2]) && o.RowHeader.IsDerivative == isDerivative);
                if (match != null)
                {
                    return match.RowHeader.ItemName;
                }
            }
            return variable;
        }

        /// <summary>
        /// Update Matrix rows based on the RADR item
        /// </summary>
        private static List<MatrixDataRow> UpdateCaptionRADR(List<MatrixDataRow> rows)
        {
            // The new list holds the same row objects, so the tooltips set here also show on the
            // rows passed in; row order is unchanged.
            List<MatrixDataRow> rowsOrdered = new List<MatrixDataRow>(rows);
            List<ThresholdObject> thresholdObjects = Thresholds.LoadThresholds();
            foreach (MatrixDataRow row in rowsOrdered)
            {
                if (row.RowHeader.ItemName.StartsWith("LIMIT"))
                {
                    // LIMIT rows are zero-based, so adding 1 finds the threshold. A row without a
                    // matching threshold keeps its tooltip unset.
                    int instance = row.RowHeader.Instance + 1;
                    ThresholdObject t = thresholdObjects.Find(o => o.Instance == instance);
                    if (t != null)
                    {
                        // GetCaptionRADR receives both this threshold and the full threshold list.
                        row.RowHeader.ToolTip = Thresholds.GetCaptionRADR(t, thresholdObjects);
                    }
                }
            }
            return rowsOrdered;
        }

        /// <summary>
        /// Load specific Fault Locator Data
        /// </summary>
        private static List<string> LoadRFLO(tLDevice floDevice, MatrixDataGrid items)
        {
            List<string> rfloRowItens = new List<string>();
            try
            {
                // The MET device is passed to GetReferenceCircuit for each fault locator node.
                tLDevice met = Parameters.ActiveConfiguration.GetLDevice("MET");
                List<MatrixDataRow> thresholds = items.Rows.Where(o => o.RowHeader.ItemName.StartsWith("LIMIT")).ToList();
                // With no threshold rows there is nothing to link to the RFLO column.
                if (thresholds.Count == 0)
                {
                    return rfloRowItens;
                }
                foreach (tLN flo in floDevice.LN)
                {
                    // Each fault locator node's reference circuit is named by prefix, lnClass and
                    // inst. Every threshold row whose Description contains that text is linked,
                    // and a row can be added more than once across nodes.
                    tLN referenceLn = ImpedanceFaultLocator.GetReferenceCircuit(met, flo);
                    string referenceCircuit = string.Format("{0}{1}{2}", referenceLn.prefix, referenceLn.lnClass, referenceLn.inst);
                    rfloRowItens.AddRange(thresholds.Where(o => o.RowHeader.Description.Contains(referenceCircuit)).Select(p => p.RowHeader.ItemName));
                }
            }
            catch(Exception ex)
            {
                // Items found for earlier fault locator nodes are still returned after a failure.
                logger.ErrorException("Error loading RFLO data.", ex);
                return rfloRowItens;
            }

            return rfloRowItens;
        }

        /// <summary>
        /// Set Timer Configuration
        /// </summary>
        public static List<MatrixColumnHeader> SetConfigurationTimer(MatrixDataGrid grid)
        {
            // Every row's Row list must already be filled, since cells are read at the column's
            // index. Timer controls show only for columns that are neither recorders nor the fault
            // locator. They are enabled only when at least one cell is ON; DISABLED cells do not
            // count.
            List<MatrixColumnHeader> columns = new List<MatrixColumnHeader>();
            foreach (MatrixColumnHeader column in grid.ColumnHeaders)
            {
                column.IsConfigureTimerVisible = column.Type != Resources.Recorders && column.Type != Resources.Fault_Locator;
                column.CanConfigureTimer = false;
                if (column.IsConfigureTimerVisible)
                {
                    List<MatrixRowHeader> rowHeaders = grid.Rows.Where(line => line.Row[grid.ColumnHeaders.IndexOf(column)] == MatrixStatus.ON).Select(line => line.RowHeader).ToList();
                    column.CanConfigureTimer = rowHeaders.Count > 0;
                }
                // The single-column overload then sets HasTimerCfg and the tooltip. The same
                // column objects are returned in a new list.
                SetConfigurationTimer(column);
                columns.Add(column);
            }
            return columns;
        }

        /// <summary>
        /// Set Configuration Timer for a Column
        /// </summary>
        public static MatrixColumnHeader SetConfigurationTimer(MatrixColumnHeader column)
        {
            if (column.CanConfigureTimer)
            {
                // If it does not contain, there is no setting at PCM
                if (Parameters.ActiveStructuredTextConfiguration.Timers.Keys.Count > 0)
                {
                    // When Timers is empty this is skipped, so HasTimerCfg keeps whatever value
                    // the column already had.
                    column.HasTimerCfg = Parameters.ActiveStructuredTextConfiguration.Timers.ContainsKey(column.ItemName);
                }
                if (column.HasTimerCfg)
                {
                    column.ToolTipTimer = GetToolTipTimer(true, Parameters.ActiveStructuredTextConfiguration.Timers[column.ItemName]);
                }
                else
                {
                    column.ToolTipTimer = GetToolTipTimer(true);
                }
            }
            // It's not possible to configure timer
            else
            {
                // Columns that cannot configure a timer get the disabled-timer tooltip.
                column.ToolTipTimer = GetToolTipTimer();
            }
            return column;
        }


        /// <summary>
        /// Gets a tooltip for a type timer
        /// </summary>
        public static string GetToolTipTimer(bool canConfigureTime = false, TimerObject timer = null)
        {
            if (!canConfigureTime)
            {
                return Resources.Disabled_timer;
            }

            if (timer != null)
            {
                if (timer.Type == TimerType.ON_OFF)
                {
                    // Timer_setting_with_value takes the label as {0} and the value as {1}. For
                    // ON_OFF, the appended " | {2} ({3})" adds the Off label and OffValue.
                    return string.Format(Resources.Timer_setting_with_value + " | {2} ({3})", Resources.On, timer.OnValue, Resources.Off, timer.OffValue);
                }
                else if (timer.Type == TimerType.ON)
                {
                    return string.Format(Resources.Timer_setting_with_value, Resources.On, timer.OnValue);
                }
                else if (timer.Type == TimerType.OFF)
                {
                    return string.Format(Resources.Timer_setting_with_value, Resources.Off, timer.OffValue);
                }
            }
            else
            {
                return Resources.No_timer_set;
            }
            // A timer of any other type gives an empty tooltip.
            return string.Empty;
        }
        /// <summary>
        /// Build Logic Matrix Section
        /// </summary>
        public PDFSection LoadPDFSection()
        {
            PDFSection pdfSection = new PDFSection();
            Dictionary<string, string> textFields = new Dictionary<string, string>();
            PDFFields pdfFields = new PDFFields();
            try
            {
                pdfSection.Subtitle = Resources.Matrix;
                pdfSection.Fields = new List<PDFFields>();
                // Reloads the grid, then recomputes the stored links from its rows. RFLO is not
                // part of this result, so the fault locator gets no report field.
                MatrixDataGrid matrixDataGrid = LogicMatrix.Load();
                Dictionary<string, List<string>> matrixValues = GetMatrixValues(matrixDataGrid.Rows);
                if (matrixValues.Count > 0)
                {
                    foreach (KeyValuePair<string, List<string>> rowContent in matrixValues)
                    {
                        // The column is found by exact ItemName, and its function and timer flags
                        // shape the field.
                        MatrixColumnHeader columnHeader = matrixDataGrid.ColumnHeaders.Find(o => o.ItemName == rowContent.Key);
                        string outputText = GetOutputText(columnHeader);
                        string inputText = string.Empty;
                        List<string> inputList = new List<string>();

                        foreach (string row in rowContent.Value)
                        {
                            // Inputs are rendered by GetInputText and deduplicated, so an input
                            // stored as both RISE and FALL entries is listed once.
                            string input = GetInputText(matrixDataGrid, row);
                            if (!inputList.Contains(input))
                            {
                                inputList.Add(input);
                            }
                        }
                        // Inputs are joined with " OR ": ["A", "B", "C"] becomes "A OR B OR C".
                        for (int i = 0; i < inputList.Count; i++)
                        {
                            inputText += inputList[i];
                            if (i != inputList.Count - 1)
                            {
                                inputText += " OR ";
                            }
                        }
                        textFields.Add(Resources.Expression, inputText);

                        if (columnHeader.HasTimerCfg)
                        {
                            textFields.Add(Resources.Timer_Setting, GetTimerSetting(columnHeader.ItemName));
                        }

                        // Recorder columns (Function "RDRE") are titled as the Thresholds label, "
                        // - " and their caption; other columns use the output text alone.
                        pdfFields.TitleFields = (columnHeader.Function == "RDRE") ? string.Format("{0} - {1}", Resources.Thresholds, outputText) : outputText;
                        pdfFields.TextFields = textFields;
                        pdfSection.Fields.Add(pdfFields);
                        // Fresh objects for the next column, so each field keeps its own
                        // dictionary.
                        textFields = new Dictionary<string, string>();
                        pdfFields = new PDFFields();
                    }
                }
                else
                {
                    // With no stored links, the section carries a single No_settings field.
                    pdfSection.Field = Resources.No_settings;
                }
            }
            catch (Exception ex)
            {
                // Fields added before the failure stay in the returned section.
                logger.ErrorException("Error loading the Logic Matrix's section to the configuration report.", ex);
            }
            return pdfSection;
        }
        /// <summary>
        /// Gets a text (after ":") for the right PDF field
        /// </summary>
        private string GetOutputText(MatrixColumnHeader columnHeader)
        {
            // Recorders show their caption. Binary outputs show the localized Binary_Output label
            // plus the caption, such as "12"; other functions give empty text.
            if (columnHeader.Function == "RDRE")
            {
                return columnHeader.Caption;
            }
            else if (columnHeader.Function == "DIGOUT")
            {
                return string.Format("{0} {1}", Components.LanguageResources.Properties.Resources.Binary_Output, columnHeader.Caption);
            }
            return string.Empty;
        }
        /// <summary>
        /// Gets a text (before ":") for the right PDF field
        /// </summary>
        private string GetInputText(MatrixDataGrid datagrid, string row)
        {
            // A name with no row in the grid gives an empty string. The prefix checks below are
            // separate ifs, so for each known row name exactly one of them sets the text.
            MatrixDataRow rowExists = datagrid.Rows.Find(o => o.RowHeader.ItemName == row);
            string name = string.Empty;
            if (rowExists != null)
            {
                if (row.Contains("DIGIN"))
                {
                    name = string.Format("{0} - {1}", Components.LanguageResources.Properties.Resources.Binary_Input, rowExists.RowHeader.Caption1);
                }
                if (row.Contains("EQ"))
                {
                    name = string.Format("{0}", rowExists.RowHeader.Caption1);
                }
                if (row.Contains("LIMIT"))
                {
                    // When Caption1 and Caption2 differ they are joined directly, then Caption3
                    // follows. Otherwise Caption2 is left out so the same text is not shown twice.
                    if (rowExists.RowHeader.Caption1 != rowExists.RowHeader.Caption2)
                    {
                        name = string.Format("{0}{1} {2}", rowExists.RowHeader.Caption1, rowExists.RowHeader.Caption2, rowExists.RowHeader.Caption3);

                    }
                    else
                    {
                        name = string.Format("{0} {1}", rowExists.RowHeader.Caption1, rowExists.RowHeader.Caption3);
                    }
                }
                if (row.Contains("GOOSE"))
                {
                    name = string.Format("{0} - {1}", Components.LanguageResources.Properties.Resources.GOOSE_Inputs, rowExists.RowHeader.Caption1);
                }
                // The row's edge type wraps the name with localized labels. RISE gives "Rise
                // (name)" and BOTH gives "Rise (name) OR Fall (name)"; OTHER and any other type
                // return the plain name.
                switch (rowExists.RowHeader.Type)
                {
                    case "RISE":
                        return string.Format("{0} ({1})", Resources.Rise, name);
                    case "FALL":
                        return string.Format("{0} ({1})", Resources.Fall, name);
                    case "BOTH":
                        return string.Format("{0} ({1}) {2} {3} ({4})", Resources.Rise, name, "OR", Resources.Fall, name);
                }
            }
            return name;
        }
        /// <summary>
        /// Returns the timer setting
        /// </summary>
        private string GetTimerSetting(string itemName)
        {
            // Timers is indexed directly, so this is only called for columns with HasTimerCfg.
            var timer = Parameters.ActiveStructuredTextConfiguration.Timers[itemName];
            string timerSettings = string.Empty;
            // Values are shown in milliseconds. ON with OnValue 200 reads as the On label followed
            // by "(200ms)"; ON_OFF joins the On and Off parts with " | ", and any other type gives
            // an empty string.
            switch (timer.Type)
            {
                case TimerType.ON:
                    timerSettings = string.Format("{0} ({1}{2})", Resources.On, timer.OnValue, "ms");
                    break;
                case TimerType.OFF:
                    timerSettings = string.Format("{0} ({1}{2})", Resources.Off, timer.OffValue, "ms");
                    break;
                case TimerType.ON_OFF:
                    timerSettings = string.Format("{0} ({1}{2}) | {3} ({4}{5})", Resources.On, timer.OnValue, "ms", Resources.Off, timer.OffValue, "ms");
                    break;
            }
            return timerSettings;
        }
    }
}
