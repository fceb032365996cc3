/*
 * Part of the settings form that moves a user's files and data around: it brings in a subject's
 * image set from a local folder or a system CD, backs up and restores the user data and
 * per-subject folders to a folder the user picks, and merges a backed-up SQL CE database into the
 * live one table by table, adding only rows whose keys are not yet present. Every folder copy goes
 * through CopyDirectory, which does not throw but reports errors in a message box and through the
 * shared Err_F flag. Subject and path state comes from Globals.ThisAddIn, and the restore handler
 * switches the current subject around each DbMarge call. For own-made materials, PrintIdConv
 * renumbers prints before Taihishori copies them out, and Fukyushori merges the database through
 * DBFukkyu before copying folders back. progressBar1 and progressBar2 cycle as activity
 * indicators, and a Ctrl+double-click reveals the admin unlock.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using CalriTix.MyClass;
using System.Security.AccessControl;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.UserForms
{
    public partial class Form_Settings : Form
    {
        /// <summary>
        /// Copies the current subject's image set into toPath, from fromPath\&lt;subject&gt;_画像集
        /// when that folder exists and otherwise from the install folder on a system CD found by
        /// polling the drives. Returns "Cancel" if the user cancels the CD prompt and an empty
        /// string otherwise, including when the drive list is empty and nothing is copied; copy
        /// failures show only through CopyDirectory's own messages and Err_F.
        /// </summary>
        private string CopyGazouData(string fromPath, string toPath)
        {
            string errMsg = "";

            //【２】教科
            string strKyokaID = Globals.ThisAddIn.CurrentKyokaID;

            string strTempPath = "";
            string strRoot = "";
            string toFolder = "";
            string strCdPath = "";
            // Both branches build the local folder the same way; only the CD subfolder differs,
            // with MATH taking the math image set and every other subject ID taking the science
            // one.
            if (strKyokaID == "MATH")
            {
                strRoot = fromPath + @"\" + strKyokaID + "_画像集";
                strCdPath = @"\KeirinkanDB_Install\数学画像集";
            }
            else
            {
                strRoot = fromPath + @"\" + strKyokaID + "_画像集";
                strCdPath = @"\KeirinkanDB_Install\理科画像集";
            }

            // The local image folder takes priority; the CD is searched for only when that folder
            // is absent.
            if (!Directory.Exists(strRoot))
            {
                ArrayList lstDrive = ClsDB.GetDriveAll();

                // With an empty drive list the whole CD branch is skipped, so nothing is copied
                // and the method still returns an empty string.
                if (lstDrive.Count > 0)
                {
                    //２．②ドライブにシステムCDが無い場合、入れるよう促すメッセージの表示。
                    bool drvFlg = true;
                    int vCnt = 0;
                    // Drives are polled round-robin: a drive without the CD folder gets an
                    // OK/Cancel prompt naming it, OK moves to the next drive and wraps to the
                    // first after the last, so the loop ends only when a drive has the folder or
                    // the user cancels. For example, with drives C, D and E and the CD in E, the
                    // user sees prompts for C and D before the copy starts.
                    while (drvFlg)
                    {
                        strTempPath = lstDrive[vCnt] + ":" + strCdPath;

                        if (!Directory.Exists(strTempPath))
                        {
                            string msg = "ドライブ:[" + lstDrive[vCnt] + "]にシステムCDをセットしてください！";
                            DialogResult result = MessageBox.Show(msg, "確認",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                            if (result == DialogResult.Cancel)
                            {
                                // Cancel returns before any folder is created or any file copied.
                                return "Cancel";
                            }
                        }
                        else
                        {
                            drvFlg = false;
                        }

                        // The index still advances after a hit, but strTempPath already holds the
                        // matching path and the loop ends because drvFlg is now false.
                        if (vCnt < lstDrive.Count - 1)
                        {
                            vCnt++;
                        }
                        else
                        {
                            vCnt = 0;
                        }
                    }
                    this.Refresh();
                    // Err_F is shared with CopyDirectory, which sets it on any file or folder
                    // error, so it is cleared just before the copy.
                    Err_F = false;
                    this.Cursor = Cursors.WaitCursor;

                    //DB保存用のフォルダ作成
                    toFolder = toPath;
                    if (!Directory.Exists(toFolder))
                    {
                        Directory.CreateDirectory(toFolder);
                    }

                    //２．ドライブ選択が終わったら、DB関連ファイルのコピー
                    //CD内部のファイルのコピー
                    progressBar1.Visible = true;
                    // Both paths get a trailing backslash because CopyDirectory rebuilds each
                    // target file name by replacing the source prefix in the file path with the
                    // destination prefix.
                    CopyDirectory(strTempPath + @"\", toFolder + @"\", true);
                    progressBar1.Visible = false;
                }
            }
            else
            {
                //トラブル対策２－２
                //2012.09.20, CD-READER（ドライブにシステムCDが有る場合）対応
                string toFolder2 = toPath;
                if (!Directory.Exists(toFolder2))
                {
                    Directory.CreateDirectory(toFolder2);
                }

                //CD内部のファイルのコピー
                Err_F = false;
                progressBar1.Visible = true;
                CopyDirectory(strRoot + @"\", toFolder2 + @"\", true);
                // The local image folder is emptied only after an error-free copy. DeleteDirectory
                // removes its files and subfolders but keeps the folder itself, so later calls
                // still take this local branch rather than searching for the CD.
                if (!Err_F)
                {
                    //フォルダ削除
                    DeleteDirectory(strRoot);
                }
                progressBar1.Visible = false;
            }
            // Resets the cursor on both branches, including the local one, which never set the
            // wait cursor.
            this.Cursor = Cursors.Default;

            return errMsg;
        }

        //フォルダのコピー
        private void CopyDirectory(string stSourcePath, string stDestPath, bool bOverwrite)
        {
            // Recursively copies stSourcePath into stDestPath, clearing the read-only attribute on
            // each copied file and newly created folder and skipping files whose path contains
            // Thumbs.db. It does not throw: any exception in a folder shows its message, sets
            // Err_F and abandons the rest of that folder, including its subfolders. Callers pass
            // both paths with a trailing backslash so the prefix replacement below lines up.
            try
            {
                // 宛先ディレクトリが存在しない場合は作成する
                if (Directory.Exists(stDestPath) == false)
                {
                    Directory.CreateDirectory(stDestPath);
                    // A folder created here takes the source folder's attributes minus read-only;
                    // a folder that already existed keeps its own attributes.
                    File.SetAttributes(stDestPath, File.GetAttributes(stSourcePath) & ~FileAttributes.ReadOnly);

                    // A freshly created target has nothing to overwrite, so its files are always
                    // copied even when the caller passed false. With false and an existing target,
                    // files are skipped, but the subfolders below are still copied in full.
                    bOverwrite = true;
                }

                if (bOverwrite)
                {
                    //ファイルのコピー
                    string[] arrFileNameList = Directory.GetFiles(stSourcePath);

                    int vCnt = 0;
                    int vCnt2 = 0;
                    bool eFlg = false;
                    foreach (string f in Directory.GetFiles(stSourcePath))
                    {
                        // Files whose full path contains Thumbs.db are neither copied nor counted
                        // on the progress bar.
                        if (!f.Contains("Thumbs.db"))
                        {
                            vCnt++;
                            string stDestFileName = Path.Combine(stDestPath, Path.GetFileName(f));
                            vCnt2 = 0;
                            eFlg = false;
                            // Each file gets up to six attempts: the counter reaches 1 after the
                            // first try, and the loop repeats while it is at most 5 and the last
                            // try threw, so tries 1 through 6 run before giving up. A file still
                            // failing after that sets Err_F, and the loop carries on with the next
                            // file.
                            do
                            {
                                try
                                {
                                    eFlg = false;
                                    File.Copy(f, stDestFileName, true);
                                }
                                catch
                                {
                                    eFlg = true;
                                }
                                vCnt2++;
                            } while (vCnt2 <= 5 && eFlg != false);
                            if (eFlg)
                            {
                                Err_F = true;
                            }

                            // One progress step for each file attempted, whether or not its copy
                            // succeeded.
                            ProgressBar();

                            FileAttributes attributes = File.GetAttributes(f);
                            // The target name comes from swapping the source prefix for the
                            // destination prefix in the file path. If no target file exists
                            // because every copy attempt failed, the attribute call throws and the
                            // outer catch ends this folder.
                            string tgFileNm = f.Replace(stSourcePath, stDestPath);
                            File.SetAttributes(tgFileNm, attributes & ~FileAttributes.ReadOnly); //属性書く
                        }
                    }
                }

                //サブディレクトリのコピー
                foreach (string f in Directory.GetDirectories(stSourcePath))
                {
                    //コピー先のディレクトリ名はコピー元と同じにする
                    string stDestDirName = Path.Combine(stDestPath, Path.GetFileName(f));

                    //サブディレクトリ
                    CopyDirectory(f, stDestDirName, true);
                }
            }
            catch (Exception e)
            {
                // Shown once per failing folder; files already copied stay in place.
                MessageBox.Show(e.Message);
                Err_F = true;
            }
        }

        //フォルダ、ファイルの削除
        private void DeleteDirectory(string stSourcePath)
        {
            try
            {
                string usr = Environment.UserDomainName + "\\" + Environment.UserName;

                //PCログインに対する権限の与え方(あるフォルダに誰々が入れるか権限の与え方)
                //DOMAINNAMEはPCの名前、UserNameはアカウント名、FileSystemRights.FullControlはフォルダを操作できる権利全て、　AccessControlType.Allowは権利にオンを指定。（オフするならDeny)

                foreach (string f in Directory.GetFiles(stSourcePath))
                {
                    try
                    {
                        ClsWord.AddFileSecurity(f, usr, FileSystemRights.FullControl, AccessControlType.Allow);
                        File.Delete(f);
                    }catch
                    {}
                }

                //サブディレクトリ
                foreach (string f in Directory.GetDirectories(stSourcePath))
                {
                    DeleteDirectory(f);
                    // Directory.Delete without the recursive flag succeeds only on an empty
                    // folder, so the recursive call above must run first.
                    Directory.Delete(f);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the add-in's fixed font size F_size to each control in this.Controls, but only
        /// when the primary screen is at least W_size pixels wide; on narrower screens the designer
        /// fonts stay. For example, if W_size were 1280, a 1366-pixel screen would get the resize
        /// and a 1024-pixel one would not.
        /// </summary>
        private void FontSizeChanges2()
        {
            float fSize;

            //スクリーン横幅（ピクセル単位）
            int ScreenWitdh = Screen.PrimaryScreen.Bounds.Width;
            fSize = Globals.ThisAddIn.F_size;

            if (ScreenWitdh >= Globals.ThisAddIn.W_size)
            {
                foreach (Control cl in this.Controls)
                {
                    //絶対的サイズ指定
                    ClsWindowsSize.FontSizeChange2(cl, fSize);
                }
            }
        }

        /// <summary>
        /// Advances progressBar1 by one and wraps it back to 1 on reaching 100, so the bar cycles
        /// as an activity indicator rather than showing a real percentage. The form is repainted
        /// and pending messages are pumped only on each wrap, once every 99 steps after the first,
        /// which keeps the window responsive during long copies without doing so for every file.
        /// </summary>
        private void ProgressBar()
        {
            progressBar1.Value += 1;
            if (progressBar1.Value == 100)
            {
                progressBar1.Value = 1;
                this.Refresh();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Unlocks admin mode after the password dialog returns OK; any other result leaves
        /// everything unchanged.
        /// </summary>
        private void buttonKanrisha_Click(object sender, EventArgs e)
        {
            //管理者パスワードチェック
            Form_KanriPassWord f2 = new Form_KanriPassWord();

            System.Windows.Forms.DialogResult st;
            st = f2.ShowDialog();

            if (st == DialogResult.OK)
            {
                //管理メニューの設定
                Globals.ThisAddIn.Ribbon.InvalidateControl("button_KanriMenu");

                //管理者モードステータス保存
                Globals.ThisAddIn.KanrishaMode = true;

                MessageBox.Show("アドインメニューの「管理メニュー」が使用可能となりました。");
            }
        }

        /// <summary>
        /// Reveals the admin button only when Ctrl is held during the double-click; a plain
        /// double-click leaves it as it is.
        /// </summary>
        private void panel1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            //ＤＢ切り替え用の管理ボタンを表示させる。
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                buttonKanrisha.Visible = true;
            }
        }

        private void LogWrite(string strLine)
        {
        }

        /// <summary>
        /// Backs up the user's data to a folder the user picks. The user data folder is laid out as
        /// DATA\&lt;user id&gt;, and each subject folder that exists locally goes under
        /// DB\MATH\&lt;user id&gt; or DB\SCIENCE\&lt;user id&gt;; buttonMydataFukki_Click expects
        /// exactly this layout. Cancelling the folder dialog returns before anything is touched.
        /// </summary>
        private void buttonMydataSave_Click(object sender, EventArgs e)
        {
            // oldDataFolder is a form field used as the starting folder, shared with the restore
            // handler.
            folderBrowserDialog1.SelectedPath = oldDataFolder;
            folderBrowserDialog1.Description = "マイデータを退避するフォルダを選択してください。";
            folderBrowserDialog1.ShowNewFolderButton = true;

            string copyToFolder;
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                copyToFolder = folderBrowserDialog1.SelectedPath;
            }
            else
            {
                return;
            }

            this.Refresh();
            Cursor.Current = Cursors.WaitCursor;

            string pcId = Globals.ThisAddIn.UserID;
            string drv = Globals.ThisAddIn.LocalPath;
            // These are the local subject folders for this user id; the same paths are used again
            // below as copy sources.
            string kczM = drv + @"\SysavelJH\MATH\" + pcId;
            // Subject folders are checked once, before copying, so a subject not present locally
            // is simply left out of the backup.
            bool mathF = Directory.Exists(kczM);
            string kczS = drv + @"\SysavelJH\SCIENCE\" + pcId;
            bool scienceF = Directory.Exists(kczS);

            try
            {
                //データ（SHIRABIRI.ini / 独自コンテンツ）
                string copyToFolder2 = copyToFolder + @"\DATA\" + pcId;
                if (!Directory.Exists(copyToFolder2))
                {
                    Directory.CreateDirectory(copyToFolder2);
                }

                //DATAフォルダコピー
                string toPath = copyToFolder2;
                string userData = Globals.ThisAddIn.UserPath;
                string fromPath = userData + @"\SysavelDB\" + pcId;
                progressBar2.Visible = true;
                // The user data folder is copied whether or not any subject folder exists.
                CopyDirectory(fromPath + @"\", toPath + @"\", true);
                progressBar2.Visible = false;

                string copyToFolder3 = "";
                if (mathF)
                {
                    //DBフォルダ
                    copyToFolder3 = copyToFolder + @"\DB\MATH\" + pcId;
                    if (!Directory.Exists(copyToFolder3))
                    {
                        Directory.CreateDirectory(copyToFolder3);
                    }

                    toPath = copyToFolder3;
                    fromPath = drv + @"\SysavelJH\MATH\" + pcId;

                    progressBar2.Visible = true;
                    CopyDirectory(fromPath + @"\", toPath + @"\", true);
                    progressBar2.Visible = false;                  
                }

                if (scienceF)
                {
                    //DBフォルダ
                    copyToFolder3 = copyToFolder + @"\DB\SCIENCE\" + pcId;
                    if (!Directory.Exists(copyToFolder3))
                    {
                        Directory.CreateDirectory(copyToFolder3);
                    }

                    toPath = copyToFolder3;
                    fromPath = drv + @"\SysavelJH\SCIENCE\" + pcId;

                    progressBar2.Visible = true;
                    CopyDirectory(fromPath + @"\", toPath + @"\", true);
                    progressBar2.Visible = false;                  
                }
            }
            catch (SqlCeException exp)
            {
                MessageBox.Show(exp.Message);
                MessageBox.Show("退避エラー！");
                return;
            }

            // Reached even when CopyDirectory reported errors, since it handles them itself and
            // does not throw, so the completion message does not by itself mean every file was
            // copied.
            Cursor.Current = Cursors.Default;
            MessageBox.Show("退避完了しました！");
        }

        /// <summary>
        /// Restores a backup made by buttonMydataSave_Click after a confirmation. The DATA folder
        /// goes back to the user data folder, and each subject's DB folder is copied back and
        /// merged only when both the local subject folder and its backup exist. gokei counts
        /// restored subjects; with none, the user is told there is no backup data even though the
        /// DATA folder may already have been copied back.
        /// </summary>
        private void buttonMydataFukki_Click(object sender, EventArgs e)
        {
            string msg = "■■■　ご注意　■■■" + '\n' + "マイデータは退避した時点のデータに置き換えられます。";
            DialogResult result = MessageBox.Show(msg, "確認",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
            if (result == DialogResult.Cancel)
            {
                return;
            }

            string copyToFolder;
            int gokei = 0; //復旧しましたカウンタ

            //現時点：MathFolderSelectを使用
            folderBrowserDialog1.SelectedPath = oldDataFolder;
            folderBrowserDialog1.Description = "マイデータの退避フォルダを選択してください。";
            // The new-folder button is hidden because the user must point at an existing backup.
            folderBrowserDialog1.ShowNewFolderButton = false;

            DialogResult result2 = folderBrowserDialog1.ShowDialog();
            if (result2 == DialogResult.OK)
            {
                copyToFolder = folderBrowserDialog1.SelectedPath;
            }
            else
            {
                return;
            }

            this.Refresh();
            Cursor.Current = Cursors.WaitCursor;
            
            // Without a DB folder the backup is checked for the older MATH_退避 / SCIENCE_退避 layout,
            // which is imported first and then read from its NEW subfolder.
            string dbF = copyToFolder + @"\DB";
            if (!Directory.Exists(dbF))
            {
                //旧バージョンフォルダチェック
                string mathF = copyToFolder + @"\MATH_退避";
                bool mathSt = Directory.Exists(mathF);
                string scienceF = copyToFolder + @"\SCIENCE_退避";
                bool scienceSt = Directory.Exists(scienceF);
                if (mathSt || scienceSt)
                {
                    MessageBox.Show("旧バージョンの退避データを取り込みます！");
                    OldVerInport(copyToFolder, mathSt, scienceSt);
                    // From here on every path is read under NEW, so OldVerInport has to leave a
                    // DATA\<user id> folder there for the restore to go on.
                    copyToFolder = copyToFolder + @"\NEW";
                }
                else
                {
                    MessageBox.Show("退避データがありません！");
                    Cursor.Current = Cursors.Default;
                    return; 
                }
            }

            // The user id names the per-user subfolder on both sides, so a backup is found only
            // when restoring under the same id it was saved with.
            string pcId = Globals.ThisAddIn.UserID;
            string drv = Globals.ThisAddIn.LocalPath;
            string kczM = drv + @"\SysavelJH\MATH\" + pcId;
            bool mathF2 = Directory.Exists(kczM);
            string kczM2 = copyToFolder + @"\DB\MATH\" + pcId;
            // Each subject needs two checks: the local folder marks the subject as installed and
            // the backup folder marks it as saved. A subject missing either side is skipped
            // without a message.
            bool mathF3 = Directory.Exists(kczM2);
            string kczS = drv + @"\SysavelJH\SCIENCE\" + pcId;
            bool scienceF2 = Directory.Exists(kczS);
            string kczS2 = copyToFolder + @"\DB\SCIENCE\" + pcId;
            bool scienceF3 = Directory.Exists(kczS2);
            try
            {
                //データ（SHIRABIRI.ini / 独自コンテンツ）
                string copyToFolder2 = copyToFolder + @"\DATA\" + pcId;
                // DATA is required; without it nothing at all is restored, even if DB folders
                // exist.
                if (!Directory.Exists(copyToFolder2))
                {
                    MessageBox.Show("退避データがありません！");
                    Cursor.Current = Cursors.Default;
                    return;
                }

                //DATAフォルダコピー
                string fromPath = copyToFolder2;
                string toUserData = Globals.ThisAddIn.UserPath;
                string toPath = toUserData + @"\SysavelDB\" + pcId;
                progressBar2.Visible = true;
                // Overwrites files of the same name in the user data folder and leaves any other
                // files there in place.
                CopyDirectory(fromPath + @"\", toPath + @"\", true);
                progressBar2.Visible = false;

                if (mathF2)
                {
                    if (mathF3)
                    {
                        //DBフォルダ
                        toPath = drv + @"\SysavelJH\MATH\" + pcId;
                        fromPath = copyToFolder + @"\DB\MATH\" + pcId;
                        progressBar2.Visible = true;
                        // Same overwrite-without-delete copy, so files present only in the local
                        // subject folder survive the restore.
                        CopyDirectory(fromPath + @"\", toPath + @"\", true);
                        progressBar2.Visible = false;
                        gokei++;

                        string sCkyozaiId = Globals.ThisAddIn.CurrentKyokaID;
                        // DbMarge takes no subject argument, so the current subject ID is switched
                        // to MATH for the call and put back afterwards, leaving the user's
                        // selected subject unchanged on return. If DbMarge throws a SQL CE
                        // exception, the catch below returns before the ID is put back.
                        Globals.ThisAddIn.CurrentKyokaID = "MATH";
                        ClsDB.DbMarge();
                        Globals.ThisAddIn.CurrentKyokaID = sCkyozaiId;
                    }
                }

                if (scienceF2)
                {
                    if (scienceF3)
                    {
                        //DBフォルダ
                        toPath = drv + @"\SysavelJH\SCIENCE\" + pcId;
                        fromPath = copyToFolder + @"\DB\SCIENCE\" + pcId;
                        progressBar2.Visible = true;
                        CopyDirectory(fromPath + @"\", toPath + @"\", true);
                        progressBar2.Visible = false;
                        gokei++;

                        string sCkyozaiId = Globals.ThisAddIn.CurrentKyokaID;
                        // Same switch as for MATH, with SCIENCE as the current subject during the
                        // merge.
                        Globals.ThisAddIn.CurrentKyokaID = "SCIENCE";
                        ClsDB.DbMarge();
                        Globals.ThisAddIn.CurrentKyokaID = sCkyozaiId;
                    }
                }
            }
            catch (SqlCeException exp)
            {
                MessageBox.Show(exp.Message);
                MessageBox.Show("退避エラー！");
                Cursor.Current = Cursors.Default;
                return;
            }

            Cursor.Current = Cursors.Default;

            if (gokei > 0)
            {
                MessageBox.Show("復旧完了しました！");
            }
            else
            {
                MessageBox.Show("退避データがありません！");
            }
        }

        /// <summary>
        /// Backs up one subject's own materials into kyokaRoot. The subject folder under the data
        /// root goes to kyokaRoot\&lt;kyokaId&gt;, and the MyData folders of the question and print
        /// paths plus the my-print folder go to 問題\MyData, プリント\MyData and マイプリント. PrintIdConv runs
        /// first, so the copies are taken after the prints are renumbered. Always returns 0; copy
        /// errors are reported by CopyDirectory and do not change the result.
        /// </summary>
        private int Taihishori(string kyokaId, string kyokaRoot)
        {
            int rtn = 0;

            PrintIdConv(kyokaId);

            string pathQue = ClsDB.GetPathNameNew(kyokaId, "question", false);
            string pathPrn = ClsDB.GetPathNameNew(kyokaId, "print", false);
            string pathMPrn = ClsDB.GetPathNameNew(kyokaId, "my_print", true);

            //        2014 / 05 / 18
            //        114		自編教材退避・復旧時にＤＢも退避・復旧する

            //SysavelJH\KYOZYU_MATH
            string srcPath = ClsDB.GetSysavelRoot() + @"\SysavelJH\" + kyokaId;
            string dstPath = kyokaRoot + @"\" + kyokaId;
            // Creating the target beforehand means CopyDirectory finds it already there and does
            // not copy the source folder's attributes onto it; the same holds for the targets
            // created below.
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //問題フォルダ
            srcPath = pathQue + @"\MyData";
            dstPath = kyokaRoot + @"\問題";
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            dstPath = kyokaRoot + @"\問題\MyData";
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //プリントフォルダ
            srcPath = pathPrn + @"\MyData";
            dstPath = kyokaRoot + @"\プリント";
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            dstPath = kyokaRoot + @"\プリント\MyData";
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //マイプリントフォルダ
            srcPath = pathMPrn + @"\マイプリント";
            dstPath = kyokaRoot + @"\マイプリント";
            if (!Directory.Exists(dstPath))
            {
                Directory.CreateDirectory(dstPath);
            }
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            return rtn;
        }

        /// <summary>
        /// Restores what Taihishori saved under kyokaRoot, in reverse. DBFukkyu first merges the
        /// backed-up database, then the names and templates subfolders and the three material
        /// folders are copied back. Unlike the backup, only those two subfolders of the saved
        /// subject folder are copied back; the backed-up Repository.sdf is read by DBFukkyu rather
        /// than copied.
        /// </summary>
        private int Fukyushori(string kyokaId, string kyokaRoot)
        {
            int rtn = 0;

            string pathQue = ClsDB.GetPathNameNew(kyokaId, "question", false);
            string pathPrn = ClsDB.GetPathNameNew(kyokaId, "print", false);
            string pathMPrn = ClsDB.GetPathNameNew(kyokaId, "my_print", true);

            // The merge runs before any file is copied back, so a merge that throws leaves all the
            // folders below untouched.
            rtn = DBFukkyu(kyokaId, kyokaRoot);
            if (rtn != 0)
            {
                return -1;
            }

            //        2014 / 05 / 18
            //        114		自編教材退避・復旧時にＤＢも退避・復旧する
            //SysavelJH\KYOZYU_MATH\names
            string dstPath = ClsDB.GetSysavelRoot() + @"\SysavelJH\" +  kyokaId + @"\names";
            // Destination folders are not created here; CopyDirectory creates any that are
            // missing. A missing source folder makes CopyDirectory show its error and set Err_F,
            // and the remaining copies still run.
            string srcPath = kyokaRoot + @"\" + kyokaId +  @"\names";
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //SysavelJH\KYOZYU_MATH\templates
            dstPath = ClsDB.GetSysavelRoot() + @"\SysavelJH\" + kyokaId + @"\templates";
            srcPath = kyokaRoot + @"\" + kyokaId + @"\templates";
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //問題フォルダ
            dstPath = pathQue + @"\MyData";
            srcPath = kyokaRoot + @"\問題\MyData";
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //プリントフォルダ
            dstPath = pathPrn + @"\MyData";
            srcPath = kyokaRoot + @"\プリント\MyData";
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            //マイプリントフォルダ
            dstPath = pathMPrn + @"\マイプリント";
            srcPath = kyokaRoot + @"\マイプリント";
            progressBar2.Visible = true;
            CopyDirectory(srcPath + @"\", dstPath + @"\", true);
            progressBar2.Visible = false;

            return rtn;
        }

        /// <summary>
        /// Reads the backed-up Repository.sdf under kyokaRoot\kyokaId and merges each of its five
        /// tables into the live subject database. Returns 0; a table that fails to merge throws
        /// to the caller instead.
        /// </summary>
        private int DBFukkyu(string kyokaId, string kyokaRoot)
        {
            int rtn = 0;

            //問題
            var dbPath = "Data Source=" + kyokaRoot + @"\" + kyokaId + @"\Repository.sdf;"
              + "Password=;Persist Security Info=False";
            // The live connection is built from the strKyokaID field, not the kyokaId argument,
            // and the AddInstall*2 duplicate checks use that field too, so both must name the same
            // subject as kyokaId.
            string strConn = ClsDB.GetConnectStringKyoka(strKyokaID);

            var ds = ClsDB.GetMondaiMydata(dbPath);
            // A reader that returns null skips only its own table; the remaining tables are still
            // merged.
            if (ds != null)
            {
                progressBar2.Visible = true;
                AddInstallMondai2(strConn, ds);
                progressBar2.Visible = false;
            }

            //プロパティ
            var ds1 = ClsDB.GetPropertyMydata(dbPath);
            if (ds1 != null)
            {
                progressBar2.Visible = true;
                AddInstallPropaty2(strConn, ds1);
                progressBar2.Visible = false;
            }

            //グリッド
            var ds2 = ClsDB.GetGridTableMydata(dbPath);
            if (ds2 != null)
            {
                progressBar2.Visible = true;
                AddInstallGrid2(strConn, ds2);
                progressBar2.Visible = false;
            }

            //プリントテーブル
            var ds3 = ClsDB.GetPrintsMydata(dbPath);
            if (ds3 != null)
            {
                progressBar2.Visible = true;
                AddInstallPrint2(strConn, ds3);
                progressBar2.Visible = false;
            }

            //プリントリスト
            var ds4 = ClsDB.GetPrintListMydata(dbPath);
            if (ds4 != null)
            {
                progressBar2.Visible = true;
                AddInstallPrintList2(strConn, ds4);
                progressBar2.Visible = false;
            }

            return rtn;
        }

        /// <summary>
        /// Same cycling counter as ProgressBar, but for progressBar2, advanced once per database
        /// row handled. CopyDirectory advances progressBar1 instead, so progressBar2 stays still
        /// during the folder copies even though it is the bar being shown.
        /// </summary>
        private void ProgressBar2()
        {
            progressBar2.Value += 1;
            if (progressBar2.Value == 100)
            {
                progressBar2.Value = 1;
                this.Refresh();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Adds backed-up question rows to the live questions table, skipping any id that already
        /// exists, so running a restore twice does not duplicate records. ItemArray copies values
        /// by position, so both tables need the same column order. A failure to open, read or
        /// save goes on to the caller, as in the other AddInstall*2 methods, so that an import or
        /// restore that saved nothing is not reported done.
        /// </summary>
        private void AddInstallMondai2(string strConn, DataTable dtbl1)
        {
            DataSet dts = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dtb = null;
            int i, cnt1, pcnt;

            using (var cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // The whole live table is loaded only to give the adapter a schema and a table
                    // to add rows to; existing rows stay unchanged, so Update sends only the added
                    // rows as inserts.
                    string selectSql = "SELECT * FROM questions";
                    da = new SqlCeDataAdapter(selectSql, cnn);

                    // The command builder attaches to the adapter and generates the INSERT from
                    // this SELECT, which is what lets Update save the added rows.
                    var sqb = new SqlCeCommandBuilder(da);
                    da.Fill(dts, "Text");
                    dtb = dts.Tables["Text"];

                    cnt1 = dtbl1.Rows.Count;
                    pcnt = 0;
                    for (i = 0; i < cnt1; i++)
                    {
                        //テーブル２件分に値をセット
                        DataRow dr = dtb.NewRow();
                        dr.ItemArray = dtbl1.Rows[i].ItemArray;

                        string idstr = dtbl1.Rows[i]["id"].ToString();
                        //2016.03.22 getQuestionsCount対応
                        int cnt = ClsDB.GetQuestionsCount(strKyokaID, idstr);
                        // For example, with backup ids 10, 11 and 12 and id 11 already live, rows
                        // 10 and 12 are queued, Update issues two inserts, and pcnt ends at 2.
                        if (cnt == 0)
                        {
                            dtb.Rows.Add(dr);
                            pcnt++;
                        }
                        // The progress bar moves once for each backup row, whether it was queued
                        // or skipped.
                        ProgressBar2(); //プログレスバー更新   
                    }
                    try
                    {
                        //DataAdapter でテーブルの内容を更新する。
                        var cb = new
                          SqlCeCommandBuilder(da);
                        da.Update(dts, "Text");
                        dtb.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlCeException)
                {
                    throw;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        // 対象：property_values
        private void AddInstallPropaty2(string strConn, DataTable dtbl1)
        {
            // Same merge as AddInstallMondai2 for property_values, where a row counts as present
            // only when its question_id and type_id pair is already live.
            DataSet dts = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dtb = null;
            int i, cnt1, pcnt;

            using (var cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    string selectSql = "SELECT * FROM property_values";
                    da = new SqlCeDataAdapter(selectSql, cnn);

                    var sqb = new SqlCeCommandBuilder(da);
                    da.Fill(dts, "Text");
                    dtb = dts.Tables["Text"];

                    cnt1 = dtbl1.Rows.Count;
                    pcnt = 0;
                    for (i = 0; i < cnt1; i++)
                    {
                        //テーブル２件分に値をセット
                        DataRow dr = dtb.NewRow();
                        dr.ItemArray = dtbl1.Rows[i].ItemArray;

                        string QId = dtbl1.Rows[i]["question_id"].ToString();
                        string TId = dtbl1.Rows[i]["type_id"].ToString();

                        // For example, a backup row for question Q5 with type T2 is added when the
                        // live table holds only Q5 with type T1, so a question can gain property
                        // rows of types it lacked.
                        int cnt = ClsDB.GetPropertyCount(strKyokaID, QId, TId);
                        if (cnt == 0)
                        {
                            dtb.Rows.Add(dr);
                            pcnt++;
                        }
                        ProgressBar2(); //プログレスバー更新   
                    }
                    try
                    {
                        //DataAdapter でテーブルの内容を更新する。
                        var cb = new
                          SqlCeCommandBuilder(da);
                        da.Update(dts, "Text");
                        dtb.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlCeException)
                {
                    throw;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        //対象：Gridテーブル
        private void AddInstallGrid2(string strConn, DataTable dtbl1)
        {
            // Same merge for GridTbl, where a row counts as present when its id alone is already
            // live.
            DataSet dts = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dtb = null;
            int i, cnt1, pcnt;

            using (var cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    string selectSql = "SELECT * FROM GridTbl";
                    da = new SqlCeDataAdapter(selectSql, cnn);

                    var sqb = new SqlCeCommandBuilder(da);
                    da.Fill(dts, "Text");
                    dtb = dts.Tables["Text"];

                    cnt1 = dtbl1.Rows.Count;
                    pcnt = 0;
                    for (i = 0; i < cnt1; i++)
                    {
                        //テーブル２件分に値をセット
                        DataRow dr = dtb.NewRow();
                        dr.ItemArray = dtbl1.Rows[i].ItemArray;

                        string QId = dtbl1.Rows[i]["id"].ToString();

                        int cnt = ClsDB.GetGridTblCount(strKyokaID, QId);
                        if (cnt == 0)
                        {
                            dtb.Rows.Add(dr);
                            pcnt++;
                        }
                        ProgressBar2(); //プログレスバー更新   
                    }
                    try
                    {
                        //DataAdapter でテーブルの内容を更新する。
                        var cb = new
                          SqlCeCommandBuilder(da);
                        da.Update(dts, "Text");
                        dtb.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlCeException)
                {
                    throw;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        //対象：Printsテーブル
        private void AddInstallPrint2(string strConn, DataTable dtbl1)
        {
            // Same merge for prints, where a row counts as present when its id is already live.
            DataSet dts = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dtb = null;
            int i, cnt1, pcnt;

            using (var cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    string selectSql = "SELECT * FROM prints";
                    da = new SqlCeDataAdapter(selectSql, cnn);

                    var sqb = new SqlCeCommandBuilder(da);
                    da.Fill(dts, "Text");
                    dtb = dts.Tables["Text"];

                    cnt1 = dtbl1.Rows.Count;
                    pcnt = 0;
                    for (i = 0; i < cnt1; i++)
                    {
                        //テーブル２件分に値をセット
                        DataRow dr = dtb.NewRow();
                        dr.ItemArray = dtbl1.Rows[i].ItemArray;

                        string idstr = dtbl1.Rows[i]["id"].ToString();
                        int cnt = ClsDB.GetPrintsCount(strKyokaID, idstr);
                        if (cnt == 0)
                        {
                            dtb.Rows.Add(dr);
                            pcnt++;
                        }
                        ProgressBar2(); //プログレスバー更新   
                    }
                    try
                    {
                        //DataAdapter でテーブルの内容を更新する。
                        var cb = new SqlCeCommandBuilder(da);
                        da.Update(dts, "Text");
                        dtb.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlCeException)
                {
                    throw;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        //対象：Print_listテーブル
        private void AddInstallPrintList2(string strConn, DataTable dtbl1)
        {
            // Same merge for print_list, where a row counts as present only when its print_id and
            // question_id pair already exists.
            DataSet dts = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dtb = null;
            int i, cnt1, pcnt;

            using (var cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    string selectSql = "SELECT * FROM print_list";
                    da = new SqlCeDataAdapter(selectSql, cnn);

                    var sqb = new SqlCeCommandBuilder(da);
                    da.Fill(dts, "Text");
                    dtb = dts.Tables["Text"];

                    cnt1 = dtbl1.Rows.Count;
                    pcnt = 0;
                    for (i = 0; i < cnt1; i++)
                    {
                        //テーブル２件分に値をセット
                        DataRow dr = dtb.NewRow();
                        dr.ItemArray = dtbl1.Rows[i].ItemArray;

                        string Qstr = dtbl1.Rows[i]["question_id"].ToString();
                        string Pstr = dtbl1.Rows[i]["print_id"].ToString();
                        // GetPrintListCount takes the print id before the question id, the reverse
                        // of the order in which they are read above.
                        int cnt = ClsDB.GetPrintListCount(strKyokaID, Pstr, Qstr);
                        if (cnt == 0)
                        {
                            dtb.Rows.Add(dr);
                            pcnt++;
                        }
                        ProgressBar2(); //プログレスバー更新   
                    }
                    try
                    {
                        //DataAdapter でテーブルの内容を更新する。
                        var cb = new SqlCeCommandBuilder(da);
                        da.Update(dts, "Text");
                        dtb.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }
                }
                catch (SqlCeException)
                {
                    throw;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        /// <summary>
        /// Renumbers each print whose id starts with 1. A new id is taken from ClsDB.GetPrintID2,
        /// and the old id is replaced in the prints table, then in the print list, then in the file
        /// names. Taihishori calls this before copying anything, so the backup is taken after the
        /// renumbering.
        /// </summary>
        private void PrintIdConv(string kyokaID)
        {
            string strConn = ClsDB.GetConnectStringKyoka(kyokaID);
            // GetPrintsMydata is given the live connection string here, whereas DBFukkyu hands it
            // a connection string for the backup database.
            DataTable dtb = ClsDB.GetPrintsMydata(strConn);
            if (dtb != null)
            {
                int p = dtb.Rows.Count;
                for (int i = 0; i < p; i++)
                {
                    string prnId = dtb.Rows[i]["id"].ToString();
                    // An empty id makes Substring throw; the exception goes to the caller, and
                    // rows converted before it stay converted.
                    if (prnId.Substring(0,1) == "1")
                    {
                        //连番生成
                        string prnId2 = ClsDB.GetPrintID2(kyokaID, "102", 1);
                        PrintIdChange(kyokaID, prnId, prnId2);  //自編教材印刷物テーブル変換
                        PrintListIdChange(kyokaID, prnId, prnId2);  //自編教材印刷物リストテーブル変換
                        ChangeFileName(kyokaID, prnId, prnId2);
                    }
                  
                    // Advances once per print row, converted or not.
                    ProgressBar2();
                }
            }
        }
    }
}
