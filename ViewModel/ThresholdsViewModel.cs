/*
 * Holds the thresholds being edited in a dialog, grouped by measure type, and merges the groups
 * into one flat list that drives a remaining-slot counter and its warning colour. OkClick checks
 * the values, compares the edited list with the thresholds reloaded from storage, and updates the
 * structured-text logic whose comment keys start with "LIMIT" before saving. CancelClick puts back
 * the list and the logic backup taken in the constructor. RemoveAllThresholds clears everything at
 * once after confirmation, and then takes new backups so a later Cancel cannot bring the removed
 * thresholds back.
 */
using DR60Configurator.Model;
using DR60Configurator.Objects;
using DR60Configurator.Util;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Properties = DR60Configurator.Util.Properties;

namespace DR60Configurator.ViewModel
{
    public class ThresholdsViewModel : Components.Base.ViewModel.ControlViewModelBase
    {
        private static readonly Logger logger = LogManager.GetLogger("ViewModel.ThresholdsViewModel");
        /// <summary>
        /// Used only to expand lists with GetCompleteThresholdList and to save them.
        /// </summary>
        private Thresholds thresholdsModel;
        /// <summary>
        /// Flat list of every threshold in the dialog; UpdateList replaces it with a new list
        /// rather than changing it in place.
        /// </summary>
        private List<ThresholdObject> thresholdList;
        /// <summary>
        /// Slots still free; ForegroundColor and Count are both derived from it.
        /// </summary>
        private int countAvailable;
        /// <summary>
        /// Separate list taken at construction and given back by CancelClick; RemoveAllThresholds
        /// empties it.
        /// </summary>
        private List<ThresholdObject> backupList;
        /// <summary>
        /// One list per measure type; UpdateList concatenates these to rebuild thresholdList.
        /// </summary>
        private Dictionary<MeasuresType, List<ThresholdObject>> AllThresholdObject;

        public string FundamentalMeasuresLabel => Properties.Resources.Fundamental_Measures;
        public string BasicMeasuresLabel => Properties.Resources.Basic_Measures;
        public string DerivativeMeasuresLabel => Properties.Resources.Derivative_Measures;
        public string OtherMeasuresLabel => Properties.Resources.Other_Measures;
        public string SinglePhaseMeasuresLabel => Properties.Resources.Single_Phase_Measures;
        public string SinglePhaseDerivativeMeasuresLabel => $"{Properties.Resources.Single_Phase_Measures} ({Properties.Resources.Derivative})";
        public string TransducerMeasuresLabel => Properties.Resources.Transducer_Measures;
        public string RemoveAllLabel => Properties.Resources.Remove_All;
        public string AvailableThresholdsLabel => Properties.Resources.Available_Thresholds;
        public string AdvancedLabel => $"{Properties.Resources.Advanced}...";

        /// <summary>
        /// Black while at least one slot is free, red at zero or below; the count goes negative
        /// when more than 1696 slots are used.
        /// </summary>
        public Brush ForegroundColor
        {
            get
            {
                if (countAvailable > 0)
                {
                    return Brushes.Black;
                }

                return Brushes.Red;
            }
        }

        public List<ThresholdObject> ThresholdList
        {
            get { return thresholdList; }
            set { thresholdList = value; }
        }

        public int Count
        {
            get
            {
                return countAvailable;
            }
            // ForegroundColor depends on this value, so both change notifications are raised
            // together.
            set
            {
                countAvailable = value;
                RaisePropertyChanged("Count");
                RaisePropertyChanged("ForegroundColor");
            }
        }

        public ThresholdsViewModel()
        {
            thresholdsModel = new Thresholds();
            AllThresholdObject = new Dictionary<MeasuresType, List<ThresholdObject>>();
            // Both lists start with the same thresholds, but they are separate List instances, so
            // replacing thresholdList later leaves backupList as it was.
            thresholdList = new List<ThresholdObject>(Thresholds.LoadThresholds());
            backupList = new List<ThresholdObject>(thresholdList);
            // The logic is backed up here so CancelClick can undo logic edits made while the
            // dialog is open. RemoveAllThresholds applies at once and takes the backups again.
            Parameters.ActiveStructuredTextConfiguration.Backup();
            // The groups start empty. Until a group has been sent through UpdateList, the rebuilt
            // thresholdList holds only the groups received so far.
            AllThresholdObject.Add(MeasuresType.FundamentalMeasures, new List<ThresholdObject>());
            AllThresholdObject.Add(MeasuresType.BasicMeasures, new List<ThresholdObject>());
            AllThresholdObject.Add(MeasuresType.DerivativeMeasures, new List<ThresholdObject>());
            AllThresholdObject.Add(MeasuresType.OtherMeasures, new List<ThresholdObject>());
            AllThresholdObject.Add(MeasuresType.Transducer, new List<ThresholdObject>());
            AllThresholdObject.Add(MeasuresType.SinglePhase, new List<ThresholdObject>());
            // Same total that UpdateCount subtracts from; it is not reduced for the loaded
            // thresholds until UpdateCount runs.
            countAvailable = 1696;
        }

