/*
 * Builds a fixed-layout WPF grid of DNP3 points whose rows come from the Selected property of the
 * object passed in. It shows a read-only text column followed by one checkbox column per event
 * class. Helper factories create bound columns with reordering, resizing and sorting turned off,
 * and number-box columns also bind maximum and minimum paths for subclasses to use. The grid's own
 * scrollbars are disabled, so mouse-wheel input is handed to the parent element so an enclosing
 * container can scroll.
 */
using Components.Base.View;
using Components.DNP3.Util;
using Components.DNP3.ViewModel;
using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Components.DNP3.View
{
	public class PointDataGrid : System.Windows.Controls.DataGrid
	{
		protected static T ColumnConstructor<T>(string path) where T : System.Windows.Controls.DataGridBoundColumn, new()
		{
			var instance = new T();
			DataGridBoundColumn column = instance as System.Windows.Controls.DataGridBoundColumn;
			column.CanUserReorder = false;
			column.CanUserResize = false;
			column.CanUserSort = false;
			column.Binding = new Binding(path);
			return column as T;
		}
		/// <summary>
		/// V limits the number type to a comparable, formattable value type; maxPath and minPath
		/// are only wrapped in bindings here and resolved by the column.
		/// </summary>
		protected static T NumberBoxColumnConstructor<T, U, V>(string valuePath, string maxPath, string minPath, string header) where T : Components.Base.View.GenericDataGridNumberBoxColumn<U>, new() where U : GenericNumberBox<V>, new() where V : struct, System.IComparable, System.IFormattable
		{
			var col = ColumnConstructor<T>(valuePath);
			((GenericDataGridNumberBoxColumn<U>)col).BindingMax = new Binding(maxPath);
			((GenericDataGridNumberBoxColumn<U>)col).BindingMin = new Binding(minPath);
			((System.Windows.Controls.DataGridColumn)col).MinWidth = 80;
			((System.Windows.Controls.DataGridColumn)col).Header = header;
			return col;
		}

		private System.Windows.Controls.DataGridCheckBoxColumn ClassMaskColConstrutor(int dnp3Class)
		{
			// For class 2 the path becomes IsClassMask2Enabled, which must match one of the
			// per-class properties on PointViewModel.
			string path = "IsClassMask" + dnp3Class.ToString() + "Enabled";
			return ColumnConstructor<System.Windows.Controls.DataGridCheckBoxColumn>(path);
		}

		private System.Windows.Controls.DataGridTextColumn TextColumnConstructor()
		{
			var col = ColumnConstructor<System.Windows.Controls.DataGridTextColumn>("Text");
			col.IsReadOnly = true;
			col.MinWidth = 250;
			return col;
		}

		private void HandlePreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
		{
			if (!e.Handled)
			{
				// The original event is marked handled so the grid does not consume it, and a
				// fresh MouseWheelEvent with the same delta is raised on the parent instead.
				e.Handled = true;
				var eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
				eventArg.RoutedEvent = System.Windows.UIElement.MouseWheelEvent;
				eventArg.Source = sender;
				var parent = ((System.Windows.Controls.Control)sender).Parent as System.Windows.UIElement;
				parent.RaiseEvent(eventArg);
			}
		}

		public PointDataGrid(object dataSource)
		{
			DataContext = dataSource;
			AutoGenerateColumns = false;
			CanUserAddRows = false;
			HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
			VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
			RowHeaderWidth = 0;
			PreviewMouseWheel += HandlePreviewMouseWheel;

			// Because Source is set explicitly, the rows keep coming from the constructor's
			// dataSource even if DataContext is later replaced.
			var binding = new Binding("Selected");
			binding.Source = DataContext;
			this.SetBinding(System.Windows.Controls.DataGrid.ItemsSourceProperty, binding);

			Columns.Add(TextColumnConstructor());
			// Column order is the text column, then one checkbox per entry of DNP3EventClass.Types
			// in that list's order; subclass columns come after these.
			DNP3EventClass.Types.ForEach((classType) =>
			{
				int dnp3Class = (int)classType;
				var col = ClassMaskColConstrutor(dnp3Class);
				Columns.Add(col as DataGridColumn);
			});
		}

		public virtual bool AreInputsValid()
		{
			return true;
		}
	}
}
