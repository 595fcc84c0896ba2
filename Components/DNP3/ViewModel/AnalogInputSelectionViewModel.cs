/*
 * Specialises point selection for analog inputs, hiding Selected so it returns the selected,
 * filter-matching rows cast to AnalogInputViewModel.
 */
using Components.DNP3.Model;
using Components.DNP3.Util;

using System.Collections.Generic;
using System.Linq;

namespace Components.DNP3.ViewModel
{
	public class AnalogInputSelectionViewModel : DNP3PointsSelectionViewModel
	{
		public AnalogInputSelectionViewModel(ref DNP3Configuration dnp3Config, DNP3ObjectType type) : base(ref dnp3Config, type)
		{
		}

		public new List<AnalogInputViewModel> Selected
		{
			get
			{
				return base.Selected.Cast<AnalogInputViewModel>().ToList();
			}
		}
	}
}
