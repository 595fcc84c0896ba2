/*
 * Loads, edits and writes a Structured Text logic file of the form PROGRAM <hash> … END_PROGRAM,
 * holding it as four collections: tab-indented "//key := value;" comment lines, EQ-prefixed
 * internal equations, output assignments split into their OR terms, and the timers wrapped around
 * those assignments. Read parses a file into these collections, and Serialize and Save write them
 * back in the line shapes Read expects, first pruning LIMIT comments nothing refers to. The update
 * and remove methods take a Backup snapshot before changing anything and call Restore if they
 * throw, and HasDifference compares the live collections with the last snapshot. Several edits
 * read and write the comments of Parameters.ActiveStructuredTextConfiguration rather than this
 * instance's own. SaveCompileFile writes one equation as a separate temporary program.
 */
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Constants = DR60Configurator.Util.Constants;

namespace DR60Configurator.Model
{
    public class StructuredTextConfiguration
    {
        #region attributes

        private static readonly Logger logger = LogManager.GetLogger("Model.StructuredTextConfiguration");

        /// <summary>
        /// Keyed by the text after "//", with every ';' removed from the value; kept sorted, so
        /// Serialize writes comment lines in key order and key searches such as Find return the
        /// first match in that order.
        /// </summary>
        private SortedDictionary<string, string> comments;
        /// <summary>
        /// Output name to its OR terms without any timer wrapper; an output whose term list is
        /// empty is neither read in nor written out.
        /// </summary>
        private Dictionary<string, List<string>> content;
        /// <summary>
        /// Equation name to expression without ';'; an empty expression keeps its name in the VAR
        /// block (when any other equation is non-empty) but gets no assignment line.
        /// </summary>
        private Dictionary<string, string> equations;
        /// <summary>
        /// Uses the same output names as keys as content, holding the timer parsed from the prefix
        /// of that output's value.
        /// </summary>
        private Dictionary<string, TimerObject> timers;

        /// <summary>
        /// Snapshot filled by Backup and handed back by Restore; each Content list is copied, but
        /// TimerObject instances are shared with the live collection.
        /// </summary>
        private SortedDictionary<string, string> backupComments;
        private Dictionary<string, List<string>> backupContent;
        private Dictionary<string, string> backupEquations;
        private Dictionary<string, TimerObject> backupTimers;

        #endregion attributes

        #region properties

        /// <summary>
        /// Gets the file name.
        /// </summary>
        /// <value>
        /// The file name.
        /// </value>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the hash.
        /// </summary>
        /// <value>
        /// The hash.
        /// </value>
        public string Hash { get; private set; }

        /// <summary>
        /// Gets or sets a dictionary of comments.
        /// </summary>
        /// <value>
        /// Key: Label of the comment.
        /// Value: Value of the comment.
        /// </value>
        public SortedDictionary<string, string> Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        /// <summary>
        /// Gets or sets a dictionary of content.
        /// </summary>
        /// <value>
        /// Key: Output.
        /// Value: List of values for the Output.
        /// </value>
        public Dictionary<string, List<string>> Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// Gets or sets the dictionary of Internal Equations.
        /// </summary>
        /// <value>
        /// Key: Equation ID.
        /// Value: Equation Expression.
        /// </value>
        public Dictionary<string, string> Equations
        {
            get { return equations; }
            set { equations = value; }
        }

