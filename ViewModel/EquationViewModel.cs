/*
 * Drives an equation editor. It lists the saved equations, lets the user start a new one or edit
 * or delete the selected one, and builds an expression as space-separated tokens of operands and
 * logic operators. Every token append or removal goes through EditExpressionText, which re-reads
 * the last token with ReadLastItem and then recomputes the enabled button groups with
 * UpdateEnabledList; that step can itself append an opening parenthesis or a parameter separator.
 * OkClick compiles through CompileExpression, saves the whole list through Equation, and reloads
 * equations and operands. SelectedPreFilter and Filter narrow the operand list through
 * ApplyFilters, which draws on allOperands and the logic-node associations.
 */
using Components.Base.ViewModel;
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using IEC61850.SCL;
using Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Commands;

namespace DR60Configurator.ViewModel
{
    public class EquationViewModel : ControlViewModelBase
    {
        #region Properties

        /// <summary>
        /// Captions come from the localized resources and are re-read on each get.
        /// </summary>
        public string EquationLabel
        {
            get { return Util.Properties.Resources.Equation; }
        }

        public string DescriptionLabel
        {
            get { return Util.Properties.Resources.Description; }
        }

        public string NewLabel
        {
            get { return Util.Properties.Resources.New; }
        }

        public string EditLabel
        {
            get { return Util.Properties.Resources.Edit; }
        }

        public string DeleteLabel
        {
            get { return Util.Properties.Resources.Delete; }
        }

        public string ExpressionLabel
        {
            get { return Util.Properties.Resources.Expression; }
        }

        public string PreFilterLabel
        {
            get { return Util.Properties.Resources.Pre_Filter; }
        }

        public string FilterLabel
        {
            get { return Util.Properties.Resources.Filter; }
        }

        public string LogicOperandsLabel
        {
            get { return Util.Properties.Resources.Logic_Operands; }
        }

        public string LogicOperatorsLabel
        {
            get { return Util.Properties.Resources.Logic_Operators; }
        }

        public string AddOperandLabel
        {
            get { return Util.Properties.Resources.Add_Operand; }
        }

        /// <summary>
        /// Operator captions are the same Constants strings that UpdateEnabledList and
        /// EditExpressionText compare expression tokens against.
        /// </summary>
        public string NotLabel
        {
            get { return Constants.NotOperator; }
        }

        public string RiseLabel
        {
            get { return Constants.RaiseOperator; }
        }

        public string FallLabel
        {
            get { return Constants.FallOperator; }
        }

        public string AndLabel
        {
            get { return Constants.AndOperator; }
        }

        public string OrLabel
        {
            get { return Constants.OrOperator; }
        }

        public string XorLabel
        {
            get { return Constants.XorOperator; }
        }

        public string LatchLabel
        {
            get { return Constants.LatchOperator; }
        }

        public string ParenthesisOpenLabel
        {
            get { return Constants.ParenthesisOpen; }
        }

        public string ParenthesisCloseLabel
        {
            get { return Constants.ParenthesisClose; }
        }

        public string DeleteExpressionLabel
        {
            get { return Util.Properties.Resources.Delete_Expression; }
        }

        public string CompileLabel
        {
            get { return Util.Properties.Resources.Compile; }
        }

        public string SavedEquationsLabel
        {
            get { return Util.Properties.Resources.Saved_Equations; }
        }

        private ObservableCollection<EquationObject> equationItemSource;
        public ObservableCollection<EquationObject> EquationItemSource
        {
            get { return equationItemSource; }
            set
            {
                equationItemSource = value;
                RaisePropertyChanged(() => EquationItemSource);
            }
        }

        private List<string> operandItemSource;
        public List<string> OperandsItemSource
        {
            get { return operandItemSource; }
            set
            {
                operandItemSource = value;
                RaisePropertyChanged(() => OperandsItemSource);
            }
        }

