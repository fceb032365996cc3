/*
 * Moves prints between a chosen folder and the subject's SQL Server Compact database, and opens
 * prints or templates in Word. Export writes one print's row as a line appended to
 * "DBデータ\prints.csv", a per-print list CSV, and copies of the print's Word file. Import does the
 * reverse. buttonCsvIn_Click first checks that every listed question file name is already
 * registered. It then passes each prints.csv row to DatabaseKosin, which rewrites the print row
 * and its list rows and copies the Word files into the print's save folder. The strKyokaID field
 * picks the subject database and folders for almost every call, and errList is filled by
 * CheckPrintList and read back by the import handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlServerCe;

namespace CalriTix.UserForms
{
    public partial class Form_PrintMentenance : Form
    {
        /// <summary>
        /// Copies the print's Word file from its save folder, under the print id, to strCsvFolder
        /// under the name strTitle. Returns 0 when the copy succeeds or no file is found, and -1 if
        /// any copy throws.
        /// </summary>
        private int CopyWord(string strPid, string strCsvFolder, string strTitle)
        {
            int ret = 0;
            // The save folder comes from the strKyokaID field, so the subject must be set before
            // this is called.
            string sDocFolder = MyClass.ClsDB.GetPathNameNew(strKyokaID, "print", false) ;
            string sFileName = MyClass.ClsDB.GetSaveFolder(strPid);
            string sFolder = sDocFolder + @"\" + sFileName;

            string csvFolder = strCsvFolder;

            // The pattern is the exact name "<id>.docx", so the loop runs at most for that one
            // file; with no match nothing is copied and 0 is returned.
            string[] sFilenames = Directory.GetFiles(sFolder + @"\", strPid + ".docx");
            foreach (string sFilename in sFilenames)
            {
                try
                {
                    // フォルダが存在するか
                    if (!Directory.Exists(csvFolder))
                    {
                        // 無ければ作る
                        Directory.CreateDirectory(csvFolder);
                    }
                    // The target is named after the title, not the id, and an existing file of
                    // that name is overwritten.
                    string csvFull = strCsvFolder + @"\" + strTitle + ".docx";
                    // 上書きしても可
                    System.IO.File.Copy(sFilename, csvFull, true);
                }
                catch
                {
                    // A failure is only recorded; the loop goes on and the caller sees -1.
                    ret = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes the export data for one print under strPath\DBデータ: one line appended to
        /// prints.csv from the first row of dtblg, and a fresh "&lt;id&gt;.csv" holding the print's
        /// list rows. Both files use Shift_JIS so that the import, which reads code page 932, sees
        /// the same text.
        /// </summary>
        private int MakeExportData(string strPid, string strPath, DataTable dtblg)
        {
            int ret = 0;
            string strBuf = "";
            string strFolder = strPath + @"\DBデータ";
            string strFile = strFolder + @"\prints.csv";

            if (!Directory.Exists(strFolder))
            {
                Directory.CreateDirectory(strFolder);
            }

            // 書き込むファイルを開く（Shift_JIS）
            StreamWriter sr = new StreamWriter(strFile, true, System.Text.Encoding.GetEncoding("shift_jis"));

            // Only row 0 is written, so dtblg must hold at least one row. The field order here
            // (id, title, directory, category, template, name, my_flg, created, modified,
            // filename, name_col_id, name_ans_id) is the index order DbPrintAdd reads back as
            // fields[0] to fields[11].
            strBuf = dtblg.Rows[0]["id"].ToString() + ",";
            sr.Write(strBuf);
            // Text columns are wrapped in double quotes; the importer's parser has
            // HasFieldsEnclosedInQuotes set, so commas inside these values do not split the field.
            strBuf = '"' + dtblg.Rows[0]["title"].ToString() + '"' + ",";
            sr.Write(strBuf);
            strBuf = '"' + dtblg.Rows[0]["directory_code"].ToString() + '"' + ",";
            sr.Write(strBuf);
            strBuf = '"' + dtblg.Rows[0]["category_code"].ToString() + '"' + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["template_id"].ToString() + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["name_id"].ToString() + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["my_flg"].ToString() + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["created"].ToString() + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["modified"].ToString() + ",";
            sr.Write(strBuf);
            strBuf = '"' + dtblg.Rows[0]["filename"].ToString() + '"' + ",";
            sr.Write(strBuf);
            strBuf = dtblg.Rows[0]["name_col_id"].ToString() + ",";
            sr.Write(strBuf);
            // The last field has no trailing comma, and WriteLine ends the record, giving one line
            // per exported print.
            strBuf = dtblg.Rows[0]["name_ans_id"].ToString();
            sr.WriteLine(strBuf);
            // prints.csv was opened in append mode, so exporting several prints to the same folder
            // adds one line each, and the importer walks them all.
            sr.Close();

            // CSV出力(2)
            string strPrintList = strFolder + @"\" + strPid + ".csv";
            // The list comes from the joined print_list and questions tables, so each row carries
            // the question's file name as well as its id.
            DataTable dtblgList = GetPrintList(strKyokaID, strPid);
            if (dtblgList != null && dtblgList.Rows.Count > 0)
            {
                // The per-print list file is overwritten, unlike prints.csv; when the print has no
                // list rows, no file is made, and DbPrintListAdd then skips the list on import.
                StreamWriter sr2 = new StreamWriter(strPrintList, false, System.Text.Encoding.GetEncoding("shift_jis"));

                for (int i = 0; i < dtblgList.Rows.Count; i++)
                {
                    strBuf = dtblgList.Rows[i]["print_id"].ToString() + ",";
                    sr2.Write(strBuf);
                    strBuf = dtblgList.Rows[i]["sort"].ToString() + ",";
                    sr2.Write(strBuf);
                    strBuf = dtblgList.Rows[i]["question_id"].ToString() + ",";
                    sr2.Write(strBuf);
                    strBuf = dtblgList.Rows[i]["created"].ToString() + ",";
                    sr2.Write(strBuf);
                    strBuf = dtblgList.Rows[i]["modified"].ToString() + ",";
                    sr2.Write(strBuf);
                    // Field 5 is the question file name, which the import uses to find the
                    // question in the target database, since ids there may differ.
                    strBuf = dtblgList.Rows[i]["filename"].ToString();
                    sr2.WriteLine(strBuf);
                }

                sr2.Close();
            }

            // Every return of this method gives 0; a write error surfaces as an exception to the
            // caller.
            return ret;
        }

        /// <summary>
        /// Imports prints from a folder chosen through a CSV file: its sibling DBデータ folder must
        /// exist. Every question named in the list files must already be registered before any
        /// database change is made.
        /// </summary>
        private void buttonCsvIn_Click(object sender, EventArgs e)
        {
            ArrayList arrayListStr = new ArrayList();

            string strSelectFile = "";
            string strFilePath = "";
            long counter = 0;


            openFileDialog1.FileName = "default.CSV";
            // はじめのファイル名を指定する
            // はじめに「ファイル名」で表示される文字列を指定する
            // はじめに表示されるフォルダを指定する
            openFileDialog1.InitialDirectory = @"C:\";
            // [ファイルの種類] に表示される選択肢を指定する
            openFileDialog1.Filter = "CSVファイル(*.CSV)|*.CSV|すべてのファイル(*.*)|*.*";
            // [ファイルの種類] ではじめに選択されるものを指定する
            openFileDialog1.FilterIndex = 1;
            // タイトルを設定する
            openFileDialog1.Title = "CSVファイルを選択してください";
            // ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
            openFileDialog1.RestoreDirectory = true;
            // 存在しないファイルの名前が指定されたとき警告を表示する
            openFileDialog1.CheckFileExists = true;
            // 存在しないパスが指定されたとき警告を表示する
            openFileDialog1.CheckPathExists = true;

            // ダイアログを表示する
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // If the dialog is cancelled, strFilePath stays empty and the check below returns.
                strFilePath = openFileDialog1.FileName;
            }

            if (strFilePath == null || strFilePath == "")
            {
                return;
            }

            // Repaints the form after the dialog closes, then shows the wait cursor; crsCur keeps
            // the previous cursor for restoring.
            this.Refresh();
            Cursor crsCur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // ファイル名・パス取得
            strSelectFile = Path.GetDirectoryName(strFilePath);
            string dataFolder = strSelectFile + @"\DBデータ";
            // DBデータフォルダがあるか
            if (!Directory.Exists(dataFolder))
            {
                MessageBox.Show("[DBデータ]フォルダがありません！");
                return;
            }

            // 問題ファイルが登録済みか
            string strTitle = Path.GetFileName(strFilePath);
            // The subject comes from the chosen file's name: a name containing "数学" or "理科"
            // switches strKyokaID, and any other name leaves the current subject in place.
            if (strTitle.Contains("数学"))
            {
                strKyokaID = "MATH";
            }
            else if (strTitle.Contains("理科"))
            {
                strKyokaID = "SCIENCE";
            }

            // errList is a field that CheckPrintList fills, so it is reset before each import.
            errList = new List<string>();
            string[] printFiles = Directory.GetFiles(dataFolder);
            foreach (string printFile in printFiles)
            {
                string printFileTitle = Path.GetFileName(printFile);
                // Every file in DBデータ except prints.csv is treated as a print list and checked.
                if (printFileTitle != "prints.csv")
                {
                    CheckPrintList(printFile, strKyokaID);
                }
            }
            // If any question file name is missing, the import stops here, before any database or
            // file change.
            if (errList.Count > 0)
            {
                string sMessage = "以下の問題が登録されていません。" + '\n' + '\n';
                foreach (string s in errList)
                {
                    sMessage += s + '\n';
                }
                sMessage += '\n' + "これらの問題を先にインポートしてください！";
                MessageBox.Show(sMessage);
                return;
            }

            // プリントファイルの読み込み
            string dataFile = dataFolder + @"\prints.csv";
            // Code page 932 is the same Shift_JIS encoding MakeExportData writes with.
            Microsoft.VisualBasic.FileIO.TextFieldParser parser =
                new Microsoft.VisualBasic.FileIO.TextFieldParser(
                    dataFile, Encoding.GetEncoding(932));
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.Delimiters = new string[] { "," };
            parser.HasFieldsEnclosedInQuotes = true;
            parser.TrimWhiteSpace = true;
            try
            {
                // CSVを順に読み込む
                while (!parser.EndOfData)
                {
                    // All rows are read into memory before any database work, so a parse error
                    // stops the import before the first row is written.
                    string[] strResults = parser.ReadFields();

                    // 問題配列に格納
                    arrayListStr.Add(strResults);
                    counter += 1;
                }

                // 次に、データベースを更新する
                for (int i = 0; i < counter; i++)
                {
                    string[] record = (string[])arrayListStr[i];

                    // Each row is imported on its own; when one fails, the loop stops, and rows
                    // already imported stay in the database.
                    int result = DatabaseKosin(strSelectFile, record);
                    if (result != 0)
                    {
                        // The message names the row by its file name, field 9.
                        MessageBox.Show(record[9] + "　でエラーが発生しました！");
                        break;
                    }

                }
                Cursor.Current = crsCur;        // カーソルを戻す
                // This message follows the loop whether it ran to the end or stopped at a failed
                // row.
                MessageBox.Show("CSVインポート完了しました！");
                this.BringToFront();


            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
            finally
            {
                // The parser is closed and the cursor restored on both the normal and the
                // exception paths.
                parser.Close();
                Cursor.Current = crsCur;        // カーソルを戻す
                this.BringToFront();
            }

        }

        // 問題チェック
        private int CheckPrintList(string strFile, string kyokaID)
        {
            // Reads one list CSV and adds to errList each question file name (field 5) that the
            // subject database does not know; the return value is always 0.
            int ret = 0;
            int counter = 0;
            ArrayList arrayListStr = new ArrayList();

            Microsoft.VisualBasic.FileIO.TextFieldParser parser =
                new Microsoft.VisualBasic.FileIO.TextFieldParser(
                    strFile, Encoding.GetEncoding(932));
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.Delimiters = new string[] { "," };
            parser.HasFieldsEnclosedInQuotes = true;
            parser.TrimWhiteSpace = true;
            try
            {
                // CSVを順に読み込む
                while (!parser.EndOfData)
                {
                    string[] strResults = parser.ReadFields();

                    // 問題配列に格納
                    arrayListStr.Add(strResults);
                    counter += 1;
                }

                for (int i = 0; i < counter; i++)
                {
                    string[] record = (string[])arrayListStr[i];
                    // IsQuestionExist returns null for a missing row, a NULL title or a database
                    // error, so all three are reported as not registered.
                    string result = IsQuestionExist(kyokaID, record[5]);

                    // 存在しない
                    if (result == null)
                    {
                        // The same file name can be added more than once if several rows or lists
                        // use it.
                        errList.Add(record[5]);
                    }
                }

            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
            finally
            {
                parser.Close();
                this.BringToFront();
            }
            return ret;
        }

        /// <summary>
        /// Imports one prints.csv row into the subject database and its files into the print's save
        /// folder. It returns 0 on success and -1 at the first failing step, leaving earlier steps
        /// done.
        /// </summary>
        private int DatabaseKosin(string folderPath, string[] fields)
        {
            // The instructor code from the form is passed when a new print id has to be issued.
            string strInstructor = textBoxCode3.Text;
            int ret = 0;
            string inPrintID = fields[0];
            string PrintID;

            // 同じプリントがあるか
            string strFilename = MyClass.ClsDB.ExcelPrintExist(strKyokaID, fields);

            // あったらIDを上から取る
            // A new id is taken past the ids of the database the prints go into, so a print
            // imported earlier is not deleted and written over.
            if (strFilename == null)
            {
                // ExcelPrintExist returned null, so no matching print exists and a new id is
                // requested.
                PrintID = MyClass.ClsDB.GetPrintID2(strKyokaID, strInstructor, 1);
            }
            else
            {
                // A matching print exists, so its id is reused and its data below is replaced by
                // the imported row.
                PrintID = strFilename;
            }

            // 保存するフォルダを作る
            string sDocFolder = MyClass.ClsDB.GetPathNameNew(strKyokaID, "print", false);
            string sFileName = MyClass.ClsDB.GetSaveFolder(PrintID);
            string strOriFolder = sDocFolder + @"\" + sFileName;
            // The target save folder is created up front, so the file copy in WordFileCopy has a
            // folder to write into.
            if (!Directory.Exists(strOriFolder))
            {
                Directory.CreateDirectory(strOriFolder);
            }

            // Each branch runs the same sequence: delete the print row, insert it, delete its list
            // rows, insert the list, and copy the Word files. Deleting first leaves the id with
            // only the rows from this import.
            if (PrintID == inPrintID)
            {
                // DBプリント削除
                int resultd = MyClass.ClsDB.DeletePrint(strKyokaID, PrintID, 1);
                if (resultd != 0)
                {
                    return -1;
                }
                // DBプリントに追加
                int resulta = DbPrintAdd(PrintID, fields);
                if (resulta != 0)
                {
                    return -1;
                }

                // DBプリントリスト削除
                int resultld = MyClass.ClsDB.DeletePrintList(strKyokaID, PrintID, 1);
                if (resultld != 0)
                {
                    return -1;
                }
                // DBプリントリストに追加
                int resultla = DbPrintListAdd(folderPath, PrintID, strKyokaID, inPrintID);
                if (resultla != 0)
                {
                    return -1;
                }

                // 上書きか
                int result3 = WordFileCopy(folderPath, strKyokaID, inPrintID, PrintID);
                if (result3 != 0)
                {
                    return -1;
                }
            }
            else
            {
                // DBプリント削除
                int resultd = MyClass.ClsDB.DeletePrint(strKyokaID, PrintID, 1);
                if (resultd != 0)
                {
                    return -1;
                }
                // DBプリントに追加
                int resulta = DbPrintAdd(PrintID, fields);
                if (resulta != 0)
                {
                    return -1;
                }

                // DBプリントリスト削除
                int resultld = MyClass.ClsDB.DeletePrintList(strKyokaID, PrintID, 1);
                if (resultld != 0)
                {
                    return -1;
                }
                // DBプリントリストに追加
                int resultla = DbPrintListAdd(folderPath, PrintID, strKyokaID, inPrintID);
                if (resultla != 0)
                {
                    return -1;
                }

                // 上書きか
                int result3 = WordFileCopy(folderPath, strKyokaID, inPrintID, PrintID);
                if (result3 != 0)
                {
                    return -1;
                }
            }

            return ret;
        }

        /// <summary>
        /// Inserts one print row under printID from the imported fields; returns 0 on success, -1
        /// on a SQL Server Compact error.
        /// </summary>
        private int DbPrintAdd(string printID, string[] fields)
        {
            int ret = 0;

            // ""の場合の対策
            if (fields[5] == "")
            {
                // An empty name id is replaced by the fixed value 1000. fields is the caller's
                // array, so the change is seen by the caller too.
                fields[5] = "1000";
            }

            if (fields[10] == "")
            {
                fields[10] = "1000";
            }
            if (fields[11] == "")
            {
                fields[11] = "1000";
            }

            // Each subject has its own database, chosen through the strKyokaID field.
            string strConn = MyClass.ClsDB.GetConnectStringKyoka(strKyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    cn.Open();// 接続

                    // The column list is in a different order from the CSV; the parameters below
                    // map each column to its CSV index, for example @NAMEIDC to field 10.
                    string strSQL = "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, created, modified, filename) \r\n " +
                        "VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @NAMEIDC, @NAMEIDA, @MYFLG, @CREATED, @MODIFIED, @FILENAME)";
                    SqlCeCommand sc1 = new SqlCeCommand(strSQL, cn);

                    // field 0 (the exported id) is not used; the row takes printID. field 8
                    // (exported modified) is dropped in favour of the current time.
                    List<SqlCeParameter> cmds = new List<SqlCeParameter>
                        {
                        new SqlCeParameter("@ID", printID),
                        new SqlCeParameter("@TITLE", fields[1]),
                        new SqlCeParameter("@DIRECTORY", fields[2]),
                        new SqlCeParameter("@CATEGORY", fields[3]),
                        new SqlCeParameter("@TEMPLATEID", fields[4]),
                        new SqlCeParameter("@NAMEID", fields[5]),
                        new SqlCeParameter("@NAMEIDC", fields[10]),
                        new SqlCeParameter("@NAMEIDA", fields[11]),
                        new SqlCeParameter("@MYFLG", fields[6]),
                        new SqlCeParameter("@CREATED", fields[7]),
                        new SqlCeParameter("@MODIFIED", DateTime.Now),
                        new SqlCeParameter("@FILENAME", fields[9])
                        };
                    foreach (SqlCeParameter cmd in cmds)
                    {
                        sc1.Parameters.Add(cmd);
                    }

                    sc1.ExecuteNonQuery();
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    // Only SQL Server Compact errors are caught here; other exceptions reach the
                    // caller.
                    MessageBox.Show(ex.Message);
                    ret = -1;
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Inserts the list rows of one print from the exported "&lt;id&gt;.csv", mapping each
        /// question through its file name. Returns 0 when there is no list file or every row is
        /// added, otherwise -1.
        /// </summary>
        private int DbPrintListAdd(string strFolder, string printID, string kyokaID, string inPrintID)
        {
            int ret = 0;
            int counter = 0;
            ArrayList arrayListStr = new ArrayList();
            // The list file is named after the exported id, which a print imported under a new id
            // no longer has.
            string strPrintList = strFolder + @"\DBデータ\" + inPrintID + ".csv";
            // 存在しない場合
            if (!File.Exists(strPrintList))
            {
                // No list file means the print was exported without list rows, which is not an
                // error.
                return 0;
            }

            Microsoft.VisualBasic.FileIO.TextFieldParser parser =
                new Microsoft.VisualBasic.FileIO.TextFieldParser(
                    strPrintList, Encoding.GetEncoding(932));
            parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            parser.Delimiters = new string[] { "," };
            parser.HasFieldsEnclosedInQuotes = true;
            parser.TrimWhiteSpace = true;
            try
            {
                // CSVを順に読み込む
                while (!parser.EndOfData)
                {
                    // All rows are read first, so a parse error stops before any insert.
                    string[] strResults = parser.ReadFields();

                    // 問題配列に格納
                    arrayListStr.Add(strResults);
                    counter += 1;
                }

                // 次に、データベースを更新する
                for (int i = 0; i < counter; i++)
                {
                    string[] record = (string[])arrayListStr[i];
                    string qIDTemp = "";
                    // Looks up, in the target subject, the question id of the question with this
                    // file name (field 5).
                    string sID = MyClass.ClsDB.GetQIDFromFilename(strKyokaID, record[5]);
                    // The id stored is the one the target database gave; when it equals the
                    // exported id (field 2), that id is kept as is.
                    if (sID != record[2])
                    {
                        qIDTemp = sID;
                    }
                    else
                    {
                        qIDTemp = record[2];
                    }
                    // A failed row sets -1 but the remaining rows are still added.
                    int result = AddPrintList(strKyokaID, printID, qIDTemp, record);
                    if (result != 0)
                    {
                        ret = -1;
                    }

                }
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
                ret = -1;
            }
            finally
            {
                parser.Close();
                this.BringToFront();
            }
            return ret;
        }

        /// <summary>
        /// Replaces the files of print PrintID in the subject's save folder with the exported files
        /// of inPrintID, renaming each so it starts with the new id. Returns -1 if listing or
        /// copying throws.
        /// </summary>
        private int WordFileCopy(string folderPath, string kyokaID, string inPrintID, string PrintID)
        {
            int ret = 0;
            string printID = "";

            // 同じファイル名だったら
            if (inPrintID == PrintID)
            {
                // Whichever branch runs, printID ends up equal to PrintID.
                printID = inPrintID;
            }
            else
            {
                printID = PrintID;
            }
            try
            {
                // The target folder is under the subject's print folder, named by GetSaveFolder
                // for the new id.
                string sDocFolder2 = MyClass.ClsDB.GetPathNameNew(kyokaID, "print", false);
                string sFileName2 = MyClass.ClsDB.GetSaveFolder(inPrintID);
                // The source folder sits next to the chosen CSV, named by GetSaveFolder for the
                // exported id.
                string sFolder2 = folderPath + @"\" + sFileName2;
                string sFileName3 = MyClass.ClsDB.GetSaveFolder(printID);
                string strOriFolder = sDocFolder2 + @"\" + sFileName3;
                string myUserName = Environment.UserDomainName + @"\" + Environment.UserName;

                // 保存先に既にファイルが存在した場合は削除
                string[] sFilenames = Directory.GetFiles(strOriFolder + @"\", printID + "*");
                // Every file whose name starts with the target id is removed first, so the copied
                // set replaces the old one.
                foreach (string sFilename in sFilenames)
                {
                    try
                    {
                        // 読み取り専用になっていたら正しく更新されないので、
                        // 更新前にすべてのパーミッションを追加する
                        MyClass.ClsWord.AddFileSecurity(sFilename, myUserName, FileSystemRights.FullControl, AccessControlType.Allow);
                        // 存在する時
                        System.IO.File.Delete(sFilename);
                    }
                    catch
                    {
                        // A file that cannot be unlocked or deleted is skipped, and the copy later
                        // overwrites it if the names match.
                        continue;
                    }
                }

                // ファイルをコピーする
                string[] files = System.IO.Directory.GetFiles(sFolder2 + @"\", inPrintID + "*");
                // Every file whose name starts with the exported id is copied, for example the
                // .docx and any files named after the same id.
                foreach (string file in files)
                {
                    // IDを変更する
                    string fName = file.Replace(sFolder2, strOriFolder);
                    // Only the old id that starts the file name is replaced, so an id that also
                    // appears in a folder name leaves the path alone.
                    fName = fName.Substring(0, fName.Length - Path.GetFileName(file).Length) + printID + Path.GetFileName(file).Substring(inPrintID.Length);
                    // 上書きしても可
                    System.IO.File.Copy(file, fName, true);
                }
            }
            catch
            {
                // Any failure while listing or copying makes the whole copy report -1; files
                // already copied stay.
                ret = -1;
            }

            return ret;

        }

        // printListを追加する
        private int AddPrintList(string kyokaID, string printID, string questionID, string[] fields)
        {
            // Inserts one print_list row with the given question id, taking sort from field 1 and
            // created from field 3; modified is set to the current time.
            int ret = 0;

            string strConn = MyClass.ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    cn.Open();// 接続

                    // SQL
                    string strSQL = "INSERT INTO print_list (print_id, sort, question_id, created, modified) \r\n" +
                        "VALUES (@PID, @SORT, @QID, @CREATED, @MODIFIED)";
                    SqlCeCommand sc1 = new SqlCeCommand(strSQL, cn);

                    List<SqlCeParameter> cmds = new List<SqlCeParameter>
                    {
                        new SqlCeParameter("@PID", printID),
                        new SqlCeParameter("@SORT", fields[1]),
                        new SqlCeParameter("@QID", questionID),
                        new SqlCeParameter("@CREATED", fields[3]),
                        new SqlCeParameter("@MODIFIED", DateTime.Now)
                    };
                    foreach (SqlCeParameter cmd in cmds)
                    {
                        sc1.Parameters.Add(cmd);
                    }

                    sc1.ExecuteNonQuery();
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    ret = -1;
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns the title of a names row by id, or "" when there is no row, the title is NULL,
        /// or a SQL Server Compact error occurs.
        /// </summary>
        private string GetPNamesTitle(string kyokaID, string printNameID)
        {
            // ローカル変数 strConn(文字列)にコネクション文字列を格納する
            string strConn = MyClass.ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {

                try
                {
                    cn.Open();// 接続

                    // SQL文
                    string strSQL = "SELECT title FROM names WHERE id = @ID";

                    // コマンド生成
                    SqlCeCommand sc1 = new SqlCeCommand(strSQL, cn);
                    // A null id is sent as DBNull, which matches no row, so the result is "".
                    sc1.Parameters.AddWithValue("@ID", (object)printNameID ?? DBNull.Value);

                    // SQL文を実行する
                    object resultCom;
                    resultCom = sc1.ExecuteScalar();

                    // 取得できるか？
                    if (resultCom != System.DBNull.Value && resultCom != null)
                    {
                        return resultCom.ToString();
                    }
                    else
                    {
                        return "";
                    }

                }
                catch (System.Data.SqlServerCe.SqlCeException)
                {
                    return "";
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as GetPNamesTitle against the templates table, with the same "" results for
        /// missing, NULL or failed reads.
        /// </summary>
        private string GetPTemplateTitle(string kyokaID, string printTemplateID)
        {
            // ローカル変数 strConn(文字列)にコネクション文字列を格納する
            string strConn = MyClass.ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {

                try
                {
                    cn.Open();// 接続

                    // SQL文
                    string strSQL = "SELECT title FROM templates WHERE id = @ID";

                    // コマンド生成
                    SqlCeCommand sc1 = new SqlCeCommand(strSQL, cn);
                    sc1.Parameters.AddWithValue("@ID", (object)printTemplateID ?? DBNull.Value);

                    // SQL文を実行する
                    object resultCom;
                    resultCom = sc1.ExecuteScalar();

                    // 取得できるか？
                    if (resultCom != System.DBNull.Value && resultCom != null)
                    {
                        return resultCom.ToString();
                    }
                    else
                    {
                        return "";
                    }

                }
                catch (System.Data.SqlServerCe.SqlCeException)
                {
                    return "";
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// リストデータ取得
        /// </summary>
        /// <returns>成功：問題IDのあるもの、　失敗：null</returns>
        private DataTable GetPrintList(string kyokaID, string printID)
        {
            // Returns the list rows of one print with the file name of each question, ordered by
            // sort. Returns null when the query fails.
            string strConn = MyClass.ClsDB.GetConnectStringKyoka(kyokaID);

            // Data Set 生成
            DataSet ds = new DataSet("Prints");
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    cn.Open();// 接続
                    // The inner join drops list rows whose question id has no questions row, so
                    // those rows are not exported.
                    string strSQL = "SELECT print_list.print_id, print_list.sort, print_list.question_id, print_list.created,print_list.modified, questions.filename";
                    strSQL += "  FROM print_list INNER JOIN";
                    strSQL += "    questions ON print_list.question_id = questions.id";
                    strSQL += " WHERE print_id = @PID";
                    strSQL += " ORDER BY sort";

                    SqlCeDataAdapter sda = new SqlCeDataAdapter(strSQL, cn);
                    sda.SelectCommand.Parameters.AddWithValue("@PID", (object)printID ?? DBNull.Value);
                    sda.Fill(ds, "Print");
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // Returns null after showing the error; MakeExportData then writes no list
                    // file.
                    return null;
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            // With no matching rows this is an empty table, not null.
            return ds.Tables["Print"];
        }

        /// <summary>
        /// Returns the title of the question with the given file name, or null when there is no
        /// such row, its title is NULL, or the query fails.
        /// </summary>
        public static string IsQuestionExist(string kyokaID, string strFile)
        {
            string strConn = MyClass.ClsDB.GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strConn))
            {
                try
                {
                    cn.Open();// 接続

                    // SQL文
                    string strSQL = "SELECT title FROM questions WHERE filename = @FILENAME";
                    // コマンド生成
                    SqlCeCommand sc1 = new SqlCeCommand(strSQL, cn);
                    sc1.Parameters.AddWithValue("@FILENAME", (object)strFile ?? DBNull.Value);

                    // SQL文を実行する
                    object resultCom;
                    resultCom = sc1.ExecuteScalar();
                    if (resultCom != System.DBNull.Value && resultCom != null)
                    {
                        // The cast expects the title column to come back as a string.
                        return (string)resultCom;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException)
                {
                    return null;
                }
                finally
                {
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

        }

        /// <summary>
        /// Opens the selected print in Word and adds an update pane for its document; the pane
        /// saves the document back to the print and closes it.
        /// </summary>
        private void buttonWordUpdate_Click(object sender, EventArgs e)
        {
            // With no row selected there is no print to open, so nothing happens.
            if (dataGridView1.CurrentRow == null)
            {
                return;
            }
            string printID = dataGridView1.CurrentRow.Cells["Column_ID"].Value.ToString();
            // Opens the print and saves it as a temporary copy before the pane for it is created.
            OpenWorPrint(printID);
            UserControl_UpdatePrint userControl = new UserControl_UpdatePrint();
            userControl.SetID(printID);
            userControl.SetTitle(dataGridView1.CurrentRow.Cells["Column_title"].Value.ToString());
            // The same new name is given to the control and used as the task pane title, which
            // ties the two together.
            string strPanelName = MyClass.ClsWord.GetNewControlName("プリント");
            userControl.SetPanelName(strPanelName);
            Globals.ThisAddIn.CustomTaskPanes.Add(userControl, strPanelName).Visible = true;
        }

        /// <summary>
        /// Opens the print's Word file from its save folder, then saves the open document under a
        /// new name in the TempFolder setting. Editing then goes to that copy, not to the stored
        /// print file.
        /// </summary>
        private void OpenWorPrint(string printID)
        {
            // ファイル
            string sDocFolder = MyClass.ClsDB.GetPathNameNew(strKyokaID, "print", false);
            string sFileName = MyClass.ClsDB.GetSaveFolder(printID);
            string sFolder = sDocFolder + @"\" + sFileName;
            // The stored print file is "<id>.docx" in the folder GetSaveFolder gives for the id.
            string sPrintFile = sFolder + @"\" + printID + ".docx";

            // 原紙を開く
            object ch = sPrintFile;
            Microsoft.Office.Interop.Word.Document wordDocument =
            Globals.ThisAddIn.Application.Documents.Open(ref ch,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value, System.Reflection.Missing.Value,
            System.Reflection.Missing.Value);

            // 保存形式
            object ch2 = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault;

            // ファイル名
            string fileName2 = MyClass.ClsWord.GetNewDocumentName("プリント");
            // The add-in's current document name is set to the temporary file name used by the
            // save below.
            Globals.ThisAddIn.CurrentDocName = fileName2 + ".docx";

            // 新規プリントを保存する（開く）
            string tempFolder = MyClass.ClsDB.GetSettings("TempFolder");
            string filename2 = fileName2 + ".docx";

            // パス
            string filePath2 = tempFolder + @"\" + filename2;
            // The full temporary path, "<TempFolder>\<new name>.docx".
            object obj = filePath2;
            Object nullobj = System.Type.Missing;

            // 保存
            wordDocument = Globals.ThisAddIn.Application.ActiveDocument;
            // SaveAs acts on the active document, which is expected to be the one just opened, and
            // writes it in Word's default document format.
            wordDocument.SaveAs(ref obj, ref ch2, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                ref nullobj, ref nullobj, ref nullobj);

            // 「表示設定」を「100%」に変更
            Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Zoom.Percentage = 100;
        }

        /// <summary>
        /// Opens, in Word, the print template file that GetQTemplatePath gives for the subject and
        /// the add-in's PrintTemplate, and activates it; an error is shown in a message box.
        /// </summary>
        private void OpenWordTemplate()
        {
            // テンプレートを開く
            object nullobj = System.Type.Missing;
            // 教科ID
            string kyokaID = this.strKyokaID;
            // The subject comes from the strKyokaID field, so it must be set before this runs.
            string filePath = MyClass.ClsDB.GetQTemplatePath(kyokaID, Globals.ThisAddIn.PrintTemplate, 2);
            string CurrentDocName2 = System.IO.Path.GetFileName(filePath);
            object templatePathObj2 = filePath;
            try
            {
                Microsoft.Office.Interop.Word.Document wordDocument5 = Globals.ThisAddIn.Application.Documents.Open(ref templatePathObj2,
                    ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                    ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj,
                    ref nullobj, ref nullobj, ref nullobj, ref nullobj, ref nullobj);
                // Activation brings the opened template to the front, so later work on the active
                // document targets it.
                wordDocument5.Activate();
            }
            catch (Exception ec)
            {
                MessageBox.Show(ec.Message);
            }
        }

    }
}
