/*
 * Save writes the trimmed address and port to the app settings and to Variables before testing
 * them. The test connection therefore uses the new values, and a failed test leaves them saved. A
 * connection that opens is closed at once.
 */
namespace Reports.Reports
{
    using global::Reports.Data;
    using Oracle.ManagedDataAccess.Client;
    using System;
    using System.Configuration;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the database server's address and port, saves them as DBIP and PORT and reports
    /// Valid once a connection with them opens. The screens show it when DBIP is missing or empty.
    /// </summary>
    public class Formconfig : Form
    {
        /// <summary>
        /// Stays false when the dialog is closed without a successful Save, so a caller reading it
        /// afterwards can tell success from cancel.
        /// </summary>
        public bool Valid;
        private Label label1;
        private Label label2;
        private TextBox txtip;
        private TextBox txtport;
        private Button btnsave;

        public Formconfig()
        {
            this.InitializeComponent();
            this.txtip.Text = ConfigurationManager.AppSettings["DBIP"];
            this.txtport.Text = ConfigurationManager.AppSettings["PORT"];
        }

        private void btnsave_Click(object sender, EventArgs e)
        {
            Dal.AddAppSettings("DBIP", this.txtip.Text.Trim());
            Dal.AddAppSettings("PORT", this.txtport.Text.Trim());
            Variables.dbip = this.txtip.Text.Trim();
            Variables.port = this.txtport.Text.Trim();
            // Dal.GetConnection hands back null when Open fails.
            OracleConnection conn = Dal.GetConnection();
            // Dal.GetConnection gives null when Open fails, so the null check comes before reading
            // State.
            this.Valid = conn != null && conn.State == ConnectionState.Open;
            if (this.Valid)
            {
                conn.Close();
                // The dialog closes only on success; after a failure it stays open for another
                // try.
                this.Close();
            }
            else
            {
                MessageBox.Show("connectivity issue with database, Please Check Server and Port");
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.txtip = new TextBox();
            this.txtport = new TextBox();
            this.btnsave = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Text = "Server";
            this.txtip.Location = new Point(80, 12);
            this.txtip.Name = "txtip";
            this.txtip.Size = new Size(180, 22);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Port";
            this.txtport.Location = new Point(80, 42);
            this.txtport.Name = "txtport";
            this.txtport.Size = new Size(80, 22);
            this.btnsave.Location = new Point(180, 75);
            this.btnsave.Name = "btnsave";
            this.btnsave.Size = new Size(80, 28);
            this.btnsave.Text = "Save";
            this.btnsave.Click += new EventHandler(this.btnsave_Click);
            base.AcceptButton = this.btnsave;
            base.ClientSize = new Size(280, 115);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.txtip);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txtport);
            base.Controls.Add(this.btnsave);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Formconfig";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Database Server";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
