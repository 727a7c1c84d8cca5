namespace Reports.Reports
{
    partial class frmAllocation
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.button4 = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.txtMsgid = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmbapitype = new System.Windows.Forms.ComboBox();
            this.txtBatch = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.cmbreqtype = new System.Windows.Forms.ComboBox();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txturl = new System.Windows.Forms.TextBox();
            this.txtuserid = new System.Windows.Forms.TextBox();
            this.txtkey = new System.Windows.Forms.TextBox();
            this.txtMemid = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.cmbexch = new System.Windows.Forms.ComboBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.Message = new System.Windows.Forms.TabPage();
            this.Records = new System.Windows.Forms.TabPage();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.clientcd = new DevExpress.XtraGrid.Columns.GridColumn();
            this.funddate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Segment = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ucccode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.clgcorp = new DevExpress.XtraGrid.Columns.GridColumn();
            this.Amount = new DevExpress.XtraGrid.Columns.GridColumn();
            this.deposit = new DevExpress.XtraGrid.Columns.GridColumn();
            this.export = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.Message.SuspendLayout();
            this.Records.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 16;
            this.listBox1.Location = new System.Drawing.Point(3, 3);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(646, 387);
            this.listBox1.TabIndex = 17;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.button4);
            this.splitContainer1.Panel1.Controls.Add(this.label9);
            this.splitContainer1.Panel1.Controls.Add(this.txtMsgid);
            this.splitContainer1.Panel1.Controls.Add(this.button3);
            this.splitContainer1.Panel1.Controls.Add(this.label11);
            this.splitContainer1.Panel1.Controls.Add(this.txtPassword);
            this.splitContainer1.Panel1.Controls.Add(this.label8);
            this.splitContainer1.Panel1.Controls.Add(this.cmbapitype);
            this.splitContainer1.Panel1.Controls.Add(this.txtBatch);
            this.splitContainer1.Panel1.Controls.Add(this.label7);
            this.splitContainer1.Panel1.Controls.Add(this.button2);
            this.splitContainer1.Panel1.Controls.Add(this.cmbreqtype);
            this.splitContainer1.Panel1.Controls.Add(this.txtVersion);
            this.splitContainer1.Panel1.Controls.Add(this.label6);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.txturl);
            this.splitContainer1.Panel1.Controls.Add(this.txtuserid);
            this.splitContainer1.Panel1.Controls.Add(this.txtkey);
            this.splitContainer1.Panel1.Controls.Add(this.txtMemid);
            this.splitContainer1.Panel1.Controls.Add(this.label4);
            this.splitContainer1.Panel1.Controls.Add(this.label3);
            this.splitContainer1.Panel1.Controls.Add(this.label2);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.button1);
            this.splitContainer1.Panel1.Controls.Add(this.cmbexch);
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(660, 744);
            this.splitContainer1.SplitterDistance = 318;
            this.splitContainer1.TabIndex = 27;
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(574, 139);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(75, 23);
            this.button4.TabIndex = 51;
            this.button4.Text = "button4";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Visible = false;
            this.button4.Click += new System.EventHandler(this.button4_Click_1);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(19, 274);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(82, 17);
            this.label9.TabIndex = 50;
            this.label9.Text = "Message ID";
            // 
            // txtMsgid
            // 
            this.txtMsgid.Location = new System.Drawing.Point(116, 271);
            this.txtMsgid.Name = "txtMsgid";
            this.txtMsgid.Size = new System.Drawing.Size(253, 22);
            this.txtMsgid.TabIndex = 49;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(394, 269);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 48;
            this.button3.Text = "INQUIRY";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(261, 113);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(69, 17);
            this.label11.TabIndex = 47;
            this.label11.Text = "Password";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(336, 111);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(118, 22);
            this.txtPassword.TabIndex = 46;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(37, 12);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(64, 17);
            this.label8.TabIndex = 45;
            this.label8.Text = "Api Type";
            // 
            // cmbapitype
            // 
            this.cmbapitype.FormattingEnabled = true;
            this.cmbapitype.Items.AddRange(new object[] {
            "NSE",
            "GLOBE",
            "ICCL",
            "ORBIS"});
            this.cmbapitype.Location = new System.Drawing.Point(116, 12);
            this.cmbapitype.Name = "cmbapitype";
            this.cmbapitype.Size = new System.Drawing.Size(121, 24);
            this.cmbapitype.TabIndex = 44;
            this.cmbapitype.SelectedIndexChanged += new System.EventHandler(this.cmbapitype_SelectedIndexChanged);
            // 
            // txtBatch
            // 
            this.txtBatch.Location = new System.Drawing.Point(116, 208);
            this.txtBatch.Name = "txtBatch";
            this.txtBatch.Size = new System.Drawing.Size(65, 22);
            this.txtBatch.TabIndex = 43;
            this.txtBatch.Text = "1";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(26, 210);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(75, 17);
            this.label7.TabIndex = 42;
            this.label7.Text = "Batch Size";
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(523, 231);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(107, 27);
            this.button2.TabIndex = 41;
            this.button2.Text = "Upload File";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // cmbreqtype
            // 
            this.cmbreqtype.FormattingEnabled = true;
            this.cmbreqtype.Items.AddRange(new object[] {
            "I – Immediate",
            "E – EOD"});
            this.cmbreqtype.Location = new System.Drawing.Point(378, 234);
            this.cmbreqtype.Name = "cmbreqtype";
            this.cmbreqtype.Size = new System.Drawing.Size(139, 24);
            this.cmbreqtype.TabIndex = 40;
            // 
            // txtVersion
            // 
            this.txtVersion.Location = new System.Drawing.Point(116, 240);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(65, 22);
            this.txtVersion.TabIndex = 39;
            this.txtVersion.Text = "1.0";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(45, 243);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 17);
            this.label6.TabIndex = 38;
            this.label6.Text = "Version";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(29, 177);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(72, 17);
            this.label5.TabIndex = 37;
            this.label5.Text = "Base URL";
            // 
            // txturl
            // 
            this.txturl.Location = new System.Drawing.Point(116, 176);
            this.txturl.Name = "txturl";
            this.txturl.Size = new System.Drawing.Size(334, 22);
            this.txturl.TabIndex = 36;
            this.txturl.Text = "https://www.connect2nse.com";
            // 
            // txtuserid
            // 
            this.txtuserid.Location = new System.Drawing.Point(116, 112);
            this.txtuserid.Name = "txtuserid";
            this.txtuserid.Size = new System.Drawing.Size(139, 22);
            this.txtuserid.TabIndex = 35;
            // 
            // txtkey
            // 
            this.txtkey.Location = new System.Drawing.Point(116, 144);
            this.txtkey.Name = "txtkey";
            this.txtkey.Size = new System.Drawing.Size(334, 22);
            this.txtkey.TabIndex = 34;
            // 
            // txtMemid
            // 
            this.txtMemid.Location = new System.Drawing.Point(116, 80);
            this.txtMemid.Name = "txtMemid";
            this.txtMemid.Size = new System.Drawing.Size(139, 22);
            this.txtMemid.TabIndex = 33;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(27, 78);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(74, 17);
            this.label4.TabIndex = 32;
            this.label4.Text = "Member Id";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(48, 144);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 17);
            this.label3.TabIndex = 31;
            this.label3.Text = "Secret ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(48, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 17);
            this.label2.TabIndex = 30;
            this.label2.Text = "User Id";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(31, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 17);
            this.label1.TabIndex = 29;
            this.label1.Text = "Exchange";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(555, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 27);
            this.button1.TabIndex = 28;
            this.button1.Text = "Login";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // cmbexch
            // 
            this.cmbexch.FormattingEnabled = true;
            this.cmbexch.Location = new System.Drawing.Point(116, 46);
            this.cmbexch.Name = "cmbexch";
            this.cmbexch.Size = new System.Drawing.Size(334, 24);
            this.cmbexch.TabIndex = 27;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.Message);
            this.tabControl1.Controls.Add(this.Records);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(660, 422);
            this.tabControl1.TabIndex = 18;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // Message
            // 
            this.Message.Controls.Add(this.listBox1);
            this.Message.Location = new System.Drawing.Point(4, 25);
            this.Message.Name = "Message";
            this.Message.Padding = new System.Windows.Forms.Padding(3);
            this.Message.Size = new System.Drawing.Size(652, 393);
            this.Message.TabIndex = 0;
            this.Message.Text = "Message";
            this.Message.UseVisualStyleBackColor = true;
            // 
            // Records
            // 
            this.Records.Controls.Add(this.gridControl1);
            this.Records.Location = new System.Drawing.Point(4, 25);
            this.Records.Name = "Records";
            this.Records.Padding = new System.Windows.Forms.Padding(3);
            this.Records.Size = new System.Drawing.Size(652, 393);
            this.Records.TabIndex = 1;
            this.Records.Text = "Records";
            this.Records.UseVisualStyleBackColor = true;
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControl1.Location = new System.Drawing.Point(3, 3);
            this.gridControl1.MainView = this.gridView1;
            this.gridControl1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(646, 387);
            this.gridControl1.TabIndex = 4;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.clientcd,
            this.funddate,
            this.Segment,
            this.ucccode,
            this.clgcorp,
            this.Amount,
            this.deposit,
            this.export});
            this.gridView1.GridControl = this.gridControl1;
            this.gridView1.Name = "gridView1";
            // 
            // clientcd
            // 
            this.clientcd.Caption = "clientcd";
            this.clientcd.FieldName = "clientcd";
            this.clientcd.Name = "clientcd";
            this.clientcd.Visible = true;
            this.clientcd.VisibleIndex = 0;
            // 
            // funddate
            // 
            this.funddate.Caption = "FundDate";
            this.funddate.DisplayFormat.FormatString = "dd/MM/yyyy HH:mm:ss";
            this.funddate.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.funddate.FieldName = "funddate";
            this.funddate.Name = "funddate";
            this.funddate.Visible = true;
            this.funddate.VisibleIndex = 1;
            // 
            // Segment
            // 
            this.Segment.Caption = "Segment";
            this.Segment.FieldName = "Segment";
            this.Segment.Name = "Segment";
            this.Segment.Visible = true;
            this.Segment.VisibleIndex = 2;
            // 
            // ucccode
            // 
            this.ucccode.Caption = "ucccode";
            this.ucccode.FieldName = "ucccode";
            this.ucccode.Name = "ucccode";
            this.ucccode.Visible = true;
            this.ucccode.VisibleIndex = 3;
            // 
            // clgcorp
            // 
            this.clgcorp.Caption = "clgcorp";
            this.clgcorp.FieldName = "clgcorp";
            this.clgcorp.Name = "clgcorp";
            this.clgcorp.Visible = true;
            this.clgcorp.VisibleIndex = 4;
            // 
            // Amount
            // 
            this.Amount.Caption = "Amount";
            this.Amount.FieldName = "AMOUNT";
            this.Amount.Name = "Amount";
            this.Amount.Visible = true;
            this.Amount.VisibleIndex = 5;
            // 
            // deposit
            // 
            this.deposit.Caption = "deposit";
            this.deposit.FieldName = "deposit";
            this.deposit.Name = "deposit";
            this.deposit.Visible = true;
            this.deposit.VisibleIndex = 6;
            // 
            // export
            // 
            this.export.Caption = "export";
            this.export.FieldName = "export";
            this.export.Name = "export";
            this.export.Visible = true;
            this.export.VisibleIndex = 7;
            // 
            // frmAllocation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(660, 744);
            this.Controls.Add(this.splitContainer1);
            this.Name = "frmAllocation";
            this.Text = "Fund Allocation";
            this.Load += new System.EventHandler(this.frmAllocation_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.Message.ResumeLayout(false);
            this.Records.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox cmbapitype;
        private System.Windows.Forms.TextBox txtBatch;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox cmbreqtype;
        private System.Windows.Forms.TextBox txtVersion;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txturl;
        private System.Windows.Forms.TextBox txtuserid;
        private System.Windows.Forms.TextBox txtkey;
        private System.Windows.Forms.TextBox txtMemid;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ComboBox cmbexch;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtMsgid;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage Records;
        private System.Windows.Forms.TabPage Message;
        private DevExpress.XtraGrid.GridControl gridControl1;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn clientcd;
        private DevExpress.XtraGrid.Columns.GridColumn funddate;
        private DevExpress.XtraGrid.Columns.GridColumn Segment;
        private DevExpress.XtraGrid.Columns.GridColumn ucccode;
        private DevExpress.XtraGrid.Columns.GridColumn clgcorp;
        private DevExpress.XtraGrid.Columns.GridColumn deposit;
        private DevExpress.XtraGrid.Columns.GridColumn export;
        private DevExpress.XtraGrid.Columns.GridColumn Amount;
        private System.Windows.Forms.Button button4;
    }
}
