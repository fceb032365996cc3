/*
 * Lets the user browse, preview and delete the worksheets (prints) of one subject kept in a SQL
 * Server Compact database. Load and a subject change fill a category tree from print_category.xml,
 * the pull-down lists and the print grid; a tree click or a title search rebinds the grid, and
 * entering a row shows its fields (PrintDisp), its question list (PrintGrid) and its page images
 * (PrintPreView). strKyokaID picks the database, the folders and the tree for every step, so it
 * must be set before any query runs. PrintPreView sets PngCnt, CurrentPng and CurrentPngCnt, and
 * the four page links then step through the pages with them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using CalriTix;
using CalriTix.MyClass;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.UserForms
{
    public partial class Form_PrintMentenance : Form
    {
        public bool GetMakeAgainF()
        {
            return MakeAgain_F;
        }
        /// <summary>
        /// These getters return the visible Text of each control, not the id bound as
        /// SelectedValue, so a caller gets titles such as the template name.
        /// </summary>
        public String GetTemplate()
        {
            return comboBoxShoshiki.Text;
        }
        public String GetName_Q()
        {
            return comboBoxMondai.Text;
        }
        public String GetName_A()
        {
            return comboBoxKaitoran.Text;
        }
        public String GetName_C()
        {
            return comboBoxKaito.Text;
        }
        public String GetCategoryCode()
        {
            return textBoxCategoCode.Text;
        }
        public String GetFileName()
        {
            return textBoxFileName.Text;
        }
        /// <summary>
        /// Returns the question-list grid itself, not a copy, so a caller that edits its rows
        /// changes what this form shows.
        /// </summary>
        public System.Windows.Forms.DataGridView GetDataGrid()
        {
            return this.dataGridView2;
        }
        /// <summary>
        /// Appends a question row, or inserts it just below InsertRowIndex when that is 0 or more,
        /// then makes the new row current and selected. The values go to row Count - 2, the row
        /// just above the grid's last row after Add.
        /// </summary>
        public void addDataGridView(string title, string id)
        {
            try
            {
                dataGridView2.Rows.Add();
                Int32 intBefore = dataGridView2.Rows.Count;
                dataGridView2.Rows[intBefore - 2].Cells["column_Title2"].Value = title;
                dataGridView2.Rows[intBefore - 2].Cells["column_ID2"].Value = id;

                // Column 1 of the new row becomes the current cell, which moves the grid's current
                // row there before it is selected.
                dataGridView2.CurrentCell = dataGridView2[1, intBefore - 2];
                dataGridView2.Rows[intBefore - 2].Selected = true;

                // Worked case: three rows plus the last row give Count 5 after Add, so the values
                // go to row 3. With InsertRowIndex 0 the loop copies row 2 to row 3 and row 1 to
                // row 2, and row 1 then gets the new title and id, so the item lands right after
                // row 0.
                if (InsertRowIndex >= 0)
                {
                    for (Int32 ii = intBefore - 2; ii > InsertRowIndex + 1; ii--)
                    {
                        dataGridView2.Rows[ii].Cells["column_Title2"].Value = dataGridView2.Rows[ii - 1].Cells["column_Title2"].Value;
                        dataGridView2.Rows[ii].Cells["column_ID2"].Value = dataGridView2.Rows[ii - 1].Cells["column_ID2"].Value;
                    }
                    dataGridView2.Rows[InsertRowIndex+1].Cells["column_Title2"].Value = title;
                    dataGridView2.Rows[InsertRowIndex+1].Cells["column_ID2"].Value = id;

                    dataGridView2.CurrentCell = dataGridView2[1, InsertRowIndex + 1];
                    dataGridView2.Rows[InsertRowIndex + 1].Selected = true;
                }
            }
            catch (SqlCeException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private Int32 dragdropcurrentIndex = -1;
        /// <summary>
        /// While true, comboBox_DataSelect_SelectedIndexChanged does nothing. This keeps binding
        /// and preselecting the subject list in Load from saving the subject and rebuilding the
        /// form. Load clears it afterwards.
        /// </summary>
        private bool LoadFlag = true;
        public Form_PrintMentenance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the form for the saved subject: the collections, the layout, the subject list,
        /// the category tree, the pull-downs and the print grid, and then shows the first print.
        /// strKyokaID is read before the tree, the pull-downs and the grid because all three depend
        /// on it.
        /// </summary>
        private void Form_PrintMentenance_Load(object sender, EventArgs e)
        {
            dbArry = new Dictionary<string, string>();
            dbUpdateArry = new Dictionary<string, string>();
            idList = new List<string>();
            listTitle = new List<string>();
            listSeries = new List<string>();
            downLoadArry = new Dictionary<string, string>();
            listID = new List<string>();

            dataGridView1.Dock = DockStyle.Fill;
            dataGridView3.Visible = false;
            panelB.Visible = false;
            panelA.Visible = true;
            dataGridView2.MultiSelect = false;
            pictureBox1.Height = 200;

            // 教科
            LoadFlag = true;
            // LoadFlag stays true while the subject list is bound and preselected, because both
            // steps can raise SelectedIndexChanged.
            DataTable dbt = ClsDB.GetDataSetTextBooks();
            comboBox_DataSelect.DataSource = dbt;
            comboBox_DataSelect.DisplayMember = "title";
            comboBox_DataSelect.ValueMember = "code";

            String strGetKyoka = ClsDB.GetKyoka();
            // FindString picks the first entry whose title starts with the saved subject name.
            // With no match the index is -1 and no entry is selected.
            comboBox_DataSelect.SelectedIndex = comboBox_DataSelect.FindString(strGetKyoka);
            LoadFlag = false;

            // 教科ID
            strKyokaID = ClsDB.GetKyokaID();

            // パス
            String strRoot = ClsDB.GetSysavelRoot();
            // The category XML lives at <root>\SysavelJH\<subject id>\print_category.xml.
            String strKyokaPath = strRoot + @"\SysavelJH\" + strKyokaID;
            String xmlFilePath = strKyokaPath + @"\print_category.xml";

            // The tree is emptied first, so it holds only the one root built by ClsXml.
            // GetTreeItems and SearchNodeOpen both start from Nodes[0].
            this.treeView_Categories.Nodes.Clear();

            ClsXml myClsXml = new ClsXml(xmlFilePath);
            this.treeView_Categories.Nodes.Add(myClsXml.TNode);
            // For science, only the branch tagged 6-1 below the root is opened and selected. Every
            // other subject gets the whole tree expanded.
            if (strKyokaID == "SCIENCE")
            {
                TreeNode n = this.treeView_Categories.Nodes[0];
                String tagID = "6-1";
                this.SearchNodeOpen(n, tagID);
            }
            else
            {
                this.treeView_Categories.ExpandAll();
            }
            // プルダウン設定
            SetPullDowns();

            // グリッドの設定
            DataTable dt = ClsDB.GetPrintDataSetGrid(strKyokaID, "ment", 1);
            dataGridView1.DataSource = dt;

            // チェックボックス列の挿入
            DataGridViewCheckBoxColumn column0 = new DataGridViewCheckBoxColumn();
            column0.Name = "Select";
            column0.HeaderText = "選択";
            column0.Width = 40;
            dataGridView1.Columns.Insert(0, column0);


            // 選択列以外はReadOnlyにする
            for (Int32 ii = 1; ii < dataGridView1.Columns.Count; ii++)
            {
                dataGridView1.Columns[ii].ReadOnly = true;
            }

            // ｸﾞﾘｯﾄﾞの最 初のレコード設定
            if (dataGridView1.RowCount > 0)
            {
                // The first print's fields and question list are shown without waiting for a row
                // click. PrintPreView is not called at this step.
                this.PrintDisp(dataGridView1.Rows[0].Cells[1].Value.ToString());
                this.PrintGrid(dataGridView1.Rows[0].Cells[1].Value.ToString());
            }
            else
            {
                // With no prints, the detail controls are cleared instead.
                this.ClearControl();
                this.AllClear();
            }
            // 一番上を選択するように
            this.treeView_Categories.SelectedNode = this.treeView_Categories.Nodes[0];

            // 一番手前
            this.BringToFront();
            this.Activate();

            this.treeView_Categories.ShowLines = true;
            this.treeView_Categories.LineColor = Color.Black;

            // 表示
            this.panelA.Visible = true;
        }


        /// <summary>
        /// Reads one prints row by id, shows its values in the detail controls and records them in
        /// dbArry under keys named after the columns. dbArry is cleared first, so each key's first
        /// Add succeeds. The empty catches swallow the ArgumentException that Dictionary.Add throws
        /// for a key already present. When the query fails or finds nothing, the controls stay as
        /// ClearControl left them.
        /// </summary>
        private void PrintDisp(String strPrintID)
        {
            System.Data.DataSet ds = new System.Data.DataSet("GridData");
            SqlCeDataAdapter adap;
            DataTable dataTable = null;
            String strWork = "";

            // クリア
            this.ClearControl();
            this.dbArry.Clear();

            // 問題を TextBoxに表示する
            String strConnect = ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConnect))
            {
                try
                {
                    cn.Open();
                    String strSQL = "SELECT * FROM prints WHERE id = @id";
                    // The id is passed as a parameter. A SqlCeException is shown in a message box
                    // and leaves dataTable null, so the block below is skipped.
                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    cmd.Parameters.AddWithValue("@id", strPrintID);
                    adap = new SqlCeDataAdapter(cmd);
                    adap.Fill(ds, "Grid");
                    dataTable = ds.Tables["Grid"];
                }
                catch (SqlCeException e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                }
            }
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                // ID
                strWork = dataTable.Rows[0]["id"].ToString();
                try
                {
                    this.dbArry.Add("id", strWork);
                }
                catch { }

                // タイトル
                strWork = dataTable.Rows[0]["title"].ToString();
                try
                {
                    this.dbArry.Add("title", strWork);
                }
                catch { }
                this.textBoxTitle.Text = strWork;

                // テンプレートID
                strWork = dataTable.Rows[0]["template_id"].ToString();
                try
                {
                    this.dbArry.Add("template_id", strWork);
                }
                catch { }
                // Setting SelectedValue picks the combo entry whose bound id equals the converted
                // number.
                this.comboBoxShoshiki.SelectedValue = Convert.ToInt32(strWork);

                // 問題名id
                strWork = dataTable.Rows[0]["name_id"].ToString();
                // Worked case: a row with an empty name_id stores "1000" in dbArry and selects the
                // entry with id 1000. The two name fields below follow the same rule.
                if (strWork == "") strWork = "1000"; // 空欄扱い
                try
                {
                    this.dbArry.Add("name_id", strWork);
                }
                catch { }
                this.comboBoxMondai.SelectedValue = Convert.ToInt32(strWork);

                // 回答欄名id
                strWork = dataTable.Rows[0]["name_col_id"].ToString();
                if (strWork == "") strWork = "1000"; // 空欄扱い
                try
                {
                    this.dbArry.Add("name_col_id", strWork);
                }
                catch { }

                this.comboBoxKaitoran.SelectedValue = Convert.ToInt32(strWork);

                // 回答名id
                strWork = dataTable.Rows[0]["name_ans_id"].ToString();
                if (strWork == "") strWork = "1000"; // 空欄扱い
                try
                {
                    this.dbArry.Add("name_ans_id", strWork);
                }
                catch { }
                this.comboBoxKaito.SelectedValue = Convert.ToInt32(strWork);

                // カテゴリ code
                strWork = dataTable.Rows[0]["category_code"].ToString();
                try
                {
                    this.dbArry.Add("category_code", strWork);
                }
                catch { }
                // カテゴリ code
                this.textBoxCategoCode.Text = strWork;

                // ファイル名
                strWork = dataTable.Rows[0]["filename"].ToString();
                try
                {
                    this.dbArry.Add("filename", strWork);
                }
                catch { }
                this.textBoxFileName.Text = strWork;

                //-------------------------------------
                //  カテゴリ pull down list
                //-------------------------------------
                // カテゴリ１
                String[] items = this.GetTreeItems("提供プリント");
                strWork = dataTable.Rows[0]["category_code"].ToString();
                String paths = GetXmlFullPath(strWork,null);
                String[] strTree = paths.Split('>'); // カテゴリフルパスを分割
                try
                {
                    // category_code was already added above, so this Add throws on the repeated
                    // key and the catch keeps the first value, which is the same string.
                    this.dbArry.Add("category_code", strWork);
                }
                catch { }
                this.comboBoxCatego1.Items.Clear();
                this.comboBoxCatego1.Items.AddRange(items);
                // strTree[0] names the first level, and FindString selects the first item that
                // starts with it.
                this.comboBoxCatego1.SelectedIndex = comboBoxCatego1.FindString(strTree[0]);
                try
                {
                    this.dbArry.Add("category1", strTree[0]);
                }
                catch { }

                // カテゴリ２
                String[] items2 = this.GetTreeItems("提供プリント" + "\\" + this.comboBoxCatego1.Text);
                this.comboBoxCatego2.Items.Clear();
                this.comboBoxCatego2.Items.AddRange(items2);
                try
                {
                    // A one-level path gives strTree a single element. strTree[1] then throws
                    // IndexOutOfRangeException, the catch swallows it, and category 2 is left with
                    // no selection and no dbArry entry.
                    this.comboBoxCatego2.SelectedIndex = comboBoxCatego2.FindString(strTree[1]);
                    this.dbArry.Add("category2", strTree[1]);
                }
                catch { }
            }
        }

        //------------------------------------
        // プリント画像表示
        //------------------------------------
        private void buttonPreview_Click(object sender, EventArgs e)
        {
            // Without a current row, cell [1, 0] is made current. An empty grid has nothing to
            // show.
            if (dataGridView1.CurrentRow == null && dataGridView1.RowCount > 0)
            {
                dataGridView1.CurrentCell = dataGridView1[1, 0];
            }

            // The image is shown only when a row is both current and selected; otherwise the click
            // does nothing.
            if (dataGridView1.CurrentRow != null && dataGridView1.SelectedRows.Count > 0)
            {
                // The button text doubles as the view state. While it reads プリント画像表示, the data
                // view is showing and a click switches to the current row's page image; otherwise
                // the click switches back.
                if (this.buttonPreview.Text == "プリント画像表示")
                {
                    Int32 Idx = dataGridView1.CurrentRow.Index;
                    this.PrintPreView(dataGridView1.Rows[Idx].Cells[1].Value.ToString());
                    this.splitContainer3.Visible = false;
                    this.pictureBox1.Width = 700;
                    this.pictureBox1.Height = 1000;
                    this.pictureBox1.Visible = true;
                    this.pictureBox1.BringToFront();
                    this.buttonPreview.Text = "プリントデータ表示";
                    this.panelNext.Visible = true;

                    // The page-link panel is placed at a fixed spot and raised above the picture,
                    // so the links stay visible over it.
                    this.panelNext.Location = new Point(450, 9);
                    this.panelNext.BringToFront();
                }
                else
                {
                    // Going back restores the 200-pixel picture height that Load set.
                    this.pictureBox1.Visible = false;
                    this.pictureBox1.Height = 200;
                    this.splitContainer3.Visible = true;
                    this.splitContainer3.BringToFront();
                    this.buttonPreview.Text = "プリント画像表示";
                    this.panelNext.Visible = false;
                }
            }
        }

        //--------------------
        // 検索
        //--------------------
        private void button_Search_Click(object sender, EventArgs e)
        {
            String strConnect = ClsDB.GetConnectStringKyoka(strKyokaID);
            DataSet ds = new System.Data.DataSet("GridData");
            SqlCeDataAdapter adap;
            DataTable dataTable = null;

            // An empty box stops the search and returns focus to the box; no query is run.
            if (textBox_TitleSearch.Text.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("検索文字列を入力してください！");
                textBox_TitleSearch.Focus();
                return;
            }

            // 検索
            String[] searchWord;
            String sSearch = textBox_TitleSearch.Text;
            // Full-width separators are turned into ASCII ones first, so the space and comma rules
            // below also apply to Japanese input.
            sSearch = sSearch.Replace("　", " "); // 全角を半角に変換
            sSearch = sSearch.Replace("，", ","); // 全角カンマを半角カンマに
            // Input that mixes both separators is refused. strMsg2 is reassigned, so the second
            // text is the one shown.
            if (sSearch.Contains(" ") && sSearch.Contains(","))
            {
                String strMsg2 = "タイトル検索には「スペース」と「カンマ」の両方を使用することができません！";
                strMsg2 = "「スペース」か「カンマ」のどちらか１つにしてください！";
                System.Windows.Forms.MessageBox.Show(strMsg2);
                textBox_TitleSearch.Focus();
                return;

            }

            // 検索ユーザーとシステムプリントのみ
            String strSQL = "SELECT * FROM prints ";
            strSQL += " WHERE id > 10000 ";


            String strwhere = "";
            List<String> searchParams = new List<String>();
            // Spaces mean every word must appear (AND); commas mean any word may appear (OR). Each
            // word becomes a parameter @w0, @w1 and so on, wrapped in % for LIKE. Worked case: "ab
            // cd" gives title Like @w0 AND title Like @w1 with %ab% and %cd%. Two spaces in a row
            // give an empty word, and its %% matches every title that is not null.
            if (sSearch.Contains(" "))
            {
                searchWord = sSearch.Split(' ');
                foreach (String anWord in searchWord)
                {
                    if (strwhere != "")
                    {
                        strwhere = strwhere + " AND title Like @w" + searchParams.Count;
                    }
                    else
                    {
                        strwhere = strwhere + "title Like @w" + searchParams.Count;
                    }
                    searchParams.Add("%" + anWord + "%");
                }
            }
            else if (sSearch.Contains(","))
            {
                searchWord = sSearch.Split(',');
                foreach (String anWord in searchWord)
                {
                    if (strwhere != "")
                    {
                        strwhere = strwhere + " OR title Like @w" + searchParams.Count;
                    }
                    else
                    {
                        strwhere = strwhere + "title Like @w" + searchParams.Count;
                    }
                    searchParams.Add("%" + anWord + "%");
                }
            }
            else
            {
                strwhere = strwhere + "title Like @w" + searchParams.Count;
                searchParams.Add("%" + sSearch + "%");
            }
            if (strwhere != "")
            {
                strSQL = strSQL + " AND (" + strwhere + ")";
            }

            // ソート
            strSQL += " ORDER BY title";

            using (SqlCeConnection cn = new SqlCeConnection(strConnect))
            {
                try
                {
                    cn.Open();
                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    // Parameters are bound in the order they were numbered, so @wN gets
                    // searchParams[N].
                    for (Int32 ii = 0; ii < searchParams.Count; ii++)
                    {
                        cmd.Parameters.AddWithValue("@w" + ii, searchParams[ii]);
                    }
                    adap = new SqlCeDataAdapter(cmd);
                    adap.Fill(ds, "Grid");
                    dataTable = ds.Tables["Grid"];
                }
                catch (SqlCeException er)
                {
                    System.Windows.Forms.MessageBox.Show(er.Message);
                }
            }
            // The grid is rebound even when the query failed, so a failed search shows an empty
            // grid and the detail controls are cleared.
            dataGridView1.DataSource = dataTable;
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                ClearControl();
                this.AllClear();
            }
        }

        private void SetTreeView(Int32 rowno)
        {
            // Opens and selects the tree node whose tag equals the category code of the given grid
            // row, searching below the root.
            TreeNode node = this.treeView_Categories.Nodes[0];
            String strCategoryCode = dataGridView1.Rows[rowno].Cells["Column_category_code"].Value.ToString();
            SearchNodeOpen(node, strCategoryCode);
        }


        private void SearchNodeOpen(TreeNode inNode, String strCode)
        {
            // Walks the children of inNode depth first and compares each node's tag with strCode;
            // inNode itself is never compared. A match is expanded, focused and selected. The
            // break ends the scan of that level only, and the levels above keep scanning their
            // remaining nodes.
            int inCount = inNode.Nodes.Count; 
            for (int i = 0; i < inCount; i++)
            {
                TreeNode n = inNode.Nodes[i];
                if (n.Tag.ToString() == strCode)
                {
                    //　ｔｒｅｅＶｉｅｗを開く
                    n.Expand();
                    //　ツリービューにフォーカスを着ける
                    this.treeView_Categories.Select();
                    //　ノードを選択する
                    this.treeView_Categories.SelectedNode = n;
                    // フォーカスをセット
                    this.treeView_Categories.Focus();
                    break;
                }
                // Children are searched before the next sibling, so matches are met in tree order.
                if (n.Nodes.Count > 0)
                {
                    SearchNodeOpen(n, strCode);
                }
            }
        }

        //----------------
        // プリン画像表示
        //----------------
        private void PrintPreView(String strPid)
        {
            try
            {
                // Whether the print is the user's own decides the base folder. The print's
                // subfolder comes from its id, and page n is stored as <id>-Prn-n.png, starting at
                // 0.
                Boolean bMyPrint = ClsDB.IsMyPrint(strKyokaID, strPid, 2);
                String strRegisterPath = ClsDB.GetPathNameNew(strKyokaID, "print", bMyPrint);
                String strSaveFolder = ClsDB.GetSaveFolder(strPid);
                strSaveFolder = strRegisterPath + @"\" + strSaveFolder;

                // 最初のファイル名
                String strFileName = strSaveFolder + @"\" + strPid + "-Prn-0.png";

                // The page image is copied to a time-stamped temp file and loaded from there.
                // The image keeps its file open, so the worksheet's own file stays deletable.
                String strTemp = ClsDB.GetSettings("TempFolder")
                      + "\\Temp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".png";
                File.Copy(strFileName, strTemp, true);

                this.pictureBox1.Image = Image.FromStream(File.OpenRead(strTemp));
                this.panelNext.BringToFront();

                // Counts the pages by stopping at the first missing file. Worked case: pages 0 to
                // 2 exist, so files 0, 1 and 2 are found and file 3 is not. ii ends at 4 and
                // PngCnt is 3.
                int ii = 0;
                do
                {
                    strFileName = strSaveFolder + @"\" + strPid + "-Prn-" + ii.ToString() + ".png";
                    ii++;
                }
                while (File.Exists(strFileName));
                this.PngCnt = ii - 1;
                // CurrentPng keeps the path prefix, and the page links append a page number and
                // .png to it.
                this.CurrentPng = strSaveFolder + @"\" + strPid + "-Prn-";
                this.CurrentPngCnt = 0;
            }
            catch
            {
                // Without its first page the print shows the blank image, and the page links
                // show no page of the print shown before.
                this.pictureBox1.Image = Properties.Resources.blank;
                this.PngCnt = 0;
            }
        }


        private void FontSizeChanges2()
        {
            float addSize = 0;
            // Only when the primary screen is at least Globals.ThisAddIn.W_size pixels wide does
            // each control placed directly on the form get its font changed by F_size through
            // ClsWindowsSize.FontSizeChange2. Narrower screens keep the designed sizes.
            Screen m_screen = System.Windows.Forms.Screen.PrimaryScreen;
            int wid = m_screen.Bounds.Width;
            addSize = Globals.ThisAddIn.F_size;
            if (wid >= Globals.ThisAddIn.W_size)
            {
                foreach (Control cl in this.Controls)
                {
                    ClsWindowsSize.FontSizeChange2(cl, addSize);
                }
            }

        }

        private void treeView_Categories_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            String strCategoryCode = "";
            // A node with an empty tag is ignored, except the root "提供プリント", which lists every
            // saved worksheet.
            if (e.Node.Tag != null)
            {
                strCategoryCode = e.Node.Tag.ToString();
            }
            if (strCategoryCode.Length == 0)
            {
                if (e.Node.Text == "提供プリント")
                {
                    strCategoryCode = "root";
                }
                else
                {
                    return;
                }
            }

            // 問題を SQL Serverから取得して表示
            String strConnect = ClsDB.GetConnectStringKyoka(strKyokaID);
            DataSet ds = new System.Data.DataSet("GridData");
            SqlCeDataAdapter adap;
            DataTable dataTable = null;
            using (SqlCeConnection cn = new SqlCeConnection(strConnect))
            {
                try
                {
                    cn.Open();
                    String strSQL = "SELECT * FROM prints ";
                    // Both branches keep only rows flagged 収録データ. A category code is matched as a
                    // prefix: tag 6-1 becomes 6-1%, which also matches 6-1-2 and 6-10.
                    if (strCategoryCode == "root")
                    {
                        strSQL += " WHERE my_flg = '収録データ'";
                    }
                    else
                    {
                        strSQL = strSQL + " WHERE category_code Like @code";
                        strSQL += " AND my_flg = '収録データ'";
                    }
                    strSQL += " ORDER BY title";

                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    if (strCategoryCode != "root")
                    {
                        cmd.Parameters.AddWithValue("@code", strCategoryCode + "%");
                    }
                    adap = new SqlCeDataAdapter(cmd);
                    adap.Fill(ds, "Grid");
                    dataTable = ds.Tables["Grid"];
                }
                catch (SqlCeException er)
                {
                    System.Windows.Forms.MessageBox.Show(er.Message);
                }
            }
            dataGridView1.DataSource = dataTable;
            if (dataTable == null || dataTable.Rows.Count == 0)
            {
                ClearControl();
                this.AllClear();
            }
        }

        //----------------------------
        // プルダウンリスト選択変更時
        //----------------------------
        private void comboBox_DataSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs only after Load has finished. It saves the chosen subject and rebuilds the
            // tree, the pull-downs and the grid for it, as Load does.
            if (!LoadFlag)
            {
                String strKyokaCode = comboBox_DataSelect.SelectedValue.ToString();
                strKyokaID = strKyokaCode;
                String wCombo = comboBox_DataSelect.Text;
                // Any subject whose title contains 数学 sets kyoukaSentaku to 1; all others set 2.
                if (wCombo.Contains("数学"))
                {
                    Globals.ThisAddIn.kyoukaSentaku = 1;
                }
                else
                {
                    Globals.ThisAddIn.kyoukaSentaku = 2;
                }
                //------------------------------
                // 教科保存
                //------------------------------
                String strKey = comboBox_DataSelect.SelectedValue.ToString();
                ClsDB.KyokaSave(comboBox_DataSelect.Text, strKey);
                // strKyokaID is read back after KyokaSave, so the code below uses the stored id in
                // place of the value taken from the combo above.
                strKyokaID = ClsDB.GetKyokaID();

                //------------------
                // カテゴリ
                //------------------
                String strRoot = ClsDB.GetSysavelRoot();
                String strKyokaPath = strRoot + @"\SysavelJH\" + strKyokaID;
                String xmlFilePath = strKyokaPath + @"\print_category.xml";

                this.treeView_Categories.Nodes.Clear();
                ClsXml myClsXml = new ClsXml(xmlFilePath);
                this.treeView_Categories.Nodes.Add(myClsXml.TNode);
                if (strKyokaID == "SCIENCE")
                {
                    TreeNode n = this.treeView_Categories.Nodes[0];
                    String tagID = "6-1";
                    this.SearchNodeOpen(n, tagID);
                }
                else
                {
                    this.treeView_Categories.ExpandAll();
                }
                // プルダウン設定
                SetPullDowns();

                // Unlike in Load, the second argument here is null, and no check box column is
                // added.
                DataTable dt = ClsDB.GetPrintDataSetGrid(strKyokaID, null, 1);
                dataGridView1.DataSource = dt;

                // 一番上を選択するように
                this.treeView_Categories.SelectedNode = this.treeView_Categories.Nodes[0];

                // 一番手前
                this.BringToFront();
                this.Activate();

                this.treeView_Categories.ShowLines = true;
                this.treeView_Categories.LineColor = Color.Black;

                // ｸﾞﾘｯﾄﾞの最 初のレコード設定
                if (dataGridView1.RowCount > 0)
                {
                    this.ClearControl();
                    this.PrintDisp(dataGridView1.Rows[0].Cells[1].Value.ToString());
                    this.PrintGrid(dataGridView1.Rows[0].Cells[1].Value.ToString());
                }
                else
                {
                    this.ClearControl();
                    this.AllClear();
                }
                // 一番上を選択するように
                this.treeView_Categories.SelectedNode = this.treeView_Categories.Nodes[0];

                // 検索フォームにフォーカスを当てる
                this.textBox_TitleSearch.Focus();

                this.downLoadArry.Clear();
            }
        }

        /// <summary>
        /// Entering a row shows that print's fields, first page image and question list, each
        /// looked up by the row's Column_ID value. Any exception along the way is shown in a
        /// message box and can leave the controls partly filled.
        /// </summary>
        private void dataGridView1_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                int iRow = e.RowIndex;
                // Mono enters the row that a deleted print leaves while it removes it; its bound item is gone.
                if (dataGridView1.Rows[iRow].DataBoundItem == null) return;
                this.PrintDisp(dataGridView1.Rows[iRow].Cells["Column_ID"].Value.ToString());
                PrintPreView(dataGridView1.Rows[iRow].Cells["Column_ID"].Value.ToString());
                this.PrintGrid(dataGridView1.Rows[iRow].Cells["Column_ID"].Value.ToString());
            }
            catch (Exception expt)
            {
                System.Windows.Forms.MessageBox.Show(expt.Message);
            }

        }

        // Mono selects the row of a row header click but leaves the current row, so RowEnter never comes.
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            // Type.GetType("Mono.Runtime") finds a type only under Mono, so on Windows this
            // handler changes nothing. Setting CurrentCell moves the current row, which raises
            // RowEnter for it.
            DataGridView.HitTestInfo hit = dataGridView1.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.RowHeader && Type.GetType("Mono.Runtime") != null)
                dataGridView1.CurrentCell = dataGridView1.Rows[hit.RowIndex].Cells[0];
        }

        /// <summary>
        /// Rebuilds the question grid for one print: column 0 gets question_id and column 1 the
        /// title, and idList gets the ids in the same row order. idList is cleared even when the
        /// lookup returns null, while the grid then keeps its previous rows.
        /// </summary>
        private void PrintGrid(String strPrintID)
        {
            //---------------------
            // グリッドリストの作成
            //---------------------
            this.idList.Clear();
            DataTable dt = ClsDB.GetPrintListData(this.strKyokaID, strPrintID);
            if (dt != null)
            {
                this.dataGridView2.Rows.Clear();
                for (Int32 ii = 0; ii < dt.Rows.Count; ii++)
                {
                    // The grid was just cleared, so the row added on pass ii sits at index ii.
                    this.dataGridView2.Rows.Add();
                    this.dataGridView2.Rows[ii].Cells[0].Value = dt.Rows[ii]["question_id"].ToString();
                    this.dataGridView2.Rows[ii].Cells[1].Value = dt.Rows[ii]["title"].ToString();
                    this.idList.Add(dt.Rows[ii]["question_id"].ToString());
                }
            }
        }

        // 最初へ
        private void linkLabel1_Click(object sender, EventArgs e)
        {
            // Shows the first page. Each page link needs a row in the grid and at least one
            // counted page. PngCnt is 0 when no page image was found, and the links then do
            // nothing.
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            // プリン画像を表示
            if (this.PngCnt > 0)
            {
                this.CurrentPngCnt = 0;

                // Each page is copied to its own time-stamped temp file before loading, as
                // PrintPreView does, so the stored page file is not held open.
                String strSource = this.CurrentPng + this.CurrentPngCnt.ToString() + ".png";
                String strTemp = ClsDB.GetSettings("TempFolder")
                      + "\\Temp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".png";
                File.Copy(strSource, strTemp, true);

                this.pictureBox1.Image = Image.FromStream(File.OpenRead(strTemp));
            }
        }

        // 前へ
        private void linkLabel2_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            // プリン画像を表示
            if (this.PngCnt > 0)
            {
                // On page 0 the index stays at 0, and that page is reloaded.
                if (this.CurrentPngCnt > 0)
                {
                    this.CurrentPngCnt--;
                }

                String strSource = this.CurrentPng + this.CurrentPngCnt.ToString() + ".png";
                String strTemp = ClsDB.GetSettings("TempFolder")
                      + "\\Temp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".png";
                File.Copy(strSource, strTemp, true);

                this.pictureBox1.Image = Image.FromStream(File.OpenRead(strTemp));
            }
        }

        // 次へ
        private void linkLabel3_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            // プリン画像を表示
            if (this.PngCnt > 0)
            {

                // With PngCnt 3 the last page index is 2, so the index stops there and the last
                // page is reloaded.
                if (this.CurrentPngCnt < this.PngCnt - 1)
                {
                    this.CurrentPngCnt++;
                }

                String strSource = this.CurrentPng + this.CurrentPngCnt.ToString() + ".png";
                String strTemp = ClsDB.GetSettings("TempFolder")
                      + "\\Temp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".png";
                File.Copy(strSource, strTemp, true);

                this.pictureBox1.Image = Image.FromStream(File.OpenRead(strTemp));
            }
        }

        // 最後へ
        private void linkLabel4_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            // プリン画像を表示
            if (this.PngCnt > 0)
            {
                // The last page is PngCnt - 1 because pages are numbered from 0.
                this.CurrentPngCnt = this.PngCnt - 1;

                String strSource = this.CurrentPng + this.CurrentPngCnt.ToString() + ".png";
                String strTemp = ClsDB.GetSettings("TempFolder")
                      + "\\Temp_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".png";
                File.Copy(strSource, strTemp, true);

                this.pictureBox1.Image = Image.FromStream(File.OpenRead(strTemp));
            }
        }

        /// <summary>
        /// Deletes the selected print after two Yes answers: its prints row, its question-list
        /// rows, its files and then its grid row, and then shows the next print's first page. Any
        /// exception, including the one thrown when no row is selected, ends the handler with no
        /// message.
        /// </summary>
        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (dataGridView1.RowCount == 0)
            {
                return;
            }
            try
            {
                Int32 iTemp = dataGridView1.SelectedRows[0].Index;

                DialogResult result = MessageBox.Show(
                 "選択したプリントを削除しますか？",
                 "プリント削除確認",
                 MessageBoxButtons.YesNo,
                 MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    result = MessageBox.Show(
                     "本当に削除しますか？",
                     "プリント削除確認",
                     MessageBoxButtons.YesNo,
                     MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        // The id, file name and folder code are read from the row before its
                        // DataRowView is deleted below.
                        String strPrintID = dataGridView1.Rows[iTemp].Cells["Column_ID"].Value.ToString();
                        ClsDB.DeletePrint(strKyokaID, strPrintID, 1);
                        ClsDB.DeletePrintList(strKyokaID, strPrintID, 1);
                        String printFileName = dataGridView1.Rows[iTemp].Cells["Column_filename"].Value.ToString();
                        String printDirectoryCode = dataGridView1.Rows[iTemp].Cells["Column_directory_code"].Value.ToString();
                        this.DeleteWord(strKyokaID, strPrintID, printFileName, printDirectoryCode);
                        // The row count is taken before the bound row is deleted, so inCount > 1
                        // means a row remains to preview.
                        Int32 inCount = dataGridView1.RowCount;
                        ((DataRowView)dataGridView1.Rows[iTemp].DataBoundItem).Delete();
                        if (inCount > 1)
                        {
                            // CurrentRow is read after the delete, so it names the row the grid
                            // moved to.
                            Int32 Idx = dataGridView1.CurrentRow.Index;
                            String nextPrintID = dataGridView1.Rows[Idx].Cells["Column_ID"].Value.ToString();
                            // Windows shows the row that becomes current from RowEnter; Mono raises none for it.
                            if (Type.GetType("Mono.Runtime") != null)
                            {
                                this.PrintDisp(nextPrintID);
                                this.PrintGrid(nextPrintID);
                            }
                            // PrintPreView runs on both runtimes, and a failure falls back to the
                            // blank image.
                            try
                            {
                                this.PrintPreView(nextPrintID);
                            }
                            catch
                            {
                                this.pictureBox1.Image = Properties.Resources.blank;
                            }
                        }
                        else
                        {
                            this.pictureBox1.Image = Properties.Resources.blank;
                        }
                    }
                }
            }
            catch { };
        }

        //
        // ファイル削除
        //
        private void DeleteWord(String inkyokaID, String printID, String fileName, String directoryCode)
        {
            try
            {
                // Removes the print's files from two places. One is the Word file under the user's
                // my_print folder, whose subfolder path comes from print_directory.xml. The other
                // is the .docx and the page images in the print folder named from the id.
                String strRoot = ClsDB.GetSettings("RootFolder");
                String strKyokaPath = strRoot + @"\" + inkyokaID;
                String xmlFilePath = strKyokaPath + @"\print_directory.xml";

                ClsXml myClsXml = new ClsXml(xmlFilePath);
                String strfullPath = myClsXml.GetXmlFullPath(directoryCode, "マイプリント");
                // Worked case: the path A>B becomes A\B, a folder path below the my_print root.
                strfullPath = strfullPath.Replace(">", @"\"); // ディレクトリをスラッシュに

                String strRegisterPath;
                strRegisterPath = ClsDB.GetPathNameNew(inkyokaID, "my_print", true);
                strRegisterPath = strRegisterPath + @"\" + strfullPath + @"\" + fileName;

                // アクセス情報取得
                String secId = Environment.UserDomainName + "\\" + Environment.UserName;
                // Each file gets FullControl for the current Windows user before it is deleted. A
                // failure on one file is ignored, so the remaining deletions still run.
                try
                {
                    ClsWord.AddFileSecurity(strRegisterPath, secId, FileSystemRights.FullControl,
                    AccessControlType.Allow);
                    File.Delete(strRegisterPath);
                }
                catch { }

                String printPathName = ClsDB.GetPathNameNew(inkyokaID, "print", false);
                String strSaveFolder = ClsDB.GetSaveFolder(printID);
                strSaveFolder = printPathName + @"\" + strSaveFolder;
                String strSource1 = strSaveFolder + @"\" + printID + ".docx";
                // File.Delete does nothing when the .docx is missing, but a missing folder makes
                // it or GetFiles throw. The outer catch then shows the message, and no page image
                // is deleted.
                File.Delete(strSource1);
                // The pattern matches every file named <id>-Prn-<anything> in the folder, so every
                // page image of this print is found.
                String[] files = System.IO.Directory.GetFiles(strSaveFolder + @"\", printID + "-Prn-*");
                foreach (String pngFileName in files)
                {
                    // アクセス情報取得
                    try
                    {
                        ClsWord.AddFileSecurity(pngFileName, secId, FileSystemRights.FullControl,
                        AccessControlType.Allow);
                        File.Delete(pngFileName);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
        private void SetPullDowns()
        {
            // テンプレ
            DataTable dt = ClsDB.GetDataSetTemplates(strKyokaID, 1);
            this.comboBoxShoshiki.DataSource = dt;
            this.comboBoxShoshiki.DisplayMember = "title";
            this.comboBoxShoshiki.ValueMember = "id";

            // 問題名
            DataTable dt2 = ClsDB.GetDataSetTemplates(strKyokaID, 2);
            this.comboBoxMondai.DataSource = dt2;
            this.comboBoxMondai.DisplayMember = "title";
            this.comboBoxMondai.ValueMember = "id";

            // 回答欄名
            if (strKyokaID == "MATH") // 数学では表示なし
            {
                // For MATH the answer-column combo is hidden and not rebound, so it keeps whatever
                // list it had before.
                this.comboBoxKaitoran.Visible = false;
                this.labelKaitoran.Visible = false;
            }
            else
            {
                this.comboBoxKaitoran.Visible = true;
                this.labelKaitoran.Visible = true;
                DataTable dt3 = ClsDB.GetDataSetTemplates(strKyokaID, 2);
                this.comboBoxKaitoran.DataSource = dt3;
                this.comboBoxKaitoran.DisplayMember = "title";
                this.comboBoxKaitoran.ValueMember = "id";
            }

            // 回答名
            DataTable dt4 = ClsDB.GetDataSetTemplates(strKyokaID, 2);
            this.comboBoxKaito.DataSource = dt4;
            this.comboBoxKaito.DisplayMember = "title";
            this.comboBoxKaito.ValueMember = "id";
        }
        /// <summary>
        /// TreeItemの取得
        /// </summary>
        /// <param name="strPath">ツリーノードのパス</param>
        /// <returns>TreeItemの配列</returns>
        private String[] GetTreeItems(String strPath)
        {
            String[] strTitles = null;

            // ルートを取得して、strPathにあるノードを取得する
            TreeNode root = this.treeView_Categories.Nodes[0];
            // Returns the texts of the direct children of the node at strPath, in tree order. An
            // unknown path gives an empty array, never null.
            TreeNode work = this.GetTreeNode(root, strPath);
            if (work != null)
            {
                Int32 inCount = work.Nodes.Count;
                strTitles = new string[inCount];
                for (Int32 ii = 0; ii < inCount; ii++)
                {
                    strTitles[ii] = work.Nodes[ii].Text;
                }
                return strTitles;
            }
            strTitles = new String[0];
            return strTitles;
        }
        /// <summary>
        /// strPath#ツリーノードからパスを指定して取得する
        /// </summary>
        private TreeNode GetTreeNode(TreeNode inNode, String strPath)
        {
            // inNode is matched by its Text, which equals its FullPath only for a root node; every
            // node below is matched by FullPath, searched depth first. Worked case: 提供プリント\X finds
            // child X of a root titled 提供プリント.
            if (inNode.Text == strPath)
            {
                return inNode;
            }
            int inCount = inNode.Nodes.Count;
            for (int i = 0; i < inCount; i++)
            {
                TreeNode n = inNode.Nodes[i];
                if (n.FullPath == strPath)
                {
                    return n;
                }
                if (n.Nodes.Count > 0)
                {
                    TreeNode nr = GetTreeNode(n, strPath);
                    if (nr != null)
                    {
                        return nr;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// xml からｔｒｅｅパスを取得する
        /// </summary>
        /// <param name="strTagID">カテゴリコード</param>
        /// <param name="strRoot">ルート名</param>
        /// <returns>ツリーのフルパス</returns>
        private String GetXmlFullPath(String strTagID, String strRoot)
        {
            // Loads the current subject's print_category.xml on every call, and SerchFullPathNode
            // leaves the path in xmlFullPath, which is then returned. A file that fails to load or
            // parse gives an empty string. strRoot is passed on unchanged, and PrintDisp passes
            // null.
            String strRootPath = ClsDB.GetSysavelRoot();
            String strSysavelPath = strRootPath + @"\SysavelJH";
            String strKyokaPath = strSysavelPath + @"\" + strKyokaID;
            String xmlFilePath = strKyokaPath + @"\print_category.xml";
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFilePath);
                XmlElement root = doc.DocumentElement;
                SerchFullPathNode(root, strTagID, strRoot);
            }
            catch
            {
                return "";
            }
            return xmlFullPath;
        }
    }
}