        public Dictionary<string, TimerObject> Timers
        {
            get { return timers; }
            set { timers = value; }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Backups are created empty here because Read calls Backup only after a successful parse;
        /// for a missing or unparsable file the live and backup collections are all empty and
        /// HasDifference returns false.
        /// </summary>
        public StructuredTextConfiguration(string fileName)
        {
            FileName = fileName;

            Clear();

            if (backupComments == null)
            {
                backupComments = new SortedDictionary<string, string>();
            }
            if (backupContent == null)
            {
                backupContent = new Dictionary<string, List<string>>();
            }
            if (backupEquations == null)
            {
                backupEquations = new Dictionary<string, string>();
            }
            if (backupTimers == null)
            {
                backupTimers = new Dictionary<string, TimerObject>();
            }

            Read();
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Parses line by line: the PROGRAM line gives Hash, tab plus "//" lines give comments,
        /// tab-indented EQ lines with " := " give equations, and other tab-indented lines except
        /// VAR and END_VAR give content and timers.
        /// </summary>
        public void Read()
        {
            // A missing file is not treated as an error; the current collections stay as they are.
            if (!File.Exists(FileName))
            {
                return;
            }

            StreamReader reader = new StreamReader(FileName);

            try
            {
                string[] lines = reader.ReadToEnd().Split('\n');

                // Results are built in these locals and assigned only after every line parses,
                // because Dictionary.Add throws on a duplicate key partway through.
                SortedDictionary<string, string> comments = new SortedDictionary<string, string>();
                Dictionary<string, List<string>> content = new Dictionary<string, List<string>>();
                Dictionary<string, string> equations = new Dictionary<string, string>();
                Dictionary<string, TimerObject> timers = new Dictionary<string, TimerObject>();

                foreach (string line in lines)
                {
                    if (line.StartsWith("PROGRAM"))
                    {
                        // TrimEnd strips a '\r' from CRLF files; "PROGRAM abc" gives Hash "abc".
                        string newline = line.TrimEnd('\r', '\n');
                        Hash = newline.Substring("PROGRAM ".Length);
                        continue;
                    }

                    // Checked before the general tab case, which would otherwise read "\t//key :=
                    // value;" as a content assignment with key "//key".
                    if (line.StartsWith("\t//"))
                    {
                        // The key drops its leading tab and "//" (three characters), so
                        // "\t//LIMIT0 := …;" gives "LIMIT0"; lines that do not split into exactly
                        // two parts are skipped.
                        string[] commentValues = line.Split(new string[] { " := " }, StringSplitOptions.RemoveEmptyEntries);
                        if (commentValues.Length == 2)
                        {
                            comments.Add(commentValues[0].Substring(3), commentValues[1].Replace(";", string.Empty));
                        }

                        continue;
                    }

                    if (line.StartsWith("\t"))
                    {
                        // TrimStart with an empty char array strips all leading whitespace, so
                        // doubly indented VAR declarations are tested by their name.
                        string header = line.TrimStart(new char[] { });
                        if (header.StartsWith("EQ"))
                        {
                            // Requiring " := " skips the "\t\tEQn : BOOL;" declarations inside
                            // VAR, which also start with EQ after trimming; Substring(1) drops the
                            // single tab of an assignment line.
                            if (line.Contains(" := "))
                            {
                                var expression = line.Split(new string[] { " := " }, StringSplitOptions.None);
                                if (expression.Length == 2)
                                {
                                    equations.Add(expression[0].Substring(1), expression[1].Replace(";", string.Empty));
                                }
                            }
                        }
                        else if (!header.StartsWith("VAR") && !header.StartsWith("END_VAR"))
                        {
                            string[] variable = line.Split(new string[] { " := " }, StringSplitOptions.RemoveEmptyEntries);
                            if (variable.Length == 2)
                            {
                                // The same right-hand side feeds both parsers: "TON_100 ( A OR B
                                // );" yields terms [A, B] and a TON timer with OnValue 100, while
                                // "A OR B;" yields [A, B] and no timer.
                                List<string> values = GetVariableList(variable[1]);
                                TimerObject timer = GetTimer(variable[1]);

                                if (values.Count > 0)
                                {
                                    content.Add(variable[0].Substring(1), values);
                                }

                                if (timer != null)
                                {
                                    timers.Add(variable[0].Substring(1), timer);
                                }
                            }
                        }
                    }
                }

                Content = content;
                Comments = comments;
                Equations = equations;
                Timers = timers;

                // Marks the freshly read state as the unchanged baseline for HasDifference.
                Backup();
            }
            catch (Exception ex)
            {
                // The locals are discarded, so the previous collections and snapshot stay in
                // effect and the error is only logged.
                logger.ErrorException("Error reading lines of Logic Matrix. ", ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Builds the text in memory with an empty hash, so the first line is "PROGRAM " with
        /// nothing after it; Save is the path that writes a given hash.
        /// </summary>
        public string Serialize()
        {
            string result = string.Empty;

            using (Components.Base.Util.Utf8StringWriter stringWriter = new Components.Base.Util.Utf8StringWriter())
            {
                Serialize(stringWriter, string.Empty);
                result = stringWriter.ToString();
            }

            return result;
        }

        /// <summary>
        /// Writes PROGRAM, comments, the VAR block and equation assignments, then content, with
        /// '\n' line ends and no newline after END_PROGRAM. UpdateCommentList runs first and
        /// removes unreferenced LIMIT comments, so serializing also changes Comments. An exception
        /// is logged and leaves whatever was already written.
        /// </summary>
        private void Serialize(TextWriter writer, string hash)
        {
            try
            {
                UpdateCommentList();

                writer.Write(string.Format("{0} {1}\n", "PROGRAM", hash));

                foreach (KeyValuePair<string, string> comment in Comments)
                {
                    // Comments with empty values are left out and so are gone after the next Read.
                    if (comment.Value != string.Empty)
                    {
                        writer.Write(string.Format("\t//{0} := {1};\n", comment.Key, comment.Value));
                    }
                }

                if (Equations.Keys.Count > 0)
                {
                    // The VAR block appears only if at least one expression is non-empty, but then
                    // it declares every equation name as BOOL, including the empty ones.
                    if (Equations.Values.ToList().Exists(o => o != string.Empty))
                    {
                        writer.Write("\tVAR\n");

                        foreach (string variable in Equations.Keys)
                        {
                            writer.Write(string.Format("\t\t{0} : {1};\n", variable, "BOOL"));
                        }

                        writer.Write("\tEND_VAR\n");

                        foreach (KeyValuePair<string, string> expression in Equations)
                        {
                            if (expression.Value != string.Empty)
                            {
                                writer.Write(string.Format("\t{0} := {1};\n", expression.Key, expression.Value));
                            }
                        }
                    }
                }

                foreach (KeyValuePair<string, List<string>> item in Content)
                {
                    if (item.Value.Count > 0)
                    {
                        // GetVariableValue rejoins the terms with " OR " and rewraps any timer,
                        // reversing the split Read performed.
                        writer.Write(string.Format("\t{0} := {1};\n", item.Key, GetVariableValue(item.Key, item.Value)));
                    }
                }

                writer.Write("END_PROGRAM");
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error writing lines of Logic Matrix. ", ex);
            }
        }

        /// <summary>
        /// With activeConfig false the file is written while FileName and Hash stay unchanged. No
        /// Backup is taken, so HasDifference still compares against the previous snapshot.
        /// </summary>
        public void Save(string filename, string hash, bool activeConfig = true)
        {
            using (StreamWriter output = new StreamWriter(filename))
            {
                Serialize(output, hash);
            }

            if (activeConfig)
            {
                FileName = filename;
                Hash = hash;
            }
        }

        /// <summary>
        /// Writes a standalone program holding only this equation to compile.st under
        /// Constants.TEMP_PATH, replacing any earlier file, and returns that path even if writing
        /// failed. For name EQ2 and expression "EQ1 AND EQ3" it declares EQ1, EQ3 and EQ2 as BOOL,
        /// then writes "\tEQ2 := EQ1 AND EQ3;".
        /// </summary>
        public string SaveCompileFile(EquationObject equation)
        {
            string filename = Path.Combine(Constants.TEMP_PATH, "compile.st");

            StreamWriter output = new StreamWriter(filename);

            try
            {
                output.Write("PROGRAM compile\n");

                output.Write("\tVAR\n");
                if (equation.ExpressionValue.Contains("EQ"))
                {
                    // Only space-separated tokens that start with "EQ" are declared, and the
                    // equation's own name is skipped here because it is declared once below.
                    string[] variables = equation.ExpressionValue.Split(' ');
                    foreach (string variable in variables)
                    {
                        if (variable.StartsWith("EQ") && variable != equation.Name)
                        {
                            output.Write(string.Format("\t\t{0} : {1};\n", variable, "BOOL"));
                        }
                    }
                }
                output.Write(string.Format("\t\t{0} : {1};\n", equation.Name, "BOOL"));
                output.Write("\tEND_VAR\n");

                output.Write(string.Format("\t{0} := {1};\n", equation.Name, equation.ExpressionValue));

                output.Write("END_PROGRAM");
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error saving the compile file. ", ex);
            }
            finally
            {
                if (output != null)
                {
                    output.Flush();
                    output.Close();
                }
            }

            return filename;
        }

        /// <summary>
        /// Clears the Structured Text Configuration.
        /// </summary>
        public void Clear()
        {
            // Only the live collections are replaced; the snapshot is kept, so HasDifference after
            // Clear compares an empty state with the last Backup.
            comments = new SortedDictionary<string, string>();
            content = new Dictionary<string, List<string>>();
            equations = new Dictionary<string, string>();
            timers = new Dictionary<string, TimerObject>();
        }

        /// <summary>
        /// Updates the values for Thresholds.
        /// </summary>
        public void UpdateValueThresholds(List<ThresholdObject> thresholdList)
        {
            // Threshold instances are 1-based and LIMIT keys 0-based, so Instance 3 with value
            // 12.5 maps "LIMIT2" to "12.50" (N2 format, culture-dependent). A repeated instance
            // makes Add throw, which is logged and followed by Restore.
            Dictionary<string, string> objectsToUpdate = new Dictionary<string, string>();
            Backup();

            try
            {
                foreach (ThresholdObject threshold in thresholdList)
                {
                    objectsToUpdate.Add(string.Format("{0}{1}", "LIMIT", threshold.Instance - 1), threshold.ValueUI.Value.ToString("N2"));
                }

                // Only limits that already have a comment are updated; none are added here.
                List<string> thresholdsComments = Comments.Keys.ToList().FindAll(o => objectsToUpdate.Keys.ToList().Contains(o));

                if (thresholdsComments.Count > 0)
                {
                    foreach (string threshold in thresholdsComments)
                    {
                        // The comment holds four " | "-separated fields in GetLimitDescription's
                        // order (edge, derivative flag, value, source reference), and only the
                        // third is replaced. Reads and writes go to the active configuration's
                        // comments, while Backup and Restore act on this instance.
                        string[] limit = Parameters.ActiveStructuredTextConfiguration.Comments[threshold].Trim().Split(new string[] { " | " }, StringSplitOptions.RemoveEmptyEntries);
                        limit[2] = objectsToUpdate[threshold];
                        string newValue = string.Format("{0} | {1} | {2} | {3}", limit[0], limit[1], limit[2], limit[3]);
                        Parameters.ActiveStructuredTextConfiguration.Comments[threshold] = newValue;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error in updating of limits of Logic File. ", ex);
                Restore();
            }
        }

        /// <summary>
        /// Copies the setSrcRef value of the node's SrcRef data object into the fourth field of the
        /// matching LIMIT comment; inst is 1-based, so inst "4" targets limit index "3".
        /// </summary>
        public void UpdateSourceRef(tLN radr)
        {
            Backup();

            try
            {
                SortedDictionary<string, string> comments = Parameters.ActiveStructuredTextConfiguration.Comments;
                string limitName = (int.Parse(radr.inst) - 1).ToString();
                // Takes the first key in sorted order whose text after its first five characters
                // equals the index, such as "LIMIT3" for "3"; with no match nothing changes.
                string thresholdComment = comments.Keys.ToList().Find(o => o.Substring("LIMIT".Length) == limitName);
                if (!string.IsNullOrWhiteSpace(thresholdComment))
                {
                    string[] limit = comments[thresholdComment].Trim().Split(new string[] { " | " }, StringSplitOptions.RemoveEmptyEntries);

                    // Without a SrcRef data object the fourth field is kept and the comment is
                    // rewritten as it was; a SrcRef with no setSrcRef attribute throws, which is
                    // logged and followed by Restore.
                    tDOI srcRefList = ((tAnyLN)radr).DOI.FirstOrDefault(p => p.name == "SrcRef");
                    if (srcRefList != null)
                    {
                        limit[3] = srcRefList.DAI.FirstOrDefault(a => a.name == "setSrcRef").Val[0].Value;
                    }

                    string newValue = string.Format("{0} | {1} | {2} | {3}", limit[0], limit[1], limit[2], limit[3]);
                    Parameters.ActiveStructuredTextConfiguration.Comments[thresholdComment] = newValue;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error in updating the description of limits of Logic File. ", ex);
                Restore();
            }
        }

        /// <summary>
        /// Removes the limit thresholds from Structured Text.
        /// </summary>
        /// <param name="thresholdList">List of thresholds to remove.</param>
        /// <returns>True if the remove was completed successfully. Otherwise returns false.</returns>
        public bool RemoveThresholds(List<ThresholdObject> thresholdList)
        {
            // Builds "LIMITn" keys from the 1-based instances (Instance 1 gives "LIMIT0");
            // instances without a comment are ignored, and if none match the method returns true
            // with nothing changed.
            List<string> objectsToRemove = new List<string>();
            Backup();

            try
            {
                foreach (ThresholdObject threshold in thresholdList)
                {
                    objectsToRemove.Add(string.Format("{0}{1}", "LIMIT", threshold.Instance - 1));
                }

                List<string> thresholdsComments = Comments.Keys.ToList().FindAll(o => objectsToRemove.Contains(o));

                if (thresholdsComments.Count > 0)
                {
                    foreach (string limit in thresholdsComments)
                    {
                        Comments.Remove(limit);

                        foreach (KeyValuePair<string, List<string>> item in Content)
                        {
                            // ToList takes a copy of the matches so items can be removed from the
                            // list being filtered; ContainsName matches whole tokens only.
                            foreach (string variable in item.Value.Where(o => ContainsName(o, limit)).ToList())
                            {
                                item.Value.Remove(variable);
                            }
                        }
                    }

                    // Recorder comments keyed "OUT…" hold OR-joined terms; only exact "RISE (
                    // LIMITn )" terms are removed, and the comment is rejoined by
                    // GetVariableValue, which also reapplies a timer when the key is in Timers.
                    List<string> recorders = Comments.Keys.ToList().FindAll(o => o.StartsWith("OUT"));
                    if (recorders.Count > 0)
                    {
                        foreach (string recorder in recorders)
                        {
                            if (Comments[recorder].Contains("LIMIT"))
                            {
                                List<string> variables = Comments[recorder].Replace(";", string.Empty).Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                bool update = false;

                                foreach (string limit in thresholdsComments)
                                {
                                    // This test is by substring, so LIMIT1 also sets update for a
                                    // comment whose only limit term is "RISE ( LIMIT10 )"; Remove
                                    // then finds no exact term and the rewrite rejoins the same
                                    // terms.
                                    if (variables.Any(o => o.Contains(limit)))
                                    {
                                        variables.Remove(string.Format("{0} ( {1} )", "RISE", limit));
                                        update = true;
                                    }
                                }

                                if (update)
                                {
                                    Comments[recorder] = GetVariableValue(recorder, variables);
                                }
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error in removing limits of Logic File.", ex);
                Restore();
            }

            return false;
        }

        /// <summary>
        /// Removes the equation from Structured Text.
        /// </summary>
        /// <param name="equation">Equation to remove.</param>
        /// <returns>True if the remove was completed successfully. Otherwise returns false.</returns>
        public bool RemoveEquation(EquationObject equation)
        {
            // Removes the "DESC <name>" comment, each content term naming the equation as a whole
            // token, "RISE ( <name> )" terms in OUT recorder comments, and the equation itself; on
            // exception everything is restored and false returned. Other equations whose
            // expressions use the name are left as they are; GetEquationList lists them.
            Backup();

            try
            {
                // A null Description also passes this test; removing a key that is not present
                // does nothing.
                if (equation.Description != string.Empty)
                {
                    string comment = string.Format("{0} {1}", "DESC", equation.Name);
                    Comments.Remove(comment);
                }

                foreach (KeyValuePair<string, List<string>> item in Content)
                {
                    foreach (string variable in item.Value.Where(o => ContainsName(o, equation.Name)).ToList())
                    {
                        item.Value.Remove(variable);
                    }
                }

                List<string> recorders = Comments.Keys.ToList().FindAll(o => o.StartsWith("OUT"));
                if (recorders.Count > 0)
                {
                    foreach (string recorder in recorders)
                    {
                        // Each recorder comment containing the name is rewritten through
                        // GetVariableValue, whether or not an exact RISE term was found and
                        // removed.
                        if (Comments[recorder].Contains(equation.Name))
                        {
                            List<string> variables = Comments[recorder].Replace(";", string.Empty).Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                            if (variables.Any(o => o.Contains(equation.Name)))
                            {
                                variables.Remove(string.Format("{0} ( {1} )", "RISE", equation.Name));
                            }

                            Comments[recorder] = GetVariableValue(recorder, variables);
                        }
                    }
                }

                if (Equations.ContainsKey(equation.Name))
                {
                    Equations.Remove(equation.Name);
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Error in removing equation of Logic File.", ex);
                Restore();
            }

            return false;
        }

        /// <summary>
        /// Gets the list of internal equations that are using the equation name passed by parameter.
        /// </summary>
        /// <param name="equationName">Equation name to search.</param>
        /// <returns>List of equations that are using the equation name.</returns>
        public List<string> GetEquationList(string equationName)
        {
            // Matching is by substring, so a search for "EQ1" also returns equations whose
            // expressions mention only "EQ10".
            List<string> equationList = new List<string>();

            foreach (KeyValuePair<string, string> equation in Equations)
            {
                if (equation.Value.Contains(equationName))
                {
                    equationList.Add(equation.Key);
                }
            }

            return equationList;
        }

        /// <summary>
        /// Comments, Equations and Timers are copied into new dictionaries and each Content list is
        /// copied, so later list edits do not reach the snapshot; TimerObject instances are shared,
        /// so changes made inside a timer are neither undone by Restore nor seen by HasDifference.
        /// </summary>
        public void Backup()
        {
            backupComments = new SortedDictionary<string, string>(comments);

            backupContent = new Dictionary<string, List<string>>();
            foreach (KeyValuePair<string, List<string>> content in Content)
            {
                backupContent.Add(content.Key, new List<string>(content.Value));
            }

            backupEquations = new Dictionary<string, string>(equations);
            backupTimers = new Dictionary<string, TimerObject>(timers);
        }

        /// <summary>
        /// Hands over the snapshot objects themselves rather than copies, so until the next Backup
        /// the live and backup collections are the same instances and HasDifference returns false
        /// even after further edits.
        /// </summary>
        public void Restore()
        {
            Comments = backupComments;
            Content = backupContent;
            Equations = backupEquations;
            Timers = backupTimers;
        }

        /// <summary>
        /// Returns true on any difference in key counts, in comment or equation values, in Content
        /// lists compared element by element in order, or when a timer key now maps to a different
        /// TimerObject instance.
        /// </summary>
        public bool HasDifference()
        {
            if (Comments.Keys.Count != backupComments.Keys.Count ||
               Content.Keys.Count != backupContent.Keys.Count ||
               Equations.Keys.Count != backupEquations.Keys.Count ||
               Timers.Keys.Count != backupTimers.Keys.Count)
            {
                return true;
            }

            foreach (KeyValuePair<string, string> comment in Comments)
            {
                if (!backupComments.ContainsKey(comment.Key) || backupComments[comment.Key] != comments[comment.Key])
                {
                    return true;
                }
            }

            foreach (KeyValuePair<string, List<string>> item in Content)
            {
                if (!backupContent.ContainsKey(item.Key))
                {
                    return true;
                }
                if (backupContent[item.Key].Count != item.Value.Count)
                {
                    return true;
                }
                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (backupContent[item.Key][i] != item.Value[i])
                    {
                        return true;
                    }
                }
            }

            foreach (KeyValuePair<string, string> expression in Equations)
            {
                if (!backupEquations.ContainsKey(expression.Key) || backupEquations[expression.Key] != Equations[expression.Key])
                {
                    return true;
                }
            }

            foreach (KeyValuePair<string, TimerObject> timer in Timers)
            {
                // The object casts force reference comparison, so a timer changed in place still
                // compares equal.
                if (!backupTimers.ContainsKey(timer.Key) || (object)backupTimers[timer.Key] != (object)Timers[timer.Key])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Joins the terms with " OR " and, when the output has a timer, wraps them after the
        /// timer's name from Constants.TimerTypeByEquation: a TON timer with OnValue 100 and terms
        /// A, B gives that name plus "_100 ( A OR B )", TOFF uses OffValue, and any other type
        /// writes "_on_off". An empty list gives an empty string, or empty parentheses when
        /// wrapped.
        /// </summary>
        public string GetVariableValue(string output, List<string> values)
        {
            string variableValue = string.Empty;

            int size = values.Count;
            for (int index = 0; index < size; index++)
            {
                variableValue += values[index];

                if (index < size - 1)
                {
                    variableValue += " OR ";
                }
            }

            if (Timers.ContainsKey(output))
            {
                TimerType type = Timers[output].Type;
                // Reverse lookup in the name-keyed map, so this method and GetTimer share the same
                // spellings.
                string timerName = Constants.TimerTypeByEquation.ToList().Find(o => o.Value == type).Key;
                string newVariableValue = string.Empty;

                if (type == TimerType.TON || type == TimerType.TOFF)
                {
                    newVariableValue = string.Format("{0}_{1} ( {2} )", timerName, type == TimerType.TON ? Timers[output].OnValue : Timers[output].OffValue, variableValue);
                }
                else
                {
                    newVariableValue = string.Format("{0}_{1}_{2} ( {3} )", timerName, Timers[output].OnValue, Timers[output].OffValue, variableValue);
                }

                return newVariableValue;
            }

            return variableValue;
        }

        public List<string> GetVariableList(string variableValue)
        {
            List<string> list = new List<string>();

            if (variableValue.StartsWith("TON") ||
                variableValue.StartsWith("TOFF") ||
                variableValue.StartsWith("TONOFF"))
            {
                // For "TON_100 ( A OR B );" '(' is at 8 and the last ')' at 17, so the length is
                // 17 - 8 - 3 = 6 and Substring(10, 6) gives "A OR B"; the offsets skip the spaces
                // inside the parentheses, and anything after the last ')', such as ';', is
                // ignored.
                int separatorIndex = variableValue.IndexOf('(');
                int size = variableValue.LastIndexOf(')') - separatorIndex - 3;
                list = variableValue.Substring(separatorIndex + 2, size).Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else
            {
                // Without a timer every ';' is removed before splitting; empty entries are
                // dropped, so an empty right-hand side gives an empty list, which Read skips.
                list = variableValue.Replace(";", string.Empty).Split(new string[] { " OR " }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }

            return list;
        }

        /// <summary>
        /// Reads the prefix before " (" split on '_': "TONOFF_5_10 ( A );" gives a TONOFF timer
        /// with OnValue 5 and OffValue 10. The first part must be a key of
        /// Constants.TimerTypeByEquation or the lookup throws; with an unexpected part count the
        /// values keep their defaults. Returns null when there is no timer prefix.
        /// </summary>
        public TimerObject GetTimer(string variableValue)
        {
            if (variableValue.StartsWith("TON") ||
               variableValue.StartsWith("TOFF") ||
               variableValue.StartsWith("TONOFF"))
            {
                int separatorIndex = variableValue.IndexOf('(');
                // separatorIndex - 1 drops the space before '('; a value with no '(' makes
                // Substring throw, which Read catches and logs.
                string[] timerValueAndTimer = variableValue.Substring(0, separatorIndex - 1).Split('_');

                TimerObject timer = new TimerObject
                {
                    Type = Constants.TimerTypeByEquation[timerValueAndTimer[0]]
                };

                if (timer.Type == TimerType.TON && timerValueAndTimer.Length == 2)
                {
                    timer.OnValue = int.Parse(timerValueAndTimer[1]);
                }
                else if (timer.Type == TimerType.TOFF && timerValueAndTimer.Length == 2)
                {
                    timer.OffValue = int.Parse(timerValueAndTimer[1]);
                }
                else if (timer.Type == TimerType.TONOFF && timerValueAndTimer.Length == 3)
                {
                    timer.OnValue = int.Parse(timerValueAndTimer[1]);
                    timer.OffValue = int.Parse(timerValueAndTimer[2]);
                }

                return timer;
            }

            return null;
        }

        /// <summary>
        /// Gets the internal equation description, if any.
        /// </summary>
        /// <param name="equationName">Equation name to search.</param>
        /// <returns>String with the description. If not found, return empty.</returns>
        public string GetEquationDesc(string equationName)
        {
            // Searches keys by substring and returns the first match in sorted order; "DESC EQ1"
            // sorts before "DESC EQ10", so a search for "EQ1" finds its own description when
            // present.
            if (Comments.ToList().Exists(o => o.Key.Contains(equationName)))
            {
                return Comments.ToList().Find(o => o.Key.Contains(equationName)).Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds a limit comment into the Structured Text when needed.
        /// </summary>
        /// <param name="keyComment">Comment key to add.</param>
        public void AddLimitComment(string keyComment)
        {
            // Converts the 0-based key back to a 1-based instance ("LIMIT2" gives 3) and, if that
            // threshold is loaded and the active configuration lacks the key, adds its description
            // there. A non-numeric suffix throws FormatException to the caller; no Backup is
            // taken.
            int limitIndex = int.Parse(keyComment.Substring("LIMIT".Length)) + 1;
            ThresholdObject limitObject = Thresholds.LoadThresholds().Find(o => o.Instance == limitIndex);

            if (limitObject != null && !Parameters.ActiveStructuredTextConfiguration.Comments.ContainsKey(keyComment))
            {
                Parameters.ActiveStructuredTextConfiguration.Comments.Add(keyComment, GetLimitDescription(limitObject));
            }
        }

        /// <summary>
        /// Gets the descrition for the ThresholdObject.
        /// </summary>
        /// <param name="thresholdObject">ThresholdObject with all properties values.</param>
        /// <returns>String with the description.</returns>
        public string GetLimitDescription(ThresholdObject thresholdObject)
        {
            // The field order must stay as it is, because UpdateValueThresholds replaces field 2
            // and UpdateSourceRef field 3 of this " | "-joined string; LevMod 1 maps to RISE and
            // any other value to FALL.
            string derivative = thresholdObject.IsDerivative ? "DERIVATIVE" : "NOT_DERIVATIVE";
            string levMod = thresholdObject.LevMod == 1 ? "RISE" : "FALL";
            return string.Format("{0} | {1} | {2} | {3}", levMod, derivative, thresholdObject.ValueUI, thresholdObject.SrcRefValue);
        }

        /// <summary>
        /// Updates the comments into Comment list including the output description.
        /// </summary>
        private void UpdateCommentList()
        {
            // Collects each LIMIT name still referenced in Content, Equations or OUT recorder
            // comments, then deletes LIMIT comments outside that set, so a threshold's description
            // survives Serialize only while something uses it.
            List<string> limitList = new List<string>();
            string riseLimit = "RISE ( LIMIT";

            List<string> recorders = new List<string>();

            // Recorder outputs are named "OUT" plus each value of Constants.MatrixRecorderIndex.
            foreach(var pair in Constants.MatrixRecorderIndex)
            {
                var denom = pair.Value;
                var denomStr = denom.ToString();
                var outputName = string.Format("{0}{1}", "OUT", denomStr);
                recorders.Add(outputName);
            }

            Action<string, string> GetLimitList = (lValue, rValue) =>
            {
                // Under a recorder output a limit counts only inside a term starting "RISE (
                // LIMIT"; elsewhere the term itself must start with "LIMIT". For a recorder output
                // with terms ["RISE ( LIMIT1 )", "LIMIT4"], LIMIT1 is kept and LIMIT4 is not.
                if (!(recorders.Contains(lValue) ? rValue.StartsWith(riseLimit) : rValue.StartsWith("LIMIT")))
                {
                    return;
                }

                string limitName = GetThresholdName(rValue);

                if (limitList.Contains(limitName))
                {
                    return;
                }

                limitList.Add(limitName);
            };

            foreach (KeyValuePair<string, List<string>> content in Content)
            {
                foreach (string item in content.Value)
                {
                    GetLimitList(content.Key, item);
                }
            }

            foreach (KeyValuePair<string, string> equation in Equations)
            {
                // Expressions are split on single spaces, so "RISE ( LIMIT3 )" inside an equation
                // yields the bare token "LIMIT3", which counts because equation names are not
                // recorder outputs.
                foreach (string item in equation.Value.Split(' '))
                {
                    GetLimitList(equation.Key, item);
                }
            }

            foreach (string recorder in Comments.Keys.Where(o => o.Contains("OUT")))
            {
                foreach (string item in GetVariableList(Comments[recorder]))
                {
                    GetLimitList(recorder, item);
                }
            }

            // Removal goes through a second list because a SortedDictionary cannot be changed
            // while its keys are being enumerated.
            List<string> limitsToRemove = new List<string>();
            foreach (string limit in Comments.Keys)
            {
                if (limit.StartsWith("LIMIT") && !limitList.Contains(limit))
                {
                    limitsToRemove.Add(limit);
                }
            }

            if (limitsToRemove.Count > 0)
            {
                foreach (string limit in limitsToRemove)
                {
                    Comments.Remove(limit);
                }
            }
        }

        /// <summary>
        /// Get the thershold name.
        /// </summary>
        /// <param name="variable">Variable expression.</param>
        private string GetThresholdName(string variable)
        {
            // Trims spaces and ')' from both ends, then splits on " ( ": "RISE ( LIMIT3 )" gives
            // ["RISE", "LIMIT3"] and returns "LIMIT3"; a bare "LIMIT3" has one part and is
            // returned unchanged.
            string[] expression = variable.Trim(new char[] { ' ', ')' }).Split(new string[] { " ( " }, StringSplitOptions.RemoveEmptyEntries);
            if (expression.Length == 2)
            {
                return expression[1];
            }

            return variable;
        }

        /// <summary>
        /// Checks whether the variable expression references the given name as a whole token.
        /// </summary>
        /// <param name="variable">Variable expression.</param>
        /// <param name="name">Name to search.</param>
        private static bool ContainsName(string variable, string name)
        {
            // Splits on spaces and parentheses, so "RISE ( LIMIT1 )" yields the tokens RISE and
            // LIMIT1 and matches "LIMIT1" but not "LIMIT10".
            return variable.Split(new char[] { ' ', '(', ')' }, StringSplitOptions.RemoveEmptyEntries).Contains(name);
        }
        #endregion methods
    }
}
