/*
 * Runs the task pane for an existing print. The pane shows the print's id and title read-only. 閉じる
 * closes the active Word document without saving and removes its panes. データベース保存 asks for
 * confirmation and then takes one of two paths, chosen by formPrintMnt.GetMakeAgainF(). When that
 * is false, the pane only saves the document as <id>.docx in the print's folder and remakes the
 * preview images. Otherwise SavePrint backs up the subject's Repository.sdf, deletes the print's
 * rows, inserts them again from formPrintMnt's template, category, names and question grid, and
 * then saves the document and previews. On a failure after the backup, the backup is copied back
 * and, if OverWrite_F was set, files named after the print are copied back from TempFolder\BACK.
 */
namespace CalriTix.UserForms
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class UserControl_UpdatePrint : UserControl
    {
        /// <summary>
        /// Set on Load; used in every path and database call in SavePrint and in the restore.
        /// </summary>
        private string m_strKyokaID;

        /// <summary>
        /// This id is the key for the delete and insert in SavePrint and the base of the saved file
        /// names.
        /// </summary>
        public void SetID(string strID)
        {
            this.textBoxID.Text = strID;
        }

        public void SetTitle(string title)
        {
            this.textBoxTitle.Text = title;
        }

        /// <summary>
        /// After each SaveAs into the print folder this receives the full .docx path.
        /// </summary>
        private string strPanelName;
        public void SetPanelName(string strTitle)
        {
            this.strPanelName = strTitle;
        }

        public UserControl_UpdatePrint()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The document name is read before Close, since ActiveDocument refers to another document
        /// afterwards; DeleteCustomPanes then uses that name.
        /// </summary>
        private void buttonEnd_Click(object sender, EventArgs e)
        {
            try
            {
                string wordname = Globals.ThisAddIn.Application.ActiveDocument.Name;
                // Marking the document saved and closing with wdDoNotSaveChanges drops unsaved
                // edits without a prompt.
                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
                object missing = System.Type.Missing;
                object saveChanges = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                ((Microsoft.Office.Interop.Word._Document)Globals.ThisAddIn.Application.ActiveDocument).Close(ref saveChanges, ref missing, ref missing);
                // Any failure here, including when no document is open, is swallowed by the catch.
                MyClass.ClsWord.DeleteCustomPanes(wordname);
            }
            catch
            {
                //うまくいかなくても無視する。
            }
        }

        private void UserControl_UpdatePrint_Load(object sender, EventArgs e)
        {
            m_strKyokaID = MyClass.ClsDB.GetKyokaID();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string message;
            DialogResult result;

            message = "データベースに保存しますか？";
            // YesNo offers no Cancel, so any answer other than No continues.
            result = MessageBox.Show(message, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                return;
            }

            // Both values are read before any SaveAs renames the active document; wordname is the
            // pre-save name used for the temp-folder copy.
            string printID = textBoxID.Text;
            string wordname = Globals.ThisAddIn.Application.ActiveDocument.Name;

            //データベースに保存
            if (!Globals.ThisAddIn.formPrintMnt.GetMakeAgainF())
            {
                //まだ保存していません。
                goto NotSaveYet;
            }

            Cursor.Current = Cursors.WaitCursor;
            // NotAutosave_F is true only while SavePrint runs.
            Globals.ThisAddIn.NotAutosave_F = true;
            int ret_code = SavePrint();
            Globals.ThisAddIn.NotAutosave_F = false;
            Cursor.Current = Cursors.Default;
            // -9 means the backup copy failed before the database was touched, so there is nothing
            // to restore.
            if (ret_code == -9)
            {
                //退避できなかった時は、戻すものがない
                goto Exit;
            }
            if (ret_code == 0)
            {
                //Saveが成功
                string message2 = "";
                // Sushiki30_F picks a dialog over the plain message and is reset only on that
                // branch.
                if (Globals.ThisAddIn.Sushiki30_F)
                {
                    Form_PrintSavedMess form = new Form_PrintSavedMess();
                    form.ShowDialog();
                    Globals.ThisAddIn.Sushiki30_F = false;
                }
                else
                {
                    message2 = "プリントをデータベースに登録しました！";
                    MessageBox.Show(message2);
                }
                // Only a successful database save clears DocumentSave_F here.
                Globals.ThisAddIn.DocumentSave_F = false;
                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
                return;
            }
            else
            {
                //Saveがエラー→rep_backを元のrepositoryに戻す
                try
                {
                    // These paths match SavePrint's backup with source and target swapped:
                    // TempFolder\BACK\<subject>\Repository.sdf is copied over
                    // <root>\SysavelJH\<subject>\Current\Repository.sdf.
                    string root_folder = MyClass.ClsDB.GetSysavelRoot();
                    string filepass1 = root_folder + "\\SysavelJH\\" + m_strKyokaID + "\\Current\\Repository.sdf";
                    string bakfolder = MyClass.ClsDB.GetSettings("TempFolder") + "\\BACK\\" + m_strKyokaID;
                    string filepass2 = bakfolder + "\\Repository.sdf";
                    System.IO.File.Copy(filepass2, filepass1, true);
                }
                catch
                {
                    MessageBox.Show("DB退避エラーが発生しました！");
                    goto Exit;
                }
                // OverWrite_F is true only if SavePrint got past its deletes, so a failed delete
                // restores the database alone.
                if (Globals.ThisAddIn.OverWrite_F)
                {
                    //上書き保存。Overwriteフラグが立っていたら→Backしておいたファイルを戻す。
                    try
                    {
                        string printid = Globals.ThisAddIn.OverWrite_ID;
                        string rootpath = MyClass.ClsDB.GetPathNameNew(m_strKyokaID, "print", false);
                        string wfolder = MyClass.ClsDB.GetSaveFolder(printid);
                        // The print's folder is the print root plus the relative folder that
                        // GetSaveFolder gives for the id.
                        wfolder = rootpath + "\\" + wfolder;
                        string current_user = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                        //ここから
                        //印刷プレビュー画像
                        string bakfolder = MyClass.ClsDB.GetSettings("TempFolder") + "\\BACK";
                        // The search is in TempFolder\BACK itself, not the per-subject subfolder,
                        // and matches any file whose name starts with the id.
                        foreach (string sfilepath in System.IO.Directory.GetFiles(bakfolder + "\\", printid + "*"))
                        {
                            try
                            {
                                string sfilename = System.IO.Path.GetFileName(sfilepath);
                                string dfilepath = wfolder + "\\" + sfilename;
                                // Each copy overwrites its target, and a failing file is skipped
                                // without stopping the rest.
                                System.IO.File.Copy(sfilepath, dfilepath, true);
                            }
                            catch
                            {
                            }
                        }
                        //ここまで
                    }
                    catch
                    {
                    }
                }
                // The failure message appears after the restore, whether or not files were copied
                // back.
                MessageBox.Show("プリントの登録に失敗しました！");
                goto Exit;
            }

        // This path writes nothing to the database; only the document and its previews are saved.
        NotSaveYet:
            //まだ保存とかをしていない場合------------------------------------

            try
            {
                string f_root = MyClass.ClsDB.GetPathNameNew(m_strKyokaID, "print", false);
                string s_folder = MyClass.ClsDB.GetSaveFolder(printID);
                s_folder = f_root + "\\" + s_folder;
                if (!System.IO.Directory.Exists(s_folder))
                {
                    // The print folder is created on first save.
                    System.IO.Directory.CreateDirectory(s_folder);
                }
                string f_name = s_folder + "\\" + printID + ".docx";
                object filename = f_name;
                // DocumentSave_F is set before each SaveAs, and this path never resets it.
                Globals.ThisAddIn.DocumentSave_F = true;
                // After this SaveAs the open document is <folder>\<id>.docx; the next SaveAs moves
                // it to the temp folder under its old name, so the print folder keeps its own copy
                // while editing goes on in the temp file.
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref filename);
                strPanelName = f_name;

                string old_root = MyClass.ClsDB.GetSettings("TempFolder");
                string oldfilepath = old_root + "\\" + wordname;
                object oldfilename = oldfilepath;
                Globals.ThisAddIn.DocumentSave_F = true;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref oldfilename);

                //Png画像もつくる。
                string prnpicname = printID + "-Prn";
                try
                {
                    string current_user = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                    System.Security.AccessControl.FileSystemRights r_right = System.Security.AccessControl.FileSystemRights.FullControl;
                    foreach (string sfilepath in System.IO.Directory.GetFiles(s_folder + "\\", prnpicname + "-*.png"))
                    {
                        try
                        {
                            // Full control is granted to the current user before each delete; a
                            // file that still fails is left in place.
                            MyClass.ClsWord.AddFileSecurity(sfilepath, current_user, r_right, System.Security.AccessControl.AccessControlType.Allow);
                            System.IO.File.Delete(sfilepath);
                        }
                        catch
                        {
                        }
                    }
                }
                catch
                {
                }

                // The previews are made again from the .docx just written, after the old images
                // have been cleared.
                MyClass.ClsWord.CreatePreview(f_name, s_folder, prnpicname);
            }
            catch
            {
                // A failure in either SaveAs or in the preview step leads here, and the success
                // message is skipped.
                MessageBox.Show("プリントの保存に失敗しました！");
                goto Exit;
            }
            MessageBox.Show("プリントを保存しました！");
        Exit:
            ;
        }

        /// <summary>
        /// Returns 0 on success, -9 if the database backup failed, and -1 if the delete, the item
        /// insert or any later step failed. The order is: collect values, back up, delete rows,
        /// insert the print row and its items, save the files, then make the previews.
        /// </summary>
        private int SavePrint()
        {
            int ret_code = 0;

            //データベースに登録するための情報を集める
            string flagStr = "収録データ";
            string strKyokaID = m_strKyokaID;
            // This file name goes into the FILENAME column; the active document name read later is
            // used only for the temp-folder path.
            string fileName = Globals.ThisAddIn.formPrintMnt.GetFileName();
            string printID = textBoxID.Text;
            string printTitle = textBoxTitle.Text;
            string templateID = MyClass.ClsDB.GetPTemplateID(strKyokaID, Globals.ThisAddIn.formPrintMnt.GetTemplate(), 1);
            string root_folder = MyClass.ClsDB.GetSettings("RootFolder");
            string rootFolder = root_folder + "\\" + strKyokaID;

            string categoryID = Globals.ThisAddIn.formPrintMnt.GetCategoryCode();
            // Every print saved here gets directory_code "default".
            string directory = "default";
            string nQ = Globals.ThisAddIn.formPrintMnt.GetName_Q();
            string nQID = MyClass.ClsDB.GetPNamesID(strKyokaID, nQ, 1);
            // A name whose lookup gives null is stored as id "1000".
            if (nQID == null)
            {
                nQID = "1000";
            }
            string nA = Globals.ThisAddIn.formPrintMnt.GetName_A();
            string nAID = MyClass.ClsDB.GetPNamesID(strKyokaID, nA, 1);
            if (nAID == null)
            {
                nAID = "1000";
            }
            string nCID = null;
            // Only science has an answer-column name to look up; other subjects always store
            // "1000".
            if (strKyokaID == "SCIENCE")
            {
                string nC = Globals.ThisAddIn.formPrintMnt.GetName_C();
                nCID = MyClass.ClsDB.GetPNamesID(strKyokaID, nC, 1) ?? "1000";
            }
            else
            {
                nCID = "1000";
            }
            DataGridView questionGrid = Globals.ThisAddIn.formPrintMnt.GetDataGrid();

            //ここから------------------------
            Globals.ThisAddIn.OverWrite_F = false;
            // The backup is taken before any delete, so a restore can undo the whole save; each
            // run overwrites the previous backup.
            try
            {
                string root_folder2 = MyClass.ClsDB.GetSysavelRoot();
                string filepass1 = root_folder2 + "\\SysavelJH\\" + strKyokaID + "\\Current\\Repository.sdf";
                string bakfolder = MyClass.ClsDB.GetSettings("TempFolder") + "\\BACK\\" + strKyokaID;
                string filepass2 = bakfolder + "\\Repository.sdf";
                if (!System.IO.Directory.Exists(bakfolder))
                {
                    System.IO.Directory.CreateDirectory(bakfolder);
                }
                System.IO.File.Copy(filepass1, filepass2, true);
            }
            catch
            {
                MessageBox.Show("DB退避エラーが発生しました！");
                return -9;
            }
            //いったん、使用する可能性がある処理テーブルを全部消去」
            //printsとprint_items
            int del_code = MyClass.ClsDB.DeletePrint(strKyokaID, printID, 1);
            int del_code2 = MyClass.ClsDB.DeletePrintList(strKyokaID, printID, 1);
            // When either delete fails, -1 is returned with OverWrite_F still false.
            if (del_code != 0 || del_code2 != 0)
            {
                return -1;
            }
            // Set only after both deletes succeed; the caller reads these to decide whether to
            // copy files back.
            Globals.ThisAddIn.OverWrite_F = true;
            Globals.ThisAddIn.OverWrite_ID = printID;
            //ここまで------------------------

            string filename = Globals.ThisAddIn.Application.ActiveDocument.Name;

            //printsに登録する
            string connectString = MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);
            // The using block also closes the connection, after the explicit Close in finally.
            using (System.Data.SqlServerCe.SqlCeConnection conn = new System.Data.SqlServerCe.SqlCeConnection(connectString))
            {
                try
                {
                    conn.Open();
                    //1 printsに登録する
                    string sql = @"INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, created, modified, filename) 
                        VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @NAMEIDC, @NAMEIDA, @MYFLG, @CREATED, @MODIFIED, @FILENAME)";
                    // NAMEIDC goes to name_col_id and NAMEIDA to name_ans_id, in a different order
                    // from the variables above.
                    System.Data.SqlServerCe.SqlCeCommand command = new System.Data.SqlServerCe.SqlCeCommand(sql, conn);
                    List<System.Data.SqlServerCe.SqlCeParameter> parameter = new List<System.Data.SqlServerCe.SqlCeParameter>();
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", printID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@TITLE", printTitle));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@DIRECTORY", directory));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@CATEGORY", categoryID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@TEMPLATEID", templateID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEID", nQID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEIDC", nCID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEIDA", nAID));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@MYFLG", flagStr));
                    // The row was deleted just before, so created is reset to the current time on
                    // every save; the two Now calls can differ slightly.
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@CREATED", System.DateTime.Now));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@MODIFIED", System.DateTime.Now));
                    parameter.Add(new System.Data.SqlServerCe.SqlCeParameter("@FILENAME", fileName));
                    foreach (System.Data.SqlServerCe.SqlCeParameter p in parameter)
                    {
                        command.Parameters.Add(p);
                    }
                    command.ExecuteNonQuery();
                    //3 Print_Itemsに登録する
                    if (this.SavePrintList(questionGrid, strKyokaID, printID) != 0)
                    {
                        // 文書と画像は触らずに、データベースを戻させる
                        return -1;
                    }

                    // The document is saved only after both database writes have succeeded.
                    string f_root = MyClass.ClsDB.GetPathNameNew(strKyokaID, "print", false);
                    string s_folder = MyClass.ClsDB.GetSaveFolder(printID);
                    s_folder = f_root + "\\" + s_folder;
                    if (!System.IO.Directory.Exists(s_folder))
                    {
                        System.IO.Directory.CreateDirectory(s_folder);
                    }
                    string f_name = s_folder + "\\" + printID + ".docx";
                    object filename3 = f_name;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref filename3);
                    strPanelName = f_name;

                    string old_root = MyClass.ClsDB.GetSettings("TempFolder");
                    string oldfilepath = old_root + "\\" + filename;
                    object oldfilename = oldfilepath;
                    Globals.ThisAddIn.DocumentSave_F = true;
                    // Same two-step SaveAs as in buttonSave_Click: the print-folder copy first,
                    // then the document moves to the temp folder under its original name.
                    Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref oldfilename);

                    //Pngの印刷プレビュー画像もつくる
                    string prnpicname = printID + "-Prn";
                    try
                    {
                        string current_user = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                        System.Security.AccessControl.FileSystemRights r_right = System.Security.AccessControl.FileSystemRights.FullControl;
                        foreach (string sfilepath in System.IO.Directory.GetFiles(s_folder + "\\", prnpicname + "-*.png"))
                        {
                            try
                            {
                                MyClass.ClsWord.AddFileSecurity(sfilepath, current_user, r_right, System.Security.AccessControl.AccessControlType.Allow);
                                System.IO.File.Delete(sfilepath);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Previews are remade after the old images are removed.
                    MyClass.ClsWord.CreatePreview(f_name, s_folder, prnpicname);
                }
                catch (System.Exception e)
                {
                    // Failures in the file or preview steps also return -1, so the caller restores
                    // the database even though the rows were written.
                    MessageBox.Show(e.Message);
                    ret_code = -1;
                }
                finally
                {
                    if (conn != null)
                    {
                        conn.Close();
                    }
                }
            }
            return ret_code;
        }

        private int SavePrintList(DataGridView dgv, string strKyokaID, string printID)
        {
            // The last grid row is not written; with 4 rows, items 1 to 3 are stored.
            int rowCount = dgv.RowCount - 1;
            int i;
            for (i = 0; i < rowCount; i++)
            {
                string questionID = dgv.Rows[i].Cells["Column_ID2"].Value.ToString();
                // Positions are 1-based in grid order; an empty Column_ID2 cell throws and reaches
                // SavePrint's catch.
                int ret_code = MyClass.ClsDB.WritePrintList(strKyokaID, printID, questionID, i + 1, 1);
                if (ret_code != 0)
                {
                    // The first failure stops the loop and leaves earlier items written; the
                    // caller's restore of Repository.sdf removes them.
                    return ret_code;
                }
            }
            return 0;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonEnd = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.textBoxID = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonEnd
            // 
            this.buttonEnd.AutoEllipsis = true;
            this.buttonEnd.Location = new System.Drawing.Point(161, 156);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new System.Drawing.Size(72, 32);
            this.buttonEnd.TabIndex = 11;
            this.buttonEnd.Text = "閉じる";
            this.buttonEnd.UseVisualStyleBackColor = true;
            this.buttonEnd.Click += new System.EventHandler(this.buttonEnd_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.AutoEllipsis = true;
            this.buttonSave.Location = new System.Drawing.Point(22, 156);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(113, 32);
            this.buttonSave.TabIndex = 10;
            this.buttonSave.Text = "データベース保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "プリントタイトル";
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.BackColor = System.Drawing.Color.Lavender;
            this.textBoxTitle.Location = new System.Drawing.Point(22, 73);
            this.textBoxTitle.Multiline = true;
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.ReadOnly = true;
            this.textBoxTitle.Size = new System.Drawing.Size(212, 44);
            this.textBoxTitle.TabIndex = 8;
            // 
            // textBoxID
            // 
            this.textBoxID.BackColor = System.Drawing.Color.Lavender;
            this.textBoxID.Location = new System.Drawing.Point(85, 22);
            this.textBoxID.Name = "textBoxID";
            this.textBoxID.ReadOnly = true;
            this.textBoxID.Size = new System.Drawing.Size(96, 19);
            this.textBoxID.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(25, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "プリントID";
            // 
            // UserControl_UpdatePrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEnd);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.textBoxID);
            this.Controls.Add(this.label1);
            this.Name = "UserControl_UpdatePrint";
            this.Size = new System.Drawing.Size(261, 402);
            this.Load += new System.EventHandler(this.UserControl_UpdatePrint_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// The id and title boxes are read-only, so their text comes only from SetID and SetTitle.
        /// </summary>
        private System.Windows.Forms.Button buttonEnd;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.TextBox textBoxID;
        private System.Windows.Forms.Label label1;
    }
}