        public bool AnalogChannelsEnabled
        {
            get { return (DR60Constants.ACTIVE_ANALOG_INPUTS > 0); }
        }

        public bool TransducerChannelsEnabled
        {
            get { return (DR60Constants.ACTIVE_TRANSDUCER_INPUTS > 0); }
        }

        /// <summary>
        /// Returns true only when the user answers Yes and either no "LIMIT" logic exists or
        /// removing that logic succeeds; on false the caller's list is left as it was.
        /// </summary>
        public bool RemoveAllThresholds()
        {
            bool anyLogicAssociated = false;

            string messageTosShow = Properties.Resources.Do_you_really_want_to_remove_all_thresholds;

            try
            {
                // Any comment key starting with "LIMIT" counts as a threshold used in logic, so
                // the stronger warning is shown and the logic is removed first.
                if (Parameters.ActiveStructuredTextConfiguration.Comments.Keys.ToList().Exists(o => o.StartsWith("LIMIT")))
                {
                    messageTosShow = $"{Properties.Resources.There_are_thresholds_that_are_being_used_in_a_logic} {Properties.Resources.Continuing_this_action_the_logic_linked_will_be_removed}\n{Properties.Resources.Do_you_really_want_to_remove_all_thresholds}";
                    anyLogicAssociated = true;
                }

                if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(messageTosShow) == Services.MessageBoxResult.Yes)
                {
                    bool resultAssociation = false;

                    if (anyLogicAssociated)
                    {
                        resultAssociation = Parameters.ActiveStructuredTextConfiguration.RemoveThresholds(thresholdsModel.GetCompleteThresholdList(thresholdList));
                    }

                    // If the logic removal reports failure, the thresholds are kept so that logic
                    // and thresholds stay consistent.
                    if (!anyLogicAssociated || resultAssociation)
                    {
                        thresholdList = new List<ThresholdObject>();
                        Thresholds.RemoveAllThresholds();
                        // The view ends the edit here, so a later Cancel must not restore the
                        // removed thresholds' logic.
                        backupList = new List<ThresholdObject>();
                        Parameters.ActiveStructuredTextConfiguration.Backup();
                        return true;
                    }
                }

                return false;
            }
            catch (Exception exception)
            {
                // Exceptions are logged and shown to the user; the method then reports false, as
                // if nothing was removed.
                logger.ErrorException("Error removing all thresholds.", exception);
                GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.Unable_to_remove_the_thresholds);
                return false;
            }
        }

        /// <summary>
        /// Each threshold takes one slot, and one whose SrcRefValue contains "phsA." takes two
        /// more. For example, three thresholds with one "phsA." entry give countReduce 5 and Count
        /// 1691.
        /// </summary>
        public void UpdateCount()
        {
            int countReduce = thresholdList.Count;

            foreach (ThresholdObject item in thresholdList)
            {
                if (item.SrcRefValue.Contains("phsA."))
                {
                    countReduce += 2;
                }
            }

            // Assigning through the property raises the Count and ForegroundColor notifications.
            Count = 1696 - countReduce;
        }

        /// <summary>
        /// A null bound skips that side of the check; the method stops at the first threshold
        /// outside its range.
        /// </summary>
        public bool HasInvalidValues()
        {
            foreach (ThresholdObject item in thresholdList)
            {
                if ((item.MaxValue != null && item.ValueUI > item.MaxValue) || (item.MinValue != null && item.ValueUI < item.MinValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Order matters: values are checked first, logic is then made consistent with the stored
        /// thresholds, and only then is the new list saved and the edit ended.
        /// </summary>
        protected override void OkClick()
        {
            try
            {
                if (HasInvalidValues())
                {
                    GetService<Services.IMessageBoxService>().ShowErrorMessage(Properties.Resources.There_are_thresholds_with_invalid_values);
                    return;
                }

                // Reloaded from storage, so it still holds the thresholds as they were before this
                // dialog's edits, which is the baseline for the comparison.
                List<ThresholdObject> fileExist = new List<ThresholdObject>(Thresholds.LoadThresholds());

                if (Parameters.ActiveStructuredTextConfiguration.Comments.Keys.ToList().Exists(o => o.StartsWith("LIMIT")))
                {
                    string messageTosShow = $"{Properties.Resources.There_are_thresholds_that_are_being_used_in_a_logic_that_were_removed_and_or_whose_values_have_changed}\n{Properties.Resources.The_logic_linked_will_be_updated}";
                    // Comment keys have the form "LIMIT" plus a number. The number plus one is the
                    // threshold instance, so "LIMIT0" maps to instance 1. A suffix that is not
                    // numeric makes int.Parse throw, and the catch below reports it.
                    List<string> logics = Parameters.ActiveStructuredTextConfiguration.Comments.Keys.ToList().FindAll(o => o.StartsWith("LIMIT"));
                    List<int> instancesUsed = new List<int>();

                    foreach (string item in logics)
                    {
                        instancesUsed.Add(int.Parse(item.Substring("LIMIT".Length)) + 1);
                    }

                    List<ThresholdObject> listAfterModify = new List<ThresholdObject>(thresholdList);
                    // Removals are looked for among all stored thresholds, while value updates are
                    // limited to the instances used in logic.
                    List<ThresholdObject> listToRemove = GetInstancesToRemove(fileExist, listAfterModify);
                    List<ThresholdObject> listToUpdate = GetListWithValueChanged(instancesUsed, fileExist, listAfterModify);

                    if (listToRemove.Count > 0 || listToUpdate.Count > 0)
                    {
                        // The info message appears only when logic will actually change.
                        GetService<Services.IMessageBoxService>().ShowInfoMessage(messageTosShow);
                    }

                    if (listToRemove.Count > 0)
                    {
                        Parameters.ActiveStructuredTextConfiguration.RemoveThresholds(thresholdsModel.GetCompleteThresholdList(listToRemove));
                    }

                    if (listToUpdate.Count > 0)
                    {
                        Parameters.ActiveStructuredTextConfiguration.UpdateValueThresholds(thresholdsModel.GetCompleteThresholdList(listToUpdate));
                    }
                }

                // Saving happens even when no logic was linked; the edit ends only if the save
                // does not throw.
                thresholdsModel.SaveThresholds(thresholdsModel.GetCompleteThresholdList(thresholdList));
                RaiseEditEnded();
            }
            catch (Exception exception)
            {
                // On failure the dialog stays open and only the exception message is shown.
                GetService<Services.IMessageBoxService>().ShowErrorMessage(exception.Message);
            }
        }

        /// <summary>
        /// Nothing is reverted unless the user confirms the cancel.
        /// </summary>
        protected override void CancelClick()
        {
            if (GetService<Services.IMessageBoxService>().ShowQuestionMessage(Properties.Resources.Cancel_Edition) == Services.MessageBoxResult.Yes)
            {
                thresholdList = backupList;
                Parameters.ActiveStructuredTextConfiguration.Restore();
                RaiseEditEnded();
            }
        }

        /// <summary>
        /// Replaces one group, then rebuilds the flat list and recounts. The dictionary indexer
        /// adds the key if it is missing, so any MeasuresType is accepted.
        /// </summary>
        public void UpdateList(MeasuresType measuresType, List<ThresholdObject> thresholdsReceived)
        {
            AllThresholdObject[measuresType] = thresholdsReceived;
            thresholdList = new List<ThresholdObject>();

            foreach (KeyValuePair<MeasuresType, List<ThresholdObject>> pair in AllThresholdObject)
            {
                thresholdList.AddRange(pair.Value);
            }

            UpdateCount();
        }

        /// <summary>
        /// Returns stored thresholds whose Instance no longer appears in the edited list, matching
        /// by Instance only. Names with "phsB" or "phsC" are skipped; "phsBC" and "phsCA" also
        /// contain one of these.
        /// </summary>
        private List<ThresholdObject> GetInstancesToRemove(List<ThresholdObject> oldList, List<ThresholdObject> newList)
        {
            List<ThresholdObject> toRemoveList = new List<ThresholdObject>();

            foreach (ThresholdObject item in oldList)
            {
                if (!item.Name.Contains("phsB") && !item.Name.Contains("phsC") && !item.Name.Contains("phsBC") && !item.Name.Contains("phsCA") && !newList.Exists(o => o.Instance == item.Instance))
                {
                    toRemoveList.Add(item);
                }
            }

            return toRemoveList;
        }

        /// <summary>
        /// Looks only at instances used in logic and returns the edited objects whose ValueUI
        /// differs from the stored one. Instances missing from newList are left to
        /// GetInstancesToRemove.
        /// </summary>
        private List<ThresholdObject> GetListWithValueChanged(List<int> instancesUsed, List<ThresholdObject> oldList, List<ThresholdObject> newList)
        {
            List<ThresholdObject> toUpdateList = new List<ThresholdObject>();

            List<ThresholdObject> oldListToUpdate = oldList.FindAll(o => instancesUsed.Exists(p => p == o.Instance));

            List<ThresholdObject> newListToUpdate = newList.FindAll(o => instancesUsed.Exists(p => p == o.Instance));

            foreach (var item in oldListToUpdate)
            {
                var list = newListToUpdate.Find(o => o.Instance == item.Instance);

                if (list != null)
                {
                    if (list.ValueUI != item.ValueUI)
                    {
                        toUpdateList.Add(list);
                    }
                }
            }

            return toUpdateList;
        }
    }
}
