/*
 * A DataGrid column that shows each cell through a named DataTemplate. The column's binding path
 * is bound again with the row item as its source, the result feeds a ContentControl, and editing
 * mode reuses the same element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DR60Configurator.View
{
    public class CustomBoundColumn : DataGridBoundColumn
    {
        public string TemplateName { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            // Only the path string is reused, so the column's Binding must be a plain Binding that
            // has a path.
            Binding contentBinding = new Binding((Binding as Binding).Path.Path) { Source = dataItem };
            ContentControl cpControl = new ContentControl()
            {
                ContentTemplate = (DataTemplate)cell.FindResource(TemplateName)
            };
            cpControl.SetBinding(ContentControl.ContentProperty, contentBinding);
            return cpControl;
        }
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var ele = GenerateElement(cell, dataItem);
            return ele;
        }
    }
}
