/*
 * Shows a question's ID and title in a task pane and saves the open Word document into the
 * question store. Saving first moves the question's existing files into a BACK subfolder of the
 * temp folder. It then saves the document twice into the temp folder, writes each section's
 * WordOpenXML to an ID-named file and regenerates that section's PNG previews. At the end it
 * either reports success or copies the backed-up files back. The store folder is built from
 * ClsDB.GetPathNameNew with strKyokaID, set by the Load handler, plus ClsDB.GetSaveFolder of the
 * ID read from textBoxID, which SetID fills.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;

using System.Windows.Forms;
using CalriTix.MyClass;
using Microsoft.Office.Interop.Word;


namespace CalriTix.UserForms
{
    public class UserControl_UpdateQuestion : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxID;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonEnd;

        /// <summary>
        /// Read on Load from ClsDB.GetKyokaID. It selects the store folder and decides whether
        /// section 2 is named Ans (for "MATH") or Col.
        /// </summary>
        private string strKyokaID;
        private string strPanelName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxID = new System.Windows.Forms.TextBox();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonEnd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "問題ID";
            // 
            // textBoxID
            // 
            this.textBoxID.BackColor = System.Drawing.Color.Lavender;
            this.textBoxID.Location = new System.Drawing.Point(71, 11);
            this.textBoxID.Name = "textBoxID";
            this.textBoxID.ReadOnly = true;
            this.textBoxID.Size = new System.Drawing.Size(96, 19);
            this.textBoxID.TabIndex = 1;
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.BackColor = System.Drawing.Color.Lavender;
            this.textBoxTitle.Location = new System.Drawing.Point(20, 63);
            this.textBoxTitle.Multiline = true;
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.ReadOnly = true;
            this.textBoxTitle.Size = new System.Drawing.Size(212, 44);
            this.textBoxTitle.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(23, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(40, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "タイトル";
            // 
            // buttonSave
            // 
            this.buttonSave.AutoEllipsis = true;
            this.buttonSave.Location = new System.Drawing.Point(20, 146);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(113, 32);
            this.buttonSave.TabIndex = 4;
            this.buttonSave.Text = "データベース保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonEnd
            // 
            this.buttonEnd.AutoEllipsis = true;
            this.buttonEnd.Location = new System.Drawing.Point(159, 146);
            this.buttonEnd.Name = "buttonEnd";
            this.buttonEnd.Size = new System.Drawing.Size(72, 32);
            this.buttonEnd.TabIndex = 5;
            this.buttonEnd.Text = "閉じる";
            this.buttonEnd.UseVisualStyleBackColor = true;
            this.buttonEnd.Click += new System.EventHandler(this.buttonEnd_Click);
            // 
            // UserControl_UpdateQuestion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonEnd);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.textBoxID);
            this.Controls.Add(this.label1);
            this.Name = "UserControl_UpdateQuestion";
            this.Size = new System.Drawing.Size(250, 399);
            this.Load += new System.EventHandler(this.UserControl_UpdateQuestion_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public void SetID(string strID)
        {
            this.textBoxID.Text = strID;

        }

        public void SetTitle(string title)
        {
            this.textBoxTitle.Text = title;
        }



        public void SetPanelName(string strTitle)
        {
            this.strPanelName = strTitle;
        }

        public UserControl_UpdateQuestion()
        {
            InitializeComponent();
        }

        private void buttonEnd_Click(object sender, EventArgs e)
        {
            try
            {
                string strFileName;
                // The name is read before Close, since a closed document can no longer be queried,
                // and is then passed to DeleteCustomPanes.
                strFileName = Globals.ThisAddIn.Application.ActiveDocument.Name;

                // Marking the document saved and passing wdDoNotSaveChanges closes it without a
                // prompt and discards unsaved edits. Any failure in this handler is swallowed.
                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;
                object saveChanges = WdSaveOptions.wdDoNotSaveChanges;

                object missing = System.Type.Missing;
                ((Microsoft.Office.Interop.Word._Document)Globals.ThisAddIn.Application.ActiveDocument).Close(ref saveChanges, ref missing, ref missing);

                ClsWord.DeleteCustomPanes(strFileName);
            }
            catch
            {

            }


        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            string mess;
        
            
            DialogResult ret;


            mess = "データベースに保存しますか？";
            ret = MessageBox.Show(mess, "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (ret == DialogResult.No)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            this.Refresh(); // 最後にカーソルを通常に戻すこと

            int intResult;
            string ID;


            // Set true below once the backup step is over, whether or not it succeeded, which arms
            // the restore path for a failed save.
            Globals.ThisAddIn.OverWrite_F = false;

            
            // Stays 0 unless a section fails. Any other value leads to the restore-and-error
            // branch at the end.
            intResult = 0;


            ID = textBoxID.Text;

            try
            {
                //ファイルコピー
                string strSaveFolderPath;

                string FolderPath = ClsDB.GetPathNameNew(strKyokaID, "question", false);
                strSaveFolderPath = ClsDB.GetSaveFolder(ID);

                strSaveFolderPath = FolderPath + "\\" + strSaveFolderPath;

                string strUser;

                strUser = Environment.UserDomainName + "\\" + Environment.UserName;


                string TempFolder;
                string TempFile;

                TempFolder = ClsDB.GetSettings("TempFolder") + "\\BACK";


                // BACK is emptied first so it holds only this save's backup. Each file is granted
                // full control for the current user before deletion, and a file that still fails
                // to delete is left in place.
                string[] sFILES = Directory.GetFiles(TempFolder);

                foreach (string TempFile2 in sFILES)
                {
                    try
                    {
                        ClsWord.AddFileSecurity(TempFile2, strUser, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(TempFile2);
                    }
                    catch
                    {

                    }

                }


                // Matches every file of this question: for ID Q001, that is Q001-Que.xml and the
                // Q001-Que-*.png previews. If the store folder is missing, GetFiles throws and the
                // outer catch skips the whole backup.
                string[] files = Directory.GetFiles(strSaveFolderPath + "\\", ID + "-*");

                string strFName;
                foreach (string file1 in files)
                {
                    try
                    {
                        strFName = Path.GetFileName(file1);

                        TempFile = TempFolder + "\\" + strFName;
                        // The copy comes before the delete, so a file leaves the store only after
                        // its backup copy exists.
                        File.Copy(file1, TempFile, true);

                        ClsWord.AddFileSecurity(file1, strUser, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(file1);
                    }
                    catch
                    {

                    }

                }


            }
            catch
            {

            }


            Globals.ThisAddIn.OverWrite_F = true;
            Globals.ThisAddIn.OverWrite_ID = ID;


            string FileName;
            string SaveTempFolder;

            string Folder;
            string FullPath;
            object FullPath2;

            FileName = Globals.ThisAddIn.Application.ActiveDocument.Name;

            string strDBPath = ClsDB.GetPathNameNew(strKyokaID, "question", false);

            //保存先フォルダの取得
            Folder = ClsDB.GetSaveFolder(ID);
            Folder = strDBPath + "\\" + Folder;

            //フォルダが存在しなければ作成する。

            if (!Directory.Exists(Folder))
            {
                // A new question has no folder yet, and the XML and preview files below are
                // written into it.
                Directory.CreateDirectory(Folder);
            }

            // DB格納ファイル（一時バックアップ先）
            SaveTempFolder = ClsDB.GetSettings("TempFolder");
               
            // The document is first saved as ID.docx in the temp folder, and that file is later
            // passed to CreateQuestionPreview. It is then saved again there under its own name, so
            // the open document ends up pointing at that temp-folder copy. DocumentSave_F is
            // raised before each SaveAs.
            FullPath = SaveTempFolder + "\\" + ID + ".docx";

            FullPath2 = FullPath;
            Globals.ThisAddIn.DocumentSave_F = true;
        
            // A save that fails (a locked file, a read-only folder) goes to the restore below.
            try
            {
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref FullPath2);


                FullPath2 = SaveTempFolder + "\\" + FileName;
                Globals.ThisAddIn.DocumentSave_F = true;
                Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref FullPath2);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                intResult = -1;
            }


            Document doc;

            //XMLの出力

            doc = Globals.ThisAddIn.Application.ActiveDocument;
            int j;

            string bodytext;
            string strPageName;

            string strStreamFileName;
            string strPreviewName;
            // Word's Sections collection is 1-based. An exception in one section shows its message
            // and sets intResult to -1, but the loop still goes on with the remaining sections. After a
            // failed save above no section is written.
            if (intResult == 0)
            for (j = 1; j <= doc.Sections.Count; j++)
            {
                try
                {
                    bodytext = doc.Sections[j].Range.WordOpenXML;

                    // Section 1 is Que, section 3 is Ans, section 2 is Ans for MATH and Col
                    // otherwise, and any later section is XXX. For MATH, sections 2 and 3 both map
                    // to ID-Ans, so section 3's XML overwrites section 2's. With ID Q001 in
                    // another subject, section 2 goes to Folder\Q001-Col.xml.
                    switch (j)
                    {
                        case 1:
                            strPageName = "Que";
                            break;
                        case 2:
                            if (strKyokaID == "MATH")
                            {
                                strPageName = "Ans";
                            }
                            else
                            {
                                strPageName = "Col";
                            }

                            break;

                        case 3:
                            strPageName = "Ans";
                            break;
                        default:
                            strPageName = "XXX";
                            break;
                    }




                    strStreamFileName = Folder;
                    strStreamFileName = strStreamFileName + "\\" + ID + "-" + strPageName + ".xml";

                    // A section whose text is 5 characters or fewer is not written. If its old
                    // file was moved to BACK, the store then holds no XML for that section.
                    if (doc.Sections[j].Range.Text.Length > 5)
                    {
                        //反映
                        StreamWriter sw = new StreamWriter(strStreamFileName, false);
                        sw.Write(bodytext);
                        sw.Close();

                    }

                    strPreviewName = ID + "-" + strPageName;

                    try
                    {
                        string user;
                        user = Environment.UserDomainName + "\\" + Environment.UserName;

                        //プレビュー
                        string[] files2 = System.IO.Directory.GetFiles(Folder + "\\", strPreviewName + "-*.png");

                        // Old previews of this section are deleted first, so images from an
                        // earlier save that the new run does not produce are not left behind.
                        foreach (string file3 in files2)
                        {
                            try
                            {
                                ClsWord.AddFileSecurity(file3, user, FileSystemRights.FullControl, AccessControlType.Allow);
                                File.Delete(file3);
                            }
                            catch
                            {

                            }
                        }


                    }
                    catch
                    {

                    }


                    // Previews are rendered from the ID.docx copy saved above, so they reflect the
                    // document as it was at that SaveAs.
                    ClsWord.CreateQuestionPreview(FullPath, Folder, strPreviewName, strKyokaID, j);

                }
                catch (Exception ex)
                {

                    MessageBox.Show(ex.Message);

                    intResult = -1;

                }
            }
            Cursor.Current = Cursors.Default;
            // On success, Sushiki30_F selects a separate dialog instead of the plain message, and
            // the flag is cleared once that dialog has been shown.
            if (intResult == 0)
            {

                Globals.ThisAddIn.Application.ActiveDocument.Saved = true;


                string mess2;
                mess2 = "";

                if (Globals.ThisAddIn.Sushiki30_F)
                {
                    Form_QuestionSavedMess frm;
                    frm = new Form_QuestionSavedMess();
                    frm.ShowDialog();
                    Globals.ThisAddIn.Sushiki30_F = false;
                }
                else
                {
                    mess2 = "問題をデータベースに保存しました！";

                    MessageBox.Show(mess2);
                }


            }
            else
            {
                if (intResult == -9)
                {
                    return;
                }
                //保存失敗したらバックアップしたデータを戻して保存パスを戻す
                if (Globals.ThisAddIn.OverWrite_F == true)
                {
                    try
                    {
                        string strSaveFolderPath;

                        string ID1;
                        ID1 = Globals.ThisAddIn.OverWrite_ID;

                        string DBPath = ClsDB.GetPathNameNew(strKyokaID, "question", false);
                        strSaveFolderPath = ClsDB.GetSaveFolder(ID1);

                        strSaveFolderPath = DBPath + "\\" + strSaveFolderPath;

                        string TempFolder;
                        string TempFile;

                        //バックアップフォルダ=>ここは固定
                        TempFolder = ClsDB.GetSettings("TempFolder") + "\\BACK";


                        string[] files = Directory.GetFiles(TempFolder + "\\", ID1 + "-*");

                        string strFName;
                        foreach (string file in files)
                        {
                            try
                            {
                                strFName = Path.GetFileName(file);

                                TempFile = strSaveFolderPath + "\\" + strFName;
                                File.Copy(file, TempFile, true);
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

                MessageBox.Show("問題の保存に失敗しました！");

            }

        }

        private void UserControl_UpdateQuestion_Load(object sender, EventArgs e)
        {
            strKyokaID = ClsDB.GetKyokaID();
        }
    }
}
