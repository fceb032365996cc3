/*
 * Sets up the question maintenance form when it loads. It reads the current subject id, builds the
 * category tree from that subject's XML file, fills the question grid from the subject's SQL CE
 * database, builds the search-condition controls from the subject's property table, and then shows
 * the first question. The subject id in strID is shared by all of these steps. It decides which
 * grid columns are read and labelled and which grade check boxes appear. Combo boxes tagged 1030,
 * 1017, 1018 and 1019 form a cascade: each change refills the next box with the child names of a
 * category-tree path built from the boxes above. MakeTreeView must run before MakePropaty, because
 * the combo boxes are filled from that tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlServerCe;
using System.IO;
using CalriTix.MyClass;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionMentenance : Form
    {
        /// <summary>
        /// True while the load sequence binds the subject combo box and builds the tree. Load sets
        /// it back to false before the grid and search controls are built.
        /// </summary>
        bool LoadFlag = true;

        public Form_QuestionMentenance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the load steps in a fixed order. strID must be read first because every later step
        /// depends on it. The tree must exist before MakePropaty fills combo boxes from it. The
        /// grid must be filled before its first row is read to show a question.
        /// </summary>
        private void Form_QuestionMentenance_Load_1(object sender, EventArgs e)
        {
            // ディクショナリの初期化
            downLoadArry = new Dictionary<string, string>();
            listID = new List<string>();
            listTitle = new List<string>();
            listSeries = new List<string>();

            // ID
            strID = ClsDB.GetKyokaID();
            // LoadFlag is true only for the MakeTreeView call. The grid and property steps run
            // with it false.
            LoadFlag = true;
            panelB.Visible = false;
            panelA.Visible = true;
            MakeTreeView();
            LoadFlag = false;
            // MakeDataGrid inserts a checkbox column at index 0, so from here on the question id
            // sits in Cells[1].
            MakeDataGrid();
            MakePropaty();
            if (dataGridView1.RowCount > 0)
            {
                AllClear();
                // Cells[1] is the hidden id column, because MakeDataGrid puts the checkbox column
                // at index 0. Only 8-character ids (block + serial, as GetMondaiID2 makes them) open
                // the question detail.
                if (dataGridView1.Rows[0].Cells[1].Value.ToString().Length == 8)
                    MondaiDisp(dataGridView1.Rows[0].Cells[1].Value.ToString());
            }
            else
            {
                AllClear();
            }

            string kensaku = "・備考に登録したキーワードを検索します。";
            kensaku = kensaku + '\n' + "「スペース」で区切って複数のキーワードを入力するとAND検索を行います。";
            kensaku = kensaku + '\n' + "「カンマ」で区切って複数のキーワードを入力するとOR検索を行います。";
            kensaku = kensaku + '\n' + "ただし、「スペース」と「カンマ」を同時に入力しての検索はできません。";
        }

        /// <summary>
        /// Rebinds the grid to the current subject's question rows, labels and hides columns by
        /// position, and then prepends a selection checkbox column. Column indexes in the header
        /// blocks refer to the bound table before the checkbox is inserted. Every index afterwards
        /// is shifted by one.
        /// </summary>
        private void MakeDataGrid()
        {
            DataTable dt = null;
            // GetGridData returns null when the query fails, which leaves the grid with no data
            // source.
            dt = GetGridData(strID);
            // Columns are made visible again and then removed, so the rebinding starts from an
            // empty column set.
            for (int i = 0; i < dataGridView1.Columns.Count; i++)
            {
                dataGridView1.Columns[i].Visible = true;
            }
            dataGridView1.Columns.Clear();
            dataGridView1.DataSource = dt;

            // データグリッドビュー選択状態に初期カーソル置く
            dataGridView1.Select();
            // 実験：データグリッドビューにフォーカスをセットする
            dataGridView1.Focus();

            // The SCIENCE layout has 15 bound columns, because GetGridData adds K1002 for every
            // subject other than MATH. The other layout labels 14 columns, which is the count of
            // the MATH query.
            if (strID == "SCIENCE")
            {
                dataGridView1.Columns[0].HeaderText = "ID";
                dataGridView1.Columns[1].HeaderText = "年度";
                dataGridView1.Columns[2].HeaderText = "都道府県名";
                dataGridView1.Columns[3].HeaderText = "問題タイトル";
                dataGridView1.Columns[4].HeaderText = "難易度";
                dataGridView1.Columns[5].HeaderText = "領域";
                dataGridView1.Columns[6].HeaderText = "型";
                dataGridView1.Columns[7].HeaderText = "学年";
                dataGridView1.Columns[8].HeaderText = "単元名";
                dataGridView1.Columns[9].HeaderText = "章名";
                dataGridView1.Columns[10].HeaderText = "章名";
                dataGridView1.Columns[11].HeaderText = "収録冊子（分類）";
                dataGridView1.Columns[12].HeaderText = "登録日";
                dataGridView1.Columns[13].HeaderText = "更新日";
                dataGridView1.Columns[14].HeaderText = "キーワード";
                // The id column and a few other columns stay in the table for lookups but are not
                // shown.
                dataGridView1.Columns[0].Visible = false;
                dataGridView1.Columns[6].Visible = false;
                dataGridView1.Columns[10].Visible = false;
                dataGridView1.Columns[14].Visible = false;
            }
            else
            {
                dataGridView1.Columns[0].HeaderText = "ID";
                dataGridView1.Columns[1].HeaderText = "年度";
                dataGridView1.Columns[2].HeaderText = "都道府県名";
                dataGridView1.Columns[3].HeaderText = "問題タイトル";
                dataGridView1.Columns[4].HeaderText = "難易度";
                dataGridView1.Columns[5].HeaderText = "型";
                dataGridView1.Columns[6].HeaderText = "学年";
                dataGridView1.Columns[7].HeaderText = "章名";
                dataGridView1.Columns[8].HeaderText = "節名";
                dataGridView1.Columns[9].HeaderText = "項名";
                dataGridView1.Columns[10].HeaderText = "収録冊子（分類）";
                dataGridView1.Columns[11].HeaderText = "登録日";
                dataGridView1.Columns[12].HeaderText = "更新日";
                dataGridView1.Columns[13].HeaderText = "キーワード";
                dataGridView1.Columns[0].Visible = false;
                dataGridView1.Columns[13].Visible = false;
            }

            // 追加
            DataGridViewCheckBoxColumn newCol = new DataGridViewCheckBoxColumn();
            newCol.Name = "Select";
            newCol.HeaderText = "選択";
            // Inserting at 0 shifts every bound column right by one. The id moves from index 0 to
            // index 1, which is where Load, the row-header handler and MondaiDisp callers read it.
            dataGridView1.Columns.Insert(0, newCol);

            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.AllowUserToResizeRows = false;

            // Starting at 1 leaves only the checkbox column editable.
            for (int i = 1; i < dataGridView1.Columns.Count; i++)
            {
                dataGridView1.Columns[i].ReadOnly = true;
            }
            if (dataGridView1.RowCount > 0)
            {
                // Column 2 is the first visible data column, because column 0 is the checkbox and
                // column 1 is the hidden id. WinForms throws if CurrentCell is set to an invisible
                // cell.
                dataGridView1.CurrentCell = dataGridView1[2, 0];
            }
        }

        /// <summary>
        /// Binds the subject selector and builds the category tree from
        /// &lt;root&gt;\SysavelJH\&lt;strID&gt;\question_category.xml. The tree's root node is the
        /// base for every GetTreeItems lookup.
        /// </summary>
        private void MakeTreeView()
        {
            DataTable dt = ClsDB.GetDataSetTextBooks();
            comboBox_DataSelect.DataSource = dt;
            comboBox_DataSelect.DisplayMember = "title";
            comboBox_DataSelect.ValueMember = "code";

            // FindString selects the first item whose title starts with the subject name, or -1
            // when none matches, which leaves the combo box with no selection.
            string kyouka = ClsDB.GetKyoka();
            // 科目選択
            comboBox_DataSelect.SelectedIndex = comboBox_DataSelect.FindString(kyouka);

            string rootFolder = ClsDB.GetSysavelRoot();
            // For MATH the file read is <root>\SysavelJH\MATH\question_category.xml.
            string strPathKyouka = rootFolder + "\\SysavelJH\\" + strID;
            string strXMLPath = strPathKyouka + "\\question_category.xml";
            // The tree is cleared first, so it only ever holds the single root node from the XML.
            treeView_Categories.Nodes.Clear();
            ClsXml clsXml = new ClsXml(strXMLPath);
            treeView_Categories.Nodes.Add(clsXml.TNode);
            treeView_Categories.Nodes[0].Expand();
            // The root must have at least two children, because its second child is expanded
            // directly.
            treeView_Categories.Nodes[0].Nodes[1].Expand();
        }

        /// <summary>
        /// Rebuilds the search-condition area: a row of 収録 checkboxes, a row of grade checkboxes,
        /// and then one labelled input per searchable property row. The property arrays are indexed
        /// by the row position in dt, so skipped rows leave null slots rather than shifting later
        /// entries.
        /// </summary>
        private void MakePropaty()
        {
            flowLayoutPanel1.Controls.Clear();

            DataTable dt = ClsDB.GetDataSetPropatys(strID);
            string memo, inputMethod, name;
            int textHeight;
            int tabIndex = 1;
            int propatys = dt.Rows.Count;

            myLabels = new Label[propatys];
            myTextBoxes = new TextBox[propatys];
            myFlowPanels = new FlowLayoutPanel[propatys];
            // Each property keeps 10 checkbox slots, so an input_option list may hold at most 10
            // '|'-separated options.
            myChekBoxes = new CheckBox[propatys, 10];
            myComboBoxes = new ComboBox[propatys];
            myChekBoxes2 = new CheckBox[propatys];

            // 収録種類
            string[] SashiBunrui = ClsDB.GetSashiBunrui(strID).Split('|');
            // One checkbox is created per '|'-separated entry. For example, "A|B|C" gives three
            // boxes, all checked and all tagged 1005.
            int intCount1 = SashiBunrui.Length;
            myChekBoxSashi = new CheckBox[intCount1];
            labelSashi = new Label();
            labelSashi.Text = "●収録：";
            labelSashi.Name = "labelSashi";
            labelSashi.AutoSize = true;
            labelSashi.Anchor = AnchorStyles.None;
            // The 収録 checkboxes take tab indexes from 3 upward, while the grade boxes use fixed
            // indexes 5 to 7 and properties restart at 8.
            tabIndex = 3;
            flowSashi2 = new System.Windows.Forms.FlowLayoutPanel();
            flowSashi2.Name = "flowSashi2";
            flowSashi2.AutoSize = true;
            flowSashi2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            flowSashi2.Size = new System.Drawing.Size(159, 12);
            flowSashi2.Anchor = AnchorStyles.None;
            flowSashi2.Controls.Add(labelSashi);
            flowSashi = new System.Windows.Forms.FlowLayoutPanel();
            flowSashi.Name = "flowSashi";
            flowSashi.AutoSize = true;
            flowSashi.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            flowSashi.Size = new System.Drawing.Size(159, 12);
            flowSashi.Anchor = AnchorStyles.None;
            for (int k = 0; k < intCount1; k++)
            {
                myChekBoxSashi[k] = new CheckBox();
                myChekBoxSashi[k].AutoSize = true;
                myChekBoxSashi[k].Tag = ("1005");
                myChekBoxSashi[k].Name = "myChekBoxSashi" + k.ToString();
                myChekBoxSashi[k].Size = new System.Drawing.Size(48, 16);
                myChekBoxSashi[k].TabIndex = tabIndex++;
                myChekBoxSashi[k].Text = SashiBunrui[k];
                myChekBoxSashi[k].Checked = true;
                myChekBoxSashi[k].UseVisualStyleBackColor = true;
                flowSashi.Controls.Add(myChekBoxSashi[k]);
            }
            // Each row is a label panel without a flow break followed by a control panel with one,
            // so the label and its boxes share a line and the next group starts below.
            this.flowLayoutPanel1.Controls.Add(flowSashi2);
            this.flowLayoutPanel1.SetFlowBreak(flowSashi2, false);
            this.flowLayoutPanel1.Controls.Add(flowSashi);
            this.flowLayoutPanel1.SetFlowBreak(flowSashi, true);

            labelGakunen = new Label();
            labelGakunen.Text = "●冊子学年：";
            labelGakunen.Name = "labelGakunen";
            labelGakunen.AutoSize = true;
            labelGakunen.Anchor = AnchorStyles.None;
            chekGakunen1 = new System.Windows.Forms.CheckBox();
            chekGakunen1.AutoSize = true;
            chekGakunen1.Name = "chekGakunen1";
            chekGakunen1.Size = new System.Drawing.Size(48, 16);
            chekGakunen1.TabIndex = 5;
            chekGakunen1.Text = "1年";
            chekGakunen1.Checked = true;
            chekGakunen1.UseVisualStyleBackColor = true;
            chekGakunen2 = new System.Windows.Forms.CheckBox();
            chekGakunen2.AutoSize = true;
            chekGakunen2.Name = "chekGakunen2";
            chekGakunen2.Size = new System.Drawing.Size(48, 16);
            chekGakunen2.TabIndex = 6;
            chekGakunen2.Text = "2年";
            chekGakunen2.Checked = true;
            chekGakunen2.UseVisualStyleBackColor = true;
            chekGakunen3 = new System.Windows.Forms.CheckBox();
            chekGakunen3.AutoSize = true;
            chekGakunen3.Name = "chekGakunen3";
            chekGakunen3.Size = new System.Drawing.Size(48, 16);
            chekGakunen3.TabIndex = 7;
            chekGakunen3.Text = "3年";
            chekGakunen3.Checked = true;
            chekGakunen3.UseVisualStyleBackColor = true;
            flowGakunen2 = new System.Windows.Forms.FlowLayoutPanel();
            flowGakunen2.Name = "flowGakunen2";
            flowGakunen2.AutoSize = true;
            flowGakunen2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            flowGakunen2.Size = new System.Drawing.Size(159, 12);
            flowGakunen2.Anchor = AnchorStyles.None;
            flowGakunen2.Controls.Add(labelGakunen);
            flowGakunen = new System.Windows.Forms.FlowLayoutPanel();
            flowGakunen.Name = "flowGakunen";
            flowGakunen.AutoSize = true;
            flowGakunen.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            flowGakunen.Size = new System.Drawing.Size(159, 12);
            flowGakunen.Anchor = AnchorStyles.None;
            // Grade 1 and grade 2 boxes join the row only for MATH. chekGakunen3 to chekGakunen6
            // are added for every subject.
            if (strID == "MATH")
            {
                flowGakunen.Controls.Add(chekGakunen1);
                flowGakunen.Controls.Add(chekGakunen2);
            }
            flowGakunen.Controls.Add(chekGakunen3);
            flowGakunen.Controls.Add(chekGakunen4);
            flowGakunen.Controls.Add(chekGakunen5);
            flowGakunen.Controls.Add(chekGakunen6);
            this.flowLayoutPanel1.Controls.Add(flowGakunen2);
            this.flowLayoutPanel1.SetFlowBreak(flowGakunen2, false);
            this.flowLayoutPanel1.Controls.Add(flowGakunen);
            this.flowLayoutPanel1.SetFlowBreak(flowGakunen, true);

            tabIndex = 8;
            #region 属性
            // Each property row gives a label plus an input chosen by input_method. 1 is a text
            // box, 2 is a checkbox group, 3 is a combo box and 4 is a single checkbox. Rows with
            // search "0" get nothing.
            for (int i = 0; i < propatys; i++)
            {
                string intSearch = dt.Rows[i]["search"].ToString();
                string intInputMethod = dt.Rows[i]["input_method"].ToString();
                name = dt.Rows[i]["name"].ToString();
                memo = dt.Rows[i]["memo"].ToString();
                string intID = dt.Rows[i]["id"].ToString();

                if (intSearch == "0")
                    continue;
                // The label carries no flow break, so the input that follows sits on the same line
                // and ends it.
                myLabels[i] = new Label();
                myLabels[i].Name = "myLabel" + i.ToString();
                myLabels[i].Text = "●" + memo + "：";
                myLabels[i].AutoSize = true;
                myLabels[i].Anchor = AnchorStyles.None;
                myLabels[i].Size = new System.Drawing.Size(70, 12);
                flowLayoutPanel1.Controls.Add(myLabels[i]);
                flowLayoutPanel1.SetFlowBreak(myLabels[i], false);
                // inputMethod reads the same column as intInputMethod. Values other than 1 to 4 give a
                // label with no input.
                inputMethod = dt.Rows[i]["input_method"].ToString();
                if (inputMethod == "1")
                {
                    textHeight = 12;
                    // Only the width depends on the property name: ページ is 50, キーワード is 220, 型 is
                    // 150 and any other name is 100.
                    switch (name)
                    {
                        case "ページ":
                            {
                                myTextBoxes[i] = new TextBox();
                                myTextBoxes[i].Tag = intID;
                                myTextBoxes[i].TabIndex = tabIndex++;
                                myTextBoxes[i].Name = "myTextBox" + i.ToString();
                                myTextBoxes[i].AutoSize = true;
                                if (textHeight > 12)
                                    myTextBoxes[i].Multiline = true;
                                myTextBoxes[i].Size = new System.Drawing.Size(50, textHeight);
                                myTextBoxes[i].Anchor = AnchorStyles.None;
                                flowLayoutPanel1.Controls.Add(myTextBoxes[i]);
                                flowLayoutPanel1.SetFlowBreak(myTextBoxes[i], true);
                                break;
                            }
                        case "キーワード":
                            {
                                myTextBoxes[i] = new TextBox();
                                myTextBoxes[i].Tag = intID;
                                myTextBoxes[i].TabIndex = tabIndex++;
                                myTextBoxes[i].Name = "myTextBox" + i.ToString();
                                myTextBoxes[i].AutoSize = true;
                                if (textHeight > 12)
                                    myTextBoxes[i].Multiline = true;
                                myTextBoxes[i].Size = new System.Drawing.Size(220, textHeight);
                                myTextBoxes[i].Anchor = AnchorStyles.None;
                                flowLayoutPanel1.Controls.Add(myTextBoxes[i]);
                                flowLayoutPanel1.SetFlowBreak(myTextBoxes[i], true);
                                // The keyword label and text box are kept in separate fields as
                                // well as in the arrays, so they can be reached without searching
                                // by tag.
                                labelKyword = myLabels[i];
                                textKyword = myTextBoxes[i];
                                break;
                            }
                        case "型":
                            {
                                myTextBoxes[i] = new TextBox();
                                myTextBoxes[i].Tag = intID;
                                myTextBoxes[i].TabIndex = tabIndex++;
                                myTextBoxes[i].Name = "myTextBox" + i.ToString();
                                myTextBoxes[i].AutoSize = true;
                                if (textHeight > 12)
                                    myTextBoxes[i].Multiline = true;
                                myTextBoxes[i].Size = new System.Drawing.Size(150, textHeight);
                                myTextBoxes[i].Anchor = AnchorStyles.None;
                                flowLayoutPanel1.Controls.Add(myTextBoxes[i]);
                                flowLayoutPanel1.SetFlowBreak(myTextBoxes[i], true);
                                break;
                            }
                        default:
                            {
                                myTextBoxes[i] = new TextBox();
                                myTextBoxes[i].Tag = intID;
                                myTextBoxes[i].TabIndex = tabIndex++;
                                myTextBoxes[i].Name = "myTextBox" + i.ToString();
                                myTextBoxes[i].AutoSize = true;
                                if (textHeight > 12)
                                    myTextBoxes[i].Multiline = true;
                                myTextBoxes[i].Size = new System.Drawing.Size(100, textHeight);
                                myTextBoxes[i].Anchor = AnchorStyles.None;
                                flowLayoutPanel1.Controls.Add(myTextBoxes[i]);
                                flowLayoutPanel1.SetFlowBreak(myTextBoxes[i], true);
                                break;
                            }
                    }
                }
                // Each option in input_option becomes a checked checkbox inside its own panel. For
                // example, "X|Y" gives two boxes named myChekBoxes<i>-0 and myChekBoxes<i>-1.
                if (intInputMethod == "2")
                {
                    myFlowPanels[i] = new FlowLayoutPanel();
                    myFlowPanels[i].Name = "myFlowPanel" + i.ToString();
                    myFlowPanels[i].AutoSize = true;
                    myFlowPanels[i].Tag = intID;
                    myFlowPanels[i].Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
                    myFlowPanels[i].Size = new System.Drawing.Size(160, 12);
                    myFlowPanels[i].Anchor = AnchorStyles.None;
                    string input_option = dt.Rows[i]["input_option"].ToString();
                    string[] input_options = input_option.Split('|');
                    for (int j = 0; j < input_options.Length; j++)
                    {
                        myChekBoxes[i, j] = new CheckBox();
                        myChekBoxes[i, j].AutoSize = true;
                        myChekBoxes[i, j].Tag = intID;
                        myChekBoxes[i, j].Name = "myChekBoxes" + i.ToString() + "-" + j.ToString();
                        myChekBoxes[i, j].Size = new System.Drawing.Size(48, 16);
                        myChekBoxes[i, j].TabIndex = tabIndex++;
                        myChekBoxes[i, j].Text = input_options[j];
                        myChekBoxes[i, j].Checked = true;
                        myChekBoxes[i, j].UseVisualStyleBackColor = true;
                        myFlowPanels[i].Controls.Add(myChekBoxes[i, j]);
                    }
                    flowLayoutPanel1.Controls.Add(myFlowPanels[i]);
                    flowLayoutPanel1.SetFlowBreak(myFlowPanels[i], true);
                }
                if (intInputMethod == "3")
                {
                    // Every combo box is tagged with its property id.
                    // myComboBoxes_SelectedIndexChanged uses that tag to decide which dependent
                    // box to refill.
                    myComboBoxes[i] = new ComboBox();
                    myComboBoxes[i].AutoSize = true;
                    myComboBoxes[i].Tag = intID;
                    myComboBoxes[i].Name = "myComboBoxes" + i.ToString();
                    myComboBoxes[i].Size = new System.Drawing.Size(140, 12);
                    myComboBoxes[i].TabIndex = tabIndex++;
                    myComboBoxes[i].SelectedIndexChanged += new System.EventHandler(myComboBoxes_SelectedIndexChanged);
                    flowLayoutPanel1.Controls.Add(myComboBoxes[i]);
                    flowLayoutPanel1.SetFlowBreak(myComboBoxes[i], true);
                    // 1030 lists the children of the root "提供問題" node.
                    if (intID == "1030")
                    {
                        string path = "提供問題";
                        string[] items = GetTreeItems(path);
                        myComboBoxes[i].Items.AddRange(items);
                    }
                    // 1017 starts with the children of "提供問題\小1", whatever 1030 shows.
                    if (intID == "1017")
                    {
                        string[] items = GetTreeItems("提供問題\\小1");
                        myComboBoxes[i].Items.AddRange(items);
                    }
                    // This branch finds the 1017 box through GetComboBox and reads its items. The
                    // 1017 row must therefore come earlier in dt and already be filled. With
                    // 1017's first item "X", the path is 提供問題\小1\X.
                    if (intID == "1018")
                    {
                        ComboBox cb1017 = GetComboBox("1017");
                        if (cb1017.Items.Count > 0)
                        {
                            string path = "提供問題\\小1" + "\\" + cb1017.Items[0].ToString();
                            string[] items = GetTreeItems(path);
                            myComboBoxes[i].Items.AddRange(items);
                        }
                    }
                }
                // The checkbox has no text, so the preceding label is its only caption. Like the
                // other inputs, it starts checked.
                if (intInputMethod == "4")
                {
                    myChekBoxes2[i] = new CheckBox();
                    myChekBoxes2[i].AutoSize = true;
                    myChekBoxes2[i].Tag = intID;
                    myChekBoxes2[i].Name = "myChekBoxes2" + i.ToString();
                    myChekBoxes2[i].Size = new System.Drawing.Size(48, 16);
                    myChekBoxes2[i].TabIndex = tabIndex++;
                    myChekBoxes2[i].Text = "";
                    myChekBoxes2[i].Checked = true;
                    myChekBoxes2[i].UseVisualStyleBackColor = true;
                    flowLayoutPanel1.Controls.Add(myChekBoxes2[i]);
                    flowLayoutPanel1.SetFlowBreak(myChekBoxes2[i], true);
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the Text of each direct child of the node at strPath. For example, "提供問題"
        /// returns the names under that root. The result is an empty array, never null, when no
        /// node matches, so callers can pass it straight to AddRange.
        /// </summary>
        private string[] GetTreeItems(string strPath)
        {
            string[] newItems = null;
            TreeNode sourceNode = treeView_Categories.Nodes[0];
            TreeNode destinationNode = GetTreeNode(sourceNode, strPath);
            if (destinationNode != null)
            {
                int childrenCount = destinationNode.Nodes.Count;
                newItems = new string[childrenCount];
                for (int k = 0; k < childrenCount; k++)
                    newItems[k] = destinationNode.Nodes[k].Text;
                return newItems;
            }
            // A missing path gives an empty result. Combo box handlers check for that to blank the
            // dependent box's text.
            newItems = new string[0];
            return newItems;
        }

        /// <summary>
        /// Depth-first search that returns the first match. The start node is compared by Text and
        /// its descendants by FullPath, so a path like "提供問題\小1" matches the child "小1" under the
        /// root "提供問題". FullPath joins names with the TreeView's PathSeparator, which is "\" by
        /// default, so the paths built here rely on that separator.
        /// </summary>
        private TreeNode GetTreeNode(TreeNode inNode, string strPath)
        {
            if (inNode.Text == strPath)
                return inNode;
            int childrenCount = inNode.Nodes.Count;
            for (int j = 0; j < childrenCount; j++)
            {
                TreeNode childNode = inNode.Nodes[j];
                if (childNode.FullPath == strPath)
                    return childNode;
                if (childNode.Nodes.Count > 0)
                {
                    TreeNode outNode = GetTreeNode(childNode, strPath);
                    if (outNode != null)
                        return outNode;
                }
            }
            // Reached when neither this node nor any descendant matches. The caller then tries the
            // next sibling.
            return null;
        }

        /// <summary>
        /// Mirrors a folder hierarchy into tree nodes. Each subfolder becomes a node named after
        /// its last path segment and gets its own subfolders as children before it is added to
        /// nodes.
        /// </summary>
        private void SetNewNode(string path, TreeNodeCollection nodes)
        {
            // 指定したパス以下のフォルダの一覧を配列に取得する。
            string[] dirs = Directory.GetDirectories(path);
            string pName;
            TreeNode n;
            //　フォルダの数だけ繰り返す。
            foreach (string dir in dirs)
            {
                // This strips the parent path and its separator. With path C:\a and dir C:\a\b,
                // pName is "b".
                pName = dir.Substring(path.Length + 1);
                n = new TreeNode();
                n.Text = pName;
                SetNewNode(dir, n.Nodes);
                nodes.Add(n);
            }
        }

        /// <summary>
        /// Reads the grid rows for a subject from its SQL CE database. The connection string comes
        /// from kyokaID, but the column list is chosen from the strID field. On an SqlCeException
        /// the message is shown and null is returned.
        /// </summary>
        private DataTable GetGridData(string kyokaID)
        {
            string ConnString = ClsDB.GetConnectStringTeikyo(kyokaID);
            DataSet dst = new DataSet("GridData");
            SqlCeDataAdapter da;
            DataTable dt = null;
            using (SqlCeConnection conn = new SqlCeConnection(ConnString))
            {
                try
                {
                    conn.Open();
                    string sql;
                    // MATH reads 14 columns without K1002. Every other subject reads 15, and this
                    // must match the header layouts in MakeDataGrid.
                    if (strID == "MATH")
                        sql = "SELECT id, K1004, K1013, title, K1022, K1016, K1030, K1017, K1018, K1019, my_flg, created, modified, K1021 FROM GridTbl ";
                    else
                        sql = "SELECT id, K1004, K1013, title, K1022, K1002, K1016, K1030, K1017, K1018, K1019, my_flg, created, modified, K1021 FROM GridTbl ";
                    // Only rows flagged as 収録データ are shown. They are sorted by id, so row 0 is the
                    // lowest id.
                    sql += " WHERE my_flg = N'収録データ'";

                    sql += " ORDER BY id";
                    da = new SqlCeDataAdapter(sql, conn);
                    da.Fill(dst, "Grid");
                    dt = dst.Tables["Grid"];
                }
                catch (SqlCeException sqlEx)
                {
                    MessageBox.Show(sqlEx.Message);
                }
            }
            // dt stays null if Open or Fill threw.
            return dt;
        }

        /// <summary>
        /// Shows the question of the clicked row. Existing detail controls are cleared first so
        /// that values from the previous question do not remain. Unlike Load, this passes the id
        /// without checking its length.
        /// </summary>
        private void dataGridView1_RowHeaderMouseClick_1(object sender, DataGridViewCellMouseEventArgs e)
        {
            int rowIndex = e.RowIndex;
            AllClear();
            MondaiDisp(dataGridView1.Rows[rowIndex].Cells[1].Value.ToString());
        }

        // Mono raises MouseClick for a click on a row header but never RowHeaderMouseClick, and
        // leaves the current row where it was.
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = dataGridView1.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.RowHeader && Type.GetType("Mono.Runtime") != null)
            {
                // Cells[0] is the visible checkbox column, so it can become the current cell. This
                // moves the current row to the clicked one before the shared handler runs.
                dataGridView1.CurrentCell = dataGridView1.Rows[hit.RowIndex].Cells[0];
                // Column index -1 is how DataGridView reports a row header, so the handler gets
                // the same event shape as a real RowHeaderMouseClick.
                dataGridView1_RowHeaderMouseClick_1(sender, new DataGridViewCellMouseEventArgs(-1, hit.RowIndex, e.X, e.Y, e));
            }
        }

        /// <summary>
        /// Returns the combo box among panelDB's direct children whose Tag text equals tag, or null
        /// when there is none. Nested containers are not searched. If several match, the last one
        /// wins.
        /// </summary>
        private ComboBox GetComboBox(string tag)
        {
            ComboBox cb = null;
            for (int i = 0; i < panelDB.Controls.Count; i++)
            {
                if (panelDB.Controls[i].Tag != null)
                {
                    if (panelDB.Controls[i].Tag.ToString() == tag)
                    {
                        // Compares the short runtime type name, so only a control whose class is
                        // named exactly ComboBox matches.
                        string cType = panelDB.Controls[i].GetType().ToString();
                        cType = cType.Substring(cType.LastIndexOf(".") + 1);
                        if (cType == "ComboBox")
                            cb = (ComboBox)panelDB.Controls[i];
                    }
                }
            }
            return cb;
        }

        // コンボボックスの変更
        private void myComboBoxes_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                if (cb.Tag.ToString() == "1030")
                {
                    ComboBox cb1017 = GetComboBox("1017");
                    // With 1030 showing "小1", 1017 gets the children of 提供問題\小1.
                    string path = "提供問題" + "\\" + cb.Text;
                    string[] items = GetTreeItems(path);
                    cb1017.Items.Clear();
                    cb1017.Items.AddRange(items);
                    // When the path has no children, the stale text is blanked as well, so a value
                    // that no longer fits the parent is not kept.
                    if (items.Length == 0)
                        cb1017.Text = null;
                }

                if (cb.Tag.ToString() == "1017")
                {
                    string path = "提供問題";
                    ComboBox cb1030 = GetComboBox("1030");
                    // The 1030 text joins the path only when 1030 shows one (it has no items when
                    // it shows the grade of the question on display).
                    if (cb1030.Text != "")
                        path += "\\" + cb1030.Text;
                    // With 1030 "小1" and 1017 "X", the 1018 items come from 提供問題\小1\X. With an
                    // empty 1030 text, they come from 提供問題\X.
                    path = path + "\\" + cb.Text;
                    ComboBox cbSetsu = GetComboBox("1018");
                    string[] items = GetTreeItems(path);
                    cbSetsu.Items.Clear();
                    cbSetsu.Items.AddRange(items);
                    if (items.Length == 0)
                        cbSetsu.Text = null;
                }

                // 1019 is optional here. If no such box exists, changing 1018 does nothing.
                if (cb.Tag.ToString() == "1018")
                {
                    ComboBox cbKoumou = GetComboBox("1019");
                    if (cbKoumou != null)
                    {
                        string path = "提供問題";
                        ComboBox cb1030 = GetComboBox("1030");
                        if (cb1030.Text != "")
                            path += "\\" + cb1030.Text;
                        ComboBox cb1017 = GetComboBox("1017");
                        // 1017 text joins the path only when 1017 has items, so an emptied 1017
                        // does not add an empty segment.
                        if (cb1017.Items.Count > 0)
                            path = path + "\\" + cb1017.Text;
                        path = path + "\\" + cb.Text;
                        string[] items = GetTreeItems(path);
                        cbKoumou.Items.Clear();
                        cbKoumou.Items.AddRange(items);
                        if (items.Length == 0)
                            cbKoumou.Text = null;
                    }
                }
            }
        }
    }
}
