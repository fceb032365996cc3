/*
 * Fills two grids with title and path rows for the current subject, opens a selected row's file or
 * a new document in Word, and saves through ClsWord. Opening a file stores its path and title in
 * the add-in's shared OldWordName and OldTitleName, while a new document clears OldWordName; both
 * then minimize this form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_Settings : Form
    {
        private void Form_Settings_Load(object sender, EventArgs e)
        {
            //書式、名前欄の一覧
            SetGridView(dataGridView1, ClsDB.GetDataSetTemplates(strKyokaID, 1));
            SetGridView(dataGridView2, ClsDB.GetDataSetTemplates(strKyokaID, 2));
        }

        private void SetGridView(DataGridView dgv, DataTable dt)
        {
            // A null table leaves the grid unchanged.
            if (dt == null)
            {
                return;
            }
            // The root is read once per table, and each stored path's "{root}" marker is replaced
            // with it; for example, "{root}\a.docx" becomes the root followed by "\a.docx".
            string root = ClsDB.GetSysavelRoot();
            foreach (DataRow dr in dt.Rows)
            {
                // Cells are added in the order title, then path, and OpenWord reads them back by
                // index 0 and 1.
                dgv.Rows.Add(dr["title"].ToString(), dr["path"].ToString().Replace("{root}", root));
            }
        }

        //書式の一覧に追加
        public void SetGridView1(string title, string path)
        {
            dataGridView1.Rows.Add(title, path);
        }

        //名前欄の一覧に追加
        public void SetGridView2(string title, string path)
        {
            dataGridView2.Rows.Add(title, path);
        }

        //新規作成（書式・名前欄）
        private void buttonNew_Click(object sender, EventArgs e)
        {
            Globals.ThisAddIn.Application.Documents.Add(ref MISSING, ref MISSING, ref documentType, ref TRUE);
            // Clearing OldWordName drops any path left by an earlier OpenWord.
            Globals.ThisAddIn.OldWordName = null;
            this.WindowState = FormWindowState.Minimized;
        }

        private void buttonOpen1_Click(object sender, EventArgs e)
        {
            OpenWord(dataGridView1);
        }

        private void buttonOpen2_Click(object sender, EventArgs e)
        {
            OpenWord(dataGridView2);
        }

        //選択行のファイルを開く
        private void OpenWord(DataGridView dgv)
        {
            // If no row is selected, nothing is opened.
            if (dgv.CurrentRow == null)
            {
                return;
            }
            string title = dgv.CurrentRow.Cells[0].Value.ToString();
            string path = dgv.CurrentRow.Cells[1].Value.ToString();
            // An empty path cell returns before Documents.Open is called.
            if (path == "")
            {
                return;
            }

            object fileName = path;
            Globals.ThisAddIn.Application.Documents.Open(ref fileName, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref openFormat, ref MISSING,
                ref TRUE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);
            // The path and title are stored only after Open returns, so an exception from Open
            // leaves the earlier values in place.
            Globals.ThisAddIn.OldWordName = path;
            Globals.ThisAddIn.OldTitleName = title;
            this.WindowState = FormWindowState.Minimized;
        }

        private void buttonSave1_Click(object sender, EventArgs e)
        {
            ClsWord.SaveTemplate();
        }

        private void buttonSave2_Click(object sender, EventArgs e)
        {
            ClsWord.SaveNameColumn();
        }
    }
}
