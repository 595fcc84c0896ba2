/*
 * Extends the point grid with two editable numeric columns for analog inputs: a scale column with
 * three-decimal precision, and a deadband column. Each is bound to a value path plus a maximum and
 * a minimum path. The inputs count as valid only when every row in the items source reports itself
 * valid.
 */
using Components.Base.View;
using Components.LanguageResources.Properties;
using Components.DNP3.ViewModel;
using System.Linq;
using System.Windows.Data;
using Resources = Components.DNP3.Properties.Resources;

namespace Components.DNP3.View
{
	public class AnalogInputDataGrid : PointDataGrid
	{
		private DataGridDoubleNumberBoxColumn scaleCol;
		private DataGridNumberBoxColumn deadbandCol;

		public AnalogInputDataGrid(object dataSource) : base(dataSource)
		{
			scaleCol = NumberBoxColumnConstructor<DataGridDoubleNumberBoxColumn, DoubleNumberBox, double>("Scale", "ScaleMaximum", "ScaleMinimum", Components.LanguageResources.Properties.Resources.Scale);
			((GenericDataGridDecimalNumberBoxColumn<DoubleNumberBox>)scaleCol).BindingPrecision = new Binding("ScalePrecision");

			deadbandCol = NumberBoxColumnConstructor<DataGridNumberBoxColumn, NumberBox, int>("Deadband", "DeadbandMaximum", "DeadbandMinimum", Components.DNP3.Properties.Resources.Deadband);

			Columns.Add(scaleCol);
			Columns.Add(deadbandCol);
		}

		public override bool AreInputsValid()
		{
			// ItemsSource is non-generic, so it is cast before the LINQ check, and an empty source
			// yields true.
			return ItemsSource.Cast<object>().ToList().All((dataItem) => {
				return (dataItem as PointViewModel).IsValid;
			});
		}
	}
}
