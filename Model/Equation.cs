/*
 * Turns the logic equations of the active structured-text configuration into editable objects and
 * back, checks one with an external compiler, and converts expressions between readable IEC 61850
 * references and the device variable names the compiler uses. LoadOperands builds the map between
 * the two forms from the "DIG" and "REC" logical devices and the existing equation names.
 * GetExpressionValue and GetExpressionUI call it on every conversion, so each call also rebuilds
 * the shared Associations map. Save writes names, expressions, LIMIT comments and descriptions
 * back into the configuration.
 */
using DR60Configurator.Extra;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DR60Configurator.Model
{
    public class Equation
    {
        // Attributes
        static Logger logger = LogManager.GetLogger("Model.Equation");
        /// <summary>
        /// Dictionary with the (reference, logical node) pairs of the operands.
        /// </summary>
        private static Dictionary<string, tLN> associations;

        /// <summary>
        /// Gets the associations.
        /// </summary>
        /// <value>
        /// The associations.
        /// </value>
        public static Dictionary<string, tLN> Associations
        {
            get { return Equation.associations; }
        }

        /// <summary>
        /// Gets the equations.
        /// </summary>
        /// <returns></returns>
        public static List<EquationObject> Load()
        {
            // Any exception discards the partly built list, so callers get either every equation
            // or an empty list, never a partial one.
            List<EquationObject> equationObjectList = new List<EquationObject>();
            try
            {
                Dictionary<string, string> equations = Parameters.ActiveStructuredTextConfiguration.Equations;

                if (equations.Keys.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in equations)
                    {
                        EquationObject eq = new EquationObject();
                        eq.Name = item.Key;
                        eq.ExpressionValue = item.Value;
                        // The description is looked up by equation name, separately from the
                        // expression text held in the Equations dictionary.
                        eq.Description = Parameters.ActiveStructuredTextConfiguration.GetEquationDesc(item.Key);

                        equationObjectList.Add(eq);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Error loading Equations.", exception);

                equationObjectList = new List<EquationObject>();
            }

            return equationObjectList;
        }

        /// <summary>
        /// Saves the equations.
        /// </summary>
        /// <param name="equationObjectList">The equations.</param>
        /// <returns></returns>
        public static bool Save(List<EquationObject> equationObjectList)
        {
            try
            {
                // A new dictionary is built and assigned only at the end. A duplicate equation
                // name makes Add throw, so the method returns false and the stored Equations stay
                // as they were. Comment edits made for earlier equations stay in place.
                Dictionary<string, string> equations = new Dictionary<string, string>();

                foreach (EquationObject eq in equationObjectList)
                {
                    equations.Add(eq.Name, eq.ExpressionValue);

                    // Tokens are space-separated, so a token such as "LIMIT0" is registered as a
                    // limit comment when the equation uses it.
                    foreach (string item in eq.ExpressionValue.Split(' '))
                        if (item.StartsWith("LIMIT"))
                            Parameters.ActiveStructuredTextConfiguration.AddLimitComment(item);

                    // Descriptions are kept in the shared Comments dictionary under "DESC <name>".
                    // For example, "EQ1" is stored as "DESC EQ1". An empty description removes
                    // that entry instead of storing blank text.
                    string descKey = string.Format("{0} {1}", "DESC", eq.Name);

                    if (eq.Description != string.Empty)
                    {
                        if (Parameters.ActiveStructuredTextConfiguration.Comments.ContainsKey(descKey))
                            Parameters.ActiveStructuredTextConfiguration.Comments[descKey] = eq.Description;
                        else
                            Parameters.ActiveStructuredTextConfiguration.Comments.Add(descKey, eq.Description);
                    }
                    else if (Parameters.ActiveStructuredTextConfiguration.Comments.ContainsKey(descKey))
                        Parameters.ActiveStructuredTextConfiguration.Comments.Remove(descKey);
                }

                Parameters.ActiveStructuredTextConfiguration.Equations = equations;

                return true;
            }
            catch (Exception exception)
            {
                logger.ErrorException("Error saving Equations.", exception);
                return false;
            }
        }

        /// <summary>
        /// Compiles the specified equation.
        /// </summary>
        /// <param name="equation">The equation.</param>
        /// <returns></returns>
        public static bool Compile(EquationObject equation)
        {
            try
            {
                // SaveCompileFile writes this single equation to a file and returns its path,
                // which becomes the compiler's input. The result goes to out.dat in the temp
                // folder.
                string input = Parameters.ActiveStructuredTextConfiguration.SaveCompileFile(equation);
                string output = Path.Combine(Constants.TEMP_PATH, "out.dat");
                string strErrorMessage = Utility.ExecuteCommandInDos(Path.Combine(Constants.UTILS_PATH, "softcore-compiler.exe"), string.Format("\"{0}\" \"{1}\"", input, output));

                // Success needs two things: the command returns no text, and the output file is
                // not empty. Empty output with no message still counts as a failure.
                if (strErrorMessage == string.Empty)
                {
                    if (Utility.GetFileContent(output) == string.Empty)
                    {
                        logger.Error("Error in the execution of compile program.");
                        return false;
                    }
                }
                else
                {
                    logger.Error("Error in the compile process.");
                    // Only a message with exactly one ':' is broken down. For example, "L3:7\n"
                    // logs "L3." followed by the text stored in CompilationErrorMessages under 7.
                    // Unparsable or unknown codes log the line part alone.
                    string[] strExceptionParts = strErrorMessage.Split(':');
                    if (strExceptionParts.Length == 2)
                    {
                        string strErrorLine = string.Format("{0}.", strExceptionParts[0]);

                        string strCodeError = string.Empty;
                        int intCodeError = default(int);
                        if (int.TryParse(strExceptionParts[1].Split('\n')[0], out intCodeError) && Constants.CompilationErrorMessages.ContainsKey(intCodeError))
                        {
                            strCodeError = Constants.CompilationErrorMessages[intCodeError];
                        }

                        logger.Error($"{strErrorLine} {strCodeError}");
                    }
                    return false;
                }
            }
            catch (Exception exception)
            {
                logger.Error("Error in the compile process.", exception);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads the operands.
        /// </summary>
        /// <returns>Dictionary with the pairs of references and variable names of operands.</returns>
        public static Dictionary<string, string> LoadOperands()
        {
            // Keys are readable references and values are compiler variable names. Each reference
            // is also recorded in associations with its logical node.
            Dictionary<string, string> digital = new Dictionary<string, string>();
            Equation.associations = new Dictionary<string, tLN>();

            try
            {
                tLDevice digital_ObjDevice = Parameters.ActiveConfiguration.GetLDevice("DIG");
                if (digital_ObjDevice != null)
                {
                    tLN ggio_LN = digital_ObjDevice.LN.FirstOrDefault(o => o.lnType.ToUpper() == "GGIO_DIGITAL".ToUpper());

                    if (ggio_LN != null)
                    {
                        foreach (tDOI item in ggio_LN.DOI)
                        {
                            tDAI objDAI = item.DAI.FirstOrDefault(o => o.name == "stVal");

                            if (objDAI != null)
                            {
                                // The variable number is the third '|'-separated field of stVal's
                                // sAddr. For example, sAddr "x|y|5" on DOI "Ind1" of an LN with
                                // empty prefix, class "GGIO" and inst "1" gives
                                // "DIG/GGIO1.Ind1.stVal" mapped to "DIGIN5".
                                int ddAddress = int.Parse(item.DAI.FirstOrDefault(o => o.name == "stVal").sAddr.Split('|')[2]);

                                string variable_key = "DIGIN" + ddAddress;

                                string name_ref = String.Format("{0}/{1}{2}{3}.{4}.{5}", "DIG", ggio_LN.prefix, ggio_LN.lnClass, ggio_LN.inst, item.name, objDAI.name);

                                digital.Add(name_ref, variable_key);
                                // A reference that is already present makes Add throw. The catch
                                // then returns an empty operand map, while associations keeps the
                                // entries added before the failure.
                                Equation.associations.Add(name_ref, ggio_LN);
                            }
                        }
                    }

                    tLN goose_LN = digital_ObjDevice.LN.FirstOrDefault(p => p.lnType.ToUpper() == "GGIO_GOOSE".ToUpper());
                    if (goose_LN != null)
                    {
                        foreach (tDOI item in goose_LN.DOI)
                        {
                            tDAI objDAI = item.DAI.FirstOrDefault(o => o.name == "stVal");
                            if (objDAI != null)
                            {
                                // GOOSE inputs follow the same sAddr rule as digital inputs but
                                // use the "GOOSE" prefix.
                                int ddGAddress = Int32.Parse(objDAI.sAddr.Split('|')[2]);
                                string variable_key = "GOOSE" + ddGAddress;

                                string name_ref = String.Format("{0}/{1}{2}{3}.{4}.{5}", "DIG", goose_LN.prefix, goose_LN.lnClass, goose_LN.inst, item.name, objDAI.name);

                                digital.Add(name_ref, variable_key);
                                Equation.associations.Add(name_ref, goose_LN);
                            }
                        }
                    }
                }

                tLDevice record_ObjDevice = Parameters.ActiveConfiguration.GetLDevice("REC");
                if (record_ObjDevice != null)
                {
                    List<tLN> radar_LNS = record_ObjDevice.LN.Where(p => p.lnType == "RADR_HI_TYPE" || p.lnType == "RADR_LO_TYPE").ToList();

                    if (radar_LNS.Count > 0)
                    {
                        foreach (tLN item in radar_LNS)
                        {
                            // Limit variables count from zero while instances count from one, so
                            // inst "1" becomes "LIMIT0" and inst "2" becomes "LIMIT1".
                            string variable_key = "LIMIT" + (int.Parse(item.inst) - 1);
                            tDOI chTrgObject = item.DOI.FirstOrDefault(o => o.name == "ChTrg");

                            if (chTrgObject != null)
                            {
                                tDAI stValObject = chTrgObject.DAI.FirstOrDefault(o => o.name == "stVal");

                                if (stValObject != null)
                                {
                                    string name_ref = String.Format("{0}/{1}{2}{3}.{4}.{5}", "REC", item.prefix, item.lnClass, item.inst, chTrgObject.name, stValObject.name);

                                    digital.Add(name_ref, variable_key);
                                    Equation.associations.Add(name_ref, item);
                                }
                            }
                        }
                    }
                }

                Dictionary<string, string> dicEquations = Parameters.ActiveStructuredTextConfiguration.Equations;
                if (dicEquations.Keys.Count > 0)
                {
                    foreach (string item in dicEquations.Keys)
                    {
                        // Each existing equation name maps to itself, so one equation can use
                        // another as an operand and the name passes through both conversions
                        // unchanged.
                        digital.Add(item, item);
                    }
                }

            }
            catch (Exception exception)
            {
                digital = new Dictionary<string, string>();
                logger.Error("Error to load operands list. ", exception);
            }

            return digital;
        }

        /// <summary>
        /// Gets the value expression.
        /// </summary>
        /// <param name="expressionUI">The expression in readable format.</param>
        /// <returns>Expression in IEC61850 format.</returns>
        public static string GetExpressionValue(string expressionUI)
        {
            // Splitting on single spaces means repeated spaces produce empty tokens. These are
            // kept and rejoined with one space each, so spacing is preserved apart from leading
            // spaces, which TrimStart removes.
            string[] expressionParts = expressionUI.Split(' ');
            Dictionary<string, string> operands = Equation.LoadOperands();

            string expressionValue = string.Empty;

            int lenght = expressionParts.Length;
            for (int i = 0; i < lenght; i++)
            {
                if (operands.Keys.Count > 0 && operands.Keys.Contains(expressionParts[i]))
                {
                    // Only whole tokens that exactly match a reference are replaced. For example,
                    // "DIG/GGIO1.Ind1.stVal AND EQ1" becomes "DIGIN5 AND EQ1", and operators pass
                    // through unchanged.
                    expressionParts[i] = operands[expressionParts[i]];
                }
                expressionValue += expressionParts[i];
                if (i < lenght - 1)
                    expressionValue += ' ';
            }

            return expressionValue.TrimStart();
        }

        /// <summary>
        /// Gets the UI expression.
        /// </summary>
        /// <param name="expressionValue">The expression in IEC61850 format.</param>
        /// <returns>Expression in readable format.</returns>
        public static string GetExpressionUI(string expressionValue)
        {
            string[] expressionParts = expressionValue.Split(' ');
            Dictionary<string, string> operands = Equation.LoadOperands();

            string expressionUI = string.Empty;

            int lenght = expressionParts.Length;
            for (int i = 0; i < lenght; i++)
            {
                // This reverses GetExpressionValue by searching the values. If several references
                // share a variable name, the first match in dictionary enumeration order is used.
                // Tokens that match no value are kept as they are.
                if (operands.Keys.Count > 0 && operands.Values.Contains(expressionParts[i]))
                {
                    expressionParts[i] = operands.ToList().Find(o => o.Value == expressionParts[i]).Key;
                }
                expressionUI += expressionParts[i];
                if (i < lenght - 1)
                    expressionUI += " ";
            }

            return expressionUI;
        }

        /// <summary>
        /// Sets the Equations section for the PDF report.
        /// </summary>
        /// <returns>PDF Section with the Equation's information to the configuration report.</returns>
        public PDFSection LoadPDFSection()
        {
            PDFSection section = new PDFSection();
            Dictionary<string, string> dicObjectSettings = new Dictionary<string, string>();
            PDFFields fields = new PDFFields();

            try
            {
                section.Subtitle = Util.Properties.Resources.Equations;
                section.Fields = new List<PDFFields>();

                List<EquationObject> equationObjectList = Model.Equation.Load();

                if (equationObjectList.Count > 0)
                {
                    foreach (EquationObject equation in equationObjectList)
                    {
                        dicObjectSettings.Add(Util.Properties.Resources.Equation, equation.Name);
                        dicObjectSettings.Add(Util.Properties.Resources.Description, equation.Description);
                        dicObjectSettings.Add(Util.Properties.Resources.Expression, equation.ExpressionValue);
                        // Separator comes from the EquationObject itself and appears between name
                        // and description in the section title.
                        fields.TitleFields = string.Format("{0} {1} {2}", equation.Name, equation.Separator, equation.Description);
                        fields.TextFields = dicObjectSettings;

                        section.Fields.Add(fields);

                        // Fresh objects are created after each add, so every PDFFields entry in
                        // the section holds its own dictionary and is not overwritten by the next
                        // equation.
                        dicObjectSettings = new Dictionary<string, string>();
                        fields = new PDFFields();
                    }
                }
                else
                {
                    // An empty equation list gives a section with a single "no settings" text
                    // instead of field entries. After an exception, the section is returned with
                    // whatever was filled before the failure.
                    section.Field = Util.Properties.Resources.No_settings;
                }
            }
            catch (Exception exception)
            {
                logger.ErrorException("Error loading the Equation's section to the configuration report.", exception);
            }

            return section;
        }
    }
}
