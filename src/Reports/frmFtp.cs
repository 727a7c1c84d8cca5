/*
 * Builds NSE extranet API URLs and requests a file listing. Load sets up the NseExtranetApi
 * instance and its two URL templates from app settings, and selects "common". Geturl uses the type
 * combo and the segment radio buttons to fill a template, choosing the listing or the download
 * template. Checking or unchecking CM calls GetFiles, which passes the listing URL and a token to
 * apiFtp.Getlist. Load must run before Geturl, because Geturl reads cUrl and dUrl from Nseexapi.
 */
namespace Reports.Reports
{
    using global::Reports.Data;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Configuration;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmFtp : Form
    {
        /// <summary>
        /// Public so a caller can supply an instance before the form loads. Load creates one from
        /// the NSEEXAPI setting only if it is still null.
        /// </summary>
        public NseExtranetApi Nseexapi;
        private IContainer components;
        private GroupBox gSegment;
        private ComboBox cmbtype;
        private RadioButton rbCUR;
        private RadioButton rbFO;
        private RadioButton rbCM;
        private RadioButton rbCO;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private TreeView treeView1;
        private TreeView treeView2;

        public frmFtp()
        {
            this.InitializeComponent();
        }

        private void frmFtp_Load(object sender, EventArgs e)
        {
            if (this.Nseexapi == null)
            {
                this.Nseexapi = new NseExtranetApi(ConfigurationManager.AppSettings["NSEEXAPI"]);
            }
            // The templates are set on every Load, even on a caller-supplied instance.
            this.Nseexapi.cUrl = ConfigurationManager.AppSettings["CURL"];
            this.Nseexapi.dUrl = ConfigurationManager.AppSettings["DURL"];
            this.cmbtype.Text = "common";
        }

        private void GetFiles()
        {
            // Empty folder and filename select the listing template and the root folder path.
            new apiFtp().Getlist(this.Geturl("", ""), this.Nseexapi.GetToken());
        }

        /// <summary>
        /// An empty filename picks cUrl, otherwise dUrl. For example, with "member" selected, FO
        /// checked and both arguments empty, the result is the template with $TYPE$ set to member,
        /// then "segment=FO&amp;folderPath=/".
        /// </summary>
        private string Geturl(string folder, string filename)
        {
            string cUrl = string.Empty;
            if (filename == string.Empty)
            {
                cUrl = this.Nseexapi.cUrl;
            }
            else
            {
                cUrl = this.Nseexapi.dUrl;
            }
            if (this.cmbtype.Text != "common")
            {
                // After this replace no $TYPE$ is left, so the "common" replace below does
                // nothing. When "common" is selected, that replace is the one that fills the
                // placeholder.
                cUrl = cUrl.Replace("$TYPE$", "member");
            }
            cUrl = cUrl.Replace("$TYPE$", "common");
            // The segment is appended directly, with no "?" or "&" added before it. If no button
            // is checked, no segment parameter is added and "&folderPath" follows the template
            // directly.
            if (this.rbCM.Checked)
            {
                cUrl = cUrl + "segment=CM";
            }
            else if (this.rbFO.Checked)
            {
                cUrl = cUrl + "segment=FO";
            }
            else if (this.rbCUR.Checked)
            {
                cUrl = cUrl + "segment=CD";
            }
            else if (this.rbCO.Checked)
            {
                cUrl = cUrl + "segment=CO";
            }
            if (folder == string.Empty)
            {
                cUrl = cUrl + "&folderPath=/";
            }
            else
            {
                cUrl = cUrl + "&folderPath=/" + folder;
            }
            if (filename != string.Empty)
            {
                cUrl = cUrl + "&filename=/" + filename;
            }
            return cUrl;
        }

        private void rbCM_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both checking and unchecking, so this runs in both cases.
            // The segment added is from whichever button is checked at that moment.
            this.GetFiles();
        }

