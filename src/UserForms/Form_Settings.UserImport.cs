/*
 * Imports another user's saved data into the signed-in user's data, one subject at a time. It also
 * holds helpers that move a print from one id to another in the database and on disk.
 * buttonInport_Click drives the import. It takes the user name from the saved DATA folder and
 * treats each folder under DB as a subject. For each subject it copies the source Repository.sdf
 * to a BACK copy and reads the current highest question and print ids. It copies the Word and PNG
 * files with their ids shifted by an offset from those maxima, applies the same shift to the ids
 * in the BACK copy, and renames titles that clash. DBInport and CopyTemplateName then take rows
 * from that copy into the user's database. The strKyokaID field holds the subject being worked on
 * and is read again by buttonTest_Click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using System.Data.SqlServerCe;
using System.Security.Principal;
using System.Security.AccessControl;

using CalriTix.MyClass;


namespace CalriTix.UserForms
{
    public partial class Form_Settings : Form
    {

        /// <summary>
        /// Changes a print's id from motoID to sakiID in the prints table of the subject database
        /// named by kyokaID. A SqlCeException is shown in a message box and not rethrown, so the
        /// caller cannot tell whether the update ran.
        /// </summary>
        private void PrintIdChange(string kyokaID, string motoID, string sakiID)
        {
            //接続文字列作成
            string strConn = ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    //接続
                    cn.Open();
                    // Every row whose id equals motoID is updated. When none match, nothing
                    // changes and no error is raised.
                    string sql = "UPDATE prints SET id = @ID Where id = @MOTOID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);

                    // The parameters are collected in a list and then attached one by one. Only
                    // their names matter to the SQL, not their order.
                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@ID", sakiID));
                    prms.Add(new SqlCeParameter("@MOTOID", motoID));
                    foreach (SqlCeParameter prm in prms)
                    {
                        cmd.Parameters.Add(prm);
                    }
                    //SQLの実行
                    cmd.ExecuteNonQuery();

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn != null)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Does the same for print_list, moving each list row whose print_id is motoID over to
        /// sakiID. Errors are handled the same way as in PrintIdChange.
        /// </summary>
        private void PrintListIdChange(string kyokaID, string motoID, string sakiID)
        {
            //接続文字列作成
            string strConn = ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    //接続
                    cn.Open();
                    string sql = "UPDATE print_list SET print_id = @ID Where print_id = @MOTOID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);

                    List<SqlCeParameter> prms = new List<SqlCeParameter>();
                    prms.Add(new SqlCeParameter("@ID", sakiID));
                    prms.Add(new SqlCeParameter("@MOTOID", motoID));
                    foreach (SqlCeParameter prm in prms)
                    {
                        cmd.Parameters.Add(prm);
                    }
                    //SQLの実行
                    cmd.ExecuteNonQuery();

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn != null)
                        cn.Close();
                }
            }
        }

        /// <summary>
        /// Renames the files of a print on disk from motoID to sakiID. The folder is the print save
        /// path joined to the save folder returned for motoID. Only files whose names start with
        /// motoID are picked up.
        /// </summary>
        private void ChangeFileName(string kyokaID, string motoID, string sakiID)
        {
            //保存フォルダ
            string str1 = ClsDB.GetPathNameNew(kyokaID, "print", true);

            //ファイルSAVEフォルダ
            string str2 = ClsDB.GetSaveFolder(motoID);
            string strPath = str1 + "\\" + str2;
            try
            {
                // The current Windows account as domain and user name, given full control of each
                // file before it is moved.
                string strUser = Environment.UserDomainName + "\\" + Environment.UserName;

                // ファイルの一覧を取得
                string[] files = Directory.GetFiles(strPath + "\\", motoID + "*");
                foreach (string filename in files)
                {
                    //ファイルのアクセス権を変更する
                    try
                    {
                        // Each file is handled in its own try, so a file that cannot be changed is
                        // passed over silently and the loop goes on with the next one.
                        ClsWord.AddFileSecurity(filename, strUser,
                        FileSystemRights.FullControl, AccessControlType.Allow);

                        // Replace changes every occurrence of motoID in the full path string, not
                        // only in the file name. For example, with motoID "10200003" and sakiID
                        // "10200099", a file named 10200003.docx is moved to 10200099.docx.
                        string strPath2 = filename.Replace(motoID, sakiID);
                        //ファイル名を変更する
                        System.IO.File.Move(filename, strPath2);
                        //ファイル削除
                        System.IO.File.Delete(filename);
                    }
                    catch { }
                }
            }
            catch
            {
                // Reached only when the folder listing itself fails, for example when the folder
                // does not exist.
                MessageBox.Show("ファイル名変更エラー");
            }

         
        }

        /// <summary>
        /// Adds GridTbl rows from a database file at a fixed path into the GridTbl of the subject
        /// held in strKyokaID. A row is added only when ClsDB.GetGridTblCount reports no stored row
        /// with its id.
        /// </summary>
        private void buttonTest_Click(object sender, EventArgs e)
        {
            string dbPath = "D:\\TestPublisher\\退避テスト\\MATH_退避\\MATH\\Repository.sdf";


            // The source connection string has an empty password and is used only to read the
            // source GridTbl.
            string inConn = "Data Source=" + dbPath + ";Password=;Persist Security Info=False";

            DataSet dst = new DataSet("Update");
            SqlCeDataAdapter sda = null;
            DataTable dtt = null;
            int nrow = 0;
            int cnt = 0;


            DataTable dsIN = ClsDB.GetGridTableMydata(inConn);
            // strKyokaID is the form field that buttonInport_Click sets on each pass through its
            // subject loop, so this reads whatever subject was set last.
            string strConn = ClsDB.GetConnectStringKyoka(strKyokaID);

            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    //接続
                    cn.Open();
                    string sql = "SELECT * FROM GridTbl";
                    sda = new SqlCeDataAdapter(sql, cn);
                    // The command builder attached to the adapter generates the INSERT command
                    // that Update later uses for the added rows.
                    new SqlCeCommandBuilder(sda);
                    sda.Fill(dst, "Text");
                    dtt = dst.Tables["Text"];

                    nrow = dsIN.Rows.Count;
                    for (int i = 0; i < nrow; i++)
                    {
                        DataRow dr = dtt.NewRow();
                        // The values are copied by position, so the source and target GridTbl need
                        // the same columns in the same order.
                        dr.ItemArray = dsIN.Rows[i].ItemArray;

                        string strid = dsIN.Rows[i]["id"].ToString();
                        // The id is checked against the target subject through ClsDB, one call per
                        // source row.
                        if (ClsDB.GetGridTblCount(strKyokaID, strid) == 0)
                        {
                            dtt.Rows.Add(dr);
                            cnt++;
                        }
                    }

                    try
                    {
                        new SqlCeCommandBuilder(sda);
                        // Update writes only rows in the Added state, which here are the ones
                        // added in the loop above. AcceptChanges then marks them unchanged.
                        sda.Update(dst, "Text");
                        dtt.AcceptChanges();

                    }
                    catch
                    {
                        // Shown by the catch below.
                        throw;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn != null)
                        cn.Close();
                }

            }

        }

        /// <summary>
        /// Runs the whole import after two confirmations and a folder choice. Each subject is
        /// finished before the next begins. Any exception inside a subject shows a message and ends
        /// the import, and subjects done before it stay imported.
        /// </summary>
        private void buttonInport_Click(object sender, EventArgs e)
        {
            string strMess = "現在のマイデータに他ユーザーのデータが追加されます。" + '\n' + "同じタイトルの問題やプリントがあればタイトルに（他ユーザーID）が追加されます。";
            DialogResult ret_w = MessageBox.Show(strMess,
            "確認", MessageBoxButtons.OKCancel,
            MessageBoxIcon.Asterisk);
            if (ret_w == DialogResult.Cancel)
            {
                return;
            }

            // oldDataFolder gives the starting folder for the picker. The new-folder button is
            // hidden because an existing saved folder has to be chosen.
            folderBrowserDialog1.SelectedPath = oldDataFolder;
            folderBrowserDialog1.Description = "他ユーザーの退避フォルダを選択してください。";
            folderBrowserDialog1.ShowNewFolderButton = false;
            string strFolder;
            DialogResult ret = folderBrowserDialog1.ShowDialog();
            if (ret == DialogResult.OK)
            {
                strFolder = folderBrowserDialog1.SelectedPath;

            }
            else
            {
                return;
            }

            this.Refresh();
            // The wait cursor is put back to Default on each exit path below.
            Cursor.Current = Cursors.WaitCursor;


            // The saved folder is expected to hold a DATA folder with one folder per user and a DB
            // folder with one folder per subject.
            string dtPath1 = strFolder + "\\DATA";
            string dtUser = "";
            string[] firDirs = null;
            try
            {
                //指定した親フォルダから一つ下のフォルダ取得
                firDirs = System.IO.Directory.GetDirectories(dtPath1, "*",
                                                   System.IO.SearchOption.TopDirectoryOnly);
            }
            catch { }
            // A missing or empty DATA folder ends here. In that case GetDirectories either threw
            // into the empty catch, leaving firDirs null, or returned nothing.
            if (firDirs == null || firDirs.Length == 0)
            {
                MessageBox.Show("退避データがありません！");
                Cursor.Current = Cursors.Default;
                return;

            }
            //ユーザーフォルダを取得
            dtUser = firDirs[0];
            // Only the first entry GetDirectories returns is used. The user name is the text after
            // its last path separator, so "...\DATA\B01" gives "B01".
            int pos = dtUser.LastIndexOf(Path.DirectorySeparatorChar);
            dtUser = dtUser.Substring(pos + 1);


            DialogResult ret2 = MessageBox.Show(dtUser + "さんの データをインポートしますか？"
                , "確認", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (ret2 == DialogResult.No)
            {
                Cursor.Current = Cursors.Default;
                return;
            }






            // Each folder directly under DB is treated as a subject id, and its name is taken
            // after the last separator in the loop below.
            string dbPath = strFolder + "\\DB";
            string[] dirs = System.IO.Directory.GetDirectories(dbPath, "*",
                                                System.IO.SearchOption.TopDirectoryOnly);
            if (dirs.Length == 0)
            {
                MessageBox.Show("退避データがありません！");
                Cursor.Current = Cursors.Default;
                return;
            }


            // The signed-in user's id and local path decide where the imported data lands:
            // LocalPath\SysavelJH\<subject>\<userid>.
            string userid = Globals.ThisAddIn.UserID;       //ログインユーザーＩＤ
            //パス取得
            string localPath = Globals.ThisAddIn.LocalPath;

            //教科ループ
            for (int i = 0; i < dirs.Length; i++)
            {
                // Sets the strKyokaID field, not a local variable, so after the loop it keeps the
                // last subject processed.
                strKyokaID = dirs[i];
                //教科名取得
                int spaPos = strKyokaID.LastIndexOf(Path.DirectorySeparatorChar);
                strKyokaID = strKyokaID.Substring(spaPos + 1);


                // These hold the current highest question and print ids in the user's own
                // Repository.sdf. They are read before anything is imported so that the shift
                // offset is based on existing data only.
                int maxqid = 0;
                int maxpid = 0;
                try
                {
                    //-------------------------------------------
                    //ユーザー情報
                    //-------------------------------------------
                    //インポート元のDBをBACKフォルダへコピー
                    string inDbFile = dbPath + "\\" + strKyokaID + "\\" + dtUser + "\\Repository.sdf";
                    // The source database is copied with overwrite into the user's BACK folder.
                    // All id shifts and title renames below change this copy (inConn) and leave
                    // the saved file untouched.
                    string backFolder = localPath + "\\SysavelJH\\" + strKyokaID + "\\" + userid + "\\BACK";
                    string backDbFile = backFolder + "\\RepositoryBK.sdf";
                    if (!System.IO.Directory.Exists(backFolder))
                    {
                        System.IO.Directory.CreateDirectory(backFolder);
                    }
                    System.IO.File.Copy(inDbFile, backDbFile, true);
                    // inConn points at the BACK copy and crConn at the user's live Repository.sdf.
                    // Both have an empty password.
                    string inConn = "Data Source=" + backFolder + "\\RepositoryBK.sdf;Password=;Persist Security Info=False";
                    string myFolder = localPath + "\\SysavelJH\\" + strKyokaID + "\\" + userid;
                    string crConn = "Data Source=" + myFolder + "\\Repository.sdf;Password=;Persist Security Info=False";
                    //最大ID取得(問題)
                    maxqid = GetMaxQID(crConn);
                    //最大ID取得(プリント)
                    maxpid = GetMaxPID(crConn);

                    //-------------------------------------------
                    //問題プログラムの退避データコピー
                    //-------------------------------------------
                    string userPath = Globals.ThisAddIn.UserPath;
                    // Question Word and PNG files are copied from the saved 00000 folder into the
                    // user's folder. CopyWordPng renames each file by the same offset (maxqid
                    // minus 10200000) that DBIDHenkou later adds to the question ids.
                    string copyPath2 = userPath + "\\SysavelDB\\" + userid + "\\" + strKyokaID + "\\" + strKyokaID + "_問題\\MyData\\00000";
                    string srcPath = strFolder + "\\DATA\\" + dtUser + "\\" + strKyokaID + "\\" + strKyokaID + "_問題\\MyData\\00000";
                    // A non-empty return is an exception message from the copy, and it ends the
                    // whole import.
                    string msg = CopyWordPng(srcPath, copyPath2, maxqid);

                    if (msg != "")
                    {
                        MessageBox.Show(msg);
                        MessageBox.Show("Word問題データのコピーエラーです！");
                        Cursor.Current = Cursors.Default;
                        return;

                    }

                    //-------------------------------------------
                    //プリントプログラムの退避データコピー
                    //-------------------------------------------

                    copyPath2 = userPath + "\\SysavelDB\\" + userid + "\\" + strKyokaID + "\\" + strKyokaID + "_プリント\\MyData\\00000";
                    srcPath = strFolder + "\\DATA\\" + dtUser + "\\" + strKyokaID + "\\" + strKyokaID + "_プリント\\MyData\\00000";
                    // Print files use the print maximum, so their names line up with the print ids
                    // that DBPrintIDHenkou shifts.
                    msg = CopyWordPng(srcPath, copyPath2, maxpid);

                    if (msg != "")
                    {
                        MessageBox.Show(msg);
                        MessageBox.Show("Wordプリントデータのコピーエラーです！");
                        Cursor.Current = Cursors.Default;
                        return;

                    }


                    //-------------------------------------------
                    // マイプリントのコピー
                    //-------------------------------------------

                    copyPath2 = userPath + "\\SysavelDB\\" + userid + "\\" + strKyokaID + "\\" + strKyokaID + "_マイプリント";
                    srcPath = strFolder + "\\DATA\\" + dtUser + "\\" + strKyokaID + "\\" + strKyokaID + "_マイプリント";


                    progressBar2.Visible = true;

                    // The saved my-print folder is copied into the user's my-print folder. The
                    // progress bar is shown only while this runs.
                    CopyDirectory(srcPath + "\\", copyPath2 + "\\", true);

                    progressBar2.Visible = false;




                    //-------------------------------------------
                    // インポートする
                    //-------------------------------------------

                    //ID変更
                    DBIDHenkou(inConn, maxqid);
                    // This and the question shift just above run on the BACK copy before the
                    // titles are compared and rows are imported, so what DBInport reads already
                    // carries the shifted ids.
                    DBPrintIDHenkou(inConn, maxpid);
                    //問題タイトル変更する
                    //プリントタイトル変更する
                    UpdateQTitle(dtUser, inConn, crConn);
                    // Prints and grid titles are compared with the live database in the same way
                    // as questions. Clashing titles in the copy get "(user)" added, where user is
                    // the saved user name dtUser.
                    UpdatePTitle(dtUser, inConn, crConn);
                    UpdateGTitle(dtUser, inConn, crConn);

                    //INポート
                    DBInport(inConn, crConn);

                    //Name.sdf,Teimplates.sdfインポート
                    string dbPath1 = strFolder + "\\DB\\" + strKyokaID + "\\" + dtUser;

                    //問題　プログラム
                    CopyTemplateName(strKyokaID, dbPath1, inConn, crConn, 1);

                    //プリント　プログラム
                    CopyTemplateName(strKyokaID, dbPath1, inConn, crConn, 2);



                    //データベースの圧縮
                    string sCkyozaiId = Globals.ThisAddIn.CurrentKyokaID;
                    // DbMarge works on Globals.ThisAddIn.CurrentKyokaID, so that value is briefly
                    // switched to the imported subject and then restored.
                    Globals.ThisAddIn.CurrentKyokaID = strKyokaID;
                    ClsDB.DbMarge();
                    Globals.ThisAddIn.CurrentKyokaID = sCkyozaiId;


                }
                catch (Exception ex)
                {
                    // Any exception in a subject ends the whole import here. Subjects finished in
                    // earlier passes are not undone.
                    MessageBox.Show(ex.Message);
                    MessageBox.Show("インポートエラーです！");
                    Cursor.Current = Cursors.Default;
                    return;

                }





            }


            // Reached only when every subject folder has gone through without an exception.
            Cursor.Current = Cursors.Default;
            MessageBox.Show("インポート完了しました！");

        }
        //------------------------------------------------------------------------------
        // ＤＢ Repository.sdfのＩＤを最大値だけ足す
        //------------------------------------------------------------------------------
        private void DBIDHenkou(string strConn, int maxid)
        {
            // The offset is the current maximum minus 10200000. With maxid 10200120, addid is 120
            // and the shift runs. With a maximum of 10200000 or less, addid is not positive and
            // the method does nothing.
            int addid = maxid - 10200000;
            if (addid > 0)
            {
                //接続生成 ( connection )
                using (SqlCeConnection cn = new SqlCeConnection(strConn))
                {
                    try
                    {
                        AddidTabele(strConn, "questions", addid);

                        cn.Open();  //接続

                        // Every GridTbl id at or below 10299999 gets the offset added, so 10200005
                        // becomes 10200125. Ids above that bound are left as they are.
                        string sql = "UPDATE GridTbl SET id = id + " + addid.ToString() + " Where id <= 10299999";

                        //SqlCommand 生成 ( command )
                        SqlCeCommand cmd = new SqlCeCommand(sql, cn);

                        //Sql  実行
                        cmd.ExecuteNonQuery();
                        cmd.Dispose();


                        // Question ids held in property_values get the same offset and bound, so
                        // they still point at the shifted questions.
                        sql = "UPDATE property_values SET question_id = question_id + " + addid.ToString() + " Where question_id <= 10299999";

                        //SqlCommand 生成 ( command )
                        SqlCeCommand cm2 = new SqlCeCommand(sql, cn);

                        //Sql  実行
                        cm2.ExecuteNonQuery();
                        cm2.Dispose();

                        // print_list question_id is shifted to match as well. The print_id column
                        // is handled by DBPrintIDHenkou.
                        sql = "UPDATE print_list SET question_id = question_id + " + addid.ToString() + " Where question_id <= 10299999";

                        //SqlCommand 生成 ( command )
                        SqlCeCommand cm3 = new SqlCeCommand(sql, cn);

                        //Sql  実行
                        cm3.ExecuteNonQuery();
                        cm3.Dispose();

                    }
                    catch (SqlCeException)
                    {
                        // The caller shows the error and stops the import, so that no half-shifted
                        // ids are added.
                        throw;
                    }
                    finally
                    {
                        //接続を閉じる
                        if (cn != null)
                            cn.Close();
                    }

                }


            }
        }


        //------------------------------------------------------------------------------
        // ＤＢ Repository.sdfのプリントＩＤを値だけ足す
        //------------------------------------------------------------------------------
        private void DBPrintIDHenkou(string strConn, int maxid)
        {
            // The print ids get the same offset rule as in DBIDHenkou, computed from the print
            // maximum instead of the question maximum.
            int addid = maxid - 10200000;
            if (addid > 0)
            {
                //接続生成 ( connection )
                using (SqlCeConnection cn = new SqlCeConnection(strConn))
                {
        
                        try
                        {
                            AddidTabele(strConn, "prints", addid);

                            cn.Open();  //接続

                            // Only print_list is updated directly here, with the same 10299999
                            // bound. The prints table itself goes through AddidTabele with the
                            // offset.
                            string sql = "UPDATE print_list SET print_id = print_id + " + addid.ToString() + " Where print_id <= 10299999";


                            //SqlCommand 生成 ( command )
                            SqlCeCommand cmd = new SqlCeCommand(sql, cn);

                            //Sql  実行
                            cmd.ExecuteNonQuery();
                            cmd.Dispose();



                        }
                        catch (SqlCeException)
                        {
                            // As in DBIDHenkou: the caller shows the error and stops the import.
                            throw;
                        }
                        finally
                        {
                            //接続を閉じる
                            if (cn != null)
                                cn.Close();
                        }


                }


            }
        }


        //------------------------------------------------------------------------------
        // インポート(問題とプリントを列挙）
        //------------------------------------------------------------------------------
        private void DBInport(string strConn, string connectString)
        {

            //問題、プログラムデータインポート
            System.Data.DataTable inMondaiDt = ClsDB.GetMondaiMydata(strConn);
            // Each fetch from the BACK copy may return null, and that group is then skipped. The
            // groups run in this order: questions, properties, grid, prints, then print lists.
            if (inMondaiDt != null)
            {
                progressBar2.Visible = true;
                AddInstallMondai2(connectString, inMondaiDt);
                progressBar2.Visible = false;
            }


            //問題、プロパティーデータインポート 2015.01.30
            System.Data.DataTable inPropatyDt = ClsDB.GetPropertyMydata(strConn);
            if (inPropatyDt != null)
            {
                progressBar2.Visible = true;
                AddInstallPropaty2(connectString, inPropatyDt);
                progressBar2.Visible = false;
            }

            //GRIDインポート 2015.01.30
            System.Data.DataTable inGridDt = ClsDB.GetGridTableMydata(strConn);
            if (inGridDt != null)
            {
                progressBar2.Visible = true;
                AddInstallGrid2(connectString, inGridDt);
                progressBar2.Visible = false;
            }

            //プリントデータインポート
            System.Data.DataTable inPrintsDt = ClsDB.GetPrintsMydata(strConn);
            // Prints come before print_list, and questions come before both, so the list rows are
            // added after the rows they refer to.
            if (inPrintsDt != null)
            {
                progressBar2.Visible = true;
                AddInstallPrint2(connectString, inPrintsDt);
                progressBar2.Visible = false;
            }

            //プリントリストデータインポート
            System.Data.DataTable inPrintListDt = ClsDB.GetPrintListMydata(strConn);
            if (inPrintListDt != null)
            {
                progressBar2.Visible = true;
                AddInstallPrintList2(connectString, inPrintListDt);
                progressBar2.Visible = false;
            }

        }


        //------------------------------------------------------------------------------
        // Templates.sdfのIDと比較して同じＩＤなら追加しない　2015.01.28
        //------------------------------------------------------------------------------
        private void CopyTemplateName(string strKyokaId,string copyPath, string inConn, string outConn,int sw)
        {
            //Name.sdf・Teimplates.sdf データベースからデータテーブルの取得
            DataTable dt1,dt2;
            // Copies template rows (sw 1) or name rows (sw 2) from the imported database into the
            // user's database. Each added row gets a new id and sort order above the current
            // maxima, and its file is copied as well.
            string strid = "";
            string strTitle = "";
            string strPath = "";
            string strid2 = "";
            string strTitle2 = "";
            string strPath2 = "";
            string strSort = "";
            // maxid and maxsort start at 0. With an empty target table, the first added row gets
            // id 1 and sort 1.
            int maxsort = 0;
            int maxid = 0;
            if (sw == 1)
            {
                //問題プログラム
                dt1 = ClsDB.GetTemplatesdata(inConn);
                dt2 = ClsDB.GetTemplatesdata(outConn);
            }
            else
            {
                //プリントプログラム
                dt1 = ClsDB.GetNamesdata(inConn);
                dt2 = ClsDB.GetNamesdata(outConn);
            }


            // dt1 holds the imported rows and dt2 the user's existing rows.
            int nrow1 = dt1.Rows.Count;
            int nrow2 = dt2.Rows.Count;
            // Finds the highest numeric id and sort among the existing rows. Values that do not
            // parse as integers are ignored.
            for (int i = 0; i < nrow2; i++)
            {
                strid2 = dt2.Rows[i]["id"].ToString();
                strSort = dt2.Rows[i]["sort"].ToString();
                int sort = 0;
                int itid2 = 0;
                //教科IDに加算して最大値を取得
                if (int.TryParse(strid2,out itid2))
                {
                    if (itid2 > maxid)
                    {
                        maxid = itid2;
                    }
                }

                // For example, existing ids 1 to 5 with sorts up to 7 give maxid 5 and maxsort 7.
                if (int.TryParse(strSort, out sort))
                {
                    if (sort > maxsort)
                    {
                        maxsort = sort;
                    }
                }
            }


            // Each imported row is compared with every existing row by id. Its own id is never
            // reused, and it always gets maxid plus one.
            for (int ii = 0; ii < nrow1; ii++)
            {
                strid = dt1.Rows[ii]["id"].ToString();
                strTitle = dt1.Rows[ii]["title"].ToString();
                strPath = dt1.Rows[ii]["path"].ToString();
                // sameid records whether any existing row had the same id, so that rows with no
                // match at all are added after the inner loop.
                int sameid = 0;
                //同じIDが無いか検索する
                for (int i = 0; i < nrow2; i++)
                {
                    strid2 = dt2.Rows[i]["id"].ToString();
                    strTitle2 = dt2.Rows[i]["title"].ToString();
                    strPath2 = dt2.Rows[i]["path"].ToString();
                    // Ids are compared as strings, so "3" and "03" count as different.
                    if (strid == strid2)
                    {
                        // A row is added only when no existing row has the same ID, or when a row
                        // with the same ID has a different title or path. Rows with the same ID,
                        // title and path are not inserted.
                        sameid = 1;
                        //タイトル・パスが同じならスキップ
                        if (strTitle == strTitle2)
                        {
                            //違うパスならば、フォルダーが違うのでタイトルに
                            if (strPath != strPath2)
                            {
                                // The title gets the "-2" suffix, and the row is added under it
                                // with its files.
                                strTitle = strTitle + "-2";
                                // Continuing the example above, an imported row with id 3, the
                                // same title and another path is stored as id 6, sort 8, with "-2"
                                // added to its title.
                                maxid++;
                                maxsort++;
                                TemplateNameADD(outConn, maxid, strTitle, strPath, maxsort, sw);
                                CopyNameWordPng(copyPath, strPath, strKyokaId, sw);
                            }
                        }
                        else
                        {
                            //違うタイトルならば新規追加
                            maxid++;
                            maxsort++;
                            TemplateNameADD(outConn, maxid, strTitle, strPath, maxsort, sw);
                            CopyNameWordPng(copyPath, strPath, strKyokaId,sw);
                        }
                    }

                }
                // No existing row shared the id, so the row is added as it stands under the next
                // id and sort.
                if (sameid == 0)
                {
                    maxid++;
                    maxsort++;
                    TemplateNameADD(outConn, maxid, strTitle, strPath, maxsort, sw);
                    CopyNameWordPng(copyPath, strPath, strKyokaId, sw);
       
                }
            }
        }


        //--------------------------------------------------------------------
        // Templates.sdf・Name.sdfにテンプレート情報をINSERTする
        //--------------------------------------------------------------------
        private void TemplateNameADD(string strConn, int maxid, string strTitle
                                            , string strPath, int sort,int sw)
        {
            // sw 1 writes to the Templates table and any other value writes to names. The same
            // choice is made in CopyTemplateName and CopyNameWordPng.
            string strTB = "";
            if (sw == 1)
            {
                strTB = "Templates";    //問題テンプレート
            }
            else
            {
                strTB="names";          //プリントテンプレート
            }

            try
            {

                using (SqlCeConnection cn = new SqlCeConnection(strConn))
                {
                    cn.Open();

                    //登録処理
                    string sql = "INSERT INTO " + strTB + " (id, title, path, sort, created, modified) ";
                    // Only the table name is built into the SQL text. Every column value goes in
                    // as a parameter.
                    sql += "VALUES (@QID, @TITLE, @PATH, @SORT, @CREATED, @MODIFIED)";

                    SqlCeCommand cmd1 = new SqlCeCommand(sql, cn);

                    List<SqlCeParameter> prms1 = new List<SqlCeParameter>();

                    // maxid and sort come from CopyTemplateName, which raises them before each
                    // call. The id is not checked here against existing rows.
                    prms1.Add(new SqlCeParameter("@QID", maxid));
                    prms1.Add(new SqlCeParameter("@TITLE", strTitle));
                    prms1.Add(new SqlCeParameter("@PATH", strPath));
                    prms1.Add(new SqlCeParameter("@SORT", sort));
                    // created and modified both take the current local time.
                    prms1.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                    prms1.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));

                    foreach (SqlCeParameter prm in prms1)
                    {
                        cmd1.Parameters.Add(prm);
                    }
                    //SQLの実行
                    cmd1.ExecuteNonQuery();
                    cmd1.Dispose();
                }  
                
            }
            catch (SqlCeException ex)
            {
                // An insert failure is shown and swallowed, so CopyTemplateName still copies the
                // file for a row that was not inserted.
                MessageBox.Show(ex.Message);
            }

        }


        //------------------------------------------------------------------------------
        // 教科の問題テンプレートＰＮＧ・Wordをコピー
        //------------------------------------------------------------------------------
        private void CopyNameWordPng(string strPath,string strFileName,string strKyokaID,int sw)
        {
            string localPath = Globals.ThisAddIn.LocalPath; //ローカルファイルパス
            string userid = Globals.ThisAddIn.UserID;       //ログインユーザーＩＤ

            // The stored path has "{root}" removed and LocalPath put in front. Only its file name
            // and base name are used below.
            string strFile = strFileName.Replace("{root}","");
            strFile = localPath + strFile;
            string strFileN = System.IO.Path.GetFileNameWithoutExtension(strFile);

            string wtb = "";
            if (sw == 1)
            {
                wtb = "templates";
            }
            else
            {
                wtb = "names";
            }
            // Files are read from the templates or names folder under the saved subject folder
            // given in strPath.
            string srcPath = strPath + "\\" + wtb;

            // Each file goes to two places: the user's own folder under the subject, and the
            // subject-level folder shared by users.
            string copyPath2 = localPath + "\\SysavelJH\\" + strKyokaID + "\\" + userid + "\\" + wtb;
 
            string copyPath3 =  localPath + "\\SysavelJH\\" + strKyokaID + "\\" + wtb;


            string fileNm = System.IO.Path.GetFileName(strFile);
            string inFileName = srcPath + "\\" + fileNm;
            string outFileName = copyPath2 + "\\" + fileNm;
            // File.Copy overwrites existing files but does not create folders, so both destination
            // folders must already exist. Otherwise the exception reaches the import loop and ends
            // the import.
            System.IO.File.Copy(inFileName, outFileName, true);
            string outFileName2 = copyPath3 + "\\" + fileNm;
            System.IO.File.Copy(inFileName, outFileName2, true);
 


            //ＰＮＧをコピーする
            if (sw == 2)
            {
                //0-76
                fileNm = strFileN + "-0.png";
                // Only name rows (sw 2) also get their PNG, named after the Word file's base name
                // with "-0.png" added, so a.docx gives a-0.png.
                inFileName = srcPath + "\\" + fileNm;
                outFileName = copyPath2 + "\\" + fileNm;
                System.IO.File.Copy(inFileName, outFileName, true);
                outFileName2 = copyPath3 + "\\" + fileNm;
                System.IO.File.Copy(inFileName, outFileName2, true);

            }


        }


        //------------------------------------------------------------------------------
        // 教科の単元のテンプレートのコピー（Word・ＰＮＧ）
        //------------------------------------------------------------------------------
        private string CopyWordPng(string motopath,string sakiPath,int maxid)
        {
            // Returns an empty string when every copy succeeds. Otherwise it returns the message
            // of the first exception, and files copied before it stay in place.
            string strMess = "";
            try
            {
                string files = "";
                string name1 = "";
                string strid = "";
                string newid = "";
                //移行フォルダ内のファイル取得
                int addid = maxid - 10200000;
                // Only the top level of motopath is listed. A missing folder throws here and comes
                // back as the returned message.
                foreach (string fileName in
                System.IO.Directory.GetFiles(motopath, "*",
                    System.IO.SearchOption.TopDirectoryOnly))
                {
                    files = fileName;
                    files = System.IO.Path.GetFileName(files);
                    // The first eight characters of the file name are read as the numeric ID. A name
                    // shorter than eight characters throws, and the catch turns that into the
                    // returned message, which stops the rest of the copy.
                    strid = files.Substring(0, 8);
                    int intid;
                    // Files whose first eight characters are not a number are skipped and never
                    // copied.
                    if (int.TryParse(strid,out intid))
                    {
                        // The id is shifted by maxid minus 10200000. With maxid 10200050 the
                        // offset is 50, so "10200003.docx" is copied as "10200053.docx".
                        intid = intid + addid;

                        newid = intid.ToString();
                        // Replace swaps every occurrence of the eight-character id in the name,
                        // not only the leading one.
                        name1 = files.Replace(strid, newid);
                        string inFileName = motopath + "\\" + files;
                        string outFileName = sakiPath + "\\" + name1;
                        //ファイルごとにコピーする
                        System.IO.File.Copy(inFileName, outFileName, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is handed back so that buttonInport_Click can show it and
                // stop.
                return ex.Message;
            }
            return strMess;
        }


        //------------------------------------------------------------------------------
        // 問題と同じタイトルがある場合問題タイトルを変更
        //------------------------------------------------------------------------------
        private void UpdateQTitle(string userid, string incnn, string crcnn)
        {
            //接続文字列作成　インポートする元なので
            DataSet dst = new DataSet("mondai");
            // dt stays null if the read fails. The message box is then the only sign of the
            // failure.
            SqlCeDataAdapter sda;
            DataTable dt = null;
            using (SqlCeConnection cn = new SqlCeConnection(incnn))
            {
                try
                {
                    //接続
                    cn.Open();
                    // Only the id and title are read from the imported copy. Title is then read
                    // back as "title", which works because DataTable column lookup falls back to a
                    // case-insensitive match.
                    string sql = "SELECT id, Title FROM questions";
                    sda = new SqlCeDataAdapter(sql, cn);
                    sda.Fill(dst, "Question");
                    dt = dst.Tables["Question"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn != null)
                        cn.Close();
                }
                //IDとタイトルを取得する
                int dtrow = dt.Rows.Count;
                // The loop runs after the reading connection is closed. QTitleUpdate opens its own
                // connection for each renamed row.
                for (int i = 0; i < dtrow; i++)
                {
                    string dtid = dt.Rows[i]["id"].ToString();
                    string dttitle = dt.Rows[i]["title"].ToString();

                    //取得したタイトルを保存先のファイルから検索する
                    int ret = GetQSameTitle(crcnn, dttitle);
                    // A count above zero from GetQSameTitle means the live database already has
                    // this title.
                    if (ret > 0)
                    {
                        //同じタイトルが見つかれば問題タイトルを修正して保存する
                        string strNewTitle = dttitle + "(" + userid + ")";
                        // For example, "Fractions" with saved user "B01" becomes "Fractions(B01)".
                        // Only the imported copy is changed.
                        QTitleUpdate(incnn, dtid, strNewTitle);
                    }
                }
            }
        }


        //------------------------------------------------------------------------------
        // プリントと同じタイトルがある場合プリントタイトルを変更
        //------------------------------------------------------------------------------
        private void UpdatePTitle(string userid, string incnn, string crcnn)
        {
            //接続文字列作成　インポートする元なので
            DataSet dst2 = new DataSet("purint");
            SqlCeDataAdapter sda2;
            DataTable dt2 = null;
            using (SqlCeConnection cn2 = new SqlCeConnection(incnn))
            {
                try
                {
                    //接続
                    cn2.Open();
                    // Same steps as UpdateQTitle, applied to the prints table.
                    string sql = "SELECT id, Title FROM prints";
                    sda2 = new SqlCeDataAdapter(sql, cn2);
                    sda2.Fill(dst2, "Prints");
                    dt2 = dst2.Tables["Prints"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn2 != null)
                        cn2.Close();
                }
                //IDとタイトルを取得する
                int dtrow = dt2.Rows.Count;
                for (int i = 0; i < dtrow; i++)
                {
                    string dtid = dt2.Rows[i]["id"].ToString();
                    string dttitle = dt2.Rows[i]["title"].ToString();

                    //取得したタイトルを保存先のファイルから検索する
                    int ret = GetPSameTitle(crcnn, dttitle);
                    if (ret > 0)
                    {
                        //同じタイトルが見つかればプリントタイトルを修正して保存する
                        
                        string strNewTitle = dttitle + "(" + userid + ")";
                        // The renamed print title is written to the imported copy, so the user's
                        // own prints keep their titles.
                        PTitleUpdate(incnn, dtid, strNewTitle);
                    }
                }
            }
        }

        //------------------------------------------------------------------------------
        // グリッドと同じタイトルがある場合グリッドタイトルを変更
        //------------------------------------------------------------------------------
        private void UpdateGTitle(string userid, string incnn, string crcnn)
        {
            //接続文字列作成　インポートする元なので
            DataSet dst2 = new DataSet("gurid");
            SqlCeDataAdapter sda2;
            DataTable dt2 = null;
            using (SqlCeConnection cn2 = new SqlCeConnection(incnn))
            {
                try
                {
                    //接続
                    cn2.Open();
                    // Same steps again for GridTbl titles, using GetGSameTitle and GTitleUpdate.
                    string sql = "SELECT id, Title FROM GridTbl";
                    sda2 = new SqlCeDataAdapter(sql, cn2);
                    sda2.Fill(dst2, "GridTbl");
                    dt2 = dst2.Tables["GridTbl"];
 
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //切断
                    if (cn2 != null)
                        cn2.Close();
                }
                //IDとタイトルを取得する
                int dtrow = dt2.Rows.Count;
                for (int i = 0; i < dtrow; i++)
                {
                    string dtid = dt2.Rows[i]["id"].ToString();
                    string dttitle = dt2.Rows[i]["title"].ToString();

                    //取得したタイトルを保存先のファイルから検索する
                    int ret = GetGSameTitle(crcnn, dttitle);
                    if (ret > 0)
                    {
                        //同じタイトルが見つかればグリッドタイトルを修正して保存する
                        string strNewTitle = dttitle + "(" + userid + ")";
                        // The grid row's title in the imported copy gets the "(user)" suffix.
                        GTitleUpdate(incnn, dtid, strNewTitle);
                    }
                }
            }
        }


        //--------------------------------------------------------------------
        // 問題タイトルを変更する　名称変更
        //--------------------------------------------------------------------
        private void QTitleUpdate(string strConn, string qid, string qtitle)
        {
            // Sets one question's title in the database given by strConn. Failures are shown and
            // swallowed, and the import goes on.
            try
            {
                
                using (SqlCeConnection cn = new SqlCeConnection(strConn))
                {
                    //接続
                    cn.Open();
                    //更新処理
                    string sql = "UPDATE questions SET title = @TITLE";
                    // The id is added to the SQL text as it stands, so it has to be a plain
                    // numeric id such as the one read from the questions table. The title itself
                    // is a parameter.
                    sql += " Where id = " + qid;

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", qtitle));
                    //SQLの実行
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }

               

            }
            catch (SqlCeException ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        //--------------------------------------------------------------------
        // プリントタイトルを変更する　名称変更
        //--------------------------------------------------------------------
        private void PTitleUpdate(string strConn, string pid, string ptitle)
        {
            // Sets one print's title in the same way as QTitleUpdate, and handles errors the same
            // way.
            try
            {
                using (SqlCeConnection cn = new SqlCeConnection(strConn))
                {
                    //接続
                    cn.Open();
                    //更新処理
                    string sql = "UPDATE prints SET title = @TITLE";
                    // As in QTitleUpdate, pid goes into the SQL text as it stands and must be the
                    // numeric id read from prints.
                    sql += " Where id = " + pid;

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", ptitle));
                    //SQLの実行
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (SqlCeException ex)
            {
                MessageBox.Show(ex.Message);
            }

        }
    }



}
