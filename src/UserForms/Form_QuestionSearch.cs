/*
 * Shows questions from the subject's GridTbl in a read-only, full-row-select grid and hands
 * selected rows to the print-maintenance form's list. SetQuestionList fills titleList with the
 * titles the caller already has. buttonAdd_Click checks titleList to skip duplicates and then adds
 * each title it passes on, so clicking Add again never sends a title twice. SetQuestionList must
 * run before adding, or the duplicate check will not see titles the caller already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionSearch : Form
    {
        /// <summary>
        /// Titles already in the caller's question list; a title here is not added again.
        /// </summary>
        private List<string> titleList = new List<string>();

        public Form_QuestionSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any earlier titles instead of appending to them. Null entries are skipped, and
        /// the rest are stored as ToString text, so later checks compare text only.
        /// </summary>
        public void SetQuestionList(object[] qList)
        {
            titleList.Clear();
            foreach (object title in qList)
            {
                if (title != null)
                {
                    titleList.Add(title.ToString());
                }
            }
        }

        /// <summary>
        /// Lists the subject's questions from GridTbl of the provided database. When RuidaiID is
        /// set (類題検索), only the questions with the same category_code are listed, and RuidaiID
        /// is cleared so that the next plain search lists all questions again.
        /// </summary>
        private void Form_QuestionSearch_Load(object sender, EventArgs e)
        {
            string strKyokaID = ClsDB.GetKyokaID();
            string strCategoryCode = null;
            if (!String.IsNullOrEmpty(Globals.ThisAddIn.RuidaiID))
            {
                // An empty string rather than null keeps the WHERE clause, so if the ID has no row
                // the query matches only rows whose category_code is empty instead of listing
                // everything.
                strCategoryCode = "";
                DataTable dtRuidai = ClsDB.GetDataSetGrid(strKyokaID, Globals.ThisAddIn.RuidaiID, 2);
                if (dtRuidai != null && dtRuidai.Rows.Count > 0)
                {
                    strCategoryCode = dtRuidai.Rows[0]["category_code"].ToString();
                }
                Globals.ThisAddIn.RuidaiID = null;
            }

            DataSet ds = new DataSet("Grids");
            DataTable dt = null;
            using (SqlCeConnection cn = new SqlCeConnection(ClsDB.GetConnectStringTeikyo(strKyokaID)))
            {
                try
                {
                    cn.Open();
                    string strSQL = "SELECT id, title, category_code FROM GridTbl";
                    if (strCategoryCode != null)
                    {
                        // The code is bound below as a parameter and is not pasted into the SQL
                        // text.
                        strSQL += " WHERE category_code = @CODE";
                    }
                    strSQL += " ORDER BY id";
                    SqlCeDataAdapter da = new SqlCeDataAdapter(strSQL, cn);
                    if (strCategoryCode != null)
                    {
                        da.SelectCommand.Parameters.AddWithValue("@CODE", strCategoryCode);
                    }
                    da.Fill(ds, "Grid");
                    dt = ds.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            // If a SqlCeException occurred, dt is still null here, so the grid shows no rows after
            // the message box.
            dataGridView1.DataSource = dt;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // The button does nothing unless callQuestionMode is 11.
            if (Globals.ThisAddIn.callQuestionMode != 11)
            {
                return;
            }
            // Walks every row and keeps the selected ones, so titles are added in grid order (by
            // id), not in the order they were clicked.
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                if (!row.Selected)
                {
                    continue;
                }
                string title = row.Cells["Column_Title"].Value.ToString();
                string id = row.Cells["Column_ID"].Value.ToString();
                // Duplicates are judged by title alone, so a question with a different id but the
                // same title is skipped.
                if (titleList.Contains(title))
                {
                    continue;
                }
                Globals.ThisAddIn.formPrintMnt.addDataGridView(title, id);
                // Recording the title means the same row, selected again in a later click, is
                // skipped.
                titleList.Add(title);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
