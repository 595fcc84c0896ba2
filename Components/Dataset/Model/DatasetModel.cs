/*
 * Reads and edits the DataSet entries of an SCL logical device's LN0, converting between SCL
 * tDataSet/tFCDA objects and the editor's DatasetObject form. Static methods load, build,
 * name-check and prune datasets. Pruning runs in two steps: ValidateDatasets builds trimmed copies
 * of datasets whose FCDA entries no longer point at an existing device, LN or DO, and
 * UpdateDatasets writes those copies back. UpdateDatasets then deletes datasets left empty,
 * together with the report, GOOSE and SV control blocks and communication entries that use them.
 * Instance methods work on the device given to the constructor, changing its arrays in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.IEC61850.Util;
using IEC61850.SCL;
using NLog;
using OpenSCL;
using Object = OpenSCL.Object;

namespace Components.Dataset.Model
{
	public class DatasetModel
	{
		#region Fields

		private static Logger logger = LogManager.GetLogger("Components.Dataset.Model.DatasetModel");

		/// <summary>
		/// Upper bound checked by ValidateNewDataset; a device may hold fewer datasets than this
		/// value, never as many.
		/// </summary>
		private int allowedDatasetMaxNumber;
		/// <summary>
		/// Logical device whose LN0 arrays the instance methods read and replace in place.
		/// </summary>
		private tLDevice device;

		#endregion

		#region Static public methods

		/// <summary>
		/// Converts each FCDA through FCDAModel.CreateFCDA; any exception is logged and null is
		/// returned instead of a partial dataset.
		/// </summary>
		public static tDataSet CreateDataset(DatasetObject dataset)
		{
			try
			{
				var newDataset = new tDataSet
				{
					name = dataset.DatasetName,
					desc = dataset.DatasetDesc,
					FCDA = dataset.ListFCDA.Select(f => FCDAModel.CreateFCDA(f)).ToArray()
				};

				return newDataset;
			}
			catch (Exception e)
			{
				logger.ErrorException("Error creating Dataset node.", e);
				return null;
			}
		}

		/// <summary>
		/// Case-insensitive check that no other dataset already uses the name. When editing,
		/// editName excludes the dataset's own current name, so renaming "DS1" to "ds1" with
		/// editName "DS1" still passes. A device with no DataSet array accepts any name.
		/// </summary>
		public static bool ValidateNewDatasetName(tLDevice device, string name, string editName = "")
		{
			if (device.LN0.DataSet == null)
			{
				return true;
			}

			return !device.LN0.DataSet.Any(t => t.name.ToUpper() == name.ToUpper() && t.name.ToUpper() != editName.ToUpper());
		}

		/// <summary>
		/// Returns an empty list for a null device, a device without datasets, or any failure while
		/// converting, so callers never receive null. The result is sorted by dataset name.
		/// </summary>
		public static List<DatasetObject> LoadDatasets(tLDevice device)
		{
			var listDatasetObject = new List<DatasetObject>();

			if (device == null)
			{
				return listDatasetObject;
			}

			try
			{
				if (device.LN0.DataSet != null)
				{
					listDatasetObject = device.LN0.DataSet.ToList()
						.Select(t => new DatasetObject
						{
							DatasetName = t.name,
							DatasetDesc = t.desc,
							ListFCDA = t.FCDA.Select(f => FCDAModel.CreateFCDA(f)).ToList()
						}).ToList();
				}
			}
			catch (Exception e)
			{
				logger.ErrorException("Error loading Datasets.", e);
				listDatasetObject = new List<DatasetObject>();
			}

			return listDatasetObject.OrderBy(o => o.DatasetName).ToList();
		}

		/// <summary>
		/// Collects every FCDA in every dataset that points at the LN identified by ldInst, old
		/// prefix, lnClass and lnInst, then sets the new prefix on those objects, which keeps the
		/// datasets consistent after an LN is renamed.
		/// </summary>
		public static bool UpdateLnPrefix(tLDevice device, string oldPrefix, string ldInst, string lnClass, string lnInst, string newPrefix)
		{
			if (device == null || device.LN0 == null)
			{
				logger.Error($"Error updating the LN {oldPrefix}{lnClass}{lnInst} prefix of the LDevice '{ldInst}' on Dataset.");
				return false;
			}

			try
			{
				var datasets = device.LN0.DataSet.ToList();
				var fcdaToEdit = new List<tFCDA>();
				foreach (var dataset in datasets)
				{
					fcdaToEdit.AddRange(dataset.FCDA.Where(o => o.ldInst == ldInst && o.prefix == oldPrefix && o.lnClass == lnClass && o.lnInst == lnInst));
				}

				foreach (var fcda in fcdaToEdit)
				{
					fcda.prefix = newPrefix;
				}

			}
			catch (Exception e)
			{
				logger.ErrorException($"Error updating the LN {oldPrefix}{lnClass}{lnInst} prefix of the LDevice '{ldInst}' on Dataset [{e.Message}].", e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The datasetsToChange list is always replaced, so the caller sees only this run's
		/// results. Returns true only when every FCDA resolves; false also means the list holds
		/// trimmed copies ready for UpdateDatasets.
		/// </summary>
		public static bool ValidateDatasets(tLDevice baseDevice, List<tLDevice> devices, ref List<tDataSet> datasetsToChange, bool checkDoName = false)
		{
			datasetsToChange = new List<tDataSet>();

			try
			{
				if (baseDevice == null || baseDevice.LN0 == null || baseDevice.LN0.DataSet == null)
				{
					return true;
				}

				foreach (var dataset in baseDevice.LN0.DataSet)
				{
					var fcdaWithoutReference = new List<tFCDA>();
					var missingDataNames = new List<string>();

					foreach (var fcda in dataset.FCDA)
					{
						// An FCDA resolves only when its ldInst matches a device's inst; otherwise
						// the device itself is reported as missing.
						var foundDevice = devices.FirstOrDefault(o => o.inst == fcda.ldInst);
						if (foundDevice == null)
						{
							fcdaWithoutReference.Add(fcda);
							missingDataNames.Add(fcda.ldInst);
							continue;
						}

						tAnyLN foundLn = null;

						// LLN0 references resolve to the device's LN0; any other class must match
						// an LN on prefix, lnClass and inst together.
						if (fcda.lnClass == "LLN0" && foundDevice.LN0 != null)
						{
							foundLn = foundDevice.LN0;
						}
						else if (foundDevice.LN != null)
						{
							foundLn = foundDevice.LN.FirstOrDefault(o => o.prefix == fcda.prefix && o.lnClass == fcda.lnClass && o.inst == fcda.lnInst);
						}

						if (foundLn == null)
						{
							fcdaWithoutReference.Add(fcda);
							missingDataNames.Add(GetFCDAText(fcda));
							continue;
						}

						if (checkDoName && !string.IsNullOrEmpty(fcda.doName) && foundLn.DOI != null)
						{
							// Only the first segment of a dotted doName is checked, so "A.phsA" is
							// looked up as DOI "A". The check is skipped when the LN has no DOI
							// array.
							var doNames = fcda.doName.Split('.').ToList();
							var foundDO = foundLn.DOI.FirstOrDefault(o => o.name == doNames[0]);
							if (foundDO == null)
							{
								fcdaWithoutReference.Add(fcda);
								missingDataNames.Add(GetFCDAText(fcda, true));
							}
						}
					}

					if (fcdaWithoutReference.Count > 0)
					{
						// The copy keeps name and description but only the FCDA entries that
						// resolved. Except returns the original FCDA objects, which UpdateDatasets
						// relies on to find the removed ones.
						var datasetToChange = new tDataSet
						{
							name = dataset.name,
							desc = dataset.desc,
							FCDA = dataset.FCDA.Except(fcdaWithoutReference).ToArray()
						};
						
						datasetsToChange.Add(datasetToChange);

						// Several FCDAs can share one missing device or LN, so duplicate names are
						// dropped before logging.
						missingDataNames = missingDataNames.Distinct().ToList();
						logger.Info($"The following data in the Dataset '{dataset.name}' have no reference:\n{string.Join("\n", missingDataNames)}");
					}
				}

				return datasetsToChange.Count == 0;
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error validating Datasets: [{e.Message}].", e);
				return false;
			}
		}

		/// <summary>
		/// Matches the copies from ValidateDatasets to the device's datasets by name and swaps in
		/// their FCDA arrays. Datasets left with no FCDA are then passed to RemoveDatasets, whose
		/// result becomes the return value. A device that cannot be found, or that has no datasets,
		/// counts as success.
		/// </summary>
		public static bool UpdateDatasets(List<tDataSet> datasetsToChange, string deviceInst, string smvLdInst, Object sclConfiguration)
		{
			try
			{
				var baseDevice = SCLObjectManagerBase.GetLDevice(deviceInst, sclConfiguration);

				if (baseDevice == null || baseDevice.LN0 == null || baseDevice.LN0.DataSet == null)
				{
					return true;
				}

				foreach (var dataset in baseDevice.LN0.DataSet)
				{
					var dataSetToChange = datasetsToChange.Find(o => o.name == dataset.name);
					if (dataSetToChange != null)
					{
						// Works because the copy's FCDA array holds the same objects as the
						// original, so the difference is exactly the entries that were dropped.
						var fcdaRemoved = dataset.FCDA.Except(dataSetToChange.FCDA).ToList();
						dataset.FCDA = dataSetToChange.FCDA;
						logger.Info($"The following data in the Dataset '{dataset.name}' have been removed:\n{string.Join("\n", fcdaRemoved.Select(o => GetFCDAText(o, true, true)))}");
					}
				}

				var datasetsToRemove = baseDevice.LN0.DataSet.Where(o => o.FCDA.Count() == 0).ToList();

				return RemoveDatasets(baseDevice, sclConfiguration, datasetsToRemove, smvLdInst);
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error updating Datasets: [{e.Message}].", e);
				return false;
			}
		}

		/// <summary>
		/// Removes the report, GOOSE and SV control blocks whose datSet names a dataset being
		/// removed, then the datasets themselves. The control blocks go first because they are
		/// matched against the names in datasetsToRemove.
		/// </summary>
		public static bool RemoveDatasets(tLDevice device, Object sclConfiguration, List<tDataSet> datasetsToRemove, string smvLdInst)
		{
			try
			{
				var datasetRemoved = new List<string>();

				// Remove Report control blocks.
				if (device.LN0.ReportControl != null)
				{
					var reportControlsToRemove = device.LN0.ReportControl.Where(o => datasetsToRemove.Any(p => p.name == o.datSet)).ToArray();

					device.LN0.ReportControl = device.LN0.ReportControl.Except(reportControlsToRemove).ToArray();

					if (reportControlsToRemove.Count() > 0)
					{
						datasetRemoved = reportControlsToRemove.Select(o => o.name).Distinct().ToList();
						logger.Info($"The following report control blocks have been removed: {string.Join(";", datasetRemoved)}");
					}
				}

				// Remove GSE control blocks.
				if (device.LN0.GSEControl != null)
				{
					var gseControlsToRemove = device.LN0.GSEControl.Where(o => datasetsToRemove.Any(p => p.name == o.datSet)).ToArray();

					// Only the first ConnectedAP of the first SubNetwork is searched for GSE
					// entries, matched by control block name and this device's inst.
					var gseAP = sclConfiguration.Configuration.Communication?.SubNetwork?.FirstOrDefault()?.ConnectedAP?.FirstOrDefault();
					if (gseAP?.GSE != null)
					{
						var gseTemp = gseAP.GSE.ToList();
						gseTemp.RemoveAll(o => gseControlsToRemove.Any(p => p.name == o.cbName && o.ldInst == device.inst));
						gseAP.GSE = gseTemp.ToArray();
					}

					device.LN0.GSEControl = device.LN0.GSEControl.Except(gseControlsToRemove).ToArray();

					if (gseControlsToRemove.Count() > 0)
					{
						datasetRemoved = gseControlsToRemove.Select(o => o.name).Distinct().ToList();
						logger.Info($"The following GOOSE control blocks have been removed: {string.Join(";", datasetRemoved)}");
					}
				}

				// Remove SV control blocks.
				if (device.LN0.SampledValueControl != null)
				{
					var svControlToRemove = device.LN0.SampledValueControl.Where(o => datasetsToRemove.Any(p => p.name == o.datSet)).ToArray();

					var smvAP = sclConfiguration.Configuration.Communication?.SubNetwork?.FirstOrDefault()?.ConnectedAP?.FirstOrDefault();
					if (smvAP?.SMV != null)
					{
						var smvTemp = smvAP.SMV.ToList();
						// Unlike the GSE entries, SMV entries are matched against the smvLdInst
						// argument, not device.inst.
						smvTemp.RemoveAll(o => svControlToRemove.Any(p => p.name == o.cbName && o.ldInst == smvLdInst));
						smvAP.SMV = smvTemp.ToArray();
					}

					device.LN0.SampledValueControl = device.LN0.SampledValueControl.Except(svControlToRemove).ToArray();

					if (svControlToRemove.Count() > 0)
					{
						datasetRemoved = svControlToRemove.Select(o => o.name).Distinct().ToList();
						logger.Info($"The following SV control blocks have been removed: {string.Join(";", datasetRemoved)}");
					}
				}

				// Remove Datasets.
				device.LN0.DataSet = device.LN0.DataSet.Except(datasetsToRemove).ToArray();

				if (datasetsToRemove.Count > 0)
				{
					// The same list variable is reused by each log message, so it holds only the
					// names of the current step.
					datasetRemoved = datasetsToRemove.Select(o => o.name).Distinct().ToList();
					logger.Info($"The following datasets have been removed: {string.Join(";", datasetRemoved)}");
				}
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error removing Datasets: [{e.Message}].", e);
				return false;
			}

			return true;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Both values are stored unchanged and are not checked here.
		/// </summary>
		public DatasetModel(tLDevice device, int allowedDatasetMaxNumber)
		{
			this.allowedDatasetMaxNumber = allowedDatasetMaxNumber;
			this.device = device;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Builds the tDataSet directly from the DatasetObject, parsing each FC string into
		/// tFCEnum; an unknown FC throws and the save returns false. The dataset is appended, so a
		/// dataset being edited must be removed beforehand to avoid a duplicate.
		/// </summary>
		public bool SaveDataset(DatasetObject dataset, string editName = "")
		{
			try
			{
				var newDataset = new tDataSet()
				{
					name = dataset.DatasetName,
					desc = dataset.DatasetDesc,
					FCDA = dataset.ListFCDA.Select(f => new tFCDA()
					{
						daName = f.DAName,
						doName = f.DOName,
						fc = (tFCEnum)Enum.Parse(typeof(tFCEnum), f.FC),
						ldInst = f.LDInst,
						lnClass = f.LNClass,
						lnInst = f.LNInst,
						prefix = f.Prefix
					}).ToArray()
				};

				var newDatasets = new List<tDataSet>();
				if (device.LN0.DataSet != null)
				{
					newDatasets = device.LN0.DataSet.ToList();
				}

				newDatasets.Add(newDataset);
				device.LN0.DataSet = newDatasets.ToArray();
				
				// On a rename, control blocks still pointing at the old name are changed to the
				// new one. The Select changes the existing objects in place and returns them.
				if (!string.IsNullOrEmpty(editName))
				{
					if (device.LN0.GSEControl != null)
					{
						device.LN0.GSEControl = device.LN0.GSEControl.Select(t => { if (t.datSet == editName) { t.datSet = dataset.DatasetName; } return t; }).ToArray();
					}

					if (device.LN0.ReportControl != null)
					{
						device.LN0.ReportControl = device.LN0.ReportControl.Select(t => { if (t.datSet == editName) { t.datSet = dataset.DatasetName; } return t; }).ToArray();
					}

					if (device.LN0.SampledValueControl != null)
					{
						device.LN0.SampledValueControl = device.LN0.SampledValueControl.Select(t => { if (t.datSet == editName) { t.datSet = dataset.DatasetName; } return t; }).ToArray();
					}
				}

				return true;
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error saving Datasets [{e.Message}].", e);
				return false;
			}
		}

		/// <summary>
		/// Removes every dataset with that exact, case-sensitive name. Control blocks that use it
		/// are left alone, which is why ValidateDeleteDataset exists.
		/// </summary>
		public bool RemoveDataset(DatasetObject dataset)
		{
			try
			{
				var newDatasets = new List<tDataSet>();
				if (device.LN0.DataSet != null)
				{
					newDatasets = device.LN0.DataSet.ToList();
				}

				newDatasets.RemoveAll(t => t.name == dataset.DatasetName);

				device.LN0.DataSet = newDatasets.ToArray();

				return true;
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error removing Datasets [{e.Message}]", e);
				return false;
			}
		}

		/// <summary>
		/// True while the count is below the limit: with a limit of 10, nine datasets allow one
		/// more and ten do not. A device with no DataSet array always passes.
		/// </summary>
		public bool ValidateNewDataset()
		{
			bool valid = true;

			try
			{
				if (device.LN0.DataSet != null)
				{
					valid = device.LN0.DataSet.Length < allowedDatasetMaxNumber;
				}
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error validating Dataset [{e.Message}]", e);
				valid = false;
			}

			return valid;
		}

		/// <summary>
		/// Deletion is allowed only if no GOOSE, report or SV control block names the dataset.
		/// </summary>
		public bool ValidateDeleteDataset(string datasetName)
		{
			return !(IsThereDatasetInGoosePublisher(datasetName) || IsThereDatasetInReportControl(datasetName) || IsThereDatasetInSampledValueControl(datasetName));
		}

		/// <summary>
		/// Names are compared case-insensitively and blocks without a datSet are skipped. An
		/// exception is logged and reported as not used.
		/// </summary>
		public bool IsThereDatasetInGoosePublisher(string datasetName)
		{
			List<tGSEControl> goosePublisher = new List<tGSEControl>();

			try
			{
				if (device.LN0.GSEControl != null)
				{
					goosePublisher = device.LN0.GSEControl.Where(t => t.datSet != null && t.datSet.ToUpper() == datasetName.ToUpper()).ToList();
				}
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error checking dataset '{datasetName}' in GOOSE Publisher [{e.Message}]", e);
				return false;
			}

			return goosePublisher.Count != 0;
		}

		public bool IsThereDatasetInReportControl(string datasetName)
		{
			List<tReportControl> reportControl = new List<tReportControl>();

			try
			{
				if (device.LN0.ReportControl != null)
				{
					reportControl = device.LN0.ReportControl.Where(t => t.datSet != null && t.datSet.ToUpper() == datasetName.ToUpper()).ToList();
				}
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error checking dataset '{datasetName}' in Report Control [{e.Message}]", e);
				return false;
			}

			return reportControl.Count != 0;
		}

		public bool IsThereDatasetInSampledValueControl(string datasetName)
		{
			List<tSampledValueControl> svControl = new List<tSampledValueControl>();

			try
			{
				if (device.LN0.SampledValueControl != null)
				{
					svControl = device.LN0.SampledValueControl.Where(t => t.datSet != null && t.datSet.ToUpper() == datasetName.ToUpper()).ToList();
				}
			}
			catch (Exception e)
			{
				logger.ErrorException($"Error checking dataset '{datasetName}' in Sampled Value Control [{e.Message}]", e);
				return false;
			}

			return svControl.Count != 0;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Builds a readable reference such as "LD1/XCBR1". With showDo and doName "Pos" with FC ST
		/// it becomes "LD1/XCBR1.ST.Pos", and with showDa and daName "stVal" it ends in ".stVal".
		/// Empty prefix, lnInst, doName or daName parts are left out.
		/// </summary>
		private static string GetFCDAText(tFCDA fcda, bool showDo = false, bool showDa = false)
		{
			var founded = $"{fcda.ldInst}/";
			if (!string.IsNullOrEmpty(fcda.prefix))
			{
				founded += fcda.prefix;
			}

			founded += fcda.lnClass;

			if (!string.IsNullOrEmpty(fcda.lnInst))
			{
				founded += fcda.lnInst;
			}

			if (showDo && !string.IsNullOrEmpty(fcda.doName))
			{
				founded += $".{fcda.fc}.{fcda.doName}";
			}

			if (showDa && !string.IsNullOrEmpty(fcda.daName))
			{
				founded += $".{fcda.daName}";
			}

			return founded;
		}

		#endregion
	}
}
