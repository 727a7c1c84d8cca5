// Stand-in for the DevExpress grid controls (DevExpress.XtraGrid.GridControl): a real
// DataGridView shows DataSource through the main view's visible columns.
namespace DevExpress.XtraGrid
{
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Grid;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;

    public class GridControl : Control, ISupportInitialize
    {
        /// <summary>
        /// Cells are read-only here, while a DevExpress GridView lets cells be edited unless its
        /// OptionsBehavior.Editable is turned off.
        /// </summary>
        private readonly ClickGrid grid = new ClickGrid
        {
            Dock = DockStyle.Fill,
            ReadOnly = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            AutoGenerateColumns = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            RowHeadersVisible = false,
        };
        private BaseView mainView;
        private object dataSource;
        private bool initializing;

        public GridControl()
        {
            this.Controls.Add(this.grid);
            this.grid.RowClicked = (e, row) => (this.mainView as GridView)?.OnRowClick(new RowClickEventArgs(e, row));
        }

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public DevExpress.XtraEditors.Controls.ControlNavigator EmbeddedNavigator { get; } = new DevExpress.XtraEditors.Controls.ControlNavigator();

        public BaseView MainView
        {
            get { return this.mainView; }
            set { this.mainView = value; if (value != null) value.GridControl = this; this.Bind(); }
        }

        /// <summary>A DataTable, BindingSource or any list the DataGridView can bind.</summary>
        public object DataSource
        {
            get { return this.dataSource; }
            set { this.dataSource = value; this.Bind(); }
        }

        /// <summary>The bound item shown in row rowHandle, or null when there is no such row.</summary>
        internal object RowItem(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < this.grid.Rows.Count ? this.grid.Rows[rowHandle].DataBoundItem : null;
        }

        internal PropertyDescriptorCollection Fields()
        {
            return this.dataSource == null ? new PropertyDescriptorCollection(null) : ListBindingHelper.GetListItemProperties(this.dataSource);
        }

        public void ForceInitialize()
        {
            this.initializing = false;
            this.Bind();
        }

        void ISupportInitialize.BeginInit() { this.initializing = true; }

        void ISupportInitialize.EndInit() { this.initializing = false; this.Bind(); }

        /// <summary>Rebuilds the DataGridView's columns from the main view and binds the data.</summary>
        internal void Bind()
        {
            if (this.initializing) return;
            this.grid.DataSource = null;
            this.grid.Columns.Clear();
            var view = this.mainView as GridView;
            if (view != null)
            {
                var fields = this.Fields();
                foreach (var column in view.Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                {
                    var field = fields.Find(column.FieldName, true);
                    // Every column becomes a plain text column here, whatever its data type.
                    // DevExpress picks an editor by type, such as a check box for a Boolean field.
                    var cell = new DataGridViewTextBoxColumn
                    {
                        Name = column.Name,
                        HeaderText = column.Caption,
                        DataPropertyName = field != null ? field.Name : column.FieldName,
                    };
                    if (column.DisplayFormat.FormatType != DevExpress.Utils.FormatType.None)
                    {
                        cell.DefaultCellStyle.Format = column.DisplayFormat.FormatString;
                    }
                    this.grid.Columns.Add(cell);
                }
            }
            this.grid.DataSource = this.dataSource;
            this.grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        /// <summary>
        /// Reports a click on a data row after the DataGridView has handled it, so a handler may
        /// close the form.
        /// </summary>
        private class ClickGrid : DataGridView
        {
            internal System.Action<MouseEventArgs, int> RowClicked;

            protected override void OnMouseClick(MouseEventArgs e)
            {
                var hit = this.HitTest(e.X, e.Y);
                base.OnMouseClick(e);
                if (hit.Type == DataGridViewHitTestType.Cell) this.RowClicked?.Invoke(e, hit.RowIndex);
            }
        }
    }
}
