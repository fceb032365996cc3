/*
 * Converts data saved in an older folder and database layout into a new layout, and supplies the
 * SQL Server Compact lookups used while importing: maximum ids, duplicate-title counts, a title
 * update and a bulk id shift. OldVerInport runs OldCopy once per chosen subject. OldCopy builds a
 * folder tree under the target folder's NEW folder, copies files with MyFilesCopy and
 * CopyDirectory, copies Repository.sdf, and then rewrites that copy with DbConvID followed by
 * ChangeCategory. ChangeCategory fills the shared aryCategory and maxAry fields through
 * ReadCategoryFile and looks codes up with GetCategory, so those two fields must be loaded before
 * GetCategory is used. Most methods catch SqlCeException, show its message and return a default,
 * while AddidTabele passes errors on to its caller.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using System.Data.SqlServerCe;
using System.Data.Common;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.Drawing.Printing;
using System.Printing.Interop;

namespace CalriTix.UserForms
{
    public partial class Form_Settings : Form
    {
        /// <summary>
        /// Sets the title of the GridTbl row whose id equals gid; a null title or id is sent as an
        /// empty string. A database error is shown in a message box and not passed on, so the
        /// caller cannot tell whether the update happened. A gid that matches no row changes
        /// nothing and shows no message.
        /// </summary>
        private void GTitleUpdate(string strConn, string gid, string gtitle)
        {
            using (SqlCeConnection con = new SqlCeConnection(strConn))
            {
                try
                {
                    con.Open();
                    string strSqlCmd = "UPDATE GridTbl SET title = @title Where id = @id";
                    SqlCeCommand command = new SqlCeCommand(strSqlCmd, con);
                    command.Parameters.AddWithValue("@title", gtitle ?? "");
                    command.Parameters.AddWithValue("@id", gid ?? "");
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    if (con != null)
                    {
                        con.Close();
                    }
                }
            }
        }

        /// <summary>
        /// max 問題NOの取得
        /// </summary>
        private int GetMaxQID(string cnnString)
        {
            // Starts at 10200000, which is also what the caller gets when the table has no id up
            // to 10299999 or when the query fails, since the catch only shows the message. Only
            // ids up to 10299999 are considered, so with ids 10200005 and 12000001 present the
            // result is 10200005.
            int lResult = 10200000;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    //idをIntに変換
                    string strSqlCmd = "SELECT Max(id) FROM questions Where id <= 10299999";
                    SqlCeCommand cmd = new SqlCeCommand(strSqlCmd, cnn);
                    // Max over no rows yields DBNull rather than null, which is why the result is
                    // compared with DBNull.Value.
                    object objResult = cmd.ExecuteScalar();
                    if (objResult == System.DBNull.Value)
                    {
                        lResult = 10200000;
                    }
                    else
                    {
                        // The direct cast expects the id column to come back as an int; any other
                        // type throws InvalidCastException, which the SqlCeException catch below
                        // does not handle.
                        lResult = (int)objResult;
                    }
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    cnn.Close();
                }
            }
            return lResult;
        }
        /// <summary>
        /// max プリントNOの取得
        /// </summary>
        private int GetMaxPID(string cnnString)
        {
            // Works like GetMaxQID, but for the prints table: returns the largest id up to
            // 10299999, or 10200000 when there is none or the query fails.
            int lResult = 10200000;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    //idをIntに変換
                    string strSqlCmd = "SELECT Max(id) FROM prints  Where id <= 10299999";
                    SqlCeCommand cmd = new SqlCeCommand(strSqlCmd, cnn);

                    object objResult = cmd.ExecuteScalar();
                    if (objResult == System.DBNull.Value)
                    {
                        lResult = 10200000;
                    }
                    else
                    {
                        lResult = (int)objResult;
                    }
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    cnn.Close();
                }
            }
            return lResult;
        }
        /// <summary>
        /// 問題で同じタイトルがあるか
        /// </summary>
        private int GetQSameTitle(string cnnString, string title)
        {
            // Returns how many questions rows have exactly this title, so 0 means the title is
            // free and any positive value means it is taken. On a database error the message is
            // shown and 0 is returned, which the caller cannot tell apart from no match.
            int lResult = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // An empty or null title is compared as an empty string, which matches rows
                    // whose title is an empty string but not rows where it is NULL.
                    string strSqlCmd = "SELECT count(title) FROM questions Where title = @title";
                    SqlCeCommand cmd = new SqlCeCommand(strSqlCmd, cnn);
                    cmd.Parameters.AddWithValue("@title", title ?? "");
                    object objResult = cmd.ExecuteScalar();
                    if (objResult == System.DBNull.Value)
                    {
                        lResult = 0;
                    }
                    else
                    {
                        lResult = (int)objResult;
                    }
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    cnn.Close();
                }
            }
            return lResult;
        }
        /// <summary>
        /// プリントで同じタイトルがあるか
        /// </summary>
        private int GetPSameTitle(string cnnString, string title)
        {
            // Counts prints rows with exactly this title, with the same null handling as
            // GetQSameTitle and the same result of 0 on error.
            int lResult = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string strSqlCmd = "SELECT count(title) FROM prints Where title = @title";
                    SqlCeCommand cmd = new SqlCeCommand(strSqlCmd, cnn);
                    cmd.Parameters.AddWithValue("@title", title ?? "");
                    object objResult = cmd.ExecuteScalar();
                    if (objResult == System.DBNull.Value)
                    {
                        lResult = 0;
                    }
                    else
                    {
                        lResult = (int)objResult;
                    }
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    cnn.Close();
                }
            }
            return lResult;
        }
        /// <summary>
        /// グリッドで同じタイトルがあるか
        /// </summary>
        private int GetGSameTitle(string cnnString, string title)
        {
            // Counts GridTbl rows with exactly this title, following the same rules as
            // GetQSameTitle.
            int lResult = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string strSqlCmd = "SELECT count(title) FROM GridTbl Where title = @title";
                    SqlCeCommand cmd = new SqlCeCommand(strSqlCmd, cnn);
                    cmd.Parameters.AddWithValue("@title", title ?? "");
                    object objResult = cmd.ExecuteScalar();
                    if (objResult == System.DBNull.Value)
                    {
                        lResult = 0;
                    }
                    else
                    {
                        lResult = (int)objResult;
                    }
                }
                catch (SqlCeException w)
                {
                    MessageBox.Show(w.Message);
                }
                finally
                {
                    cnn.Close();
                }
            }
            return lResult;
        }

        /// <summary>
        /// Adds addvalue to every id up to 10299999 in the named table and writes the new ids back
        /// through a data adapter whose update commands come from SqlCeCommandBuilder. Ids above
        /// 10299999 are left as they are. With addvalue 100, ids 10200005 and 10200003 become
        /// 10200105 and 10200103.
        /// </summary>
        private void AddidTabele(string strconn, string strtable, int addvalue)
        {
            DataSet dst = new DataSet("Update");
            SqlCeDataAdapter sda = null;
            DataTable dt = null;
            int intR;
            using (SqlCeConnection con = new SqlCeConnection(strconn))
            {
                try
                {
                    // The adapter writes rows back in table order, so with a positive addvalue the
                    // highest id moves first. Each new id is then above every id not yet moved,
                    // and no update gives a row an id that another row still holds.
                    string strSqlCmd = "SELECT id FROM " + strtable + " Where id <= 10299999 Order by id DESC";
                    con.Open();

                    sda = new SqlCeDataAdapter(strSqlCmd, con);
                    SqlCeCommandBuilder sqlBldr = new SqlCeCommandBuilder(sda);
                    sda.Fill(dst, "Text");
                    dt = dst.Tables["Text"];

                    for (intR = 0, intR = 0; intR < dt.Rows.Count; intR++)
                    {
                        string t = dt.Rows[intR]["id"].ToString();
                        int newid = int.Parse(t) + addvalue;
                        dt.Rows[intR]["id"] = newid.ToString();
                    }

                    // An error during the write-back, after which some rows may already hold their
                    // new ids and others not, goes on to the caller, which reports it and stops the
                    // import before any of these rows are added.
                    try
                    {
                        new SqlCeCommandBuilder(sda);
                        sda.Update(dst, "Text");
                        dt.AcceptChanges();
                    }
                    catch
                    {
                        throw;
                    }

                }
                catch (SqlCeException)
                {
                    // Only SqlCeException is caught here, and it is rethrown. Other exceptions,
                    // such as a FormatException from int.Parse, also reach the caller. In either
                    // case the finally closes the connection.
                    throw;
                }
                finally
                {
                    if (con != null)
                    {
                        con.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Converts the math subject, the science subject or both. The result is the value from the
        /// last OldCopy run, or 0 when neither flag is set. Because OldCopy returns 0 whenever it
        /// ends without an exception, this method returns 0 in every normal case.
        /// </summary>
        private int OldVerInport(string targetFolder, bool mathf, bool sciencef)
        {
            int lResult = 0;
            // Math runs before science. Both runs share the NEW, DATA, DB and user folders, but
            // each subject writes only into its own subject folders.
            if (mathf == true) lResult = OldCopy(targetFolder, "MATH");
            if (sciencef == true) lResult = OldCopy(targetFolder, "SCIENCE");
            return lResult;
        }

        /// <summary>
        /// Builds the new layout for one subject under targetFolder\NEW and copies that subject's
        /// saved data into it from targetFolder\&lt;Kyoka&gt;_退避. Files are handled first, then
        /// Repository.sdf is copied and converted in place. Nothing here catches exceptions, so a
        /// missing source folder or database file stops the conversion at that step and leaves the
        /// folders created so far.
        /// </summary>
        private int OldCopy(string targetFolder, string Kyoka)
        {
            int lResult = 0;
            // The user id names folders at two levels in opposite orders:
            // NEW\DATA\<user>\<subject> for files and NEW\DB\<subject>\<user> for the database.
            string sUserID = Globals.ThisAddIn.UserID;
            string sUserFolder = Globals.ThisAddIn.LocalPath;

            // Each level is checked and created from the top down. The existence checks let the
            // method run again over a folder tree that is already there.
            string SysavelFolder = targetFolder + "\\NEW";

            if (!System.IO.Directory.Exists(SysavelFolder))
            {
                System.IO.Directory.CreateDirectory(SysavelFolder);
            }

            string DataFolder = SysavelFolder + "\\DATA";
            if (!System.IO.Directory.Exists(DataFolder))
            {
                System.IO.Directory.CreateDirectory(DataFolder);
            }

            string DataUserFolder = DataFolder + "\\" + sUserID;
            if (!System.IO.Directory.Exists(DataUserFolder))
            {
                System.IO.Directory.CreateDirectory(DataUserFolder);
            }

            string newKyokaFolder = DataUserFolder + "\\" + Kyoka;
            if (!System.IO.Directory.Exists(newKyokaFolder))
            {
                System.IO.Directory.CreateDirectory(newKyokaFolder);
            }

            string newDB_BACKFolder = newKyokaFolder + "\\DB_BACK";
            if (!System.IO.Directory.Exists(newDB_BACKFolder))
            {
                System.IO.Directory.CreateDirectory(newDB_BACKFolder);
            }

            //プリント原稿－退避
            string newPrintsFolder = newKyokaFolder + "\\" + Kyoka + "_プリント\\MyData\\00000";
            if (!System.IO.Directory.Exists(newPrintsFolder))
            {
                System.IO.Directory.CreateDirectory(newPrintsFolder);
            }

            // Every source for this subject is read from the <Kyoka>_退避 folder beside NEW, under
            // targetFolder.
            string olfFolder = targetFolder + "\\" + Kyoka + "_退避";

            string prints = olfFolder + "\\プリント\\MyData\\0000";
            // Only the top-level .png, .xml and .docx files of the old print folder are copied,
            // each renamed with a 10 prefix by MyFilesCopy.
            MyFilesCopy(prints, newPrintsFolder);

            //マイプリント
            string newmyprintsFolder = newKyokaFolder + "\\" + Kyoka + "_マイプリント";
            if (!System.IO.Directory.Exists(newmyprintsFolder))
            {
                System.IO.Directory.CreateDirectory(newmyprintsFolder);
            }

            string oldMyPrintsFolder = olfFolder + "\\マイプリント";
            CopyDirectory(oldMyPrintsFolder, newmyprintsFolder, true);

            string newMondaiFolder = newKyokaFolder + "\\" + Kyoka + "_問題\\MyData\\00000";
            if (!System.IO.Directory.Exists(newMondaiFolder))
            {
                System.IO.Directory.CreateDirectory(newMondaiFolder);
            }

            string oldMondai = olfFolder + "\\問題\\MyData\\0000";
            // Question files follow the same rule as print files: the same three extensions and
            // the same 10 prefix.
            MyFilesCopy(oldMondai, newMondaiFolder);


            //DB
            string newDBFolder = SysavelFolder + "\\DB";
            if (!System.IO.Directory.Exists(newDBFolder))
            {
                System.IO.Directory.CreateDirectory(newDBFolder);
            }

            string newDBKFolder = newDBFolder + "\\" + Kyoka;
            if (!System.IO.Directory.Exists(newDBKFolder))
            {
                System.IO.Directory.CreateDirectory(newDBKFolder);
            }

            string newDBUIDFolder = newDBKFolder + "\\" + sUserID;
            if (!System.IO.Directory.Exists(newDBUIDFolder))
            {
                System.IO.Directory.CreateDirectory(newDBUIDFolder);
            }

            string profoldeDB = olfFolder + "\\" + Kyoka;
            string fileName_Source = profoldeDB + "\\Repository.sdf";
            string fileName_Dest = newDBUIDFolder + "\\Repository.sdf";
            // The old database is copied over any Repository.sdf already at the destination. Only
            // the copy is changed afterwards, and the source file is left as it was.
            System.IO.File.Copy(fileName_Source, fileName_Dest, true);

            // The connection string points at the copied file, so DbConvID and ChangeCategory
            // rewrite the new database only.
            String strconnec = "Data Source=" + fileName_Dest + ";Password=;Persist Security Info=False";
            // DbConvID runs first, so ChangeCategory sees ids already shifted into the 10200000
            // range and rows below 200000 already removed. Both methods show their own database
            // errors and return, so OldCopy carries on even after a failed conversion.
            DbConvID(strconnec);
            ChangeCategory(strconnec, Kyoka);

            // The BACK, names and templates folders are only created here, and left empty.
            string newDBBackupFolder = newDBUIDFolder + "\\BACK";
            if (!System.IO.Directory.Exists(newDBBackupFolder))
            {
                System.IO.Directory.CreateDirectory(newDBBackupFolder);
            }
            string newNamesFolder = newDBUIDFolder + "\\names";
            if (!System.IO.Directory.Exists(newNamesFolder))
            {
                System.IO.Directory.CreateDirectory(newNamesFolder);
            }
            //プリント原稿
            string newTemplatesFolder = newDBUIDFolder + "\\templates";
            if (!System.IO.Directory.Exists(newTemplatesFolder))
            {
                System.IO.Directory.CreateDirectory(newTemplatesFolder);
            }

            return lResult;
        }

        /// <summary>
        /// Copies the top-level files of folder1 whose extension is exactly .png, .xml or .docx
        /// into folder2, putting 10 in front of each name and overwriting any file with that name.
        /// The extension test is case-sensitive, so a file ending in .PNG is skipped, and
        /// subfolders are not searched. Prefixing 10 to a six-digit name equals adding 10000000:
        /// 200123.png becomes 10200123.png, matching id 200123 after DbConvID turns it into
        /// 10200123. A missing folder1 makes Directory.GetFiles throw.
        /// </summary>
        private void MyFilesCopy(string folder1, string folder2)
        {
            string fileName, destFile, head, target, extName;
            foreach (string s in System.IO.Directory.GetFiles(folder1, "*.*"))
            {
                string folderName = System.IO.Path.GetDirectoryName(s);
                target = folder2;
                fileName = System.IO.Path.GetFileName(s);
                extName = System.IO.Path.GetExtension(s);
                if ((extName == ".png") || (extName == ".xml") || (extName == ".docx"))
                {
                    head = "10";
                    string iid = head + fileName;
                    destFile = target + "\\" + iid;
                    // Creating folder2 here means a file is never copied into a folder that does
                    // not exist, even when the caller has not created it.
                    if (!System.IO.Directory.Exists(target))
                    {
                        System.IO.Directory.CreateDirectory(target);
                    }
                    System.IO.File.Copy(s, destFile, true);
                }
            }
        }

        /// <summary>
        /// Moves old ids into the new range in GridTbl, questions, property_values, prints and
        /// print_list. Rows with ids below 200000 are deleted and ids above 200000 get 10000000
        /// added, so 200123 becomes 10200123. Each statement runs on its own with no transaction,
        /// so a SqlCeException shows its message and skips the remaining statements while the
        /// earlier ones stay applied.
        /// </summary>
        private void DbConvID(string strconn)
        {

            using (SqlCeConnection con = new SqlCeConnection(strconn))
            {
                try
                {
                    con.Open();

                    string strSqlCmd = "";

                    strSqlCmd = "DELETE From GridTbl Where id < 200000";
                    SqlCeCommand command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "UPDATE GridTbl SET id = id + 10000000  Where id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "DELETE From questions Where id < 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "UPDATE questions SET id = id + 10000000  Where id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    // property_values rows refer to questions by question_id, so they are trimmed
                    // and shifted by the same rule as questions to keep pointing at the same
                    // question.
                    strSqlCmd = "DELETE FROM property_values Where question_id < 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "UPDATE  property_values SET question_id = question_id + 10000000  Where question_id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();



                    strSqlCmd = "DELETE FROM prints Where id < 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "UPDATE  prints SET id = id + 10000000  Where id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    // print_list is trimmed by print_id only; a row whose print_id survives is
                    // kept whatever its question_id is.
                    strSqlCmd = "DELETE FROM print_list Where print_id < 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    strSqlCmd = "UPDATE  print_list SET print_id = print_id + 10000000  Where print_id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    // Both id columns of print_list are shifted, since each row links a print to a
                    // question and both sides have moved.
                    strSqlCmd = "UPDATE  print_list SET question_id = question_id + 10000000  Where question_id > 200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();

                    // This step must come after the one above. Shifted question ids are all above
                    // 10200000 (200001 becomes 10200001), so only question ids that were not
                    // shifted, those up to 200000, get 12000000 added: 150000 becomes 12150000.
                    // Run first, it would also catch every old id above 200000, which the step
                    // above would then shift again.
                    strSqlCmd = "UPDATE  print_list SET question_id = question_id + 12000000  Where question_id <= 10200000";
                    command = new SqlCeCommand(strSqlCmd, con);
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
                }
                finally
                {
                    if (con != null)
                    {
                        con.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the category fields of the converted database from a mapping file for the
        /// subject. Every questions row is read and its category_code looked up in the mapping. On
        /// a match, mapping columns 1, 2 and 3 are written to GridTbl columns K1017, K1018 and
        /// K1019 of the row with the same id, and to that question's property_values rows of types
        /// 1017, 1018 and 1019. Questions whose code is not in the mapping keep their values.
        /// </summary>
        private void ChangeCategory(string cnnString, string kyoka)
        {
            DataSet qst = new DataSet("Update");
            SqlCeDataAdapter sda = null;
            DataTable dt = null;
            string qid, chapter;
            int qcount;
            string OLD1, OLD2, KYOMEI;
            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string strSqlCmd = "SELECT id, category_code, filename FROM questions";
                    sda = new SqlCeDataAdapter(strSqlCmd, cnn);
                    sda.Fill(qst, "Text");
                    dt = qst.Tables["Text"];

                    qcount = dt.Rows.Count;

                    qid = "";
                    chapter = "";
                    string filePath = "";
                    string strKYO = "";
                    // Any kyoka other than MATH takes the science mapping file and the science
                    // renumbering below.
                    if (kyoka == "MATH")
                    {
                        filePath = Globals.ThisAddIn.LocalPath + "\\SysavelJH\\" + kyoka + "\\数学カテゴリ変更.TXT";
                        strKYO = "MATH";
                    }
                    else
                    {
                        filePath = Globals.ThisAddIn.LocalPath + "\\SysavelJH\\" + kyoka + "\\理科カテゴリ変更.TXT";
                        strKYO = "SCIENCE";
                    }

                    // ReadCategoryFile reports its own failure and leaves maxAry at 0. With an
                    // unreadable file no code matches, and only the science renumbering runs.
                    ReadCategoryFile(filePath);

                    for (int i = 0; i < qcount; i++)
                    {
                        qid = dt.Rows[i]["id"].ToString();
                        chapter = dt.Rows[i]["category_code"].ToString();

                        // The lookup uses the category_code as read, before the science
                        // renumbering below changes any codes.
                        int intFindRow = GetCategory(chapter);
                        if (intFindRow > -1)
                        {
                            KYOMEI = aryCategory[intFindRow, 1];
                            // ReadCategoryFile sets columns 2 and 3 for every row it reads, using
                            // an empty string when a line has fewer fields, so an empty value here
                            // clears the old field.
                            if (aryCategory[intFindRow, 2].Length > 0)
                            {
                                OLD1 = aryCategory[intFindRow, 2];
                            }
                            else
                            {
                                OLD1 = "";
                            }
                            if (aryCategory[intFindRow, 3].Length > 0)
                            {
                                OLD2 = aryCategory[intFindRow, 3];
                            }
                            else
                            {
                                OLD2 = "";
                            }
                            // int.Parse throws FormatException for a non-numeric id. The
                            // SqlCeException catch does not stop it, so it goes on to the caller.
                            int qidValue = int.Parse(qid);
                            //GTBL
                            strSqlCmd = "UPDATE GridTbl SET K1017 = @kyomei,";
                            strSqlCmd = strSqlCmd + " K1018 = @old1, ";
                            strSqlCmd = strSqlCmd + " K1019 = @old2";
                            strSqlCmd = strSqlCmd + " Where id = @qid";
                            SqlCeCommand command = new SqlCeCommand(strSqlCmd, cnn);
                            command.Parameters.AddWithValue("@kyomei", KYOMEI);
                            command.Parameters.AddWithValue("@old1", OLD1);
                            command.Parameters.AddWithValue("@old2", OLD2);
                            command.Parameters.AddWithValue("@qid", qidValue);
                            command.ExecuteNonQuery();
                            command.Dispose();

                            // Only existing property_values rows are changed; a question with no
                            // row of a given type gets no new row.
                            strSqlCmd = "UPDATE property_values SET value = @value";
                            strSqlCmd = strSqlCmd + " Where type_id = 1017 AND question_id = @qid";
                            command = new SqlCeCommand(strSqlCmd, cnn);
                            command.Parameters.AddWithValue("@value", KYOMEI);
                            command.Parameters.AddWithValue("@qid", qidValue);
                            command.ExecuteNonQuery();
                            command.Dispose();

                            strSqlCmd = "UPDATE property_values SET value = @value";
                            strSqlCmd = strSqlCmd + " Where type_id = 1018 AND question_id = @qid";
                            command = new SqlCeCommand(strSqlCmd, cnn);
                            command.Parameters.AddWithValue("@value", OLD1);
                            command.Parameters.AddWithValue("@qid", qidValue);
                            command.ExecuteNonQuery();
                            command.Dispose();

                            strSqlCmd = "UPDATE property_values SET value = @value";
                            strSqlCmd = strSqlCmd + " Where type_id = 1019 AND question_id = @qid";
                            command = new SqlCeCommand(strSqlCmd, cnn);
                            command.Parameters.AddWithValue("@value", OLD2);
                            command.Parameters.AddWithValue("@qid", qidValue);
                            command.ExecuteNonQuery();
                            command.Dispose();

                        }

                    }

                    // The order of these two updates matters: 2-3-3 moves to 2-3-4 before 2-3-2
                    // moves to 2-3-3. The other way round, rows that started as 2-3-2 would become
                    // 2-3-3 and then be moved again to 2-3-4.
                    if (strKYO == "SCIENCE")
                    {
                        strSqlCmd = "UPDATE GridTbl SET category_code = '2-3-4' Where category_code = '2-3-3'";
                        SqlCeCommand command = new SqlCeCommand(strSqlCmd, cnn);
                        command.ExecuteNonQuery();
                        command.Dispose();

                        strSqlCmd = "UPDATE GridTbl SET category_code = '2-3-3' Where category_code = '2-3-2'";
                        command = new SqlCeCommand(strSqlCmd, cnn);
                        command.ExecuteNonQuery();
                        command.Dispose();

                        // questions gets the same renumbering in the same order, so its codes stay
                        // in step with GridTbl.
                        strSqlCmd = "UPDATE questions SET category_code = '2-3-4' Where category_code = '2-3-3'";
                        command = new SqlCeCommand(strSqlCmd, cnn);
                        command.ExecuteNonQuery();
                        command.Dispose();

                        strSqlCmd = "UPDATE questions SET category_code = '2-3-3' Where category_code = '2-3-2'";
                        command = new SqlCeCommand(strSqlCmd, cnn);
                        command.ExecuteNonQuery();
                        command.Dispose();

                    }

                }
                catch (SqlCeException e)
                {
                    MessageBox.Show(e.Message);
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index of the first mapping row, among the first maxAry, whose code equals
        /// strCode, or -1 when none does. The comparison is exact and case-sensitive, and with
        /// duplicate codes the earlier line wins. With maxAry at 0 the loop does not run and -1 is
        /// returned.
        /// </summary>
        private int GetCategory(string strCode)
        {
            int lResult = -1;

            for (int i = 0; i < maxAry; i++)
            {
                if (aryCategory[i, 0] == strCode)
                {
                    lResult = i;
                    return lResult;
                }
            }
            return lResult;
        }

        /// <summary>
        /// Loads the pipe-separated mapping file into aryCategory, one row per line. The line
        /// a|b|c|d gives the row a, b, c, d, and a|b gives a, b and two empty strings; fields after
        /// the fourth are dropped. maxAry is set to the row count only after the whole file has
        /// been read.
        /// </summary>
        private void ReadCategoryFile(string strFileName)
        {
            // A file that cannot be read leaves no mapping, not that of an earlier file (the
            // other subject's, when both are converted).
            maxAry = 0;
            StreamReader objReader = null;
            try
            {
                // Encoding.Default is the system's ANSI code page, so codes and names match only
                // when the file is saved in that encoding.
                objReader = new StreamReader(strFileName, System.Text.Encoding.Default);
                string mojiretu;
                string[] buf;
                int rIndex = 0;
                while ((mojiretu = objReader.ReadLine()) != null)
                {
                    // Reading stops at the first empty line, so any lines after a blank line are
                    // ignored. buf[1] requires at least one '|' on each line, otherwise
                    // IndexOutOfRangeException occurs. The catch then closes the file and shows
                    // the message; the rows read up to that point stay filled in, but maxAry
                    // stays 0.
                    if (mojiretu.Length < 1) break;
                    buf = mojiretu.Split('|');
                    // A file with more lines than aryCategory has rows throws
                    // IndexOutOfRangeException here and ends in the catch below.
                    aryCategory[rIndex, 0] = buf[0];
                    aryCategory[rIndex, 1] = buf[1];
                    if (buf.Length > 2)
                    {
                        aryCategory[rIndex, 2] = buf[2];
                    }
                    else
                    {
                        aryCategory[rIndex, 2] = "";
                    }
                    if (buf.Length > 3)
                    {
                        aryCategory[rIndex, 3] = buf[3];
                    }
                    else
                    {
                        aryCategory[rIndex, 3] = "";
                    }
                    rIndex += 1;
                }
                maxAry = rIndex;
                objReader.Close();
            }
            catch
            {
                if (objReader != null) objReader.Close();
                // Every exception is swallowed here after the message is shown, so callers carry
                // on with an empty mapping rather than stopping.
                MessageBox.Show("カテゴリ変換ファイルが読めません！");
            }
        }

        /// <summary>
        /// Releases the form's components container when called through Dispose rather than from a
        /// finalizer, then lets the base Form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
