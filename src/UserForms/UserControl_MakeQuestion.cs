/*
 * Builds and drives a Word task pane for composing exam questions: a category tree of grades and
 * units, a style combo that moves the Word view between document sections, a flow panel of tagged
 * controls, and buttons for database registration and Save As. The category choice is kept in step
 * both ways. Clicking a tree node splits its full path into segments and selects the matching
 * combo in the 1030, 1017, 1018, 1019 chain, while a combo change refills the next combo from the
 * tree's children at the path built so far. Controls in the flow panel are found by their Tag
 * string, so the tags are the link between this code and whatever controls sit in the panel.
 * Saving to the database first copies the current Repository.sdf aside, then calls
 * ClsWord.SaveQuestion, merges into the user database when it succeeds, and copies the backup
 * back if the save reports a failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Data;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using System.Data.SqlServerCe;
using System.Diagnostics;

namespace CalriTix.UserForms
{
    public partial class UserControl_MakeQuestion : System.Windows.Forms.UserControl
    {

        //UserControl はコンポーネント一覧に後から追加するコンポーネントをサポートします。
        //UserControl1 は、Dispose を上書きしてコンポーネント一覧をクリーンアップします。
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TreeView treeView_Categories;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox comboBox_Style;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button button_DBSave;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonSaveAs;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBox_Title;
        private System.Windows.Forms.TextBox[] myTextBoxes;
        private System.Windows.Forms.Label[] myLabels;
        private System.Windows.Forms.CheckBox[,] myChekBoxes;
        private System.Windows.Forms.RadioButton[,] myRadioButtons;
        private System.Windows.Forms.ComboBox[] myComboBoxes;
        private System.Windows.Forms.FlowLayoutPanel[] myFlowPanels;
        /// <summary>
        /// When true, a change in the 1030 combo still refills its child combo but leaves the tree
        /// selection where it is.
        /// </summary>
        private bool Load_F;
        private System.Windows.Forms.CheckBox[] myChekBoxes2;

        /// <summary>
        /// Releases the designer container, which owns imageList1 and toolTip1 because both were
        /// created with it, only on an explicit Dispose and not from a finalizer; the base call
        /// then disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        //メモ: 以下のプロシージャは Windows Form デザイナで必要です。
        //Windows Form デザイナを使用して変更します。  
        //コード エディタは使わないでください。
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode TreeNode1 = new System.Windows.Forms.TreeNode("１．正の数・負の数", 0, 1);
            System.Windows.Forms.TreeNode TreeNode2 = new System.Windows.Forms.TreeNode("２．正の数・負の数の数で量", 0, 1);
            System.Windows.Forms.TreeNode TreeNode3 = new System.Windows.Forms.TreeNode("章末", 0, 1);
            System.Windows.Forms.TreeNode TreeNode4 = new System.Windows.Forms.TreeNode("a数の集合と四則", 0, 1);
            System.Windows.Forms.TreeNode TreeNode5 = new System.Windows.Forms.TreeNode("１．正の数・負の数", 0, 1, new System.Windows.Forms.TreeNode[] {
            TreeNode1,
            TreeNode2,
            TreeNode3,
            TreeNode4});
            System.Windows.Forms.TreeNode TreeNode6 = new System.Windows.Forms.TreeNode("２．文字の式", 0, 1);
            System.Windows.Forms.TreeNode TreeNode7 = new System.Windows.Forms.TreeNode("３．方程式");
            System.Windows.Forms.TreeNode TreeNode8 = new System.Windows.Forms.TreeNode("４．比例と反比例", 0, 1);
            System.Windows.Forms.TreeNode TreeNode9 = new System.Windows.Forms.TreeNode("７．資料の活用", 0, 1);
            System.Windows.Forms.TreeNode TreeNode10 = new System.Windows.Forms.TreeNode("１年", 0, 1, new System.Windows.Forms.TreeNode[] {
            TreeNode5,
            TreeNode6,
            TreeNode7,
            TreeNode8,
            TreeNode9});
            System.Windows.Forms.TreeNode TreeNode11 = new System.Windows.Forms.TreeNode("２年", 0, 1);
            System.Windows.Forms.TreeNode TreeNode12 = new System.Windows.Forms.TreeNode("３年", 0, 1);
            System.Windows.Forms.TreeNode TreeNode13 = new System.Windows.Forms.TreeNode("カテゴリ", 0, 1, new System.Windows.Forms.TreeNode[] {
            TreeNode10,
            TreeNode11,
            TreeNode12});
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_MakeQuestion));
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.comboBox_Style = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView_Categories = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonSaveAs = new System.Windows.Forms.Button();
            this.button_DBSave = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer2).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            //
            //panel1
            //
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(350, 50);
            this.panel1.TabIndex = 0;
            //
            //tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100.0f));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100.0f));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6.0f));
            this.tableLayoutPanel1.Controls.Add(this.comboBox_Style, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 20);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26.0f));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(350, 30);
            this.tableLayoutPanel1.TabIndex = 4;
            //
            //comboBox_Style
            //
            this.comboBox_Style.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.comboBox_Style.AutoCompleteCustomSource.AddRange(new string[] {
            "問題",
            "解答",
            "解説",
            "問題+解答",
            "問題+解説+解答"});
            this.comboBox_Style.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Style.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.comboBox_Style.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.comboBox_Style.FormattingEnabled = true;
            this.comboBox_Style.Items.AddRange(new object[] {
            "問題",
            "解答",
            "問題/解答"});
            this.comboBox_Style.Location = new System.Drawing.Point(103, 3);
            this.comboBox_Style.Name = "comboBox_Style";
            this.comboBox_Style.Size = new System.Drawing.Size(238, 20);
            this.comboBox_Style.TabIndex = 4;
            this.toolTip1.SetToolTip(this.comboBox_Style, "・問題／解答･解説を選択すると、画面を分割して表示します。" + "\r\n" + "　元にもどすには、問題または解答･解説などの単独項目を選択します。");
            this.comboBox_Style.SelectedIndexChanged += new System.EventHandler(this.comboBox_Style_SelectedIndexChanged_1);
            //
            //label2
            //
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(94, 26);
            this.label2.TabIndex = 2;
            this.label2.Text = "表示形式";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            //splitContainer1
            //
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 50);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            //splitContainer1.Panel1
            //
            this.splitContainer1.Panel1.Controls.Add(this.treeView_Categories);
            //
            //splitContainer1.Panel2
            //
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(350, 590);
            this.splitContainer1.SplitterDistance = 239;
            this.splitContainer1.TabIndex = 1;
            //
            //splitContainer2
            //
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            //
            //splitContainer2.Panel1
            //
            this.splitContainer2.Panel1.Controls.Add(this.panel2);
            this.splitContainer2.Panel1MinSize = 190;
            //
            //splitContainer2.Panel2
            //
            this.splitContainer2.Panel2.Controls.Add(this.buttonSaveAs);
            this.splitContainer2.Panel2.Controls.Add(this.button_DBSave);
            this.splitContainer2.Panel2MinSize = 30;
            this.splitContainer2.Size = new System.Drawing.Size(348, 345);
            this.splitContainer2.SplitterDistance = 292;
            this.splitContainer2.TabIndex = 6;
            //
            //panel2
            //
            this.panel2.AutoScroll = true;
            this.panel2.BackColor = System.Drawing.SystemColors.Window;
            this.panel2.Controls.Add(this.flowLayoutPanel1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(2);
            this.panel2.Size = new System.Drawing.Size(348, 292);
            this.panel2.TabIndex = 6;
            //
            //flowLayoutPanel1
            //
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.flowLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(344, 288);
            this.flowLayoutPanel1.TabIndex = 0;
            //
            //buttonSaveAs
            //
            this.buttonSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonSaveAs.AutoSize = true;
            this.buttonSaveAs.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.buttonSaveAs.Location = new System.Drawing.Point(188, 6);
            this.buttonSaveAs.Name = "buttonSaveAs";
            this.buttonSaveAs.Size = new System.Drawing.Size(155, 26);
            this.buttonSaveAs.TabIndex = 1;
            this.buttonSaveAs.Text = "名前を付けてWord文書保存";
            this.buttonSaveAs.UseVisualStyleBackColor = true;
            this.buttonSaveAs.Click += new System.EventHandler(this.buttonSaveAs_Click_1);
            //
            //button_DBSave
            //
            this.button_DBSave.AutoSize = true;
            this.button_DBSave.Font = new System.Drawing.Font("MS UI Gothic", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.button_DBSave.ForeColor = System.Drawing.Color.Red;
            this.button_DBSave.Location = new System.Drawing.Point(2, 6);
            this.button_DBSave.Name = "button_DBSave";
            this.button_DBSave.Size = new System.Drawing.Size(186, 26);
            this.button_DBSave.TabIndex = 0;
            this.button_DBSave.Text = "この問題をデータベースに登録";
            this.toolTip1.SetToolTip(this.button_DBSave, "・現在の問題をデータベースに登録します。" + "\r\n" + "　問題、解答・解説はセットで登録されます。");
            this.button_DBSave.UseVisualStyleBackColor = true;
            this.button_DBSave.Click += new System.EventHandler(this.button_DBSave_Click);
            //
            //toolTip1
            //
            this.toolTip1.AutomaticDelay = 100;
            this.toolTip1.AutoPopDelay = 20000;
            this.toolTip1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.toolTip1.ForeColor = System.Drawing.Color.Black;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 20;
            //
            //treeView_Categories
            //
            this.treeView_Categories.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView_Categories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_Categories.Font = new System.Drawing.Font("MS UI Gothic", 9.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.treeView_Categories.ImageIndex = 0;
            this.treeView_Categories.ImageList = this.imageList1;
            this.treeView_Categories.Location = new System.Drawing.Point(0, 0);
            this.treeView_Categories.Name = "treeView_Categories";
            TreeNode1.ImageIndex = 0;
            TreeNode1.Name = "ノード0";
            TreeNode1.SelectedImageIndex = 1;
            TreeNode1.Text = "１．正の数・負の数";
            TreeNode2.ImageIndex = 0;
            TreeNode2.Name = "ノード1";
            TreeNode2.SelectedImageIndex = 1;
            TreeNode2.Text = "２．正の数・負の数の数で量";
            TreeNode3.ImageIndex = 0;
            TreeNode3.Name = "ノード2";
            TreeNode3.SelectedImageIndex = 1;
            TreeNode3.Text = "章末";
            TreeNode4.ImageIndex = 0;
            TreeNode4.Name = "ノード3";
            TreeNode4.SelectedImageIndex = 1;
            TreeNode4.Text = "a数の集合と四則";
            TreeNode5.ImageIndex = 0;
            TreeNode5.Name = "ノード4";
            TreeNode5.SelectedImageIndex = 1;
            TreeNode5.Text = "１．正の数・負の数";
            TreeNode6.ImageIndex = 0;
            TreeNode6.Name = "ノード5";
            TreeNode6.SelectedImageIndex = 1;
            TreeNode6.Text = "２．文字の式";
            TreeNode7.Name = "ノード6";
            TreeNode7.Text = "３．方程式";
            TreeNode8.ImageIndex = 0;
            TreeNode8.Name = "ノード7";
            TreeNode8.SelectedImageIndex = 1;
            TreeNode8.Text = "４．比例と反比例";
            TreeNode9.ImageIndex = 0;
            TreeNode9.Name = "ノード8";
            TreeNode9.SelectedImageIndex = 1;
            TreeNode9.Text = "７．資料の活用";
            TreeNode10.ImageIndex = 0;
            TreeNode10.Name = "ノード1";
            TreeNode10.SelectedImageIndex = 1;
            TreeNode10.Text = "１年";
            TreeNode11.ImageIndex = 0;
            TreeNode11.Name = "ノード2";
            TreeNode11.SelectedImageIndex = 1;
            TreeNode11.Text = "２年";
            TreeNode12.ImageIndex = 0;
            TreeNode12.Name = "ノード3";
            TreeNode12.SelectedImageIndex = 1;
            TreeNode12.Text = "３年";
            TreeNode13.ImageIndex = 0;
            TreeNode13.Name = "ノード0";
            TreeNode13.SelectedImageIndex = 1;
            TreeNode13.Text = "カテゴリ";
            this.treeView_Categories.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            TreeNode13});
            this.treeView_Categories.SelectedImageIndex = 1;
            this.treeView_Categories.Size = new System.Drawing.Size(348, 237);
            this.treeView_Categories.TabIndex = 0;
            this.treeView_Categories.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_Categories_NodeMouseClick);
            //
            //imageList1
            //
            this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder01-001.gif");
            this.imageList1.Images.SetKeyName(1, "folder01-011.gif");
            //
            //UserControl_MakeQuestion
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Convert.ToByte(128));
            this.MinimumSize = new System.Drawing.Size(350, 350);
            this.Name = "UserControl_MakeQuestion";
            this.Size = new System.Drawing.Size(350, 640);
            this.Tag = "UserControl_MakeQuestion";
            this.Load += new System.EventHandler(UserControl_MakeQuestion_Load);
            this.Leave += new System.EventHandler(UserControl_MakeQuestion_Leave);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.splitContainer2).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region  プロパティ 
        private string strKyokaID;
        public string GetKyokaID()
        {
            return strKyokaID;
        }

        //'問題タイトルの取得
        public string GetTitle()
        {
            return textBox_Title.Text;

        }
        //#End Region
        //#Region "カテゴリ取得"
        public string GetCategory()
        {
            // Reads the text of the selected tree node. A node with empty text yields "0"; any
            // other node returns its Tag as the category value, so a node needs a Tag by the time
            // it can be selected here.
            string strCategory = treeView_Categories.SelectedNode.Text;
            if (strCategory == "")
            {
                return "0";
            }
            return treeView_Categories.SelectedNode.Tag.ToString();
        }


        //問題作成画面の名前をセット
        private string strPanelName;
        /// <summary>
        /// The stored name is passed to ClsWord.SaveQuestion when the question is registered.
        /// </summary>
        public void SetPanelName(string strTitle)
        {
            strPanelName = strTitle;
        }

        //'問題作成(問題用）エリアの取得
        public System.Windows.Forms.FlowLayoutPanel GetFlowPanel()
        {
            // Returns the panel whose direct children GetComboBox, GetControl and
            // SetRyoikiRadioButton search by Tag or by text.
            return flowLayoutPanel1;
        }

        //'題名のセット
        public void SetTitle(string title)
        {
            // Appends the suffix to the given title, so a title "A" shows as "A_改編".
            textBox_Title.Text = title + "_改編";
        }
        #endregion


        //--------------------------------------------------------
        //ユーザーコントロールが表示された時
        //--------------------------------------------------------
        public UserControl_MakeQuestion()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Background painting is overridden with nothing, so no background is erased before the
        /// children draw; panel1 docked at the top and splitContainer1 filling the rest cover the
        /// control's area.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {

        }

        //コンボボックスTextをセットする
        void SetComboIndex(System.Windows.Forms.ComboBox cmbBox, string strText)
        {
            //'強制的にTextで設定する
            for (int i = 0; i <= cmbBox.Items.Count - 1; i++)
            {
                // Compares each item's string form with strText. The loop does not stop at a hit,
                // so with duplicate items the last match wins, and when nothing matches
                // SelectedIndex keeps its previous value.
                if (cmbBox.Items[i].ToString() == strText)
                {
                    cmbBox.SelectedIndex = i;
                }
            }
        }

        //カテゴリ取得
        private string[] GetTreeItems(string strPath)
        {
            string[] strItems = null;
            // Looks up the node for strPath from the single root node and returns the texts of its
            // direct children in order. An unknown path gives an empty array rather than null, so
            // callers can pass the result straight to Items.AddRange. Example: "カテゴリ\１年" gives the
            // five unit names under １年.
            TreeNode rootNode = treeView_Categories.Nodes[0];
            TreeNode getNode = GetTreeNode(rootNode, strPath);
            if (getNode != null)
            {
                int nodeCount = getNode.Nodes.Count;
                strItems = new string[nodeCount];
                for (int i = 0; i < nodeCount; i++)
                {
                    strItems[i] = getNode.Nodes[i].Text;
                }
                return strItems;
            }
            else
            {
                strItems = new string[0];
                return strItems;
            }
        }
        //ツリーノードの取得
        private TreeNode GetTreeNode(TreeNode inNode, string strPath)
        {
            // The starting node matches on its Text, but children match only on FullPath. A call
            // on the root therefore finds "カテゴリ" by text and any deeper node only by a full path
            // such as "カテゴリ\１年\２．文字の式". The search is depth-first, returns the first hit, and
            // returns null when nothing matches.
            if (inNode.Text == strPath)
            {
                return inNode;
            }
            else
            {
                TreeNode tn;
                int max = inNode.Nodes.Count;
                for (int i = 0; i < max; i++)
                {
                    tn = inNode.Nodes[i];
                    if (tn.FullPath == strPath)
                    {
                        return tn;
                    }
                    else if (tn.Nodes.Count > 0)
                    {
                        TreeNode Node = GetTreeNode(tn, strPath);
                        if (Node != null)
                        {
                            return Node;
                        }
                    }
                }
            }
            return null;
        }
        //新規ノード
        void SetNewNode(string path, TreeNodeCollection nodes)
        {

            // Mirrors a folder tree into tree nodes. Each subfolder becomes a node named by the
            // part after the parent path, because Substring(path.Length + 1) strips the parent
            // path and one separator. The recursion fills the node's children before the node is
            // added, so for "root" with subfolder "root\b" the new node's text is "b".
            string[] directories = System.IO.Directory.GetDirectories(path);

            foreach (string directory in directories)
            {
                string strDirectory = directory.Substring(path.Length + 1);
                {
                    TreeNode node = new TreeNode();
                    node.Text = strDirectory;
                    SetNewNode(directory, node.Nodes);
                    nodes.Add(node);
                }
            }
        }

        //--------------------------------------------
        //ツリー項目の検索
        //--------------------------------------------
        private void UpdateExpand(TreeNode RootTreeNode, string inTag)
        {
            // Walks depth-first below RootTreeNode and compares each node's Tag string with inTag,
            // so every visited node needs a Tag. The first match is expanded and made the
            // selected, focused node. The return ends only the current level; outer levels keep
            // looping through their remaining siblings after a deeper match.
            string strTag;
            foreach (TreeNode tn in RootTreeNode.Nodes)
            {
                strTag = tn.Tag.ToString();
                if (strTag == inTag)
                {
                    tn.Expand();
                    treeView_Categories.Select();
                    treeView_Categories.SelectedNode = tn;
                    treeView_Categories.Focus();
                    return;
                }
                UpdateExpand(tn, inTag);
            }
        }
        //--------------------------------------------
        //コンボボックスの取得
        //--------------------------------------------
        private System.Windows.Forms.ComboBox GetComboBox(string tag)
        {
            // Scans only the direct children of flowLayoutPanel1 and casts the control whose Tag
            // string equals tag to ComboBox. If several controls share the tag, the last one is
            // returned; null comes back when none matches.
            System.Windows.Forms.ComboBox Cmb = null;
            for (int i = 0; i < flowLayoutPanel1.Controls.Count; i++)
            {
                if (flowLayoutPanel1.Controls[i].Tag != null)
                {
                    if (flowLayoutPanel1.Controls[i].Tag.ToString() == tag)
                    {
                        Cmb = (System.Windows.Forms.ComboBox)flowLayoutPanel1.Controls[i];
                    }
                }
            }
            return Cmb;
        }

        /// <summary>
        /// One handler serves the chained category combos and dispatches on the sender's Tag. A
        /// change in 1030 fills 1017, a change in 1017 fills 1018, and a change in 1018 fills 1019.
        /// Each time the items are the children of the tree node at the path built from the parent
        /// combos' texts.
        /// </summary>
        private void myComboBoxes_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            System.Windows.Forms.ComboBox ValueCmb = sender as System.Windows.Forms.ComboBox;
            if ((ValueCmb != null))
            {
                if (ValueCmb.Tag.ToString() == "1030")
                {
                    System.Windows.Forms.ComboBox ChildCmb = GetComboBox("1017");
                    // Example: the grade text "１年" gives the path "カテゴリ\１年", whose children are
                    // the unit names listed under that tree node.
                    string strPath = @"カテゴリ\" + ValueCmb.Text;
                    string[] strItem = GetTreeItems(strPath);
                    ChildCmb.Items.Clear();
                    ChildCmb.Items.AddRange(strItem);
                    // With no children the child combo's text is cleared as well as its items, so
                    // no earlier name is left showing.
                    if (strItem.Length == 0)
                    {
                        ChildCmb.Text = null;
                    }
                    //ツリービュー開く
                    TreeNode rootNode = treeView_Categories.Nodes[0];
                    TreeNode getNode = GetTreeNode(rootNode, strPath);
                    if (getNode != null)
                    {
                        // The tree selection follows the grade only when Load_F is false. Select()
                        // and Focus() give the tree the input focus around the change of
                        // SelectedNode.
                        if (!Load_F)
                        {
                            treeView_Categories.Select();
                            treeView_Categories.SelectedNode = getNode;
                            treeView_Categories.Focus();
                        }
                    }
                }
                if (ValueCmb.Tag.ToString() == "1017")
                {
                    string strPath = @"カテゴリ\";
                    System.Windows.Forms.ComboBox ChildCmb = null;
                    //--- 学年
                    ChildCmb = GetComboBox("1030");
                    // The grade segment is added only when the 1030 combo has items. With grade
                    // "１年" and unit "２．文字の式" the path becomes "カテゴリ\１年\２．文字の式". Without grade
                    // items the path becomes "カテゴリ\\" plus the unit, which matches no node and so
                    // yields an empty list.
                    if (ChildCmb.Items.Count > 0)
                    {
                        strPath += ChildCmb.Text;
                    }
                    strPath = strPath + ("\\" + ValueCmb.Text);
                    ChildCmb = GetComboBox("1018");
                    string[] strItem = GetTreeItems(strPath);
                    ChildCmb.Items.Clear();
                    ChildCmb.Items.AddRange(strItem);
                    if (strItem.Length == 0)
                    {
                        ChildCmb.Text = null;
                    }
                }
                if (ValueCmb.Tag.ToString() == "1018")
                {
                    // Unlike the other two branches, this one tolerates a missing 1019 combo. Each
                    // ancestor level joins the path only when its combo has items.
                    System.Windows.Forms.ComboBox ChildCmb = GetComboBox("1019");
                    if ((ChildCmb != null))
                    {
                        string strPath = @"カテゴリ\";
                        System.Windows.Forms.ComboBox ParentCmb = GetComboBox("1030");
                        if (ParentCmb.Items.Count > 0)
                        {
                            strPath += ParentCmb.Text;
                        }
                        ParentCmb = GetComboBox("1017");
                        if (ParentCmb.Items.Count > 0)
                        {
                            strPath = strPath + ("\\" + ParentCmb.Text);
                        }
                        strPath = strPath + ("\\" + ValueCmb.Text);
                        string[] strItem = GetTreeItems(strPath);
                        ChildCmb.Items.Clear();
                        ChildCmb.Items.AddRange(strItem);
                        if (strItem.Length == 0)
                        {
                            ChildCmb.Text = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attached to Leave in InitializeComponent; it takes no action.
        /// </summary>
        private void UserControl_MakeQuestion_Leave(object sender, System.EventArgs e)
        {
        }

        //--- 解答欄の有無
        private bool KaitoranAri_F;

        //--- 表示形式(スタイル）を選択（コンボボックス）
        private void comboBox_Style_SelectedIndexChanged_1(object sender, System.EventArgs e)
        {
            // Moves the Word view to match the style text. Single-part styles turn the window
            // split off, jump to the document start with HomeKey(wdStory), then step forward one
            // section for each part to skip. Combined styles turn the split on and move the
            // selection to a later section. KaitoranAri_F chooses between two layouts: one with
            // question and answer sections, and one with three sections where an answer-sheet
            // section sits between them.
            object obj = Microsoft.Office.Interop.Word.WdUnits.wdSection;
            object myMissing = System.Type.Missing;
            if (KaitoranAri_F == false)
            {
                switch (comboBox_Style.Text)
                {
                    case "問題":
                        Globals.ThisAddIn.Application.ActiveWindow.Split = false;
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        break;
                    case "解答･解説":
                        Globals.ThisAddIn.Application.ActiveWindow.Split = false;
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        break;
                    case "問題／解答･解説":
                        // Without an answer sheet, the combined view first steps back one section,
                        // turns the split on and steps forward again. The result therefore depends
                        // on where the cursor already is, unlike the other cases, which start from
                        // the top.
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToPrevious(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        Globals.ThisAddIn.Application.ActiveWindow.Split = true;
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        break;
                    default:
                        // Unmatched text returns early here. In the three-section branch it falls
                        // through the empty default, so in both branches an unmatched style leaves
                        // Word untouched.
                        return;
                }
            }
            else
            {
                switch (comboBox_Style.Text)
                {
                    case "問題":
                        Globals.ThisAddIn.Application.ActiveWindow.Split = false;
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        break;
                    case "解答欄":
                        Globals.ThisAddIn.Application.ActiveWindow.Split = false;
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        break;
                    case "解答･解説":
                        Globals.ThisAddIn.Application.ActiveWindow.Split = false;
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        // Two GoToNext calls skip over the answer-sheet section to reach the third
                        // section.
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        break;
                    case "問題／解答欄":
                        // Goes home first, then turns the split on and steps one section forward,
                        // so the selection starts from the question at the top before it moves
                        // into the answer sheet.
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        Globals.ThisAddIn.Application.ActiveWindow.Split = true;
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);

                        break;
                    case "問題／解答･解説":
                        obj = Microsoft.Office.Interop.Word.WdUnits.wdStory;
                        Globals.ThisAddIn.Application.Selection.HomeKey(ref obj, ref myMissing);
                        Globals.ThisAddIn.Application.ActiveWindow.Split = true;
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        Globals.ThisAddIn.Application.ActiveWindow.Selection.GoToNext(Microsoft.Office.Interop.Word.WdGoToItem.wdGoToSection);
                        break;
                    default:
                        break;
                }
            }
        }

        private void treeView_Categories_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
        {
            //--- ツリービューで選択した時は、すべてのコンボボックスを無効にします。
            //--- その後、フルパス名から項目を決定します。
            try
            {
                // Clears all four category combos before anything is reselected. Clearing 1030
                // fires the changed handler with an empty grade, whose path "カテゴリ\" matches no
                // node, so 1017 is emptied. The surrounding try swallows the exception raised when
                // a combo is absent from the panel.
                System.Windows.Forms.ComboBox cmb = GetComboBox("1030");
                cmb.SelectedIndex = -1;
                cmb = GetComboBox("1017");
                cmb.SelectedIndex = -1;
                cmb = GetComboBox("1018");
                cmb.SelectedIndex = -1;
                cmb = GetComboBox("1019");
                cmb.SelectedIndex = -1;
            }
            catch
            {
            }
            // Then selects each combo from the clicked node's full path and resets the highlight
            // colours of every node below the root.
            SetCategryPullDown(e.Node.FullPath);
            SearchNodeClear(treeView_Categories.Nodes[0]);
            treeView_Categories.SelectedNode = e.Node;

        }
        //フルパス名から各コンボボックスを選択
        private void SetCategryPullDown(string strFullPath)
        {
            // Splits the tree path into segments and skips segment 0, the root "カテゴリ". Segments 1
            // to 4 go to combos 1030, 1017, 1018 and 1019 in that order, and deeper levels are
            // ignored. The order matters because each selection fires the changed handler, which
            // fills the next combo before that combo is searched. Example: "カテゴリ\１年\２．文字の式" picks
            // "１年", whose handler loads the units, then picks "２．文字の式".
            string strTemp = strFullPath.Replace("\\", "|");
            string[] strCategory = strTemp.Split('|');
            for (int i = 1; i < strCategory.Length; i++)
            {
                switch (i)
                {
                    case 1:
                        System.Windows.Forms.ComboBox cmb = GetComboBox("1030");
                        if ((cmb != null))
                        {
                            // FindString returns the first item that begins with the text, or -1
                            // when none does, and -1 leaves the combo with no selection.
                            cmb.SelectedIndex = cmb.FindString(strCategory[i]);
                        }
                        break;
                    case 2:
                        cmb = GetComboBox("1017");
                        if ((cmb != null))
                        {
                            cmb.SelectedIndex = cmb.FindString(strCategory[i]);
                        }
                        break;
                    case 3:
                        cmb = GetComboBox("1018");
                        if ((cmb != null))
                        {
                            cmb.SelectedIndex = cmb.FindString(strCategory[i]);
                        }
                        break;
                    case 4:
                        cmb = GetComboBox("1019");
                        if ((cmb != null))
                        {
                            cmb.SelectedIndex = cmb.FindString(strCategory[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        //#End Region
        //#Region "データベースに保存"
        private void button_DBSave_Click(object sender, System.EventArgs e)
        {
            //入力チェック
            int intCheck = NyuryokuCheck();
            // NyuryokuCheck shows its own messages, so a non-zero result just ends the save here.
            if (intCheck != 0)
            {
                return;
            }
            //--- 保存の確認
            string strMes = "データベースに登録しますか？";
            System.Windows.Forms.DialogResult iHan;
            iHan = MessageBox.Show(strMes, "確認", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            if (iHan == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
            // The wait cursor and Refresh let the pane repaint before the long save holds the UI
            // thread.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //--- 再描画
            this.Refresh();
            //--- データベースに登録
            Globals.ThisAddIn.OverWrite_F = false;
            //--- データベースのバックアップ
            try
            {
                // Backs up the subject's Current\Repository.sdf into TempFolder\BACK\<subject ID>,
                // creating the folder when needed and overwriting an older backup. If this copy
                // fails, the save is abandoned before anything is written.
                string strSysavelRoot = CalriTix.MyClass.ClsDB.GetSysavelRoot();
                string strPath = strSysavelRoot + @"\SysavelJH\" + strKyokaID + @"\Current\Repository.sdf";
                string strBackPath = CalriTix.MyClass.ClsDB.GetSettings("TempFolder") + @"\BACK\" + strKyokaID;
                string strBackFile = strBackPath + @"\Repository.sdf";
                if (!System.IO.Directory.Exists(strBackPath))
                {
                    System.IO.Directory.CreateDirectory(strBackPath);
                }
                System.IO.File.Copy(strPath, strBackFile, true);
            }
            catch
            {
                MessageBox.Show("DB退避エラーが発生しました！");
                return;
            }
            treeView_Categories.Visible = false;    //データベースに保存する間treeviewを一時的にクローズしてみた
            //表示用データベースに保存----
            int intRes = CalriTix.MyClass.ClsWord.SaveQuestion(strPanelName);       //問題と選択肢
            // The return code picks the outcome: 0 means success (the user database is then
            // refreshed from Current), -9 leaves everything as it is with no message, and any
            // other value restores the backup.

            treeView_Categories.Visible = true;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

            if (intRes == 0)
            {
                CalriTix.MyClass.ClsDB.DbMargeCurennt();
                string strMessage = "";
                // When Sushiki30_F is set, a separate message form replaces the plain message box.
                // The flag is cleared so the next save starts from false.
                if (Globals.ThisAddIn.Sushiki30_F == true)
                {
                    Form_QuestionSavedMess SaveMess = new Form_QuestionSavedMess();
                    SaveMess.ShowDialog();
                    Globals.ThisAddIn.Sushiki30_F = false;
                }
                else
                {
                    strMessage = "問題をデータベースに登録しました！";
                    MessageBox.Show(strMessage);
                }
                // Marking the Word document as saved stops Word from prompting to save changes
                // that are now stored in the database.
                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
            }
            else if (intRes == -9)
            {
            }
            else
            {
                //--- DB復帰処理
                try
                {
                    // Rollback copies the backup over the live Repository.sdf. If that copy fails,
                    // the message is shown and the restore of the overwritten files below is
                    // skipped.
                    string strSysavelRoot = CalriTix.MyClass.ClsDB.GetSysavelRoot();
                    string strPath = strSysavelRoot + @"\SysavelJH\" + strKyokaID + @"\Current\Repository.sdf";
                    string strBackPath = CalriTix.MyClass.ClsDB.GetSettings("TempFolder") + @"\BACK\" + strKyokaID;
                    string strBackFile = strBackPath + @"\Repository.sdf";
                    System.IO.File.Copy(strBackFile, strPath, true);
                }
                catch
                {
                    MessageBox.Show("DB退避エラーが発生しました！");
                    return;
                }
                //--- 上書きの場合は、以前のファイルに戻す。
                if (Globals.ThisAddIn.OverWrite_F == true)
                {
                    try
                    {
                        // For an overwrite, files in TempFolder\BACK whose names start with the
                        // question ID and a hyphen are copied back into that question's save
                        // folder. That folder is the subject's question path joined with
                        // GetSaveFolder(ID). Each copy failure is ignored so the rest still go
                        // through. Example: ID "Q1" matches "Q1-a.docx" but not "Q10-a.docx".
                        string strID = Globals.ThisAddIn.OverWrite_ID;
                        string strPath = CalriTix.MyClass.ClsDB.GetPathNameNew(strKyokaID, "question", Globals.ThisAddIn.OverWrite_F);
                        string strSaveFolder = CalriTix.MyClass.ClsDB.GetSaveFolder(strID);
                        strSaveFolder = strPath + @"\" + strSaveFolder;

                        string strTelpPath = CalriTix.MyClass.ClsDB.GetSettings("TempFolder") + @"\BACK";

                        foreach (string fPath in System.IO.Directory.GetFiles(strTelpPath + @"\", strID + "-*"))
                        {
                            try
                            {
                                string strFileName = System.IO.Path.GetFileName(fPath);
                                string strNewName = strSaveFolder + @"\" + strFileName;
                                System.IO.File.Copy(fPath, strNewName, true);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // The failure message is shown after the rollback in both the overwrite case and
                // the plain case.
                MessageBox.Show("問題の登録に失敗しました！");
            }
        }
        //#End Region
        //#Region "入力チェック"
        public int NyuryokuCheck()
        {
            // Returns 0 when input is complete and -1 otherwise. Both checks run even when the
            // first fails, so one call can show two messages. The 1030 combo must have text, and
            // when the subject ID is "SCIENCE" a control tagged 1002 must also hold a value.
            int Val = 0;

            System.Windows.Forms.ComboBox cmb = GetComboBox("1030");
            if (cmb.Text.Length == 0)
            {
                string strMess = "カテゴリのフォルダアイコンをクリックして";
                strMess += System.Environment.NewLine + "学年や単元名を指定してください！";
                MessageBox.Show(strMess);
                cmb.Focus();
                Val = -1;
            }

            if (strKyokaID == "SCIENCE")
            {
                // GetControl returns null both when no control has the tag and when the matching
                // control is empty or unchecked, so either case fails the check.
                string strText = GetControl("1002");    //領域１
                if (strText == null)
                {
                    MessageBox.Show("領域を選択してください！");
                    flowLayoutPanel1.Focus();
                    Val = -1;
                }
            }
            return Val;
        }
        //#End Region

        //--- 指定項目の取得
        private string GetControl(string strinTag)
        {
            // Walks the panel's direct children. Text boxes and combo boxes are read directly;
            // check boxes and radio buttons are read one level down inside nested flow panels. A
            // match needs an equal Tag string plus non-empty text or a checked box. Later matches
            // overwrite earlier ones, so among several checked boxes with one tag the last in
            // control order wins.
            string strRet = null;
            string strTag;
            string strValue = null;
            System.Windows.Forms.ComboBox TempCombobox;
            System.Windows.Forms.TextBox TempTextBox;
            System.Windows.Forms.CheckBox TempCheckBox;
            System.Windows.Forms.RadioButton TempRadioButton;
            System.Windows.Forms.FlowLayoutPanel PanelContainer = GetFlowPanel();

            try
            {
                foreach (System.Windows.Forms.Control Ctrl in PanelContainer.Controls)
                {
                    // The type is taken from the last segment of the full type name, so
                    // System.Windows.Forms.ComboBox becomes "ComboBox". A subclass would yield its
                    // own name and be skipped by the switch.
                    string strName = Ctrl.GetType().ToString();
                    strName = strName.Substring(strName.LastIndexOf(".") + 1);
                    switch (strName)
                    {
                        case "TextBox":
                            TempTextBox = (System.Windows.Forms.TextBox)Ctrl;
                            strTag = TempTextBox.Tag.ToString();
                            strValue = TempTextBox.Text;
                            if (strinTag == strTag)
                            {
                                if (strValue.Length > 0)
                                {
                                    strRet = strValue;
                                }
                            }
                            break;
                        case "ComboBox":
                            TempCombobox = (System.Windows.Forms.ComboBox)Ctrl;
                            strTag = TempCombobox.Tag.ToString();
                            strValue = TempCombobox.Text;
                            if (strinTag == strTag)
                            {
                                if (strValue.Length > 0)
                                {
                                    strRet = strValue;
                                }
                            }
                            break;
                        case "FlowLayoutPanel":
                            foreach (System.Windows.Forms.Control Ctrl2 in Ctrl.Controls)
                            {
                                strName = Ctrl2.GetType().ToString();
                                strName = strName.Substring(strName.LastIndexOf(".") + 1);
                                switch (strName)
                                {
                                    case "CheckBox":
                                        TempCheckBox = (System.Windows.Forms.CheckBox)Ctrl2;
                                        strValue = TempCheckBox.Text;
                                        strTag = TempCheckBox.Tag.ToString();
                                        if (strinTag == strTag)
                                        {
                                            if (TempCheckBox.Checked == true)
                                            {
                                                strRet = strValue;
                                            }
                                        }
                                        break;
                                    case "RadioButton":
                                        TempRadioButton = (System.Windows.Forms.RadioButton)Ctrl2;
                                        strValue = TempRadioButton.Text;
                                        strTag = TempRadioButton.Tag.ToString();
                                        if (strinTag == strTag && TempRadioButton.Checked == true)
                                        {
                                            strRet = strValue;
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                //--- しばらくエラーが発生した時にもエラーメッセージを表示しない
            }
            // Also reached after an exception, such as a control without a Tag, in which case the
            // result reflects only the controls visited before it.
            return strRet;
        }

        //--- 名前を付けてファイルを保存
        private void buttonSaveAS_Click(object sender, System.EventArgs e)
        {
            // The original name is read before the first SaveAs because SaveAs renames the active
            // document. The chosen copy is written first. The document is then saved again under
            // its original name in TempFolder, so the active document points back at the working
            // copy.
            string strFilename = Globals.ThisAddIn.Application.ActiveDocument.Name;
            string strMydoc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string strPath = strMydoc + @"\名前を付けてください.docx";
            saveFileDialog1.DefaultExt = ".docx";
            saveFileDialog1.Filter = "Word文書ファイル|*.docx";
            saveFileDialog1.FileName = strPath; //--- 初期ファイル名
            saveFileDialog1.InitialDirectory = strMydoc;    //--- 初期ディレクトリ
            // RestoreDirectory makes the dialog put the process's current directory back after it
            // closes.
            saveFileDialog1.RestoreDirectory = true;
            System.Windows.Forms.DialogResult result = saveFileDialog1.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                object newfile = saveFileDialog1.FileName;
                object missing = System.Reflection.Missing.Value;
                // The first save writes the copy the user asked for; from then on the active
                // document carries the new name and path.
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref newfile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                //文書を元に戻す
                string strWORKPATH = CalriTix.MyClass.ClsDB.GetSettings("TempFolder");
                strPath = strWORKPATH + @"\" + strFilename;
                newfile = strPath;
                // DocumentSave_F is raised just before the save that returns the document to the
                // working copy.
                Globals.ThisAddIn.DocumentSave_F = true;
                object missing2 = System.Reflection.Missing.Value;
                object missing3 = System.Reflection.Missing.Value;
                object missing4 = System.Reflection.Missing.Value;
                object missing5 = System.Reflection.Missing.Value;
                object missing6 = System.Reflection.Missing.Value;
                object missing7 = System.Reflection.Missing.Value;
                object missing8 = System.Reflection.Missing.Value;
                object missing9 = System.Reflection.Missing.Value;
                object missing10 = System.Reflection.Missing.Value;
                object missing11 = System.Reflection.Missing.Value;
                object missing12 = System.Reflection.Missing.Value;
                object missing13 = System.Reflection.Missing.Value;
                object missing14 = System.Reflection.Missing.Value;
                object missing15 = System.Reflection.Missing.Value;
                object missing16 = System.Reflection.Missing.Value;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref newfile, ref missing2, ref missing3, ref missing4, ref missing5, ref missing6, ref missing7, ref missing8, ref missing9, ref missing10, ref missing11, ref missing12, ref missing13, ref missing14, ref missing15, ref missing16);
                MessageBox.Show("Word文書として保存しました。");
            }
            saveFileDialog1.Dispose();
        }

        /// <summary>
        /// Scales the font of each top-level child control by the add-in's F_size factor. This
        /// happens only when the primary screen is at least W_size pixels wide;
        /// ClsWindowsSize.FontSizeChange2 does the per-control work.
        /// </summary>
        private void FontSizeChanges2()
        {
            float fbairitsu;  //--- フォント倍率

            //--- モニターの横幅
            int monitorWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;

            //--- フォントの基本サイズ
            fbairitsu = Globals.ThisAddIn.F_size;

            //--- WindowsStateがNormalで大きさを自由に変えられる時にスクロールバーが固定されます
            //--- WindowStateがMaximizedの時にはスクロールバーは固定されだすんだけど ( これだとフリーサイズで変更できない ）
            if (monitorWidth >= Globals.ThisAddIn.W_size)
            {
                foreach (System.Windows.Forms.Control ctrl in this.Controls)
                {
                    CalriTix.MyClass.ClsWindowsSize.FontSizeChange2(ctrl, fbairitsu);
                }
            }
        }

        //#Region "名前を付けて保存"
        private void buttonSaveAs_Click_1(object sender, System.EventArgs e)
        {
            // Wired to buttonSaveAs. It follows the same two-step save as buttonSaveAS_Click but
            // calls SaveAs2, which takes seventeen optional arguments, all passed as Missing
            // except the file name.
            string strFilename = Globals.ThisAddIn.Application.ActiveDocument.Name;
            string strMydoc = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string strPath = strMydoc + @"\名前を付けてください.docx";
            saveFileDialog1.DefaultExt = ".docx";
            saveFileDialog1.Filter = "Word文書ファイル|*.docx";
            saveFileDialog1.FileName = strPath;     //--- 初期ファイル名
            saveFileDialog1.InitialDirectory = strMydoc;    //--- 初期ディレクトリ
            saveFileDialog1.RestoreDirectory = true;
            // Cancel skips both saves and the message; only the dialog is disposed.
            System.Windows.Forms.DialogResult result = saveFileDialog1.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                object newfile = saveFileDialog1.FileName;
                object missing = System.Reflection.Missing.Value;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref newfile, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing);

                //文書を元に戻す
                string strWORKPATH = CalriTix.MyClass.ClsDB.GetSettings("TempFolder");
                // Example: with TempFolder "T" and the original name "Q.docx", the document is
                // saved back to "T\Q.docx" after the copy has been written to the chosen path.
                strPath = strWORKPATH + @"\" + strFilename;
                newfile = strPath;
                Globals.ThisAddIn.DocumentSave_F = true;
                object missing2 = System.Reflection.Missing.Value;
                object missing3 = System.Reflection.Missing.Value;
                object missing4 = System.Reflection.Missing.Value;
                object missing5 = System.Reflection.Missing.Value;
                object missing6 = System.Reflection.Missing.Value;
                object missing7 = System.Reflection.Missing.Value;
                object missing8 = System.Reflection.Missing.Value;
                object missing9 = System.Reflection.Missing.Value;
                object missing10 = System.Reflection.Missing.Value;
                object missing11 = System.Reflection.Missing.Value;
                object missing12 = System.Reflection.Missing.Value;
                object missing13 = System.Reflection.Missing.Value;
                object missing14 = System.Reflection.Missing.Value;
                object missing15 = System.Reflection.Missing.Value;
                object missing16 = System.Reflection.Missing.Value;
                object missing17 = System.Reflection.Missing.Value;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs2(ref newfile, ref missing2, ref missing3, ref missing4, ref missing5, ref missing6, ref missing7, ref missing8, ref missing9, ref missing10, ref missing11, ref missing12, ref missing13,
                        ref missing14, ref missing15, ref missing16, ref missing17);
                MessageBox.Show("Word文書として保存しました。");
            }
            saveFileDialog1.Dispose();
        }
        //#End Region

        //層別カテゴリ情報の取得
        private string strRyoiki;
        /// <summary>
        /// Reads Ryoiki_question_category.xml from the subject's folder as Shift_JIS text into
        /// strRyoiki. A missing file leaves strRyoiki unchanged, and it is null until a first read
        /// succeeds.
        /// </summary>
        private void ReadRyoikiJyoho()
        {
            string strSysavelRoot = CalriTix.MyClass.ClsDB.GetSysavelRoot();
            string strPath = strSysavelRoot + @"\SysavelJH\" + strKyokaID;
            string strxmlfile = strPath + @"\Ryoiki_question_category.xml";
            if (System.IO.File.Exists(strxmlfile))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(strxmlfile, System.Text.Encoding.GetEncoding("shift_jis")))
                {
                    strRyoiki = sr.ReadToEnd();
                }
            }
        }

        //--- 領域がラジオボタンのものを指定
        private void SetRyoikiRadioButton(string strinTag)
        {
            // The parameter is compared with each radio button's Text, not its Tag. Every radio
            // button in a nested flow panel whose text matches is checked, and buttons in the same
            // container then uncheck one another as radio buttons do.
            string strinTxt = null;
            System.Windows.Forms.FlowLayoutPanel PanelContainer = GetFlowPanel();
            try
            {
                foreach (System.Windows.Forms.Control Ctrl in PanelContainer.Controls)
                {
                    string strName = Ctrl.GetType().ToString();
                    strName = strName.Substring(strName.LastIndexOf(".") + 1);
                    switch (strName)
                    {
                        case "FlowLayoutPanel":
                            foreach (System.Windows.Forms.Control Ctrl2 in Ctrl.Controls)
                            {
                                string strName2 = Ctrl2.GetType().ToString();
                                strName2 = strName2.Substring(strName2.LastIndexOf(".") + 1);
                                switch (strName2)
                                {
                                    case "RadioButton":
                                        System.Windows.Forms.RadioButton TempRadioButton = (System.Windows.Forms.RadioButton)Ctrl2;
                                        strinTxt = TempRadioButton.Text;
                                        if (strinTag == strinTxt)
                                        {
                                            TempRadioButton.Checked = true;
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            catch
            {
                //--- しばらくエラーが発生した時にもエラーメッセージを表示しない
            }
        }
        //--------------------------------------------------
        //チェック等
        //--------------------------------------------------

        //--- すべてのノードを開き色付け
        private void SearchNodeOpen(System.Windows.Forms.TreeNode inNode, string strPath)
        {
            // Visits every node below inNode depth-first. The node whose FullPath equals strPath
            // is expanded, selected and highlighted white on blue, and all other nodes are reset
            // to black on white, so one call leaves only the matching node highlighted.
            TreeNode tn;
            int max = inNode.Nodes.Count;
            for (int i = 0; i < max; i++)
            {
                tn = inNode.Nodes[i];
                if (tn.FullPath == strPath)
                {
                    tn.Expand();
                    treeView_Categories.Select();
                    tn.BackColor = System.Drawing.Color.DodgerBlue;
                    tn.ForeColor = System.Drawing.Color.White;
                    treeView_Categories.SelectedNode = tn;
                    treeView_Categories.Focus();
                }
                else
                {
                    tn.BackColor = System.Drawing.Color.White;
                    tn.ForeColor = System.Drawing.Color.Black;
                }
                if (tn.Nodes.Count > 0)
                {
                    SearchNodeOpen(tn, strPath);
                }
            }
        }
        //--- ノードの色をクリア
        private void SearchNodeClear(System.Windows.Forms.TreeNode inNode)
        {
            // Resets the colours of all descendants of inNode but not of inNode itself, so a call
            // with the root leaves the root's own colours as they were.
            TreeNode tn;
            int max = inNode.Nodes.Count;
            for (int i = 0; i < max; i++)
            {
                tn = inNode.Nodes[i];
                tn.BackColor = System.Drawing.Color.White;
                tn.ForeColor = System.Drawing.Color.Black;
                if (tn.Nodes.Count > 0)
                {
                    SearchNodeClear(tn);
                }
            }
        }

        //--- 学年をノードにセットする
        private string GakunenNode(string gakunen)
        {
            // Maps a grade node's text to a short label, for example "２年" to "中2". Any other text,
            // including grades written with half-width digits, returns the empty string.
            string strRet = "";
            switch (gakunen)
            {
                case "１年":
                    strRet = "中1";
                    break;
                case "２年":
                    strRet = "中2";
                    break;
                case "３年":
                    strRet = "中3";
                    break;
                default:
                    break;
            }
            return strRet;
        }
    }
}
