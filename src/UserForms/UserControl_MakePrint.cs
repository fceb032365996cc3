using System;
using System.Data;
using System.Windows.Forms;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    /// <summary>
    /// Task pane beside a new print document: the print's title, its My-Print folder, category,
    /// template and name fields, and the question ids in print order. プリント登録 passes the
    /// pane's title to ClsWord.SavePrint, which reads the rest back from this control and from
    /// the add-in's Print* fields set here.
    /// </summary>
    public partial class UserControl_MakePrint : UserControl
    {
        private string strKyokaID;
        private string strPanelName;
        private string strCategoryTag;

        public UserControl_MakePrint()
        {
            InitializeComponent();
        }

        #region プロパティ
        public string GetKyokaID()
        {
            return strKyokaID;
        }

        //プリントタイトルの取得
        public string GetTitle()
        {
            return textBox_Title.Text;
        }

        //登録先フォルダの取得（マイプリント>A>B）
        public string GetFolder()
        {
            return textBox_Folder.Text;
        }

        //問題リストの取得
        public DataGridView GetDataGrid()
        {
            return dataGridView1;
        }

        //プリント作成画面の名前をセット
        public void SetPanelName(string strTitle)
        {
            strPanelName = strTitle;
        }
        #endregion

        private void UserControl_MakePrint_Load(object sender, EventArgs e)
        {
            strKyokaID = ClsDB.GetKyokaID();

            // 書式
            DataTable dt = ClsDB.GetDataSetTemplates(strKyokaID, 1);
            comboBox_Template.DataSource = dt;
            comboBox_Template.DisplayMember = "title";
            comboBox_Template.ValueMember = "id";

            // 問題名、回答名、回答欄名: one list of names, a copy for each combo so each keeps
            // its own selection
            DataTable dt2 = ClsDB.GetDataSetTemplates(strKyokaID, 2);
            foreach (ComboBox comboBox in new ComboBox[] { comboBox_NameQ, comboBox_NameA, comboBox_NameC })
            {
                comboBox.DataSource = dt2 == null ? null : dt2.Copy();
                comboBox.DisplayMember = "title";
                comboBox.ValueMember = "id";
            }
        }

        //登録先フォルダの選択
        private void button_Folder_Click(object sender, EventArgs e)
        {
            // Mode 0 keeps the form's 変更 button enabled, so a folder can be picked.
            Globals.ThisAddIn.PrintFolderMode = 0;
            Form_FolderChange form = new Form_FolderChange();
            // The choice is read while the dialog closes: once it is closed its tree has no
            // handle, and this runtime then gives no selected node.
            form.FormClosing += (s, ev) =>
            {
                if (form.DialogResult == DialogResult.OK)
                {
                    textBox_Folder.Text = form.StrFolder;
                }
            };
            form.ShowDialog();
            form.Dispose();
        }

        //カテゴリの選択
        private void button_Category_Click(object sender, EventArgs e)
        {
            Form_CategoryChange form = new Form_CategoryChange();
            // Read while the dialog closes, as for the folder.
            form.FormClosing += (s, ev) =>
            {
                if (form.DialogResult != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    // Both properties throw when no node, or a node without a Tag, is selected.
                    string strCategory = form.StrCategory;
                    strCategoryTag = form.StrTag;
                    textBox_Category.Text = strCategory;
                }
                catch
                {
                    MessageBox.Show("カテゴリを選択してください！");
                }
            };
            form.ShowDialog();
            form.Dispose();
        }

        //プリント登録
        private void button_Save_Click(object sender, EventArgs e)
        {
            if (textBox_Title.Text.Length == 0)
            {
                MessageBox.Show("タイトルを入力してください！", "確認");
                textBox_Title.Focus();
                return;
            }
            // The add-in fields are shared by every print pane, so they are set from this pane
            // just before the save reads them.
            Globals.ThisAddIn.PrintTemplate = comboBox_Template.Text;
            Globals.ThisAddIn.PrintCategry = strCategoryTag;
            Globals.ThisAddIn.PrintNameColumnQ = comboBox_NameQ.Text;
            Globals.ThisAddIn.PrintNameColumnA = comboBox_NameA.Text;
            Globals.ThisAddIn.PrintNameColumnC = comboBox_NameC.Text;

            Cursor.Current = Cursors.WaitCursor;
            int intRes = ClsWord.SavePrint(strPanelName);
            Cursor.Current = Cursors.Default;

            if (intRes == 0)
            {
                MessageBox.Show("プリントをデータベースに登録しました！");
                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
            }
            else if (intRes == -1)
            {
                MessageBox.Show("プリントの登録に失敗しました！");
            }
        }
    }
}
