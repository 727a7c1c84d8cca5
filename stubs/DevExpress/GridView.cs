// Stand-in for the DevExpress grid controls (DevExpress.XtraGrid views and columns): a view
// keeps the columns its GridControl shows, reads bound rows' fields and raises RowClick.
namespace DevExpress.XtraGrid.Views.Base
{
    using System.ComponentModel;

    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        void ISupportInitialize.BeginInit() { }

        void ISupportInitialize.EndInit() { }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    using DevExpress.XtraGrid.Columns;
    using System.ComponentModel;
    using System.Windows.Forms;

    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);

    /// <summary>A click on a data row; RowHandle is the row's index in the grid.</summary>
    public class RowClickEventArgs : MouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            this.RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    /// <summary>Kept as a value only: the stand-in's grid is always read-only.</summary>
    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
    }

    /// <summary>Kept as values only: the stand-in shows no filter row, footer or group panel.</summary>
    public class GridOptionsView
    {
        public bool ShowAutoFilterRow { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
    }

    public class GridView : DevExpress.XtraGrid.Views.Base.BaseView
    {
        public GridView()
        {
            this.Columns = new GridColumnCollection(this);
        }

        public GridColumnCollection Columns { get; }

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public event RowClickEventHandler RowClick;

        internal void OnRowClick(RowClickEventArgs e)
        {
            this.RowClick?.Invoke(this, e);
        }

        /// <summary>The column's field of the bound row shown at rowHandle (null for no such row).</summary>
        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            object item = this.GridControl?.RowItem(rowHandle);
            PropertyDescriptor field = item == null ? null : this.GridControl.Fields().Find(column.FieldName, true);
            return field?.GetValue(item);
        }

        /// <summary>Replaces the columns with one visible column per field of the data source.</summary>
        public void PopulateColumns()
        {
            var columns = new System.Collections.Generic.List<GridColumn>();
            foreach (PropertyDescriptor field in this.GridControl?.Fields() ?? new PropertyDescriptorCollection(null))
            {
                columns.Add(new GridColumn { Name = "col" + field.Name, FieldName = field.Name, Caption = field.Name, Visible = true, VisibleIndex = columns.Count });
            }
            this.Columns.Clear();
            this.Columns.AddRange(columns.ToArray());
        }

        /// <summary>Shows the data source's current rows again.</summary>
        public void RefreshData()
        {
            this.GridControl?.Bind();
        }

        internal void Changed()
        {
            if (this.GridControl != null && this.GridControl.MainView == this) this.GridControl.Bind();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    using System.Collections.ObjectModel;

    public class GridColumn
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public DevExpress.Utils.FormatInfo DisplayFormat { get; } = new DevExpress.Utils.FormatInfo();
    }

    /// <summary>A view's columns; a change shows at once in the view's grid.</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        private readonly DevExpress.XtraGrid.Views.Grid.GridView view;

        internal GridColumnCollection(DevExpress.XtraGrid.Views.Grid.GridView view) { this.view = view; }

        public void AddRange(GridColumn[] columns)
        {
            foreach (var column in columns) this.Items.Add(column);
            this.view.Changed();
        }

        protected override void InsertItem(int index, GridColumn item) { base.InsertItem(index, item); this.view.Changed(); }

        protected override void RemoveItem(int index) { base.RemoveItem(index); this.view.Changed(); }

        protected override void ClearItems() { base.ClearItems(); this.view.Changed(); }
    }
}
