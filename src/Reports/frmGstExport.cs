/*
 * Exports GST sales and purchase data for one GST registration number over a range of months into
 * a copy of an Excel template. The constructor splits its caret-separated argument into a database
 * name and a password in the static Variables fields. It also shows a modal configuration form
 * when the DBIP app setting is missing or empty, then reads DBIP and PORT. On load, the month and
 * registration combo boxes are filled from the database. The Export button copies the template to
 * a dated file, runs one query for the SALE sheet and one for the PURCHASE sheet, writes their
 * rows from row 3 down, then saves the file and shows its path.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Oracle.ManagedDataAccess.Client;

using Reports.Data;
using Reports.Logs;
using OfficeOpenXml;

namespace Reports.Reports
{
    public partial class frmGstExport : Form
    {
        protected CultureInfo provider;
        /// <summary>
        /// Configuration form, created only when the DB IP setting is missing or empty; its Valid
        /// flag is checked when it closes.
        /// </summary>
        Formconfig fc;
        /// <summary>
        /// Starts true, is set false each time the configuration form has to be shown, and is set
        /// back to true only by Fc_FormClosing when that form reports Valid.
        /// </summary>
        bool validip = true; 

        /// <summary>
        /// param must look like "database^password"; an empty string only logs a message and leaves
        /// Variables and the settings unread. A non-empty value without '^' makes Paramss[1] throw,
        /// and null makes Split throw.
        /// </summary>
        public frmGstExport(String param)
        {
            InitializeComponent();

            if (param != string.Empty)
            {

                String[] Paramss = param.Split('^');



                Variables.Database = Paramss[0];

                Variables.Password = Paramss[1];


                // ShowDialog is modal, so the setting is read again below only after the
                // configuration form has closed.
                if (!ConfigurationManager.AppSettings.AllKeys.Contains("DBIP") || ConfigurationManager.AppSettings["DBIP"] == string.Empty)
                {
                    validip = false;
                    fc = new Formconfig();
                    fc.FormClosing += Fc_FormClosing;
                    fc.ShowDialog();

                }

                // The value is re-read after the dialog; if it is still null or empty, the form is
                // shown one more time, with no further retry after that.
                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                if (Variables.dbip == null || Variables.dbip == string.Empty)
                {
                    validip = false; fc = new Formconfig(); fc.FormClosing += Fc_FormClosing; fc.ShowDialog();
                }


                Variables.dbip = ConfigurationManager.AppSettings["DBIP"];
                // The AppSettings indexer returns null for a missing key, so port is not checked
                // the way DBIP is.
                Variables.port = ConfigurationManager.AppSettings["PORT"];



            }
            else
            {

                LogWriter.WriteLog("PARAMETER NOT FOUND");
            }



        }
        /// <summary>
        /// Closing the configuration form without Valid set leaves validip false.
        /// </summary>
        private void Fc_FormClosing(object sender, FormClosingEventArgs e)
        {

            if (fc != null && fc.Valid)
                validip = true;
        }
        private void frmGstExport_Load(object sender, EventArgs e)
        {
            // Loading the combo boxes here means a database failure surfaces when the form is
            // shown, not when it is constructed.
            intcombo();
        }
        /// <summary>
        /// Uses two separate connections, one for the month list and one for the registration list.
        /// Both month boxes get the same items in the same order.
        /// </summary>
        private void intcombo()
        {
            using (OracleConnection oracleConnection = new OracleConnection(Dal.GetConnectionSTR()))
            {
                oracleConnection.Open();

                // Months come back as zero-padded 'yyyy-MM' text, so the descending text sort is
                // also newest-first; months appear only if client_invoice has rows for them.
                OracleCommand oCmd = new OracleCommand("select distinct to_char(wdate,'yyyy-MM') dt from client_invoice order by 1 desc", oracleConnection);

                OracleDataReader reader = oCmd.ExecuteReader();
                while (reader.Read())
                {
                    this.cmbDate.Items.Add(reader["dt"].ToString());
                    this.cmbDate.ValueMember = reader["dt"].ToString();
                    this.cmbDate.DisplayMember = reader["dt"].ToString();
                    cmbDateTo.Items.Add(reader["dt"].ToString());
                    this.cmbDateTo.ValueMember = reader["dt"].ToString();
                    this.cmbDateTo.DisplayMember = reader["dt"].ToString();
                }

            }
            // Index 0 is the newest month, so the default range is that one month. With no
            // invoices nothing is selected, and the SelectedItem reads in writeexcelsale would
            // then be null.
            if (this.cmbDate.Items.Count > 0)
            {
                this.cmbDateTo.SelectedIndex = 0;
                this.cmbDate.SelectedIndex = 0;
            }
            using (OracleConnection oracleConnection = new OracleConnection(Dal.GetConnectionSTR()))
            {
                oracleConnection.Open();


                OracleCommand oCmd = new OracleCommand("select distinct gstnregno from gstnmaster where gstnregno is not null", oracleConnection);


                OracleDataReader reader = oCmd.ExecuteReader();
                while (reader.Read())
                {
                    this.cmbregno.Items.Add(reader["gstnregno"].ToString());
                    this.cmbregno.ValueMember = reader["gstnregno"].ToString();
                    this.cmbregno.DisplayMember = reader["gstnregno"].ToString();
                }
            }
            // cmbregno allows typing, and only a choice from the list sets the SelectedItem that
            // the export reads.
            if (this.cmbregno.Items.Count > 0)
            {
                this.cmbregno.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Builds the workbook in a fixed order: copy the template, fill SALE, fill PURCHASE, then
        /// save once. Any exception before Save leaves the copied template on disk without the new
        /// rows, and no message is shown.
        /// </summary>
        private void writeexcelsale()
        {
            // These 'yyyy-MM' strings bind to to_date(:fromdt/:todt, 'yyyy-MM') in both queries.
            String fromDate = cmbDate.SelectedItem.ToString();
            String toDate = cmbDateTo.SelectedItem.ToString();
            String regNo = cmbregno.SelectedItem.ToString();

            // The first branch joins invoices from both client_Invoice and cdclient_Invoice to the
            // party master, the branch-state row b and the client-state row d. It maps segment
            // 'F&O' to apptype 'CAP' and groups per invoice. The second branch takes invoice rows
            // with no gstregno, matches CAP rows only, blanks gstregno and trxtype (Oracle treats
            // '' as null), dates each group at the month-end of its latest wdate, and uses the
            // branch state name as par_name. Comparing last_day values keeps whole months
            // inclusive at both ends. rate is the largest sum of the four percentages in the
            // group, and the sgst column also includes ugst amounts.
            String Qry = "sELECT c.gstregno , a.webtel_invno invoice_no,to_char(a.wdate, 'dd/MM/yyyy') pdate , b.gststatename,d.gststatename clientgststatename,b.gstnregno,a.trxtype,max(nvl(sgst_per, 0) + NVL(cgst_per, 0) + NVL(igst_per, 0) + NVL(ugst_per, 0)) rate,  sum(nvl(taxable_value, 0)) taxable_value,sum(nvl(taxable_value, 0) + nvl(item_gst, 0)) total_value,sum(NVL(igst_amt, 0)) igst , sum(NVL(cgst_amt, 0))cgst, sum(NVL(sgst_amt, 0)) + sum(NVL(ugst_amt, 0)) sgst,par_name  FROM  ( select clientcode, clientstatecode, branchstatecode, SEGMENT, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt from client_Invoice     union all     select clientcode, clientstatecode, branchstatecode, SEGMENT, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt from cdclient_Invoice   )  a, gstnmaster b, partymst c,gstnmaster d WHERE last_day(wdate) >= Last_day(to_date(:fromdt, 'yyyy-MM')) and last_day(wdate) <= last_day(to_date(:todt, 'yyyy-MM'))  AND DECODE(a.SEGMENT, 'F&O', 'CAP', a.SEGMENT) = b.apptype  AND DECODE(a.SEGMENT, 'F&O', 'CAP', a.SEGMENT) = d.apptype  AND d.gststatecode = a.clientstatecode and a.branchstatecode = b.gststatecode AND a.clientcode = c.par_code  AND c.gstregno is not null  and  b.gstnregno = :regno " +
                      " GROUP BY    c.gstregno, a.webtel_invno, to_char(a.wdate, 'dd/MM/yyyy'), b.gststatename, d.gststatename, b.gstnregno, a.trxtype, par_name  union all  sELECT '' gstregno, a.webtel_invno, to_char(LAST_DAY(max(a.wdate)), 'dd/MM/yyyy') pdate, b.gststatename, d.gststatename clientgststatename, b.gstnregno, ''trxtype, max(nvl(sgst_per, 0) + NVL(cgst_per, 0) + NVL(igst_per, 0) + NVL(ugst_per, 0)) rate, sum(nvl(taxable_value, 0)) taxable_value, sum(nvl(taxable_value, 0) + nvl(item_gst, 0)) total_value, sum(NVL(igst_amt, 0)) igst, sum(NVL(cgst_amt, 0))cgst, sum(NVL(sgst_amt, 0)) + sum(NVL(ugst_amt, 0)) sgst, b.gststatename par_name  FROM  (select gstregno,clientcode, clientstatecode, branchstatecode, SEGMENT, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt from client_Invoice      union all    select gstregno,clientcode, clientstatecode, branchstatecode, SEGMENT, webtel_invno, wdate, trxtype, cgst_per, sgst_per, ugst_per, igst_per, taxable_value, item_gst, igst_amt, cgst_amt, sgst_amt, ugst_amt from cdclient_Invoice) a, gstnmaster b, gstnmaster d WHERE last_day(wdate) >= Last_day(to_date(:fromdt, 'yyyy-MM')) and last_day(wdate) <= last_day(to_date(:todt, 'yyyy-MM'))  AND  b.apptype='CAP'  AND  d.apptype='CAP'  AND d.gststatecode = a.clientstatecode and a.branchstatecode = b.gststatecode  " +
                      "AND a.gstregno is null  and  b.gstnregno = :regno " +
                            " GROUP BY    a.gstregno, a.webtel_invno, b.gststatename, d.gststatename, b.gstnregno  order by 7, 1, 3 ";

            // Reads partytrn rows with negative totalgst, where credit_invoice_tag is not 'Y',
            // totalgstvalue is nonzero, and gstflag is not 'ER' (a null gstflag counts as 'ER' and
            // is dropped). abs makes both amounts positive. The invoice number and date fall back
            // to billno and wdate. gstn is the CAP registration for the branch state, and the
            // outer WHERE keeps only the chosen one.
            String Qry2 = "  SELECT * FROM (select    (select gstnregno from gstnmaster where a.branchstatecode = gststatecode and apptype = 'CAP') gstn ,    nvl(c.branchind, 'HO')  branchind, to_char(nvl(invoicedate, a.wdate),'dd/MM/yyyy') wdate,a.party_cd,c.par_name,    (select gststatename from gstnmaster where a.clientstatecode = gststatecode and apptype = 'CAP')gstnr,    c.gstregno clientregn, nvl(invoiceno, a.billno)invoce, abs(a.totalgst) totalgst, a.gstflag, abs(a.totalgstvalue) totalgstvalue,    a.clientstatecode, a.branchstatecode,    (select gststatename from gstnmaster where a.branchstatecode = gststatecode and apptype = 'CAP' )gststate,itaxno,    invoiceno,invoicedate,A.GSTPER    from partytrn a, partymst c, branchmst b    "
                      + " where a.party_cd = c.par_code and nvl(c.branchind, 'HO')= b.code    and last_day(a.wdate) >= Last_day(to_date(:fromdt, 'yyyy-MM')) and last_day(a.wdate) <= last_day(to_date(:todt, 'yyyy-MM'))  and a.totalgst < 0 and nvl(credit_invoice_tag,'X') != 'Y'    and a.totalgstvalue != 0 and(a.totalgst != 0 or gst_exempt = 'Y')  and nvl(gstflag,'ER') != 'ER') WHERE GSTN = :regno  order by 1,2,4,3";
            // Relative paths resolve against the working directory, for both the template and the
            // output file WEBGST_<regno>_<dd_MM_yyyy>.xlsx.
            if (File.Exists("WEBGSTTemplate.xlsx"))
            {
                if (File.Exists("WEBGST_" + regNo + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx"))
                {
                    // File.Copy without overwrite throws if the target exists, so a file from an
                    // earlier export on the same day is removed first.
                    File.Delete("WEBGST_" + regNo + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx");
                }
                File.Copy("WEBGSTTemplate.xlsx", "WEBGST_" + cmbregno.SelectedItem.ToString() + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx");
                FileInfo fileInfo = new FileInfo("WEBGST_" + cmbregno.SelectedItem.ToString() + "_" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx");
                // The package edits the copied file in memory; nothing reaches disk until
                // excelPackage.Save. If the template has no sheet named SALE or PURCHASE,
                // FirstOrDefault gives null and the first cell write on that sheet throws.
                using (ExcelPackage excelPackage = new ExcelPackage(fileInfo))
                {
                    ExcelWorksheet wssale = excelPackage.Workbook.Worksheets.FirstOrDefault(x => x.Name == "SALE");
                    ExcelWorksheet wspurc = excelPackage.Workbook.Worksheets.FirstOrDefault(x => x.Name == "PURCHASE");



                    using (OracleConnection oracleConnection = new OracleConnection(Dal.GetConnectionSTR()))
                    {
                        oracleConnection.Open();
                        OracleCommand oCmd = new OracleCommand(Qry, oracleConnection);
                        // Each placeholder appears twice in Qry; binding by name lets three
                        // parameters fill all six places, where positional binding would need one
                        // parameter per occurrence.
                        oCmd.BindByName = true;
                        oCmd.Parameters.Add("fromdt", fromDate);
                        oCmd.Parameters.Add("todt", toDate);
                        oCmd.Parameters.Add("regno", regNo);
                        OracleDataReader reader = oCmd.ExecuteReader();
                        // Cells are 1-based, so rows 1 and 2 of the template are never written.
                        int i = 3;
                        while (reader.Read())
                        {
                            wssale.Cells[i, 1].Value = reader["gstregno"].ToString();
                            wssale.Cells[i, 3].Value = reader["par_name"].ToString();
                            wssale.Cells[i, 4].Value = reader["gststatename"].ToString();
                            wssale.Cells[i, 5].Value = reader["clientgststatename"].ToString();
                            wssale.Cells[i, 6].Value = reader["invoice_no"].ToString();
                            wssale.Cells[i, 6].Style.Numberformat.Format = "0000000000000000";
                            wssale.Cells[i, 7].Value = reader["pdate"].ToString();


                            double totval = 0;
                            // A value that does not parse under the current culture becomes 0 in
                            // the sheet.
                            if (!double.TryParse(reader["total_value"].ToString(), out totval))
                            {
                                totval = 0;
                            }
                            wssale.Cells[i, 8].Value = totval;
                            wssale.Cells[i, 8].Style.Numberformat.Format = "#0.00";
                            // Every row gets the same fixed text in columns 9 and 10.
                            wssale.Cells[i, 9].Value = "997152";
                            // This replaces the sixteen-digit format set on column 6 above; the
                            // later assignment is the one saved.
                            wssale.Cells[i, 6].Style.Numberformat.Format = "000000";
                            wssale.Cells[i, 10].Value = "Services";
                            if (!double.TryParse(reader["taxable_value"].ToString(), out totval))
                            {
                                totval = 0;
                            }
                            wssale.Cells[i, 11].Value = totval;
                            wssale.Cells[i, 11].Style.Numberformat.Format = "#0.00";


                            double taxper = 0;

                            // Zero sums read back as "0", so tax columns stay empty for a kind of
                            // tax that is absent. rate is the sum of all percentages: an invoice
                            // with 9 CGST and 9 SGST has rate 18, which is halved to 9 for each of
                            // columns 16 and 18, while IGST gets the full rate in column 14.
                            if (reader["IGST"].ToString() != "0")
                            {
                                if (double.TryParse(reader["IGST"].ToString(), out totval) && double.TryParse(reader["RATE"].ToString(), out taxper))
                                {
                                    wssale.Cells[i, 14].Value = taxper;
                                    wssale.Cells[i, 14].Style.Numberformat.Format = "#0.00";
                                    wssale.Cells[i, 15].Value = totval;
                                    wssale.Cells[i, 15].Style.Numberformat.Format = "#0.00";
                                }
                            }
                            if (reader["CGST"].ToString() != "0")
                            {
                                if (double.TryParse(reader["CGST"].ToString(), out totval) && double.TryParse(reader["RATE"].ToString(), out taxper))
                                {
                                    wssale.Cells[i, 16].Value = taxper / 2;
                                    wssale.Cells[i, 16].Style.Numberformat.Format = "#0.00";
                                    wssale.Cells[i, 17].Value = totval;
                                    wssale.Cells[i, 17].Style.Numberformat.Format = "#0.00";
                                }
                            }
                            if (reader["SGST"].ToString() != "0")
                            {
                                if (double.TryParse(reader["SGST"].ToString(), out totval) && double.TryParse(reader["RATE"].ToString(), out taxper))
                                {
                                    wssale.Cells[i, 18].Value = taxper / 2;
                                    wssale.Cells[i, 18].Style.Numberformat.Format = "#0.00";
                                    wssale.Cells[i, 19].Value = totval;
                                    wssale.Cells[i, 19].Style.Numberformat.Format = "#0.00";
                                }
                            }

                            // Column 24 is set to "No" on every sale row.
                            wssale.Cells[i, 24].Value = "No";
                            i++;


                        }


                    }
                    // Same bound parameters as the sale query, on a new connection, with rows
                    // again starting at row 3.
                    using (OracleConnection oracleConnection = new OracleConnection(Dal.GetConnectionSTR()))
                    {
                        oracleConnection.Open();
                        OracleCommand oCmd = new OracleCommand(Qry2, oracleConnection);
                        oCmd.BindByName = true;
                        oCmd.Parameters.Add("fromdt", fromDate);
                        oCmd.Parameters.Add("todt", toDate);
                        oCmd.Parameters.Add("regno", regNo);
                        OracleDataReader reader = oCmd.ExecuteReader();
                        int i = 3;
                        while (reader.Read())
                        {
                            wspurc.Cells[i, 1].Value = reader["clientregn"].ToString();
                            wspurc.Cells[i, 2].Value = reader["par_name"].ToString();
                            wspurc.Cells[i, 3].Value = reader["gstnr"].ToString();
                            wspurc.Cells[i, 4].Value = reader["gststate"].ToString();
                            wspurc.Cells[i, 5].Value = reader["invoce"].ToString();
                            wspurc.Cells[i, 6].Value = reader["wdate"].ToString();

                            double totval = 0; double tot = 0;
                            if (!double.TryParse(reader["totalgstvalue"].ToString(), out totval))
                            {
                                totval = 0;
                            }

                            if (!double.TryParse(reader["totalgst"].ToString(), out tot))
                            {
                                tot = 0;
                            }

                            // Both amounts are already absolute, so column 7 is value plus tax:
                            // totalgstvalue 1000 and totalgst 180 give 1180, while column 10 keeps
                            // 1000.
                            wspurc.Cells[i, 7].Value = totval + tot;
                            wspurc.Cells[i, 7].Style.Numberformat.Format = "#0.00";
                            wspurc.Cells[i, 9].Value = "Services";
                            wspurc.Cells[i, 10].Value = totval;
                            wspurc.Cells[i, 10].Style.Numberformat.Format = "#0.00";
                            // totval is reused for the percentage and tot is parsed again, giving
                            // the same totalgst value as above.
                            if (!double.TryParse(reader["GSTPER"].ToString(), out totval))
                            {
                                totval = 0;
                            }
                            if (!double.TryParse(reader["totalgst"].ToString(), out tot))
                            {
                                tot = 0;
                            }
                            // A "cs" or "CS" flag splits both the rate and the tax into halves for
                            // columns 15-18; any other flag puts them whole in columns 13-14. For
                            // example, GSTPER 18 with totalgst 180 gives 9 and 90 in each pair.
                            if (reader["gstflag"].ToString().ToUpper() == "CS")
                            {
                                wspurc.Cells[i, 15].Value = totval / 2;
                                wspurc.Cells[i, 15].Style.Numberformat.Format = "#0.00";
                                wspurc.Cells[i, 16].Value = tot / 2;
                                wspurc.Cells[i, 16].Style.Numberformat.Format = "#0.00";

                                wspurc.Cells[i, 17].Value = totval / 2;
                                wspurc.Cells[i, 17].Style.Numberformat.Format = "#0.00";
                                wspurc.Cells[i, 18].Value = tot / 2;
                                wspurc.Cells[i, 18].Style.Numberformat.Format = "#0.00";
                            }
                            else
                            {
                                wspurc.Cells[i, 13].Value = totval;
                                wspurc.Cells[i, 13].Style.Numberformat.Format = "#0.00";
                                wspurc.Cells[i, 14].Value = tot;
                                wspurc.Cells[i, 14].Style.Numberformat.Format = "#0.00";
                            }
                            wspurc.Cells[i, 22].Value = "Input Services";

                            i++;


                        }


                    }


                    // Writes both sheets back into the copied file in one save.
                    excelPackage.Save();
                }
                // FullName shows the absolute path resolved from the working directory.
                MessageBox.Show(fileInfo.FullName + " exported");

            }
            else
            {
                MessageBox.Show("Template file Missing WEBGSTTemplate.xlsx");
            }
        }
        /// <summary>
        /// Runs the whole export on the UI thread, so the form does not respond until both queries
        /// and the save have finished.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            writeexcelsale();
        }
    }
}
