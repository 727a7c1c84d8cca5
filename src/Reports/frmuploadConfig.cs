/*
 * The combo box lists the WEEKLYPARA stations, and choosing one fills one text box per name in
 * fields. Save writes every box back to that row. The fields array drives the select list, the
 * update's SET list, the parameter names and the boxes. txt[i] belongs to fields[i], so reordering
 * the array moves the masked box (txt[2], password).
 */
namespace Reports.Reports
{
    using global::Reports.Data;
    using global::Reports.Logs;
    using Oracle.ManagedDataAccess.Client;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The Upload Data screen's Config dialog: edits one station's WEEKLYPARA row (ids, password,
    /// key, service addresses, version and batch size) and saves it with a parameterised update.
    /// </summary>
    public class frmuploadConfig : Form
    {
        /// <summary>
        /// Each name serves as a column of weeklypara and, in the update, as a bind variable of the
        /// same name.
        /// </summary>
        private static readonly string[] fields = { "member_id", "login_id", "password", "encryptkey", "memberpan", "login", "holdingupload", "cashupload", "eodbankbal", "logout", "version", "batchsize" };
        private ComboBox cmbstn;
        private TextBox[] txt;
        private Button btnsave;

        public frmuploadConfig()
        {
            this.InitializeComponent();
        }

        private void frmuploadConfig_Load(object sender, EventArgs e)
        {
            // The handler is attached only after DataSource, DisplayMember and ValueMember are
            // set. It is then called once by hand, so binding runs no query early and the first
            // station still loads.
            this.cmbstn.DataSource = Dal.getTable("select stn_code, stn_name from weeklypara");
            this.cmbstn.DisplayMember = "stn_name";
            this.cmbstn.ValueMember = "stn_code";
            this.cmbstn.SelectedIndexChanged += new EventHandler(this.cmbstn_SelectedIndexChanged);
            this.cmbstn_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void cmbstn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbstn.SelectedValue == null)
                return;
            OracleConnection conn = Dal.GetConnection();
            try
            {
                OracleCommand comm = new OracleCommand("select " + string.Join(", ", fields) + " from weeklypara where stn_code = :stn", conn);
                comm.BindByName = true;
                comm.Parameters.Add("stn", this.cmbstn.SelectedValue.ToString());
                OracleDataReader dr = comm.ExecuteReader();
                // A station with no row clears every box instead of leaving the previous station's
                // values.
                bool found = dr.Read();
                for (int i = 0; i < fields.Length; i++)
                {
                    // Convert.ToString turns a DBNull column into an empty string.
                    this.txt[i].Text = found ? Convert.ToString(dr[fields[i]]) : string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(ex);
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // When GetConnection gave null, the command fails inside the try, so the error is
                // logged and shown.
                if (conn != null)
                    conn.Close();
            }
        }

        private void btnsave_Click(object sender, EventArgs e)
        {
            if (this.cmbstn.SelectedValue == null)
            {
                MessageBox.Show("Select Exchange");
                return;
            }
            OracleConnection conn = Dal.GetConnection();
            try
            {
                string sets = string.Empty;
                foreach (string f in fields)
                {
                    // For the first two names this builds "member_id = :member_id, login_id =
                    // :login_id".
                    sets = sets + (sets == string.Empty ? "" : ", ") + f + " = :" + f;
                }
                OracleCommand comm = new OracleCommand("update weeklypara set " + sets + " where stn_code = :stn", conn);
                comm.BindByName = true;
                for (int i = 0; i < fields.Length; i++)
                {
                    // Every box is saved, trimmed, even an empty one. Oracle stores the empty
                    // string as NULL.
                    comm.Parameters.Add(fields[i], this.txt[i].Text.Trim());
                }
                comm.Parameters.Add("stn", this.cmbstn.SelectedValue.ToString());
                comm.ExecuteNonQuery();
                MessageBox.Show("Saved");
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog(ex);
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        /// <summary>
        /// Rows are 28 pixels apart from y = 45. With twelve fields the button sits at 45 + 12 * 28
        /// = 381, and the window grows with fields.Length.
        /// </summary>
        private void InitializeComponent()
        {
            base.SuspendLayout();
            this.cmbstn = new ComboBox();
            this.cmbstn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbstn.Location = new Point(130, 12);
            this.cmbstn.Name = "cmbstn";
            this.cmbstn.Size = new Size(200, 24);
            base.Controls.Add(new Label { Text = "Exchange", Location = new Point(12, 15), AutoSize = true });
            base.Controls.Add(this.cmbstn);
            this.txt = new TextBox[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                int y = 45 + (i * 28);
                base.Controls.Add(new Label { Text = fields[i], Location = new Point(12, y + 3), AutoSize = true });
                this.txt[i] = new TextBox { Name = "txt" + fields[i], Location = new Point(130, y), Size = new Size(420, 22) };
                base.Controls.Add(this.txt[i]);
            }
            this.txt[2].PasswordChar = '*';
            this.btnsave = new Button();
            this.btnsave.Location = new Point(470, 45 + (fields.Length * 28));
            this.btnsave.Name = "btnsave";
            this.btnsave.Size = new Size(80, 28);
            this.btnsave.Text = "Save";
            this.btnsave.Click += new EventHandler(this.btnsave_Click);
            base.Controls.Add(this.btnsave);
            base.ClientSize = new Size(570, 90 + (fields.Length * 28));
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmuploadConfig";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Exchange API Config";
            base.Load += new EventHandler(this.frmuploadConfig_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
