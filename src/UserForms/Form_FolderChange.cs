/*
 * Manages a tree of print folders for one subject ID. The tree is loaded from an XML file,
 * mirrored as directories on disk, and edited by adding or deleting folders, with each change
 * written back to the XML. Each node's Tag is a hyphenated code ("1", "1-2", ...) that the
 * database stores against each print; clicking a node lists the prints with that code. To move
 * prints, the user drags the checked ones onto a node: the list's MouseDown sets First_F and
 * passes the checked count as a string, and DragDrop asks once for confirmation, then PrintMove
 * copies each file, updates its code in the database and deletes the source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using CalriTix.MyClass;
using Ionic.Zip;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Permissions;

namespace CalriTix.UserForms
{
    public partial class Form_FolderChange : Form
    {
        /// <summary>
        /// Heights given to splitContainer1, which is docked at the top. At MINI_HEIGHT the
        /// new-folder row below it (label, text box and create button, laid out from about y=264 to
        /// y=308) is exposed; at MAX_HEIGHT the container reaches over that row.
        /// </summary>
        private const int MINI_HEIGHT = 248;
        private const int MAX_HEIGHT = 308;

        /// <summary>
        /// Rebuilt by every ExportXml call and filled by RecursiveShowToXml, which appends elements
        /// to it.
        /// </summary>
        XmlDocument exportXmlDocument;
        /// <summary>
        /// Path of print_directory.xml, set in Load; ExportXml overwrites this file.
        /// </summary>
        string strXmlName;
        string strKyokaID;
        List<int> selectList;
        /// <summary>
        /// titleList and idList are appended in step by DispListBox, so the same index pairs a
        /// title with its print ID; GetPrintID relies on this pairing.
        /// </summary>
        List<string> titleList;
        List<string> idList;
        /// <summary>
        /// Set only by checkedListBox1_MouseDown and cleared when DragDrop shows its confirmation,
        /// so one drag shows at most one prompt.
        /// </summary>
        bool First_F = false;
        /// <summary>
        /// Code of the folder whose prints are listed; PrintMove treats it as the source folder,
        /// and DragDrop refuses a drop onto the same code.
        /// </summary>
        string strMotoTagID;

        public string StrFolder
        {
            get
            {
                // FullPath joins node texts with the TreeView's path separator, so "マイプリント\４月プリント"
                // is returned as "マイプリント>４月プリント". A node must be selected.
                string strFolder = treeView_MyPrint.SelectedNode.FullPath;
                return strFolder.Replace("\\", ">");
            }
        }

        public Form_FolderChange()
        {
            InitializeComponent();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void button_Update_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Starts new-folder entry: shrinks the split container to expose the name row and disables
        /// the other buttons until button_NewFolderAdd_Click restores them.
        /// </summary>
        private void button_NewFolder_Click(object sender, EventArgs e)
        {
            if (treeView_MyPrint.SelectedNode == null)
            {
                MessageBox.Show("作成する親フォルダを選択してください！");
                return;
            }

            //フォームのサイズを小さくする
            this.splitContainer1.Height = MINI_HEIGHT;

            //ボタン操作不可
            button_NewFolder.Enabled = false;
            button_Update.Enabled = false;
            button_Delete.Enabled = false;

            // Shows the chosen parent's path, for example "マイプリント\５月プリント の下に作成します。".
            label_CurrentFolder.Text = treeView_MyPrint.SelectedNode.FullPath + "の下に作成します。";
        }

        /// <summary>
        /// Adds a child under the selected node, saves the whole tree to XML, selects the new node,
        /// creates any missing directories, then restores the layout and buttons.
        /// </summary>
        private void button_NewFolderAdd_Click(object sender, EventArgs e)
        {
            // フォルダ名が入力されているかどうかチェック
            if (textBox_NewFolderName.Text.Length == 0)
            {
                MessageBox.Show("新規フォルダ名を入力してください！");
                textBox_NewFolderName.Focus();
                return;
            }

            string strParentTag;
            int NNum;

            //新規ノードの作成
            TreeNode newNode = new TreeNode(textBox_NewFolderName.Text);

            //選択されたノード取得
            TreeNode CurrentNode = treeView_MyPrint.SelectedNode;
            try
            {
                strParentTag = CurrentNode.Tag.ToString();
                // Starting value for the suffix: under "1" with children "1-1" and "1-2", this
                // gives 3 before the loop runs.
                NNum = CurrentNode.Nodes.Count + 1;
                // A child's tag is the parent's tag plus "-" and a number past every child's, so a
                // tag freed by deleting a middle folder is not given twice. For example, under "1"
                // with children "1-1" and "1-3", the new node gets "1-4". The move lookups find
                // folders by this tag.
                foreach (TreeNode childNode in CurrentNode.Nodes)
                {
                    string strChildTag = childNode.Tag.ToString();
                    // Only the text after the last '-' is parsed, so a child tagged "1-2-5"
                    // contributes 5 and raises NNum to at least 6.
                    NNum = Math.Max(NNum, int.Parse(strChildTag.Substring(strChildTag.LastIndexOf('-') + 1)) + 1);
                }
                newNode.Tag = strParentTag + "-" + NNum;
            }
            catch (Exception err_Msg)
            {
                MessageBox.Show(err_Msg.Message);
            }
            //ノードを追加
            CurrentNode.Nodes.Add(newNode);

            // XMLファイル出力
            ExportXml();
            treeView_MyPrint.SelectedNode = newNode;
            //作成したフォルダにフォーカスを移動させる
            treeView_MyPrint.Focus();

            // Runs from the root, so it creates every missing directory in the tree, not just the
            // new one.
            MakeFolder(treeView_MyPrint.Nodes[0]);

            // フォームのサイズを元に戻し
            this.splitContainer1.Height = MAX_HEIGHT;

            //ボタンを操作可に（生徒モードの変更ボタンは不可のまま）
            button_NewFolder.Enabled = true;
            button_Update.Enabled = Globals.ThisAddIn.PrintFolderMode != 1;
            button_Delete.Enabled = true;
        }

        /// <summary>
        /// Resolves the XML path from the database root and subject ID, builds the tree with
        /// ClsXml, selects the root and lists the prints filed under it.
        /// </summary>
        private void Form_FolderChange_Load(object sender, EventArgs e)
        {
            selectList = new List<int>();
            titleList = new List<string>();
            idList = new List<string>();

            // フォームのサイズを元に戻し
            this.splitContainer1.Height = MAX_HEIGHT;

            this.treeView_MyPrint.AllowDrop = true;

            strKyokaID = ClsDB.GetKyokaID();
            string strRoot = ClsDB.GetSysavelRoot();
            // For example root "C:\data" and subject "07" give
            // "C:\data\SysavelJH\07\print_directory.xml".
            string strFolder = strRoot + "\\SysavelJH\\" + strKyokaID;
            strXmlName = strFolder + "\\print_directory.xml";

            this.treeView_MyPrint.Nodes.Clear();

            ClsXml c = new ClsXml(strXmlName);
            this.treeView_MyPrint.Nodes.Add(c.TNode);
            this.treeView_MyPrint.ExpandAll();
            this.treeView_MyPrint.Height = MAX_HEIGHT;
            this.treeView_MyPrint.ExpandAll();

            this.treeView_MyPrint.SelectedNode = this.treeView_MyPrint.Nodes[0];

            treeView_MyPrint.Nodes[0].Text = "マイプリント";
            // The root's code is forced to "1", so child codes begin "1-" and ExportXml writes "1"
            // as the root Tag.
            treeView_MyPrint.Nodes[0].Tag = "1";
            strMotoTagID = "1";
            DispListBox(strMotoTagID);
            if (Globals.ThisAddIn.PrintFolderMode == 1)
            {
                //生徒モードの場合
                button_Update.Enabled = false;
            }
        }

        // XMLファイルの出力
        private void ExportXml()
        {
            // Rebuilds the document from the whole tree on each call and overwrites the file;
            // every node needs a non-null Tag, since ToString is called on it.
            this.exportXmlDocument = new XmlDocument();

            //XML宣言の作成、追加
            XmlDeclaration newXmlDeclaration = this.exportXmlDocument.CreateXmlDeclaration("1.0", "Shift_JIS", null);
            this.exportXmlDocument.AppendChild(newXmlDeclaration);

            //要素ノードの追加
            string strTag = treeView_MyPrint.Nodes[0].Tag.ToString();
            XmlElement newElementNode = this.exportXmlDocument.CreateElement("TREENODES");
            newElementNode.SetAttribute("Tag", strTag);
            newElementNode.SetAttribute("Text", "マイプリント");
            this.exportXmlDocument.AppendChild(newElementNode);
            // The root becomes a TREENODES element; its descendants become nested TreeNode
            // elements carrying Tag and Text attributes.
            this.RecursiveShowToXml(this.treeView_MyPrint.Nodes[0], newElementNode);

            //ファイルへ保存
            this.exportXmlDocument.Save(strXmlName);
        }

        //子ノードをXml要素として出力
        private void RecursiveShowToXml(TreeNode Parentnode, XmlNode ParentXmlNode)
        {
            string strTag;
            string node;
            XmlElement addElement;
            // Depth-first walk, so sibling order and nesting in the XML match the tree.
            foreach (TreeNode childnode in Parentnode.Nodes)
            {
                strTag = childnode.Tag.ToString();
                node = childnode.Text;
                addElement = this.exportXmlDocument.CreateElement("TreeNode");
                addElement.SetAttribute("Tag", strTag);
                addElement.SetAttribute("Text", node);
                ParentXmlNode.AppendChild(addElement);
                RecursiveShowToXml(childnode, addElement);
            }
        }

        // フォルダの作成
        private void MakeFolder(TreeNode inNode)
        {
            RecursiveMakeFolder(inNode);
        }

        //フォルダ作成
        private void RecursiveMakeFolder(TreeNode inNode)
        {
            // Each directory is this base path plus the node's FullPath, so the directory
            // hierarchy mirrors the tree, e.g. base\マイプリント\４月プリント.
            string strKyokaPath = ClsDB.GetPathNameNew(strKyokaID, "my_print", true);

            string strPath = strKyokaPath + "\\" + inNode.FullPath;

            if (!System.IO.Directory.Exists(strPath))
            {
                System.IO.Directory.CreateDirectory(strPath);
            }
            // Each child is also created again inside the recursive call; the Exists check makes
            // that second attempt do nothing.
            foreach (TreeNode childnode in inNode.Nodes)
            {
                strPath = strKyokaPath + "\\" + childnode.FullPath;
                if (!System.IO.Directory.Exists(strPath))
                {
                    System.IO.Directory.CreateDirectory(strPath);
                }
                RecursiveMakeFolder(childnode);
            }
        }

        //フォルダを削除する
        private void button_Delete_Click(object sender, EventArgs e)
        {
            // ルートフォルダは削除できない
            if (treeView_MyPrint.SelectedNode.Parent == null)
            {
                MessageBox.Show("マイプリントフォルダは削除できません！");
                return;
            }
            string strPath = treeView_MyPrint.SelectedNode.FullPath;
            string strKyokaPath = ClsDB.GetPathNameNew(strKyokaID, "my_print", true);
            string sTargetDirectoryPath = strKyokaPath + "\\" + strPath + "\\";
            string[] sFileList;
            if (Directory.Exists(sTargetDirectoryPath))
            {
                // Any entry counts, whether a file or a subdirectory, so a folder holding child
                // folders on disk is also refused.
                sFileList = Directory.GetFileSystemEntries(sTargetDirectoryPath);
                if (sFileList.Length > 0)
                {
                    MessageBox.Show("このフォルダにはプリントが格納されているので削除できません！");
                    return;
                }
            }

            DialogResult result = MessageBox.Show("このフォルダを削除しますか？",
                "確認",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

            if (result == DialogResult.No)
            {
                return;
            }

            try
            {
                if (Directory.Exists(sTargetDirectoryPath))
                {
                    // Reached only for an empty directory, so the recursive flag removes nothing
                    // beyond the folder itself.
                    Directory.Delete(sTargetDirectoryPath, true);
                }
            }
            catch (Exception err_Message)
            {
                MessageBox.Show(err_Message.Message);
                // Returning here leaves the tree and XML unchanged, keeping them in step with the
                // directories that still exist.
                return;
            }
            treeView_MyPrint.SelectedNode.Remove();
            ExportXml();
        }

        //フォント変更
        private void FontSizeChanges2()
        {
            float fSize;

            // Fonts of the top-level controls are rescaled only when the primary screen is at
            // least W_size pixels wide.
            int nW = Screen.PrimaryScreen.Bounds.Width;
            fSize = Globals.ThisAddIn.F_size;
            if (nW >= Globals.ThisAddIn.W_size)
            {
                foreach (Control ctrl in this.Controls)
                {
                    ClsWindowsSize.FontSizeChange2(ctrl, fSize);
                }
            }
        }


        // リストクリック後のイベント処理
        private void treeView_MyPrint_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            string strTag = e.Node.Tag.ToString();
            // Recorded before listing so that a later move treats this folder as the source.
            strMotoTagID = strTag;
            DispListBox(strTag);
        }

        //リスト表示
        private void DispListBox(string strDirectoryCode)
        {
            this.checkedListBox1.Items.Clear();

            // Lists prints whose stored folder code equals strDirectoryCode; a null table leaves
            // the list empty.
            DataTable dt1 = ClsDB.GetPrintDataSetTag(strKyokaID, strDirectoryCode);
            if (dt1 != null)
            {
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    // Entries are appended without removing earlier ones, so GetPrintID also
                    // searches titles from folders listed before.
                    idList.Add(dt1.Rows[i]["id"].ToString());
                    titleList.Add(dt1.Rows[i]["title"].ToString());
                    this.checkedListBox1.Items.Add(dt1.Rows[i]["title"].ToString());
                }
                dt1.Dispose();
            }
        }

        // ドロップイベントが発生
        private void treeView_MyPrint_DragDrop(object sender, DragEventArgs e)
        {
            // ドラッグしてきたデータに文字列が含まれるかを調べる
            if (e.Data.GetDataPresent(typeof(string)))
            {
                // ドロップ位置のTreeNodeを取得
                //--- 座標をTreeView内の座標に変換
                Point p = this.treeView_MyPrint.PointToClient(new Point(e.X, e.Y));
                // GetNodeAt returns null over empty space; strTag then stays null and no prompt
                // appears.
                TreeNode node = this.treeView_MyPrint.GetNodeAt(p.X, p.Y);

                string strTag = null;
                if (node != null)
                {
                    node.Expand();
                    //--- タグを取得
                    strTag = node.Tag.ToString();
                }

                // DragDropイベントの引数ee（DragEventArgs型）からドラッグの付帯情報を取得
                string printCount = (string)e.Data.GetData(typeof(string));
                //ドロップイベント発生時に一回だけ処理をするフラグ
                string strMsg;
                // printCount holds the checked-item count that the drag passed as a string, so the
                // message reads as "N items".
                strMsg = "選択したプリント" + printCount + "件を [" + (node != null ? node.Text : "") + "] に移動しますか？";
                // Both a pending drag from the checked list and a drop onto an actual node are
                // required.
                if (First_F && strTag != null)
                {
                    DialogResult res = MessageBox.Show(strMsg, "移動確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // Cleared before the answer is checked, so answering No also ends this drag's
                    // prompt.
                    First_F = false;
                    if (res == DialogResult.Yes)
                    {
                        // プリントファイルの移動
                        if (strTag == strMotoTagID)
                        {
                            // 同じフォルダには移動できないチェック
                            MessageBox.Show("同じフォルダには移動できません！");
                            return;
                        }
                        // PrintMove returns 0 when every checked print moved and -1 at the first
                        // failure.
                        int ret = PrintMove(strTag);
                        if (ret == 0)
                        {
                            // The listing switches to the target folder, where the moved prints
                            // now appear.
                            strMotoTagID = strTag;
                            DispListBox(strTag);
                            strMsg = "選択したプリント" + printCount + "件を [" + node.Text + "] に移動しました！";
                            MessageBox.Show(strMsg);
                        }
                        else
                        {
                            MessageBox.Show("プリントの移動に失敗しました！");
                        }
                    }
                }
            }
        }

        // ドラッグされたものがD＆Dコントロール上に入った時に発生
        private void treeView_MyPrint_DragEnter(object sender, DragEventArgs e)
        {
            // Only string data is accepted, and it is shown as a move; the node under the cursor
            // is selected as the drag enters.
            if (e.Data.GetDataPresent(typeof(string))) // ドラッグしてきたデータに文字列が含まれるかを調べる
            {
                e.Effect = DragDropEffects.Move;   // 文字列なら移動

                Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));
                TreeNode node = ((TreeView)sender).GetNodeAt(p.X, p.Y);
                if (node != null)
                {
                    ((TreeView)sender).SelectedNode = node;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;   //文字列以外のとき
            }
        }

        // ドラッグされたものがD＆Dコントロール上にある時に発生
        private void treeView_MyPrint_DragOver(object sender, DragEventArgs e)
        {
            // TreeView上のドラッグ中のマウスカーソル下にあるノードを選択する
            Point p = ((TreeView)sender).PointToClient(new Point(e.X, e.Y));    //--- 座標をTreeView内の座標に変換

            // Selecting the node under the cursor highlights the drop target; it also changes the
            // SelectedNode that StrFolder reads.
            TreeNode node = ((TreeView)sender).GetNodeAt(p.X, p.Y);
            if (node != null)
            {
                ((TreeView)sender).SelectedNode = node;
            }
        }

        private void label2_MouseDown(object sender, MouseEventArgs e)
        {
            // マウスの左ボタン以外をクリックを抜ける
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // Passes the number of selected items (not checked ones) as the drag data.
            string Num = this.checkedListBox1.SelectedItems.Count.ToString();

            // ドラッグ＆ドロップ処理開始（ラベルの文字列をストリングデータとして開始）
            label2.DoDragDrop(Num, DragDropEffects.All);
        }

        private void checkedListBox1_MouseDown(object sender, MouseEventArgs e)
        {
            // No drag starts unless at least one item is checked.
            if (checkedListBox1.CheckedItems.Count == 0)
            {
                return;
            }
            // マウスの左ボタン以外をクリックを抜ける
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            CheckedListBox lb1 = (CheckedListBox)sender;
            First_F = true; //移動確認の狙う前に一回だけ呼び出しのため
            // The checked count becomes the drag data, which DragDrop inserts into its messages.
            string Num = lb1.CheckedItems.Count.ToString();
            // ドラッグ＆ドロップ処理開始（ラベルの文字列をストリングデータとして開始）
            lb1.DoDragDrop(Num, DragDropEffects.All);
        }

        //プリント移動
        private int PrintMove(string directoryCode)
        {
            // For each checked title this resolves its ID and filename, builds source and target
            // paths from the XML tree, copies the file to the target, updates its folder code in
            // the database, then deletes the source. Items processed before a failure stay moved.
            int iRet = 0;
            //チェックされたプリントを取得し移動
            for (int j = 0, NCheck = checkedListBox1.CheckedItems.Count; j < NCheck; j++)
            {
                string strTitle = checkedListBox1.CheckedItems[j].ToString();
                string strPrintID = GetPrintID(strTitle);
                string strPrintTitle = ClsDB.GetPrintFilenameFromID(strKyokaID, strPrintID);

                // ルートフォルダーの取得
                string strPath = ClsDB.GetSettings("RootFolder");
                // This XML path comes from the RootFolder setting, not from the path stored in
                // strXmlName by Load.
                string strFolder = strPath + "\\" + strKyokaID;
                // XMLファイルの取得
                string strXmlName = strFolder + "\\print_directory.xml";

                ClsXml xml = new ClsXml(strXmlName);
                String strMotoFullPath = xml.GetXmlFullPath(this.strMotoTagID, "マイプリント");
                // GetXmlFullPath returns a ">"-joined path, the form StrFolder produces; turning
                // ">" back into "\" makes it a relative directory path.
                strMotoFullPath = strMotoFullPath.Replace(">", "\\");

                String strKyokaPath = ClsDB.GetPathNameNew(strKyokaID, "my_print", true);
                string printPath = strKyokaPath + "\\" + strMotoFullPath + "\\" + strPrintTitle;

                string strMoveFullPath = xml.GetXmlFullPath(directoryCode, "マイプリント");
                strMoveFullPath = strMoveFullPath.Replace(">", "\\");

                string moveDirPath = strKyokaPath + "\\" + strMoveFullPath + "\\" + strPrintTitle;

                try
                {
                    // Overwrites any file with the same name already in the target folder.
                    System.IO.File.Copy(printPath, moveDirPath, true);
                }
                catch
                {
                    return -1;
                }

                int result = ClsDB.UpdatePrintDirectoryCode(strKyokaID, directoryCode, strPrintID);
                string CurrentUser = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                // If the database update fails, the copy is removed so the file stays only in its
                // old folder, matching its unchanged folder code.
                if (result < 0)
                {
                    try
                    {
                        ClsWord.AddFileSecurity(moveDirPath, CurrentUser,
                            FileSystemRights.FullControl, AccessControlType.Allow);
                        System.IO.File.Delete(moveDirPath);
                    }
                    catch
                    {
                    }
                    return -1;
                }
                try
                {
                    // The current user is granted full control before deletion; a failed delete is
                    // ignored, and the move still counts as done.
                    ClsWord.AddFileSecurity(printPath, CurrentUser,
                        FileSystemRights.FullControl, AccessControlType.Allow);
                    System.IO.File.Delete(printPath);
                }
                catch
                {
                }
            }

            return iRet;
        }

        /// <summary>
        /// Linear search over the parallel lists; when a title occurs more than once the last match
        /// wins, and null is returned when there is no match.
        /// </summary>
        private string GetPrintID(string strTitle)
        {
            string printID = null;
            for (int i = 0; i < titleList.Count; i++)
            {
                if (titleList[i] == strTitle)
                {
                    printID = idList[i];
                }
            }
            return printID;
        }
    }
}