        /// <summary>
        /// A new dictionary is built on every get. Its keys 0 to 4 are the values that ApplyFilters
        /// switches on when SelectedPreFilter changes.
        /// </summary>
        public Dictionary<int, string> PreFilterItemSource
        {
            get
            {
                return new Dictionary<int, string>()
                {
                    { 0, Util.Properties.Resources.Custom },
                    { 1, Util.Properties.Resources.Thresholds },
                    { 2, Util.Properties.Resources.Goose_Inputs },
                    { 3, Util.Properties.Resources.Binary_Inputs },
                    { 4, Util.Properties.Resources.Equations }
                };
            }
        }

        private bool selectEquationPanelEnabled;
        public bool SelectEquationPanelEnabled
        {
            get { return selectEquationPanelEnabled; }
            set
            {
                selectEquationPanelEnabled = value;
                RaisePropertyChanged(() => SelectEquationPanelEnabled);
            }
        }

        /// <summary>
        /// Nullable: OkClick and DeleteEquationClick set it to false, while CancelClick sets it to
        /// null.
        /// </summary>
        private bool? editEquationPanelVisible;
        public bool? EditEquationPanelVisible
        {
            get { return editEquationPanelVisible; }
            set
            {
                editEquationPanelVisible = value;
                RaisePropertyChanged(() => EditEquationPanelVisible);
            }
        }

        private bool deleteEnabled;
        public bool DeleteEnabled
        {
            get { return deleteEnabled; }
            set
            {
                deleteEnabled = value;
                RaisePropertyChanged(() => DeleteEnabled);
            }
        }

        private EquationObject selectedEquation = null;
        public EquationObject SelectedEquation
        {
            get { return selectedEquation; }
            set
            {
                selectedEquation = value;
                // Delete is available exactly when an equation is selected, so clearing the
                // selection also disables it.
                DeleteEnabled = selectedEquation != null;
                RaisePropertyChanged(() => SelectedEquation);
            }
        }

        private int selectedPreFilter;
        private bool filterEnabled;
        public bool FilterEnabled
        {
            get { return filterEnabled; }
            set
            {
                filterEnabled = value;
                RaisePropertyChanged(() => FilterEnabled);
            }
        }

        public int SelectedPreFilter
        {
            get { return selectedPreFilter; }
            set
            {
                selectedPreFilter = value;

                // The free-text filter box is enabled only for the custom pre-filter. The other
                // pre-filters replace the operand list outright.
                FilterEnabled = selectedPreFilter == (int)FilterType.Custom;

                ApplyFilters(selectedPreFilter);

                RaisePropertyChanged(() => SelectedPreFilter);
            }
        }

