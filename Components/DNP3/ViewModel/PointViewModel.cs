/*
 * Adapts a DNP3 configuration point for grid binding: Text shows its DA, and three nullable flags
 * expose class masks 1 to 3 for the checkbox columns. Identity is the Text, so two rows for the
 * same DA compare and hash equal, which lets Points key its dictionary by row.
 */
using Components.DNP3.Model;
using Components.DNP3.Util;

namespace Components.DNP3.ViewModel
{
	public class PointViewModel
	{
		public DNP3Configuration.Point Point
		{
			get; set;
		}
		public bool? IsClassMask1Enabled {
			get
			{
				return Point.IsClassMaskEnabled(1);
			}
			set
			{
				// A null value, as from an indeterminate checkbox, is stored as false.
				bool state = value.HasValue ? value.Value : false;
				Point.SetClassMask(1, state);
			}
		}
		public bool? IsClassMask2Enabled
		{
			get
			{
				return Point.IsClassMaskEnabled(2);
			}
			set
			{
				bool state = value.HasValue ? value.Value : false;
				Point.SetClassMask(2, state);
			}
		}
		public bool? IsClassMask3Enabled
		{
			get
			{
				return Point.IsClassMaskEnabled(3);
			}
			set
			{
				bool state = value.HasValue ? value.Value : false;
				Point.SetClassMask(3, state);
			}
		}
		public virtual bool IsValid
		{
			get
			{
				return true;
			}
		}
		public string Text
		{
			get
			{
				return Point.DA;
			}
		}

		public PointViewModel(DNP3ObjectType type, DataPointObject dataPoint)
		{
			// PointConstructor is virtual, so a subclass override runs here, before the subclass
			// constructor body.
			Point = PointConstructor(type, dataPoint);
		}

		public void ResetClassMask()
		{
			Point.ResetClassMask();
		}

		public override bool Equals(object obj)
		{
			var viewModel = obj as PointViewModel;
			return (viewModel != null && viewModel.Text == Text);
		}

		public override int GetHashCode()
		{
			return Text.GetHashCode();
		}

		public virtual DNP3Configuration.Point PointConstructor(DNP3ObjectType type, DataPointObject dataPoint)
		{
			return new DNP3Configuration.Point(type, dataPoint.DAText);
		}
	}
}