        private void rbCUR_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void rbFO_CheckedChanged(object sender, EventArgs e)
        {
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
            this.splitContainer1 = new SplitContainer();
            this.cmbtype = new ComboBox();
            this.gSegment = new GroupBox();
            this.rbCUR = new RadioButton();
            this.rbFO = new RadioButton();
            this.rbCM = new RadioButton();
            this.splitContainer2 = new SplitContainer();
            this.treeView1 = new TreeView();
            this.treeView2 = new TreeView();
            this.rbCO = new RadioButton();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gSegment.SuspendLayout();
            ((ISupportInitialize)this.splitContainer2).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            base.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.cmbtype);
            this.splitContainer1.Panel1.Controls.Add(this.gSegment);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new Size(1007, 704);
            this.splitContainer1.SplitterDistance = 188;
            this.splitContainer1.TabIndex = 0;
            this.cmbtype.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbtype.FormattingEnabled = true;
            this.cmbtype.Items.AddRange(new object[] { "common", "member" });
            this.cmbtype.Location = new Point(330, 52);
            this.cmbtype.Name = "cmbtype";
            this.cmbtype.Size = new Size(121, 24);
            this.cmbtype.TabIndex = 1;
            this.gSegment.Controls.Add(this.rbCO);
            this.gSegment.Controls.Add(this.rbCUR);
            this.gSegment.Controls.Add(this.rbFO);
            this.gSegment.Controls.Add(this.rbCM);
            this.gSegment.Location = new Point(12, 29);
            this.gSegment.Name = "gSegment";
            this.gSegment.Size = new Size(257, 63);
            this.gSegment.TabIndex = 0;
            this.gSegment.TabStop = false;
            this.gSegment.Text = "Segment";
            this.rbCUR.AutoSize = true;
            this.rbCUR.Location = new Point(133, 31);
            this.rbCUR.Name = "rbCUR";
            this.rbCUR.Size = new Size(48, 21);
            this.rbCUR.TabIndex = 2;
            this.rbCUR.TabStop = true;
            this.rbCUR.Text = "CD";
            this.rbCUR.UseVisualStyleBackColor = true;
            this.rbCUR.CheckedChanged += new EventHandler(this.rbCUR_CheckedChanged);
            this.rbFO.AutoSize = true;
            this.rbFO.Location = new Point(79, 31);
            this.rbFO.Name = "rbFO";
            this.rbFO.Size = new Size(48, 21);
            this.rbFO.TabIndex = 1;
            this.rbFO.TabStop = true;
            this.rbFO.Text = "FO";
            this.rbFO.UseVisualStyleBackColor = true;
            this.rbFO.CheckedChanged += new EventHandler(this.rbFO_CheckedChanged);
            this.rbCM.AutoSize = true;
            this.rbCM.Location = new Point(24, 31);
            this.rbCM.Name = "rbCM";
            this.rbCM.Size = new Size(49, 21);
            this.rbCM.TabIndex = 0;
            this.rbCM.TabStop = true;
            this.rbCM.Text = "CM";
            this.rbCM.UseVisualStyleBackColor = true;
            this.rbCM.CheckedChanged += new EventHandler(this.rbCM_CheckedChanged);
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Location = new Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.treeView1);
            this.splitContainer2.Panel2.Controls.Add(this.treeView2);
            this.splitContainer2.Size = new Size(1007, 512);
            this.splitContainer2.SplitterDistance = 491;
            this.splitContainer2.TabIndex = 0;
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(491, 512);
            this.treeView1.TabIndex = 0;
            this.treeView2.Dock = DockStyle.Fill;
            this.treeView2.Location = new Point(0, 0);
            this.treeView2.Name = "treeView2";
            this.treeView2.Size = new Size(512, 512);
            this.treeView2.TabIndex = 0;
            this.rbCO.AutoSize = true;
            this.rbCO.Location = new Point(187, 31);
            this.rbCO.Name = "rbCO";
            this.rbCO.Size = new Size(49, 21);
            this.rbCO.TabIndex = 3;
            this.rbCO.TabStop = true;
            this.rbCO.Text = "CO";
            this.rbCO.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(1007, 704);
            base.Controls.Add(this.splitContainer1);
            base.Name = "frmFtp";
            this.Text = "Api For File Download";
            base.Load += new EventHandler(this.frmFtp_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.gSegment.ResumeLayout(false);
            this.gSegment.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer2).EndInit();
            this.splitContainer2.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
