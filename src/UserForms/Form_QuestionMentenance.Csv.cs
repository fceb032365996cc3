/*
 * Moves question records between the database and CSV files, and builds a Word document for one
 * question. MakeCsv writes one 25-column row per question from ClsDB.GetDataSetGrid, and CopyData
 * copies that question's "id-*" files beside the CSV. buttonCsvIn_Click reads such a file and
 * sends each row to DatabaseKosin. DatabaseKosin either reuses the id found by
 * ClsDB.ExcelQuestionExist or takes a new one. It then saves the question row, replaces its
 * properties, rebuilds the grid table and copies the files through CopyFiles. The shared fields
 * strID and g_strTag carry the current subject and the matched category tag between the methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CalriTix.UserForms;

using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Data;
using CalriTix.MyClass;
using System.IO;
using Word = Microsoft.Office.Interop.Word;
using System.Reflection;
using System.Xml;
using Microsoft.SqlServer.Server;

namespace CalriTix.UserForms
{
    public partial class Form_QuestionMentenance : Form
    {
        // A CSV field in quotes, with any quote inside doubled, as TextFieldParser reads it on import.
        private static string CsvQuoted(string value)
        {
            return '"' + value.Replace("\"", "\"\"") + '"';
        }

        /// <summary>
        /// Writes one full CSV row for question strQid, ending in WriteLine, and writes nothing
        /// unless the grid row's my_flg is "収録データ". Codes come from ConvertItemValue and
        /// GetKigou/GetKigou2. DatabaseKosin and ExcelQuestionSave on import depend on the column
        /// order written here.
        /// </summary>
        private int MakeCsv(StreamWriter sw, string strQid, string strPath) 
        {
            int ix = 0;            
            string szCode,szValue;
            string strItem;
            DataTable dt;
            string strLine = null;

            // Reads the grid row for the current subject (strID) and question. Only the first row
            // of the table is used.
            dt = ClsDB.GetDataSetGrid(strID, strQid, 2); //1:学年 2:冊子
            if (dt != null && dt.Rows[0]["my_flg"].ToString() == "収録データ")
            {
                //教科
                if (strID == "MATH")
                {
                    strItem = "M,";
                }
                else
                {
                    strItem = "S,";
                }
                // Column 0 is "M" for MATH and "S" for any other subject. buttonCsvIn_Click
                // imports only rows that begin with one of these two letters.
                sw.Write(strItem);

                //分野
                if (strID == "SCIENCE")
                {
                    // Column 1 holds the science field. For any other subject it is left empty, so
                    // the column count stays the same.
                    strItem = dt.Rows[0]["K1002"].ToString() + ",";
                    sw.Write(strItem);
                }
                else
                {
                    strItem = "" + ",";
                    sw.Write(strItem);
                }

                //学校種
                szValue = dt.Rows[0]["K1003"].ToString();
                // ConvertItemValue returns an empty string when PropertyConv has no row for the
                // value or the query fails, so the column is then written empty.
                szCode = ConvertItemValue("学校種", szValue, 1);
                strItem = szCode + ",";
                sw.Write(strItem);

                //学年
                strItem = dt.Rows[0]["K1004"].ToString() + ",";
                sw.Write(strItem);

                //収録冊子（分類）
                szValue = dt.Rows[0]["K1005"].ToString();
                szCode = ConvertItemValue("収録冊子（分類）", szValue, 1);
                strItem = szCode + ",";
                sw.Write(strItem);

                //収録冊子（名称）
                szValue = dt.Rows[0]["K1006"].ToString();
                szCode = ConvertItemValue("収録冊子（名称）", szValue, 1);
                strItem = szCode + ",";
                sw.Write(strItem);

                //ページ数
                strItem = dt.Rows[0]["K1007"].ToString() + ",";
                sw.Write(strItem);

                //問題種別
                szValue = dt.Rows[0]["K1008"].ToString();
                // Columns 7 and 8 both come from the question type. GetKigou returns the literal
                // "Errer" for a type name it does not list, and only then is GetKigou2 tried.
                szCode = GetKigou(szValue);
                if (szCode == "Errer")
                {
                    string strRed = null;
                    strRed = GetKigou2(szValue);
                    // GetKigou2 returns an empty string for a type it does not know, which
                    // leaves both columns empty.
                    strItem = strRed.Substring(0, Math.Min(2, strRed.Length)) + "," + strRed +",";
                    sw.Write(strItem);
                }
                else
                {
                    // A listed type writes the same two-letter code into both columns, e.g. "問"
                    // gives "To,To,".
                    strItem = szCode + "," + szCode + ",";
                    sw.Write(strItem);
                }

                //問題分類識別子
                strItem = dt.Rows[0]["K1010"].ToString() + ",";
                sw.Write(strItem);

                //問題分類名称
                strItem = dt.Rows[0]["K1011"].ToString() + ",";
                sw.Write(strItem);

                //著作権
                szValue = dt.Rows[0]["K1012"].ToString();
                szCode = ConvertItemValue("著作権", szValue, 1);
                strItem = szCode + ",";
                sw.Write(strItem);

                //問題ファイル名
                strItem = dt.Rows[0]["filename"].ToString();
                // A file name or title with a comma or a quote is quoted, so that the import
                // still finds every later column at its index.
                if (strItem.IndexOfAny(new char[] { ',', '"' }) >= 0) strItem = CsvQuoted(strItem);
                sw.Write(strItem + ",");

                //問題見出し
                strItem = dt.Rows[0]["title"].ToString();
                if (strItem.IndexOfAny(new char[] { ',', '"' }) >= 0) strItem = CsvQuoted(strItem);
                sw.Write(strItem + ",");

                //章
                strItem = dt.Rows[0]["K1030"].ToString();
                strLine = '"' + strItem;

                //節
                strItem = dt.Rows[0]["K1017"].ToString();
                if (strItem != "") strLine = strLine + "＞" + strItem;

                //見出し
                strItem = dt.Rows[0]["K1018"].ToString();
                if (strItem != "") strLine = strLine + "＞" + strItem;

                //項目
                strItem = dt.Rows[0]["K1019"].ToString();
                if (strItem != "") strLine = strLine + "＞" + strItem;

                // Joins chapter, section, heading and item with full-width "＞", skipping empty
                // parts. For example, "1章", "2節", "" and "" become "1章＞2節". GetCategoryTag matches
                // this path against the category XML on import.
                strLine = CsvQuoted(strLine.Substring(1)) + ",";
                sw.Write(strLine);


                //ジャンル
                strItem = dt.Rows[0]["K1016"].ToString();
                // Genre, zero print, remarks and the three attached-file columns are always
                // quoted, even when they have no comma or quote.
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //ゼロ対応プリント
                strItem = dt.Rows[0]["K1021"].ToString();
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //難易度
                szValue = dt.Rows[0]["K1022"].ToString();
                szCode = ConvertItemValue("難易度", szValue, 1);
                strItem = szCode + ",";
                sw.Write(strItem);

                //作成日時
                strItem = dt.Rows[0]["created"].ToString() + ",";
                sw.Write(strItem);

                //改訂日時
                strItem = dt.Rows[0]["modified"].ToString() + ",";
                sw.Write(strItem);

                //備考
                strItem = dt.Rows[0]["K1025"].ToString();
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //同梱ファイルA
                strItem = dt.Rows[0]["K1026"].ToString();
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //同梱ファイルB
                strItem = dt.Rows[0]["K1027"].ToString();
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //同梱ファイルC
                strItem = dt.Rows[0]["K1028"].ToString();
                strLine = CsvQuoted(strItem) + ",";
                sw.Write(strLine);

                //問題IＤ
                strItem = dt.Rows[0]["id"].ToString();
                // The question id is the last column, index 24. On import it names the source
                // files ("id-*") that CopyFiles copies.
                strLine = '"' + strItem + '"';
                sw.WriteLine(strLine);
            }   //end if
            return ix;
        }
        /// <summary>
        /// Maps a fixed list of question type names to two-letter codes. Both "学年末テスト" and
        /// "学年末総合問題" give "Ga". MakeCsv compares the fallback "Errer" literally, so changing its
        /// spelling would break that check.
        /// </summary>
        private string GetKigou(string strMondaishu)
        {
            string strRed = "";
            switch (strMondaishu)
            {
                case "問":
                    strRed = "To";
                    break;
                case "練習問題":
                    strRed = "Re";
                    break;
                case "基本の確かめ":
                    strRed = "Ki";
                    break;
                case "章末問題":
                    strRed = "Sm";
                    break;
                case "くり返し練習":
                    strRed = "Ku";
                    break;
                case "算数から数学へ":
                    strRed = "Sa";
                    break;
                case "力をつけよう":
                    strRed = "Ct";
                    break;
                case "力だめし":
                    strRed = "Cd";
                    break;
                case "学年末テスト":
                    strRed = "Ga";
                    break;
                case "基本のチェック<用語のチェック>":
                    strRed = "Yo";
                    break;
                case "基本のチェック<理解度チェック>":
                    strRed = "Ri";
                    break;
                case "学年末総合問題":
                    strRed = "Ga";
                    break;
                default:
                    strRed = "Errer";
                    break;
            }
            return strRed;
        }
        /// <summary>
        /// Builds a code for type names that carry extra text. The matched phrase is removed and a
        /// prefix is added. For example, "小テスト3" gives "St3", and MakeCsv then writes "St" and
        /// "St3". A name that matches no branch returns an empty string.
        /// </summary>
        private string GetKigou2(string strMondaishu)
        {
            string strRed = "";
            string strSyu="";
            string strRyoiki, chNumber;
            char[] number = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', //半角数値
                        '０', '１', '２', '３', '４', '５', '６', '７', '８', '９'};//全角数値

            // The branches are tested in order and the first Contains match wins. "章末評価問題" also
            // contains "末評価問題", so its branch must stay above the "Ta" branch.
            if (strMondaishu.Contains("小テスト"))
            {
                strSyu = strMondaishu.Replace("小テスト", "") ;
                strRed = "St" + strSyu;
            }
            else if (strMondaishu.Contains("学期中間テスト"))
            {
                strSyu = strMondaishu.Replace("学期中間テスト", "");
                strRed = "Ty" + strSyu;
            }
            else if (strMondaishu.Contains("学期期末テスト"))
            {
                strSyu = strMondaishu.Replace("学期期末テスト", "");
                strRed = "Kt" + strSyu;
            }
            else if (strMondaishu.Contains("単元末問題<力だめし>"))
            {
                strSyu = strMondaishu.Replace("単元末問題<力だめし>", "");
                strRed = "Ch" + strSyu;
            }
            else if (strMondaishu.Contains("章末評価問題"))
            {
                strSyu = strMondaishu.Replace("章末評価問題", "");
                // Splits the remainder at its first half- or full-width digit. For example, "生命2"
                // gives chNumber "2" and area "生命", so the result is "Sy1-2". With no digit,
                // chNumber stays empty and the result ends in "-", e.g. "Sy1-".
                int iChk = strSyu.IndexOfAny(number);
                chNumber = "";
                if (iChk != -1) 
                {
                    chNumber = strSyu.Substring(iChk);
                    strRyoiki = strSyu.Replace(chNumber, "");
                }
                else
                {
                    strRyoiki = strSyu;
                }
                
                string strRyo = GetRyoiki(strRyoiki);
                strRed = "Sy" + strRyo + "-" + chNumber;
            }
            else if (strMondaishu.Contains("末評価問題"))
            {
                // The result holds only "Ta" and the area digit, so "地球末評価問題" gives "Ta2" and any
                // trailing number is not included.
                strSyu = strMondaishu.Replace("末評価問題", "");
                int iChk = strSyu.IndexOfAny(number);
                chNumber = "3";
                if (iChk != -1)
                {
                    chNumber = strSyu.Substring(iChk);
                    strRyoiki = strSyu.Replace(chNumber, "");
                }
                else
                {
                    strRyoiki = strSyu;
                }
                string strRyo = GetRyoiki(strRyoiki);
                strRed = "Ta" + strRyo;
            }
            // 局面等は対応しない
            return strRed;
        }
        /// <summary>
        /// Maps a science area name to a digit from 1 to 5. "複合" and any name not listed both give
        /// "6".
        /// </summary>
        private string GetRyoiki(string strRyoiki)
        {
            string strRed = "";
            switch (strRyoiki)
            {
                case "生命":
                    strRed = "1";
                    break;
                case "地球":
                    strRed = "2";
                    break;
                case "粒子<物質>":
                    strRed = "3";
                    break;
                case "エネルギー":
                    strRed = "4";
                    break;
                case "環境":
                    strRed = "5";
                    break;
                case "複合":
                    strRed = "6";
                    break;
                default:
                    strRed = "6";
                    break;
            }
            return strRed;
        }
        /// <summary>
        /// Looks up a display value in the PropertyConv table by category name (bunrui) and returns
        /// its code. Each call opens and closes its own connection. A missing row or a
        /// SqlCeException (shown in a message box) gives an empty string.
        /// </summary>
        private static string ConvertItemValue(string strBunrui, string strValue, int sw)
        {
            string strRed = "";
            string strDB = ClsDB.GetConnectString();

            using (SqlCeConnection cn = new SqlCeConnection(strDB)) //Connection作成
            {
                try
                {
                    DataSet ds = new DataSet("Propertys");

                    SqlCeDataAdapter daProperty;
                    DataTable dt = null;

                    cn.Open();
                    String strSQL = @"SELECT * FROM PropertyConv Where bunrui = @BUNRUI and value = @VALUE";

                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    // A null category or value is sent as an empty string, so the parameter still
                    // has a value.
                    cmd.Parameters.Add(new SqlCeParameter("@BUNRUI", strBunrui ?? ""));
                    cmd.Parameters.Add(new SqlCeParameter("@VALUE", strValue ?? ""));
                    daProperty = new SqlCeDataAdapter(cmd);
                    daProperty.Fill(ds, "Property");
                    dt = ds.Tables["Property"];
                    if (dt.Rows.Count > 0)
                    {
                        // Reads columns by position, not by name: index 2 is the code and index 4
                        // is the id. Changing the column order of PropertyConv changes these
                        // results. With sw equal to 2 the result is "id|code"; any other sw gives
                        // only the code.
                        if (sw == 2)    //id|value
                            strRed = dt.Rows[0][4].ToString() + "|" + dt.Rows[0][2].ToString();
                        else            //code
                            strRed = dt.Rows[0][2].ToString();
                    }
                    else
                        strRed = "";
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    strRed = "";
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return strRed;
        }
        /// <summary>
        /// Copies every file of question strQid into the same save subfolder under the CSV folder.
        /// This is the layout that CopyFiles expects on import. It returns -1 if any copy failed
        /// and 0 otherwise.
        /// </summary>
        private int CopyData(string strQid, string strCsvFolder)
        {
            int ix = 0;
            
            //CSVファイル作成先
            string strQuestionPath, strPath_from, strPath_to;

            strQuestionPath = ClsDB.GetPathNameNew(strID, "question", false);

            string majorFolder = ClsDB.GetSaveFolder(strQid);
            strPath_from = strQuestionPath + @"\" + majorFolder ;
            strPath_to = strCsvFolder + @"\" + majorFolder ;

            string[] files;
            // Matches "strQid-*" in the question's save folder. A missing source folder makes
            // GetFiles throw, outside the try, to the caller.
            files = System.IO.Directory.GetFiles(strPath_from + @"\", strQid + "-*");
            foreach (string s in files)
            {
                try
                {
                    //フォルダがなければ作成
                    if (System.IO.Directory.Exists(strPath_to) == false)
                        System.IO.Directory.CreateDirectory(strPath_to);

                    // Builds the target path by swapping the source folder prefix for the target
                    // folder in the file's full path.
                    string dest_Path = s.Replace(strPath_from, strPath_to);
                    File.Copy(s, dest_Path, true);
                }
                catch
                {
                    // A failed copy is recorded, and the loop goes on with the remaining files.
                    ix = -1;
                }
            }
            return ix;
        }
        /// <summary>
        /// Imports a CSV chosen by the user. All rows are read first and then applied to the
        /// database one at a time. Files for each row are taken from subfolders of the CSV's own
        /// folder.
        /// </summary>
        private void buttonCsvIn_Click(object sender, EventArgs e)
        {
            string strPath = null;
            string strpath2 = null;

            long iCnt = 0;

            ArrayList inPutArray = new ArrayList();

            openFileDialog1.FileName = "default.CSV";
            openFileDialog1.InitialDirectory = @"C:\";
            openFileDialog1.Filter =
                "CSVファイル(*.CSV)|*.CSV|すべてのファイル(*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.Title = "CSVファイルを選択してください";
            openFileDialog1.RestoreDirectory = true;
            openFileDialog1.CheckFileExists = true;
            openFileDialog1.CheckPathExists = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                strPath = openFileDialog1.FileName;
            }

            // A cancelled dialog leaves strPath null, and nothing is imported.
            if (strPath == null || strPath == "")
                return;

            
            this.Refresh();
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            strpath2 = Path.GetDirectoryName(strPath);

            // Reads the file as code page 932 (Japanese Windows), so the Japanese text must be
            // saved in that encoding.
            Microsoft.VisualBasic.FileIO.TextFieldParser tfp = new Microsoft.VisualBasic.FileIO.TextFieldParser(strPath, System.Text.Encoding.GetEncoding(932));
            tfp.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
            tfp.Delimiters = new string[] { "," };
            // Quoted fields may hold commas and doubled quotes, which matches what CsvQuoted
            // writes on export.
            tfp.HasFieldsEnclosedInQuotes = true;
            tfp.TrimWhiteSpace = true;
            try
            {
                // The whole file is parsed before any database change. A malformed line therefore
                // throws into the catch below before any row has been written.
                while (!tfp.EndOfData)
                {
                    string[] fields = tfp.ReadFields();
                    // Header lines and any row whose first field is not "M" or "S" are skipped.
                    if (fields[0] == "M" || fields[0] == "S")
                    {
                        inPutArray.Add(fields);
                        iCnt++;
                    }

                }
                // strID is set for each row, so after the import it holds the subject of the last
                // row processed.
                for (int i = 0; i < iCnt; i++)
                {
                    string[] field = (string[])inPutArray[i];
                    if (field[0] == "M")
                        strID = "MATH";
                    else if (field[0] == "S")
                        strID = "SCIENCE";
                    
                    //DB追加、更新処理
                    int iRed = this.DatabaseKosin(strpath2, field);
                    // The first failing row stops the import. Earlier rows stay committed, and no
                    // completion message is shown.
                    if (iRed != 0)
                    {
                        // Column 12, the problem file name, identifies the failing row in the
                        // message.
                        MessageBox.Show(field[12] + "　でエラーが発生しました！", "");
                        return;
                    }
                }
                Cursor.Current = currentCursor;

                MessageBox.Show("CSVインポート完了しました！", "");
                this.BringToFront();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                Cursor.Current = currentCursor;
                tfp.Close();
                this.BringToFront();
            }
        }
        /// <summary>
        /// Applies one CSV row: it finds or creates the question id and then writes the question
        /// row, properties, grid and files in that order. Each failing step shows its own message
        /// and returns -1. Steps already done before it stay in place.
        /// </summary>
        private int DatabaseKosin(string wpath,string[] fields)
        {
            int iRed = 0;
            // Column layout matches MakeCsv: 0 is subject, 3 is year, 4 is booklet
            // category, 12 is file name, 13 is title, 14 is category path, 24 is source question
            // id.
            string wFile = fields[12];

            string strKyoka, strMID, strWID;
            string chID = fields[0];

            string chNendo = fields[3];
            string chsyu = fields[4];

            // Drops the first two characters of the year field and appends a tail digit
            // from the booklet category, e.g. "2016" with "EX" becomes "163". A field shorter than
            // two characters throws.
            string Cnumber = chNendo.Substring(2);
            string chTail = "1";
            string strQuestionPath;
            string strSaveFolder;
            switch (chsyu)
            {
                case "EX":
                    chTail = "3"; break;
                case "CP":
                    chTail = "4"; break;
                default:
                    chTail = "1"; break;
            }
            Cnumber += chTail;

            // Column 0 picks the subject database and folders. Any letter not listed gives "XXXX".
            switch (chID)
            {
                case "M": strKyoka = "MATH"; break;
                case "S": strKyoka = "SCIENCE"; break;
                case "P": strKyoka = "Physical"; break;
                case "C": strKyoka = "Chemistry"; break;
                case "B": strKyoka = "Biology"; break;
                case "E": strKyoka = "Earth"; break;
                case "H": strKyoka = "Human"; break;
                default: strKyoka = "XXXX"; break;
            }
            //問題ID
            strWID = fields[24];
            // A null result means no matching question exists yet, so a new id is issued.
            // Otherwise the existing id is overwritten.
            strMID = ClsDB.ExcelQuestionExist(strKyoka, fields);
            if (strMID == null)    //新規新規登録
            {
                // The new id is built from Cnumber, the two-digit year plus the booklet tail digit
                // worked out above.
                strMID = ClsDB.GetMondaiID2(strKyoka, Cnumber, 2);

                //問題集IDでフォルダ作成
                strQuestionPath = ClsDB.GetPathNameNew(strKyoka, "question", false);
                strSaveFolder = ClsDB.GetSaveFolder(strMID);
                strSaveFolder = strQuestionPath + @"\" + strSaveFolder;
                // The save folder is created first because CopyFiles lists files in it before
                // copying, and GetFiles throws on a missing folder.
                if (!Directory.Exists(strSaveFolder))
                    Directory.CreateDirectory(strSaveFolder);

                //DB登録処理                
                iRed = this.ExcelQuestionSave(strKyoka, strMID, fields);
                if (iRed != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　でDB登録エラーが発生しました！", "");
                    return (-1);
                }

                //プロパティはDB専用なので保存先は全教科フォルダ
                iRed = (ClsDB.ExcelPropertySave(strKyoka, strMID, fields));

                if (strKyoka.Length > 0)
                {
                    // Rebuilds the grid table entry for this question (mode 2, by booklet), which
                    // is the table MakeCsv reads on export.
                    iRed = ClsDB.UppdateGridTbl(strKyoka, strMID, 2);//1:学年 2:冊子
                    if (iRed != 0)
                    {
                        MessageBox.Show("DB再構築時にエラーが発生しました！", "");
                        return (-1);
                    }
                }
                
                //ファイルコピー
                int iCopy = (this.CopyFiles(strKyoka, strMID, strWID, wpath));
                if (iCopy != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　でファイルコピーエラーが発生しました！", "");
                    return (-1);
                }
            }
            else        //既存に登録
            {
                // For an existing question, all its property rows are deleted before
                // ExcelPropertySave writes them again, so re-importing a row does not duplicate
                // properties.
                iRed = this.ExcelQuestionSave(strKyoka, strMID, fields);
                if (iRed != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　で問題DB登録エラーが発生しました！", "");
                    return (-1);
                }

                //プロパティを削除
                iRed = Deleteproperty_values(strKyoka, strMID);
                if (iRed != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　でプロパティ削除エラーが発生しました！", "");
                    return (-1);
                }

                //プロパティを登録
                iRed = ClsDB.ExcelPropertySave(strKyoka, strMID, fields);
                if (iRed != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　でプロパティ登録エラーが発生しました！", "");
                    return (-1);
                }
                //グリット作成（一度DELETE　INSERT）
                if (strKyoka.Length > 0)
                {
                    iRed = ClsDB.UppdateGridTbl(strKyoka, strMID, 2);//1:学年 2:冊子
                    if (iRed != 0)
                    {
                        MessageBox.Show("DB再構築時にエラーが発生しました！", "");
                        return (-1);
                    }
                }
                //※※同一問題集IDの場合は、古いファイルを削除してなければ作成

                //ファイルをコピー                
                iRed = this.CopyFiles(strKyoka, strMID, strWID, wpath);
                if (iRed != 0)
                {
                    MessageBox.Show("問題　" + wFile + "　でファイルコピーエラーが発生しました！", "");
                    return (-1);
                }
            }

            return iRed;
        }
        /// <summary>
        /// Copies the files of source question inportID from the import folder into the save folder
        /// of dbID. Existing "dbID-*" files are deleted first. When the ids differ, the source id
        /// in each path is renamed to dbID.
        /// </summary>
        private int CopyFiles(string kyokaID, string dbID, string inportID, string inportPath)
        {
            int ix = 0;
            // The source folder is the CSV folder plus the save subfolder of the source id, as
            // CopyData lays it out on export.
            string majorFolder = ClsDB.GetSaveFolder(inportID);
            string inportFullPath = inportPath + @"\" + majorFolder;

            //別のIDに登録する場合
            if (dbID != inportID)
            {
                string strPath_to;

                strPath_to = ClsDB.GetPathNameNew(kyokaID, "question",false);
                majorFolder = ClsDB.GetSaveFolder(dbID);
                strPath_to = strPath_to + @"\" + majorFolder;
                string p_name = System.Environment.UserDomainName + @"\" + System.Environment.UserName;

                string[] files = System.IO.Directory.GetFiles(strPath_to + @"\", dbID + "-*");
                foreach (string s in files)
                {
                    try
                    {
                        // A file that cannot be secured or deleted is skipped silently, and the
                        // copy below then overwrites it if the names match.
                        ClsWord.AddFileSecurity(s, p_name, System.Security.AccessControl.FileSystemRights.FullControl,
                              System.Security.AccessControl.AccessControlType.Allow);

                        File.Delete(s);
                    }
                    catch { }
                }
                //新しいDB問題番号の場合
                string[] files2 = System.IO.Directory.GetFiles(inportFullPath + @"\", inportID + "-*");
                foreach (string s in files2)
                {
                    string dest_Path = s.Replace(inportFullPath, strPath_to);
                    // Renames by text replacement on the whole path. For example, "…\old-Que.xml"
                    // becomes "…\new-Que.xml" when inportID is "old" and dbID is "new".
                    dest_Path = dest_Path.Replace(inportID, dbID);
                    // Copy errors in this branch are not caught, so they reach the catch in
                    // buttonCsvIn_Click.
                    File.Copy(s, dest_Path, true);
                }

            }
            else
            {
                //同一IDに上書きの場合
                try
                {
                    string strPath_to;

                    //問題ファイルを教科フォルダにコピー
                    strPath_to = ClsDB.GetPathNameNew(kyokaID, "question",false);
                    majorFolder = ClsDB.GetSaveFolder(dbID);
                    strPath_to = strPath_to + @"\" + majorFolder;

                    string p_name = System.Environment.UserDomainName + @"\" + System.Environment.UserName;

                    string[] files = System.IO.Directory.GetFiles(strPath_to + @"\", dbID + "-*");

                    foreach (string s in files)
                    {
                        try
                        {
                            //ファイルアクセスのセキュリティ設定
                            ClsWord.AddFileSecurity(s, p_name, System.Security.AccessControl.FileSystemRights.FullControl,
                                 System.Security.AccessControl.AccessControlType.Allow);

                            File.Delete(s);
                        }
                        catch
                        {
                        }
                    }
                    string[] files2 ;
                    // Same id: the files keep their names, and only the folder prefix is swapped.
                    files2 = System.IO.Directory.GetFiles(inportFullPath + @"\", inportID + "-*");
                    foreach (string s in files2)
                    {
                        string dest_Path = s.Replace(inportFullPath, strPath_to);
                        File.Copy(s, dest_Path, true);
                    }
                }
                catch
                {
                    // Any error while listing or copying in this branch gives -1, and
                    // DatabaseKosin then stops the import.
                    return -1;
                }
            }
            return ix;
        }
        /// <summary>
        /// Deletes every property_values row of one question in the subject's database. It returns
        /// -1 after showing a SqlCeException message, and 0 otherwise.
        /// </summary>
        private int Deleteproperty_values(string kyokaID, string QuestionID)
        {
            int ix = 0;
            //コネクション作成
            string strDB = ClsDB.GetConnectStringTeikyo(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strDB)) 
            {
                try
                {
                    cn.Open();

                    //プロパティを削除
                    string sql1 = @"DELETE FROM property_values  
                        WHERE question_id = @PID";

                    SqlCeCommand cmd = new SqlCeCommand(sql1, cn);
                    List<SqlCeParameter> parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@PID", QuestionID));
                    foreach (SqlCeParameter p in parameters)
                        cmd.Parameters.Add(p);
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message, "");
                    ix = -1;
                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return (ix);
        }
        /// <summary>
        /// Inserts or updates the questions row for mondaiID. Title comes from column 13, file name
        /// from column 12, and category code from the path in column 14. Only SqlCeException is
        /// caught (returning -1); other exceptions reach the caller.
        /// </summary>
        private int ExcelQuestionSave(string kyokaID, string mondaiID, string[] fields)
        {
            int ix = 0;
            //コネクション作成
            string strDB = ClsDB.GetConnectStringTeikyo(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strDB)) 
            {
                try
                {
                    cn.Open();
                    string sqlq = "SELECT Count(*) FROM questions Where id = @ID";
                    SqlCeCommand cmd0 = new SqlCeCommand(sqlq, cn);
                    List<SqlCeParameter> parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
                    parameters.Add(new SqlCeParameter("@ID", mondaiID));
                    foreach (SqlCeParameter p in parameters)
                        cmd0.Parameters.Add(p);
                    // A count of zero means the row is inserted, and any other count means it is
                    // updated.
                    int iCnt = (int)cmd0.ExecuteScalar();

                    //カテゴリIDを取得
                    string strRoot = ClsDB.GetSysavelRoot();
                    string strCategory = strRoot + @"\SysavelJH\" + kyokaID;
                    string strXMLcateg = strCategory + @"\question_category.xml";
                    // g_strTag is cleared before the search, so a path with no match stores an
                    // empty category code rather than the previous row's tag.
                    g_strTag = "";
                    this.GetCategoryTag(strXMLcateg, fields[14]);

                    // Every imported question is stored as "収録データ", the same flag MakeCsv requires
                    // for export.
                    string chMyFlg = "収録データ";

                    if (iCnt == 0)
                    {
                        //新規登録
                        string strSQL = @"INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename, uppdate) 
                        VALUES (@ID, @TITLE, @CATEGORY, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @UPDATE)";

                        SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                        List<SqlCeParameter> parameters1 = new List<System.Data.SqlServerCe.SqlCeParameter>();
                        parameters1.Add(new SqlCeParameter("@ID", mondaiID));
                        parameters1.Add(new SqlCeParameter("@TITLE", fields[13]));
                        parameters1.Add(new SqlCeParameter("@CATEGORY", g_strTag));
                        parameters1.Add(new SqlCeParameter("@MYFLG", chMyFlg));
                        // Created and modified both take the current time. The CSV's date columns
                        // 18 and 19 are not used.
                        parameters1.Add(new SqlCeParameter("@CREATED", DateTime.Now));
                        parameters1.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        parameters1.Add(new SqlCeParameter("@FILENAME", fields[12]));
                        parameters1.Add(new SqlCeParameter("@UPDATE", 1));
                        foreach (SqlCeParameter p in parameters1)
                            cmd.Parameters.Add(p);

                        cmd.ExecuteNonQuery();
                    }
                    else
                    {
                        //更新登録
                        String strSQL = @"UPDATE questions  
                        SET title = @TITLE, category_code = @CATEGORY,
                            my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME, uppdate = @UPDATE
                        Where id = @ID";

                        // The update leaves created unchanged and only sets modified to the
                        // current time.
                        SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                        List<SqlCeParameter> parameters2 = new List<System.Data.SqlServerCe.SqlCeParameter>();
                        parameters2.Add(new SqlCeParameter("@ID", mondaiID));
                        parameters2.Add(new SqlCeParameter("@TITLE", fields[13]));
                        parameters2.Add(new SqlCeParameter("@CATEGORY", g_strTag));
                        parameters2.Add(new SqlCeParameter("@MYFLG", chMyFlg));
                        parameters2.Add(new SqlCeParameter("@MODIFIED", DateTime.Now));
                        parameters2.Add(new SqlCeParameter("@FILENAME", fields[12]));
                        parameters2.Add(new SqlCeParameter("@UPDATE", 1));

                        foreach (SqlCeParameter p in parameters2)
                            cmd.Parameters.Add(p);

                        cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message, "");
                    ix = -1;

                }
                finally
                {
                    if (cn != null)
                        cn.Close();
                }
            }
            return (ix);
        }
        /// <summary>
        /// Loads the subject's category XML and searches it for the given path, leaving the result
        /// in g_strTag. A missing file or bad XML is swallowed, and g_strTag then stays as it was.
        /// </summary>
        private void GetCategoryTag(string xmlFile, string category)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlFile);

                string strRed = category;
                // Half-width ">" is turned into full-width "＞", the separator that SearchNode uses
                // when joining node texts.
                strRed = strRed.Replace(">", "＞");

                SearchNode(xmlDoc.DocumentElement, "", strRed);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Walks the tree depth-first, joining the Text attributes from the root's children
        /// downward with "＞". For example, a child "1章" holding "2節" gives "1章＞2節". The document
        /// element's own Text is not part of the path.
        /// </summary>
        private void SearchNode(XmlNode inXmlNode, string inText, string inCategory)
        {
            XmlNode xNode;
            XmlNodeList nodes; 
            string strText = null;
            string strTemp;
            if (inXmlNode.HasChildNodes)
            {
                nodes = inXmlNode.ChildNodes;
                for (int i = 0; i <= nodes.Count - 1; i++)
                {
                    xNode = inXmlNode.ChildNodes[i];
                    strTemp = ((XmlElement)xNode).GetAttribute("Text");
                    if (inText == "") strText = strTemp ;
                    else  strText =  inText + "＞" + strTemp;

                    // On a match, the node's Tag is stored and its children are not searched.
                    // Later siblings are still visited, so a later match overwrites the earlier
                    // one.
                    if (inCategory == strText)
                    {
                        g_strTag = ((XmlElement)xNode).GetAttribute("Tag");
                    }
                    else
                        this.SearchNode(xNode, strText, inCategory);
                }
            }
            else
            {
                strTemp = ((XmlElement)inXmlNode).GetAttribute("Text");
                strText =  inText + "＞" + strTemp;
                if (inCategory == strText)
                    g_strTag = ((XmlElement)inXmlNode).GetAttribute("Tag");
            }
        }
        /// <summary>
        /// Opens the subject's Word template and saves it under a new name in the temp folder. It
        /// then inserts the question XML at the end, the column XML in its own section (SCIENCE
        /// only) and the answer XML in a final section.
        /// </summary>
        private void MakeWord(string wordfileID)
        {
            Object oMissing = System.Reflection.Missing.Value;
            object EncodingType = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault;

            //雛形を開く
            string strTemplatePath = this.GetTemplatePath(strID);
            object template = strTemplatePath;

            Word.Document doc;

            string xml1 = null;
            string xml2 = null;
            string xml3 = null;

            //性質（収録デイタ、学校作成）でパスを変える
            bool bMyData = ClsDB.IsMyMondai(strID, wordfileID, 2);

            // IsMyMondai picks between the two question folders, and the "-Que", "-Col" and "-Ans"
            // XML files are read from that folder.
            string strPath = ClsDB.GetPathNameNew(strID, "question", bMyData);

            string majorFolder = ClsDB.GetSaveFolder(wordfileID);
            strPath = strPath + @"\" + majorFolder;
            //xml（1）
            string fileName = strPath + @"\" + wordfileID + "-Que.xml";
            // A missing part leaves its text null, and that part is then not inserted.
            if (System.IO.File.Exists(fileName))
            {
                StreamReader reader = new StreamReader(fileName);
                xml1 = reader.ReadToEnd();
                reader.Close();
            }
            else
                xml1 = null;

            //xml（2）
            fileName = strPath + @"\" + wordfileID + "-Col.xml";
            if (System.IO.File.Exists(fileName))
            {
                StreamReader reader = new StreamReader(fileName);
                xml2 = reader.ReadToEnd();
                reader.Close();
            }
            else
            xml2 = null;

            //xml（3）
            fileName = strPath + @"\" + wordfileID + "-Ans.xml";
            if (System.IO.File.Exists(fileName))
            {
                StreamReader reader = new StreamReader(fileName);
                xml3 = reader.ReadToEnd();
                reader.Close();
            }
            else
                xml3 = null;

            //開く                
            doc = Globals.ThisAddIn.Application.Documents.Open(ref template, ref oMissing, ref oMissing,
                                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
            doc.Activate();

            //新規ドキュメントの名前
            string strDocName = ClsWord.GetNewDocumentName("問題") + ".docx";
            // The new document name is recorded on the add-in, and the same name is used for the
            // file in the temp folder.
            Globals.ThisAddIn.CurrentDocName = strDocName;

            string strTempPath = ClsDB.GetSettings("TempFolder");
            string fileSaveAs = strTempPath + @"\" + strDocName;
            object fileSaveName = fileSaveAs ;

            //別のフォルダ名で保存              
            doc.SaveAs(ref fileSaveName, ref EncodingType, ref oMissing,
                ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing);

            object unit;

            unit     = Microsoft.Office.Interop.Word.WdUnits.wdStory;

            // Moves the selection to the end of the document so the question XML is inserted after
            // the template's content.
            Globals.ThisAddIn.Application.Selection.EndKey(ref unit, ref oMissing);

            //問題のアイテムをインポート
            if (xml1 != null)
                Globals.ThisAddIn.Application.Selection.InsertXML(xml1);

            // For SCIENCE, a section is added at the end and the column XML goes into section 2,
            // the first added section when the template has one section.
            if (strID == "SCIENCE")
            {
                //改ページ
                object oShow = System.Reflection.Missing.Value;
                object oFormat = System.Reflection.Missing.Value;
                doc.Sections.Add(ref oShow, ref oFormat);
                //セクションを選択
                Globals.ThisAddIn.Application.ActiveDocument.Sections[2].Range.Select();
                //列記アイテムをインポート
                if (xml2 != null)
                    Globals.ThisAddIn.Application.Selection.InsertXML(xml2);
            }
            //改ページ
            object oShow1 = System.Reflection.Missing.Value;
            object oFormat1 = System.Reflection.Missing.Value;
            doc.Sections.Add(ref oShow1, ref oFormat1);
            //セクションを選択
            int isec;
            // The answer section comes after one added section for most subjects, or after two for
            // SCIENCE, so it is section 2 or section 3.
            if (strID == "SCIENCE") isec = 3;
            else isec = 2;
            Globals.ThisAddIn.Application.ActiveDocument.Sections[isec].Range.Select();
            //解答アイテムをインポート
            if (xml3 != null)
                Globals.ThisAddIn.Application.Selection.InsertXML(xml3);


            //最初に戻す
            Globals.ThisAddIn.Application.Selection.HomeKey(ref unit, ref oMissing);

            // The zoom is reset to 100 percent after the selection has been moved back to the
            // start.
            Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Zoom.Percentage = 100;
            // Marks the document as changed, so Word treats it as unsaved even though it was just
            // saved to the temp folder.
            Globals.ThisAddIn.Application.ActiveDocument.Saved = false;
        }
    }
}
