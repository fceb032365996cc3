namespace CalriTix.UserForms
{
    partial class Form_FolderChange
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_FolderChange));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("４月プリント", 0, 1);
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("５月プリント", 0, 1);
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("６月プリント", 0, 1);
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("マイプリント", 0, 1, new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3});
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.button_Update = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_NewFolder = new System.Windows.Forms.Button();
            this.textBox_NewFolderName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_NewFolderAdd = new System.Windows.Forms.Button();
            this.label_CurrentFolder = new System.Windows.Forms.Label();
            this.button_Delete = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView_MyPrint = new System.Windows.Forms.TreeView();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "folder01-001.gif");
            this.imageList1.Images.SetKeyName(1, "folder01-011.gif");
            // 
            // button_Update
            // 
            this.button_Update.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Update.AutoSize = true;
            this.button_Update.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_Update.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_Update.Location = new System.Drawing.Point(623, 359);
            this.button_Update.Name = "button_Update";
            this.button_Update.Size = new System.Drawing.Size(58, 22);
            this.button_Update.TabIndex = 5;
            this.button_Update.Text = "変更";
            this.button_Update.UseVisualStyleBackColor = true;
            this.button_Update.Click += new System.EventHandler(this.button_Update_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.AutoSize = true;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_Cancel.Location = new System.Drawing.Point(717, 359);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(79, 22);
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "キャンセル";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_NewFolder
            // 
            this.button_NewFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_NewFolder.AutoSize = true;
            this.button_NewFolder.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_NewFolder.Location = new System.Drawing.Point(322, 359);
            this.button_NewFolder.Name = "button_NewFolder";
            this.button_NewFolder.Size = new System.Drawing.Size(122, 22);
            this.button_NewFolder.TabIndex = 6;
            this.button_NewFolder.Text = "新規フォルダ作成";
            this.button_NewFolder.UseVisualStyleBackColor = true;
            this.button_NewFolder.Click += new System.EventHandler(this.button_NewFolder_Click);
            // 
            // textBox_NewFolderName
            // 
            this.textBox_NewFolderName.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.textBox_NewFolderName.Location = new System.Drawing.Point(103, 284);
            this.textBox_NewFolderName.Name = "textBox_NewFolderName";
            this.textBox_NewFolderName.Size = new System.Drawing.Size(237, 19);
            this.textBox_NewFolderName.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(21, 287);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = "新規フォルダ名";
            // 
            // button_NewFolderAdd
            // 
            this.button_NewFolderAdd.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_NewFolderAdd.Location = new System.Drawing.Point(346, 277);
            this.button_NewFolderAdd.Name = "button_NewFolderAdd";
            this.button_NewFolderAdd.Size = new System.Drawing.Size(69, 31);
            this.button_NewFolderAdd.TabIndex = 9;
            this.button_NewFolderAdd.Text = "作成";
            this.button_NewFolderAdd.UseVisualStyleBackColor = true;
            this.button_NewFolderAdd.Click += new System.EventHandler(this.button_NewFolderAdd_Click);
            // 
            // label_CurrentFolder
            // 
            this.label_CurrentFolder.AutoSize = true;
            this.label_CurrentFolder.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label_CurrentFolder.Location = new System.Drawing.Point(23, 264);
            this.label_CurrentFolder.Name = "label_CurrentFolder";
            this.label_CurrentFolder.Size = new System.Drawing.Size(131, 12);
            this.label_CurrentFolder.TabIndex = 10;
            this.label_CurrentFolder.Text = "フォルダの下に作成します。";
            // 
            // button_Delete
            // 
            this.button_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Delete.AutoSize = true;
            this.button_Delete.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.button_Delete.Location = new System.Drawing.Point(507, 359);
            this.button_Delete.Name = "button_Delete";
            this.button_Delete.Size = new System.Drawing.Size(78, 22);
            this.button_Delete.TabIndex = 11;
            this.button_Delete.Text = "フォルダ削除";
            this.button_Delete.UseVisualStyleBackColor = true;
            this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.White;
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView_MyPrint);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.checkedListBox1);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(804, 248);
            this.splitContainer1.SplitterDistance = 230;
            this.splitContainer1.TabIndex = 12;
            // 
            // treeView_MyPrint
            // 
            this.treeView_MyPrint.AllowDrop = true;
            this.treeView_MyPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_MyPrint.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.treeView_MyPrint.ImageIndex = 0;
            this.treeView_MyPrint.ImageList = this.imageList1;
            this.treeView_MyPrint.Location = new System.Drawing.Point(0, 0);
            this.treeView_MyPrint.Name = "treeView_MyPrint";
            treeNode1.ImageIndex = 0;
            treeNode1.Name = "ノード1";
            treeNode1.SelectedImageIndex = 1;
            treeNode1.Text = "４月プリント";
            treeNode2.ImageIndex = 0;
            treeNode2.Name = "ノード2";
            treeNode2.SelectedImageIndex = 1;
            treeNode2.Text = "５月プリント";
            treeNode3.ImageIndex = 0;
            treeNode3.Name = "ノード3";
            treeNode3.SelectedImageIndex = 1;
            treeNode3.Text = "６月プリント";
            treeNode4.ImageIndex = 0;
            treeNode4.Name = "ノード0";
            treeNode4.SelectedImageIndex = 1;
            treeNode4.Text = "マイプリント";
            this.treeView_MyPrint.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4});
            this.treeView_MyPrint.SelectedImageIndex = 1;
            this.treeView_MyPrint.Size = new System.Drawing.Size(228, 246);
            this.treeView_MyPrint.TabIndex = 3;
            this.treeView_MyPrint.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_MyPrint_NodeMouseClick);
            this.treeView_MyPrint.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView_MyPrint_DragDrop);
            this.treeView_MyPrint.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView_MyPrint_DragEnter);
            this.treeView_MyPrint.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView_MyPrint_DragOver);
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBox1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(0, 31);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(568, 215);
            this.checkedListBox1.TabIndex = 2;
            this.checkedListBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.checkedListBox1_MouseDown);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(568, 31);
            this.panel1.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.Location = new System.Drawing.Point(15, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(359, 14);
            this.label2.TabIndex = 0;
            this.label2.Text = "移動するプリントにチェックを付けて左のフォルダにドラッグ＆ドロップしてください";
            this.label2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.label2_MouseDown);
            // 
            // Form_FolderChange
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(804, 393);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.button_Delete);
            this.Controls.Add(this.label_CurrentFolder);
            this.Controls.Add(this.button_NewFolderAdd);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_NewFolderName);
            this.Controls.Add(this.button_NewFolder);
            this.Controls.Add(this.button_Update);
            this.Controls.Add(this.button_Cancel);
            this.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_FolderChange";
            this.Text = "マイプリント管理";
            this.Load += new System.EventHandler(this.Form_FolderChange_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button button_Update;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_NewFolder;
        private System.Windows.Forms.TextBox textBox_NewFolderName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_NewFolderAdd;
        private System.Windows.Forms.Label label_CurrentFolder;
        private System.Windows.Forms.Button button_Delete;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView treeView_MyPrint;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
    }
}
