// Stand-in for Telerik's RadGridView (Telerik UI for WPF, not served): the grid that
// frmARLCompanyFileChooser declares under the XAML namespace
// http://schemas.telerik.com/2008/xaml/presentation, with only the members it uses. It is
// WPF's DataGrid with Telerik's names: GridViewDataColumn, RowActivated (a row double-clicked
// or Enter pressed on it), ShowGroupPanel (there is no group panel) and Items as a
// DataItemCollection.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A grid of rows bound to ItemsSource; its markup content is its columns.
    /// </summary>
    [ContentProperty("Columns")]
    public class RadGridView : DataGrid
    {
        /// <summary>
        /// Raised when a row is double-clicked or Enter is pressed on the current row.
        /// </summary>
        public event EventHandler<RowEventArgs> RowActivated;

        /// <summary>
        /// Kept for the markup; the stand-in has no group panel.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        /// <summary>
        /// The items shown by the grid.
        /// </summary>
        public new DataItemCollection Items
        {
            get { return new DataItemCollection(base.Items); }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);

            if (ContainerFromElement(this, e.OriginalSource as DependencyObject) is DataGridRow)
            {
                RowActivated?.Invoke(this, new RowEventArgs());
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter && CurrentItem != null && ItemContainerGenerator.ContainerFromItem(CurrentItem) is DataGridRow)
            {
                e.Handled = true;
                RowActivated?.Invoke(this, new RowEventArgs());
                return;
            }

            base.OnPreviewKeyDown(e);
        }
    }

    /// <summary>
    /// A column showing the value that DataMemberBinding binds to.
    /// </summary>
    public class GridViewDataColumn : DataGridTextColumn
    {
        public BindingBase DataMemberBinding
        {
            get { return Binding; }
            set { Binding = value; }
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// The arguments of RowActivated.
    /// </summary>
    public class RowEventArgs : EventArgs
    {
    }
}

namespace Telerik.Windows.Data
{
    /// <summary>
    /// The items of a grid, in the order shown.
    /// </summary>
    public class DataItemCollection
    {
        private readonly ItemCollection items;

        public DataItemCollection(ItemCollection items)
        {
            this.items = items;
        }

        public int TotalItemCount
        {
            get { return items.Count; }
        }

        public object this[int index]
        {
            get { return items[index]; }
        }
    }
}
