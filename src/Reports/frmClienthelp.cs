/*
 * Lets the user pick a client from the PARTYMST table. On Load the whole table is bound to a
 * read-only grid with an auto-filter row. Clicking a data row stores that row's code in the shared
 * Dal.Clientcode and closes the form. If the form closes without a row click, this code leaves
 * Dal.Clientcode unchanged.
 */
namespace Reports.Reports
{
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Views.Grid;
    using global::Reports.Data;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class frmClienthelp : XtraForm
    {
        /// <summary>
        /// Created on Load and set as the grid's data source. Each grid column finds its query
        /// column by FieldName.
        /// </summary>
        private BindingSource bs;
        private IContainer components;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Columns.GridColumn PAR_CODE;
        private DevExpress.XtraGrid.Columns.GridColumn PAR_NAME;
        private DevExpress.XtraGrid.Columns.GridColumn shortnm;
        private DevExpress.XtraGrid.Columns.GridColumn BRANCHIND;
        private DevExpress.XtraGrid.Columns.GridColumn SUBBRANCHIND;
        private DevExpress.XtraGrid.Columns.GridColumn GROUPCLIENT;
        private DevExpress.XtraGrid.Columns.GridColumn EMAILNO;
        private DevExpress.XtraGrid.Columns.GridColumn MOBILENO;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        public frmClienthelp()
        {
            this.InitializeComponent();
        }

        private void frmClienthelp_Load(object sender, EventArgs e)
        {
            this.bs = new BindingSource();
            // There is no WHERE clause, so every party row is loaded. Narrowing the list is done
            // in the grid's auto-filter row.
            this.bs.DataSource = Dal.getTable("SELECT PAR_CODE,PAR_NAME,shortnm,BRANCHIND,SUBBRANCHIND,GROUPCLIENT,EMAILNO,MOBILENO FROM PARTYMST");
            this.gridControl1.DataSource = this.bs;
        }

        private void gridView1_RowClick(object sender, RowClickEventArgs e)
        {
            // Columns[0] is PAR_CODE only while it stays first in the Columns collection. Clicking
            // the auto-filter row also raises RowClick, with a negative row handle and no client:
            // the dialog stays open for the filter to be typed.
            if (e.RowHandle < 0)
            {
                return;
            }
            // The value is read by row handle, so the clicked row is still the one read after the
            // user sorts or filters. It is stored before Close so the caller can read it once the
            // form has closed.
            Dal.Clientcode = this.gridView1.GetRowCellValue(e.RowHandle, this.gridView1.Columns[0]).ToString();
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.PAR_CODE = new DevExpress.XtraGrid.Columns.GridColumn();
            this.PAR_NAME = new DevExpress.XtraGrid.Columns.GridColumn();
            this.shortnm = new DevExpress.XtraGrid.Columns.GridColumn();
            this.BRANCHIND = new DevExpress.XtraGrid.Columns.GridColumn();
            this.SUBBRANCHIND = new DevExpress.XtraGrid.Columns.GridColumn();
            this.GROUPCLIENT = new DevExpress.XtraGrid.Columns.GridColumn();
            this.EMAILNO = new DevExpress.XtraGrid.Columns.GridColumn();
            this.MOBILENO = new DevExpress.XtraGrid.Columns.GridColumn();
            ((ISupportInitialize)this.gridControl1).BeginInit();
            ((ISupportInitialize)this.gridView1).BeginInit();
            base.SuspendLayout();
            this.gridControl1.Dock = DockStyle.Fill;
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(876, 457);
            this.gridControl1.TabIndex = 2;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView1 });
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { this.PAR_CODE, this.PAR_NAME, this.shortnm, this.BRANCHIND, this.SUBBRANCHIND, this.GROUPCLIENT, this.EMAILNO, this.MOBILENO });
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsView.ShowAutoFilterRow = true;
            this.gridView1.OptionsView.ShowFooter = true;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.RowClick += new RowClickEventHandler(this.gridView1_RowClick);
            this.PAR_CODE.Caption = "CODE";
            this.PAR_CODE.FieldName = "PAR_CODE";
            this.PAR_CODE.Name = "PAR_CODE";
            this.PAR_CODE.Visible = true;
            this.PAR_CODE.VisibleIndex = 0;
            this.PAR_NAME.Caption = "NAME";
            this.PAR_NAME.FieldName = "PAR_NAME";
            this.PAR_NAME.Name = "PAR_NAME";
            this.PAR_NAME.Visible = true;
            this.PAR_NAME.VisibleIndex = 1;
            this.shortnm.Caption = "UCI CODE";
            this.shortnm.FieldName = "shortnm";
            this.shortnm.Name = "shortnm";
            this.shortnm.Visible = true;
            this.shortnm.VisibleIndex = 2;
            this.BRANCHIND.Caption = "BRANCH";
            this.BRANCHIND.FieldName = "BRANCHIND";
            this.BRANCHIND.Name = "BRANCHIND";
            this.BRANCHIND.Visible = true;
            this.BRANCHIND.VisibleIndex = 3;
            this.SUBBRANCHIND.Caption = "SUB BRANCH";
            this.SUBBRANCHIND.FieldName = "SUBBRANCHIND";
            this.SUBBRANCHIND.Name = "SUBBRANCHIND";
            this.SUBBRANCHIND.Visible = true;
            this.SUBBRANCHIND.VisibleIndex = 4;
            this.GROUPCLIENT.Caption = "GROUP CLIENT";
            this.GROUPCLIENT.FieldName = "GROUPCLIENT";
            this.GROUPCLIENT.Name = "GROUPCLIENT";
            this.GROUPCLIENT.Visible = true;
            this.GROUPCLIENT.VisibleIndex = 5;
            this.EMAILNO.Caption = "EMAIL";
            this.EMAILNO.FieldName = "EMAILNO";
            this.EMAILNO.Name = "EMAILNO";
            this.EMAILNO.Visible = true;
            this.EMAILNO.VisibleIndex = 6;
            this.MOBILENO.Caption = "MOBILE";
            this.MOBILENO.FieldName = "MOBILENO";
            this.MOBILENO.Name = "MOBILENO";
            this.MOBILENO.Visible = true;
            this.MOBILENO.VisibleIndex = 7;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(876, 457);
            base.Controls.Add(this.gridControl1);
            base.Name = "frmClienthelp";
            this.Text = "Client help";
            base.Load += new EventHandler(this.frmClienthelp_Load);
            ((ISupportInitialize)this.gridControl1).EndInit();
            ((ISupportInitialize)this.gridView1).EndInit();
            base.ResumeLayout(false);
        }
    }
}