        private string filter;
        public string Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                // ApplyFilters is called with its default type, so typing in the filter box always
                // applies the case-insensitive substring filter over all operands, whatever
                // SelectedPreFilter holds.
                ApplyFilters();
                RaisePropertyChanged(() => Filter);
            }
        }

        private string equationName = null;
        public string EquationName
        {
            get { return equationName; }
            set
            {
                equationName = value;
                RaisePropertyChanged(() => EquationName);
            }
        }

        private string equationDescription = null;
        public string EquationDescription
        {
            get { return equationDescription; }
            set
            {
                equationDescription = value;
                RaisePropertyChanged(() => EquationDescription);
            }
        }

        private string expressionText = null;
        public string ExpressionText
        {
            get { return expressionText; }
            set
            {
                expressionText = value;
                // Latch is offered only as the first item: any non-empty text disables it, and so
                // does null, since null is not equal to string.Empty.
                IsLatchEnabled = expressionText == string.Empty;
                RaisePropertyChanged(() => ExpressionText);
            }
        }

        public string ToolTipLatch
        {
            // The tooltip shows the latch argument order, reset first and then set.
            get { return string.Format("{0} ( reset, set)", Constants.LatchOperator); }
        }

        private bool isLatchEnabled;
        public bool IsLatchEnabled
        {
            get { return isLatchEnabled; }
            set
            {
                isLatchEnabled = value;
                RaisePropertyChanged(() => IsLatchEnabled);
            }
        }

        private bool isUnaryEnabled;
        public bool IsUnaryEnabled
        {
            get { return isUnaryEnabled; }
            set
            {
                isUnaryEnabled = value;
                RaisePropertyChanged(() => IsUnaryEnabled);
            }
        }

        private bool isBinaryEnabled;
        public bool IsBinaryEnabled
        {
            get { return isBinaryEnabled; }
            set
            {
                isBinaryEnabled = value;
                RaisePropertyChanged(() => IsBinaryEnabled);
            }
        }

        private bool isOperandEnabled;
        public bool IsOperandEnabled
        {
            get { return isOperandEnabled; }
            set
            {
                isOperandEnabled = value;
                RaisePropertyChanged(() => IsOperandEnabled);
            }
        }

        private bool isParenthesisOpenEnabled;
        public bool IsParenthesisOpenEnabled
        {
            get { return isParenthesisOpenEnabled; }
            set
            {
                isParenthesisOpenEnabled = value;
                RaisePropertyChanged(() => IsParenthesisOpenEnabled);
            }
        }

        private bool isParenthesisCloseEnabled;
        public bool IsParenthesisCloseEnabled
        {
            get { return isParenthesisCloseEnabled; }
            set
            {
                isParenthesisCloseEnabled = value;
                RaisePropertyChanged(() => IsParenthesisCloseEnabled);
            }
        }

        /// <summary>
        /// Index of the last space found by ReadLastItem. EditExpressionText cuts the expression at
        /// this index to drop the last token. ReadLastItem leaves it unchanged when the expression
        /// is empty.
        /// </summary>
        private int positionOfLastWhitespace = 0;

        /// <summary>
        /// The token after the last space, or the whole text if there is no space.
        /// UpdateEnabledList bases its state on this token.
        /// </summary>
        private string lastItemAdded;

        /// <summary>
        /// Only the keys are used here, as the operand names offered in the list and matched by
        /// UpdateEnabledList.
        /// </summary>
        private Dictionary<string, string> allOperands;

        //list of all logic nodes will be used for obtained all Operands
        private Dictionary<string, tLN> associations;

        #endregion

        #region Constructor

        public EquationViewModel()
        {
            SelectEquationPanelEnabled = true;
            EquationItemSource = new ObservableCollection<EquationObject>(Equation.Load());
            allOperands = Equation.LoadOperands();
            associations = Equation.Associations;

            // Set through the field, and before SelectedPreFilter, so that ApplyFilters' default
            // branch sees an empty string rather than null when it runs from the setter below.
            filter = string.Empty;
            SelectedPreFilter = 0;

            // These branches write the backing field directly, replacing the list ApplyFilters
            // just produced without raising a change notification.
            if (allOperands.Keys.Count > 0)
            {
                operandItemSource = allOperands.Keys.ToList();
            }
            else
            {
                operandItemSource = new List<string>();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command is created lazily on first get and then reused.
        /// </summary>
        private ICommand newEquationCommand = null;
        public ICommand NewEquationCommand
        {
            get
            {
                if (newEquationCommand == null)
                {
                    newEquationCommand = new RelayCommand((param) => this.NewEquationClick());
                }
                return newEquationCommand;
            }
        }

        private ICommand editEquationCommand = null;
        public ICommand EditEquationCommand
        {
            get
            {
                if (editEquationCommand == null)
                {
                    editEquationCommand = new RelayCommand((param) => this.EditEquationClick());
                }
                return editEquationCommand;
            }
        }

        private ICommand deleteEquationCommand = null;
        public ICommand DeleteEquationCommand
        {
            get
            {
                if (deleteEquationCommand == null)
                {
                    deleteEquationCommand = new RelayCommand((param) => this.DeleteEquationClick());
                }
                return deleteEquationCommand;
            }
        }

        #endregion

        #region Private Methods

        private void NewEquationClick()
        {
            // Without any operand an expression cannot be built, so the editor does not open and
            // an info message is shown.
            if (allOperands.Keys.Count > 0)
            {
                int index = 0;
                if (equationItemSource.Count > 0)
                {
                    // The new number is the numeric suffix of the last equation in the list plus
                    // one, for example prefix+"4" gives prefix+"5"; an empty list gives
                    // prefix+"0". int.Parse throws if the suffix after the prefix is not an
                    // integer.
                    index = int.Parse(equationItemSource[equationItemSource.Count - 1].Name.Substring(Constants.EquationNamePrefix.Length)) + 1;
                }

                EquationName = string.Format("{0}{1}", Constants.EquationNamePrefix, index);
                EquationDescription = string.Empty;
                // Setting the text to empty also enables Latch through the ExpressionText setter.
                ExpressionText = string.Empty;
                lastItemAdded = string.Empty;
                SelectedEquation = null;

                Filter = string.Empty;
                SelectedPreFilter = 0;
                OperandsItemSource = allOperands.Keys.ToList();

                // With lastItemAdded empty, this takes the initial-state branch: unary, operand
                // and open parenthesis are enabled.
                UpdateEnabledList();

                EditEquationPanelVisible = true;

                SelectEquationPanelEnabled = false;

                RaiseEditStarted();
            }
            else
            {
                GetService<IMessageBoxService>().ShowInfoMessage(Util.Properties.Resources.There_is_no_operand_available);
            }
        }

        public void EditEquationClick()
        {
            EquationName = SelectedEquation.Name;
            EquationDescription = SelectedEquation.Description;
            // The stored expression value is converted to the space-separated UI form that the
            // token logic works on.
            ExpressionText = Equation.GetExpressionUI(SelectedEquation.ExpressionValue);

            Filter = string.Empty;
            SelectedPreFilter = 0;
            OperandsItemSource = allOperands.Keys.ToList();

            EditEquationPanelVisible = true;
            SelectEquationPanelEnabled = false;

            // ReadLastItem must run before UpdateEnabledList, which decides the button state from
            // lastItemAdded. It may also append a separator or parenthesis to the loaded text.
            ReadLastItem();
            UpdateEnabledList();

            RaiseEditStarted();
        }

        private void DeleteEquationClick()
        {
            // Logics that reference the equation block deletion. Their names are joined with ", "
            // (for example "L1, L2") in the message, and the method returns before the selection
            // and panel reset at the end.
            List<string> logicList = Parameters.ActiveStructuredTextConfiguration.GetEquationList(SelectedEquation.Name);            
            if (logicList.Count > 0)
            {
                string list = string.Empty;
                for (int i = 0; i < logicList.Count; i++)
                {
                    list += logicList[i];
                    if (i < logicList.Count - 1)
                    {
                        list += ", ";
                    }
                }
                GetService<IMessageBoxService>().ShowInfoMessage(string.Format(Util.Properties.Resources.The_selected_equation_is_being_used_in_and_cannot_be_removed, list));
                return;
            }
            else
            {
                string text = Util.Properties.Resources.Do_you_really_want_to_delete_the_selected_equation;
                         
                // A name found as a substring of any content line or comment of the active
                // configuration switches to a stronger confirmation warning that the linked logic
                // will be removed too.
                if (Parameters.ActiveStructuredTextConfiguration.Content.ToList().Exists(logic => logic.Value.ToList().Where(line => line.Contains(SelectedEquation.Name)).ToList().Count > 0) ||
                    Parameters.ActiveStructuredTextConfiguration.Comments.ToList().Exists(comment => comment.Value.Contains(SelectedEquation.Name)))
                {
                    text = string.Format("{0} {1}\n{2}",
                                                Util.Properties.Resources.The_selected_equation_is_being_used_in_a_logic,
                                                Util.Properties.Resources.Continuing_this_action_the_logic_linked_will_be_removed,
                                                Util.Properties.Resources.Do_you_really_want_to_delete_the_selected_equation);
                }

                if (GetService<IMessageBoxService>().ShowQuestionMessage(text, false) == MessageBoxResult.Yes)
                {
                    // Removal from the list and RaiseEditEnded happen only if the equation is in
                    // the list and in the configuration's Equations, and RemoveEquation returns
                    // true. RemoveEquation is reached only when the first two checks pass.
                    if (EquationItemSource.Contains(SelectedEquation) &&
                        Parameters.ActiveStructuredTextConfiguration.Equations.ContainsKey(SelectedEquation.Name) &&
                        Parameters.ActiveStructuredTextConfiguration.RemoveEquation(SelectedEquation))
                    {
                        EquationItemSource.Remove(SelectedEquation);
                        RaisePropertyChanged(() => EquationItemSource);
                        RaiseEditEnded();
                    }
                }
            }
            // Runs after the confirmation whether it was answered Yes or No.
            SelectedEquation = null;
            SelectEquationPanelEnabled = true;
            EditEquationPanelVisible = false;
        }

        protected override void OkClick()
        {
            if (string.IsNullOrEmpty(ExpressionText))
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.The_expression_can_not_be_empty);
                return;
            }

            // CompileExpression shows its own success or error message. On failure the method
            // returns and the edit panel stays open.
            if (CompileExpression())
            {
                if (SelectedEquation != null)
                {
                    // An edited equation is found by name and updated in place. Its name is never
                    // changed here.
                    EquationObject equ = EquationItemSource.ToList().Find(o => o.Name == SelectedEquation.Name);
                    equ.Description = EquationDescription;
                    equ.ExpressionValue = Equation.GetExpressionValue(ExpressionText);
                }
                else
                {
                    EquationItemSource.Add(GetEquationObject());
                }

                // The whole list is saved. Operands are reloaded afterwards so later filtering and
                // token checks use the post-save set.
                Equation.Save(EquationItemSource.ToList());

                allOperands = Equation.LoadOperands();
            }
            else
            {
                return;
            }

            SelectedEquation = null;
            EditEquationPanelVisible = false;
            SelectEquationPanelEnabled = true;
            // The list is replaced with a freshly loaded collection, so it no longer holds the
            // instances edited above.
            EquationItemSource = new ObservableCollection<EquationObject>(Equation.Load());

            // MustSave is set only when the active configuration reports a difference. It is never
            // cleared here.
            if (Parameters.ActiveStructuredTextConfiguration.HasDifference())
            {
                Parameters.MustSave = true;
            }
            RaiseEditEnded();
        }

        protected override void CancelClick()
        {
            if (GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
            {
                SelectedEquation = null;
                EditEquationPanelVisible = null;
                SelectEquationPanelEnabled = true;
                RaiseEditEnded();
            }
        }

        /// <summary>
        /// Only one action runs per call, checked in this order: append text, then delete all, then
        /// delete the last item. Each appended token gets a leading space, so the text starts with
        /// a space: "" becomes " A", then " A AND".
        /// </summary>
        public void EditExpressionText(string text = "", bool deleteAllText = false, bool deleteLastItem = false)
        {
            if (text != string.Empty)
            {
                ExpressionText += string.Format(" {0}", text);
            }
            else if (deleteAllText)
            {
                if (ExpressionText != string.Empty && GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Do_you_really_want_to_delete_all_expression, false) == MessageBoxResult.Yes)
                {
                    ExpressionText = string.Empty;
                }
            }
            else if (deleteLastItem)
            {
                if (ExpressionText != string.Empty && GetService<IMessageBoxService>().ShowQuestionMessage(Util.Properties.Resources.Do_you_really_want_to_delete_the_last_item_of_expression, false) == MessageBoxResult.Yes)
                {
                    // Trace for " NOT (": the last space is at 4, so the text is cut to " NOT".
                    // The re-read last token is "NOT", which matches the second check, so the text
                    // is cut again at 0 to "".
                    ReadLastItem();

                    string lastLastItemAdded = lastItemAdded;

                    ExpressionText = ExpressionText.Substring(0, positionOfLastWhitespace);

                    ReadLastItem();

                    if (lastItemAdded != string.Empty)
                    {
                        // A second token is removed in two cases. If the removed token held the
                        // separator, the operand before it goes too. If the new last token is a
                        // latch or unary operator, it goes along with the parenthesis that
                        // UpdateEnabledList added after it.
                        if (lastLastItemAdded.Contains(Constants.ParameterSeparator.Trim()) ||
                            lastItemAdded.Contains(Constants.LatchOperator) ||
                            lastItemAdded.Contains(Constants.NotOperator) ||
                            lastItemAdded.Contains(Constants.FallOperator) ||
                            lastItemAdded.Contains(Constants.RaiseOperator))
                        {
                            ExpressionText = ExpressionText.Substring(0, positionOfLastWhitespace);
                        }
                    }
                }
            }

            // Runs after every branch, so the button state always matches the final text,
            // including any token auto-appended by UpdateEnabledList.
            ReadLastItem();
            UpdateEnabledList();

            RaiseEditStarted();
        }

        public bool CompileExpression()
        {
            // Only the counts of '(' and ')' characters are compared, not their order. A mismatch
            // stops here, before Equation.Compile is called.
            int countOpenPar = ExpressionText.Count(f => f == '(');
            int countClosePar = ExpressionText.Count(f => f == ')');

            if (countOpenPar != countClosePar)
            {
                GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.It_is_missing_parenthesis_in_the_expression);
                return false;
            }
            else
            {
                // The editor fields are compiled as a temporary EquationObject, not the stored
                // one.
                if (Equation.Compile(GetEquationObject()))
                {
                    GetService<IMessageBoxService>().ShowInfoMessage(Util.Properties.Resources.The_equation_was_built_sucessfully);
                    return true;
                }
                else
                {
                    GetService<IMessageBoxService>().ShowErrorMessage(Util.Properties.Resources.Unable_to_compile_the_equation_Please_check_the_log);
                    return false;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Empty text clears lastItemAdded and returns early, leaving positionOfLastWhitespace
        /// unchanged. Text with no space yields the whole string as the last item.
        /// </summary>
        private void ReadLastItem()
        {
            if (ExpressionText == string.Empty)
            {
                lastItemAdded = string.Empty;
                return;
            }

            positionOfLastWhitespace = ExpressionText.LastIndexOf(' ');
            if (positionOfLastWhitespace > -1)
            {
                lastItemAdded = ExpressionText.Substring(positionOfLastWhitespace + 1);
            }
            else
            {
                lastItemAdded = ExpressionText;
            }
        }

        /// <summary>
        /// Acts as a small state machine on the last token. An operand, a closing parenthesis or a
        /// latch's second argument expects a binary operator or a close. An opening parenthesis or
        /// a binary operator expects an operand, a unary operator or an open. A token that is
        /// neither an operand nor in OperatorsList leaves all flags as they were.
        /// </summary>
        private void UpdateEnabledList()
        {
            if (lastItemAdded != string.Empty)
            {
                if (allOperands.Keys.Contains(lastItemAdded))
                {
                    // A latch with no " , " yet means the operand just added is the latch's first
                    // argument. The separator is appended and a second argument is expected.
                    if (ExpressionText.Contains(Constants.LatchOperator) && !ExpressionText.Contains(" , "))
                    {
                        ExpressionText += Constants.ParameterSeparator;

                        IsUnaryEnabled = true;
                        IsBinaryEnabled = false;
                        IsOperandEnabled = true;
                        IsParenthesisOpenEnabled = true;
                        IsParenthesisCloseEnabled = false;
                    }
                    else
                    {
                        IsUnaryEnabled = false;
                        IsBinaryEnabled = true;
                        IsOperandEnabled = false;
                        IsParenthesisOpenEnabled = false;
                        UpdateParenthesisCloseEnabled();
                    }
                    return;
                }
                else if (Constants.OperatorsList.Contains(lastItemAdded))
                {
                    switch (lastItemAdded)
                    {
                        case Constants.ParenthesisOpen:
                            {
                                IsUnaryEnabled = true;
                                IsBinaryEnabled = false;
                                IsOperandEnabled = true;
                                IsParenthesisOpenEnabled = true;
                                IsParenthesisCloseEnabled = false;
                                break;
                            }
                        case Constants.ParenthesisClose:
                            {
                                IsUnaryEnabled = false;
                                IsBinaryEnabled = true;
                                IsOperandEnabled = false;
                                IsParenthesisOpenEnabled = false;
                                UpdateParenthesisCloseEnabled();
                                break;
                            }
                        case Constants.LatchOperator:
                            {
                                // The parenthesis after the latch is appended automatically. Only
                                // a plain operand may follow as the first argument. The flags set
                                // here already describe the state after that "(", because
                                // lastItemAdded is not re-read.
                                ExpressionText += string.Format(" {0}", Constants.ParenthesisOpen);
                                IsUnaryEnabled = false;
                                IsBinaryEnabled = false;
                                IsOperandEnabled = true;
                                IsParenthesisOpenEnabled = false;
                                IsParenthesisCloseEnabled = false;
                                break;
                            }
                        case Constants.NotOperator:
                        case Constants.RaiseOperator:
                        case Constants.FallOperator:
                            {
                                // NOT, rise and fall get their "(" appended automatically. Another
                                // unary operator or an operand may follow, but a second "(" may
                                // not.
                                ExpressionText += string.Format(" {0}", Constants.ParenthesisOpen);
                                IsUnaryEnabled = true;
                                IsBinaryEnabled = false;
                                IsOperandEnabled = true;
                                IsParenthesisOpenEnabled = false;
                                IsParenthesisCloseEnabled = false;
                                break;
                            }
                        case Constants.AndOperator:
                        case Constants.OrOperator:
                        case Constants.XorOperator:
                            {
                                IsUnaryEnabled = true;
                                IsBinaryEnabled = false;
                                IsOperandEnabled = true;
                                IsParenthesisOpenEnabled = true;
                                IsParenthesisCloseEnabled = false;
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
            else
            {
                IsUnaryEnabled = true;
                IsBinaryEnabled = false;
                IsOperandEnabled = true;
                IsParenthesisOpenEnabled = true;
                IsParenthesisCloseEnabled = false;
            }
        }

        /// <summary>
        /// Close is enabled while opens outnumber closes, for example "( ( A )" gives 2 &gt; 1.
        /// When closes outnumber opens, the flag is left unchanged.
        /// </summary>
        private void UpdateParenthesisCloseEnabled()
        {
            int countOpenPar = ExpressionText.Count(f => f == '(');
            int countClosePar = ExpressionText.Count(f => f == ')');

            if (countOpenPar > countClosePar)
            {
                IsParenthesisCloseEnabled = true;
            }
            else if (countOpenPar == countClosePar)
            {
                IsParenthesisCloseEnabled = false;
            }
        }

        private EquationObject GetEquationObject()
        {
            // Builds the stored form from the editor fields, converting the UI text with
            // Equation.GetExpressionValue. It serves both compilation and adding a new equation.
            return new EquationObject
            {
                Name = EquationName,
                Description = EquationDescription,
                ExpressionValue = Equation.GetExpressionValue(ExpressionText)
            };
        }

        private void ApplyFilters(int type = 0)
        {
            switch (type) // 0 - Custom (Write a filter), 1 - RADR (Thresholds), 2 - Logical Node of Operand type (GOOSE), 3 - Logical Node of Operand type (Binary Inputs), 4 - Equations
            {
                case 1:
                    {
                        // Cases 1 to 3 select keys from the logic-node associations by lnClass or
                        // by lnType, with lnType compared case-insensitively through ToUpper. Case
                        // 4 picks operand names starting with "EQ".
                        OperandsItemSource = associations.Where(o => o.Value.lnClass == Constants.RADRClass).Select(o => o.Key).ToList();
                        break;
                    }
                case 2:
                    {
                        OperandsItemSource = associations.Where(o => o.Value.lnType.ToUpper() == Constants.GGIO_GOOSE.ToUpper()).Select(o => o.Key).ToList();
                        break;
                    }
                case 3:
                    {
                        OperandsItemSource = associations.Where(o => o.Value.lnType.ToUpper() == Constants.GGIO_DIGITAL.ToUpper()).Select(o => o.Key).ToList();
                        break;
                    }
                case 4:
                    {
                        OperandsItemSource = allOperands.Keys.ToList().FindAll(o => o.StartsWith("EQ"));
                        break;
                    }
                default:
                    {
                        // Covers 0 and any unlisted value. A non-empty filter keeps operands that
                        // contain it case-insensitively, so "eq" matches "EQ1"; an empty filter
                        // keeps all operands.
                        if (filter != string.Empty)
                        {
                            OperandsItemSource = allOperands.Keys.ToList().FindAll(o => o.ToUpper().Contains(filter.ToUpper()));
                        }
                        else
                        {
                            OperandsItemSource = allOperands.Keys.ToList();
                        }
                        break;
                    }
            }
        }
        #endregion
    }
}
