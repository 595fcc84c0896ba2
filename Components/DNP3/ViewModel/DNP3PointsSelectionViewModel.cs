/*
 * Drives a dialog that moves DNP3 points of one object type between a not-selected list and a
 * selected list, backed by a Points map that tracks per-row selection and filter state. Load
 * builds row view models from the available data points, reattaches points already configured for
 * this type by matching DA text, and marks those rows selected. The filter text applies to the
 * not-selected side, and after each change both list properties are raised so bound views re-read
 * them. OK runs the replaceable validation callback, then writes the selected points into the
 * configuration object for this type.
 */
using Components.Base.ViewModel;
using Components.DNP3.Model;
using Components.DNP3.Util;
using Components.LanguageResources.Properties;
using Resources = Components.DNP3.Properties.Resources;

using System;
using System.Collections.Generic;
using System.Linq;

using Services;

namespace Components.DNP3.ViewModel
{
	public class DNP3PointsSelectionViewModel : ControlViewModelBase
	{
		private DNP3Configuration dnp3;
		private bool isDeleteButtonEnabled;

		private static List<PointViewModel> CreateList(DNP3ObjectType type, List<DataPointObject> dataPoints)
		{
			// AnalogInput gets the specialised view model; every other type uses the plain
			// PointViewModel.
			Func<DataPointObject, PointViewModel> viewModelConstructor = (dataPoint) => {
				if(type == DNP3ObjectType.AnalogInput)
				{
					return new AnalogInputViewModel(dataPoint);
				}
				return new PointViewModel(type, dataPoint);
			};

			List<PointViewModel> list = new List<PointViewModel>();

			dataPoints.ForEach(obj => {
				list.Add(viewModelConstructor(obj));
			});

			return list;
		}
		public string Title
		{
			get
			{
				return Type == DNP3ObjectType.AnalogInput ? Components.LanguageResources.Properties.Resources.Analog : Components.LanguageResources.Properties.Resources.Binary;
			}
		}

		public string AddTooltip
		{
			get
			{
				return Components.LanguageResources.Properties.Resources.Add;
			}
		}

		public string FilterTooltip
		{
			get
			{
				return Resources.Filter_Tooltip;
			}
		}

		public string DescriptionLabel
		{
			get
			{
				return Components.LanguageResources.Properties.Resources.Description;
			}
		}

		public string FilterLabel
		{
			get
			{
				return Components.LanguageResources.Properties.Resources.Filter;
			}
		}

		public string RemoveTooltip
		{
			get
			{
				return Components.LanguageResources.Properties.Resources.Delete;
			}
		}

		private Points points = new Points();
		public List<PointViewModel> NotSelected
		{
			get
			{
				return points.Values(false);
			}
		}
		public List<PointViewModel> Selected
		{
			get
			{
				return points.Values(true);
			}
		}

		public DNP3ObjectType Type
		{
			get; private set;
		}

		public Func<bool> AreInputsValid
		{
			get; set;
		}

		public bool IsDeleteButtonEnabled
		{
			get
			{
				return isDeleteButtonEnabled;
			}
			set
			{
				isDeleteButtonEnabled = value;
				RaisePropertyChanged("IsDeleteButtonEnabled");
			}
		}

		public string Filter
		{
			get
			{
				return points.Filter(false);
			}
			set
			{
				points.SetFilter(false, value);
				RaisePropertyChanged("NotSelected");
				RaisePropertyChanged("Selected");
			}
		}

		public DNP3PointsSelectionViewModel(ref DNP3Configuration dnp3Config, DNP3ObjectType type)
		{
			dnp3 = dnp3Config;
			Type = type;
			// The default validator accepts everything; a grid's AreInputsValid method fits this
			// signature and can be assigned in its place.
			AreInputsValid = () => {
				return true;
			};
		}

		protected override void OkClick()
		{
			try
			{
				if(!AreInputsValid())
				{
					GetService<IMessageBoxService>().ShowErrorMessage(Components.LanguageResources.Properties.Resources.Error_Input_Data);
					return;
				}

				// Replaces the whole list for this type with the selected rows' point objects; any
				// exception is shown as an error and leaves the dialog open.
				dnp3.Points[Type] = points.SelectedPoints;
				RaiseEditEnded();
				RaiseCloseRequested(null);
			}
			catch (Exception ex)
			{
				GetService<IMessageBoxService>().ShowErrorMessage(ex.Message);
			}
		}

		protected override void CancelClick()
		{
			if (GetService<IMessageBoxService>().ShowQuestionMessage(Base.Properties.Resources.Cancel_Edition, false) == MessageBoxResult.Yes)
			{
				RaiseEditEnded();
				RaiseCloseRequested(null);
			}
		}

		public void Load(List<DataPointObject> dataPoints)
		{
			points.All = CreateList(Type, dataPoints);
			// When a configured point's DA equals a row's Text, the row takes over that configured
			// point object, so saved class masks and analog settings reappear.
			var selectedModels = points.All.Where(model => {
				return dnp3.Points[Type].Exists(selected => {
					var result = selected.DA == model.Text;
					if(result)
					{
						model.Point = selected;
					}
					return result;
				});
			}).ToList();
			// Every row is reset to not selected first, which also re-evaluates each row's filter
			// flag, and then the matched rows are selected.
			points.UnselectAll();
			points.SetState(true, selectedModels);

			// An empty property name signals that all properties changed.
			RaisePropertyChanged("");
		}

		public void SetState(bool state, List<PointViewModel> list)
		{
			points.SetState(state, list);
			RaisePropertyChanged("NotSelected");
			RaisePropertyChanged("Selected");
		}

		private void TryToShowErrorMsg(string error)
		{
			if (error != null)
			{
				GetService<IMessageBoxService>().ShowErrorMessage(error);
			}
		}
	}
}
