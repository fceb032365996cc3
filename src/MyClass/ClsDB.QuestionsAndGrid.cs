/*
 * Static helpers run queries against SQL Server Compact database files. They look up, delete and
 * classify questions and prints, find optical and removable drives, and build and normalize the
 * GridTbl table. Each database helper opens its own SqlCeConnection from a connection string
 * chosen by kyokaID and closes it in a finally block. Where an sw argument exists, 1 selects the
 * Kyoka string and any other value the Teikyo one. AddGridTbl is the main path: it deletes the
 * GridTbl rows of questions flagged uppdate = 1, reloads those questions with their
 * property_values, and inserts one row per question whose extra columns depend on
 * IsKomokuExistGridtbl and whose K1015 value comes from GetSortNO or a default. Page3keta then
 * rewrites the page values in GridTbl.K1007 and in type_id 1007 property rows as three digits.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CalriTix.MyClass
{
    #region								クラス定義

    /// <summary>
    /// 共通メソッド（データベース)
    /// </summary>
    public sealed partial class ClsDB
    {
        //----------------------//
        // メソッド（印刷局）
        //----------------------//
        #region メソッド（印刷局）
       
        /// <summary>
        /// 問題が印刷局で使用されているか
        /// </summary>
        /// <param name="kyokaID">教科コード</param>
        /// <param name="QuestionID">問題ID</param>
        /// <returns>True:使われている、False:使われていない</returns>
        public static bool IsQuestionUsedInPrints(string kyokaID, string QuestionID, int sw)
        {

            // Counts the print_list rows that refer to QuestionID and reports true when there is
            // at least one.
            bool res = false;
            string strCon = "";
            // Only sw == 1 uses the Kyoka connection string. Every other value, including 0, uses
            // the Teikyo one.
            if (sw == 1)
            {
               strCon = GetConnectStringKyoka(kyokaID);
            }
            else 
            {
                strCon = GetConnectStringTeikyo(kyokaID);
            }
            // The connection exists only for this call, and the finally block closes it whether
            // the query returns or throws.
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT Count(*) FROM print_list WHERE question_id = @QID";

                    //実行
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    // QuestionID is sent as a parameter value, so its text is never joined into
                    // the SQL string.
                    cmd.Parameters.Add(new SqlCeParameter("@QID", QuestionID));
                    // COUNT(*) comes back as an int, which the cast below depends on.
                    object obj = cmd.ExecuteScalar();
                    // ExecuteScalar returns the first column of the first row. A COUNT query
                    // without GROUP BY returns exactly one row, so this branch is only a guard.
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        res = false;
                    }
                    else
                    {
                            int count = (int)obj;
                            // For example, a count of 2 gives true and a count of 0 gives false.
                            if (count > 0)
                            {
                                res = true;
                            }
                        else
                        {
                            res = false;
                         }
                        
                    }
                }
                catch (SqlCeException ex)
                {
                    // The exception is dropped without a message. Callers get the same false as
                    // for a question that no print uses, so the two cases cannot be told apart.
                    res = false;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return res;
        }

        #endregion


        //----------------------//
        // メソッド（問題テーブル）
        //----------------------//
        #region メソッド（問題テーブル）

        /// <summary>
        /// 問題テーブルで問題タイトルが重複しているか
        /// </summary>
        /// <param name="kyokaID">教科ID</param>
        /// <param name="strTitle">問題名</param>
        /// <returns>問題ファイル名</returns>
        public static string IsQuestionTitleDuplicat(string kyokaID, string strTitle)
        {
            // This check always uses the Kyoka database; there is no sw switch here.
            string strCon = GetConnectStringKyoka(kyokaID);
            // A non-null result is the filename of a question whose title equals strTitle. Callers
            // use it both as the duplicate test and as the name of the clashing file.
            string res = null;

            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT filename FROM questions WHERE title = @TITLE";

                    //実行
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    // Titles are compared with SQL equality, so whether case or width differences
                    // count as a match follows the database's own comparison rules.
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", strTitle));
                    // If several questions share the title, ExecuteScalar returns the filename
                    // from the first row only. The result is null both when there is no match and
                    // when the query fails.
                    object obj = cmd.ExecuteScalar();
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        res = null;
                    }
                    else
                    {
                        res = (string)obj;

                    }
                }
                catch (SqlCeException ex)
                {
                    res = null;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

            return res;
        }
        #endregion

     
        /// <summary>
        /// 問題テーブルから問題名指定により、問題IDを返す
        /// </summary>
        /// <param name="kyokaID">教科ID</param>
        /// <param name="questionTitle">問題名</param>
        /// <returns>問題ID（存在しない場合はnull）</returns>
        public static string GetQuestionIDFromTitle(string kyokaID, string questionTitle)
        {
            // 接続文字列の取得
            string strCon = GetConnectStringKyoka(kyokaID);
            // Like the duplicate check, this reads only the Kyoka database, so both helpers look
            // at the same set of questions.
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT id FROM questions WHERE title = @TITLE";

                    //実行
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@TITLE", questionTitle));
                    // The id column is cast to int before being turned into a string. With
                    // duplicate titles, only the first row's id is returned.
                    object obj = cmd.ExecuteScalar();
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        // Returning from inside try still runs the finally block, so the
                        // connection is closed before the null reaches the caller.
                        return null;
                    }
                    else
                    {
                        int id = (int)obj;
                        // For example, a stored id of 42 is returned as the text "42", ready to
                        // pass back as a QuestionID to the other helpers.
                        return id.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    return null;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 問題テーブルから教科、問題ID指定により、問題名を返す
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="QuestionID"></param>
        /// <returns></returns>
        public static string GetQuestionTitle(string kyokaID, string QuestionID)
        {
            // Does the reverse of GetQuestionIDFromTitle: it finds the title stored for a question
            // id in the Kyoka database.
            string strCon = GetConnectStringKyoka(kyokaID);
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT title FROM questions WHERE id = @QID";

                    //実行
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@QID", QuestionID));
                    object obj = cmd.ExecuteScalar();
                    // Returns null both for an unknown id and for a null title.
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        return null;
                    }
                    else
                    {
                        return (string)obj;
                    }
                }
                catch (SqlCeException ex)
                {
                    // Errors are swallowed without a message, so a null result also covers a
                    // failed query.
                    return null;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
        }
        #region メソッド（問題を削除する）

        /// <summary>
        /// 問題を削除する
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="QuestionID"></param>
        /// <returns></returns>
        /// 
        public static int DeleteQuestion(string kyokaID, string QuestionID, int sw)
        {
            // The result is 0 whenever the statement ran, even if no row had that id, because the
            // affected-row count from ExecuteNonQuery is not used. It becomes -1 only after a
            // SqlCeException, which is also shown in a MessageBox.
            int res = 0;
            string strCon = "";
            // As in the other helpers with sw, 1 selects the Kyoka database and any other value
            // the Teikyo one.
            if (sw == 1)
            {
                strCon = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCon = GetConnectStringTeikyo(kyokaID);
            }
            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    // 問題テーブル
                    string strSQL =
                         "DELETE FROM questions  \r\n" +
                         "                        WHERE id = @PID";

                    // Only the questions row is removed here. GridTbl and property_values rows for
                    // the same id are not touched by this method; DeleteQuestionList deletes
                    // those.
                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    // The list holds a single parameter, so the loop below has the same effect as
                    // one Parameters.Add call.
                    List<SqlCeParameter> param = new List<SqlCeParameter>();
                    param.Add(new SqlCeParameter("@PID", QuestionID));
                   
                    foreach (SqlCeParameter p in param)
                    { cmd.Parameters.Add(p); }

                    // 実行
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    res = -1;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return res;
        }
        #endregion


        #region メソッド（問題を削除する）

        /// <summary>
        /// 問題を削除する
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="QuestionID"></param>
        /// <returns></returns>
        /// 
        public static int DeleteQuestionList(string kyokaID, string QuestionID, int sw)
        {
            // Deletes the question's GridTbl row by id and then its property_values rows by
            // question_id, one after the other on the same open connection.
            int res = 0;
            string strCon = "";
            if (sw == 1)
            {
                strCon = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCon = GetConnectStringTeikyo(kyokaID);
            }
            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    // リスト作成
                    string strSQL =
                         "DELETE FROM GridTbl  \r\n" +
                         "                        WHERE id = @PID";

                    SqlCeCommand cmd = new SqlCeCommand(strSQL, cn);
                    List<SqlCeParameter> param = new List<SqlCeParameter>();
                    param.Add(new SqlCeParameter("@PID", QuestionID));

                    foreach (SqlCeParameter p in param)
                    { cmd.Parameters.Add(p); }

                    // 実行
                    cmd.ExecuteNonQuery();
                    //プロパティー
                    {
                        // This delete runs only after the GridTbl delete succeeded. The two
                        // commands share no transaction, so if this one fails the GridTbl row is
                        // already gone, the property values remain, and -1 is returned.
                        string strSQL1 =
                            "DELETE FROM property_values  \r\n" +
                            "                        WHERE question_id = @PID";

                        // cmd1 gets its own parameter list with the same QuestionID value, because
                        // the @PID placeholder is bound per command.
                        SqlCeCommand cmd1 = new SqlCeCommand(strSQL1, cn);
                        List<SqlCeParameter> param1 = new List<SqlCeParameter>();
                        param1.Add(new SqlCeParameter("@PID", QuestionID));

                        foreach (SqlCeParameter p in param1)
                        { cmd1.Parameters.Add(p); }

                        // 実行
                        cmd1.ExecuteNonQuery();
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    res = -1;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return res;
        }
        #endregion
     
        //------------------//
        // メソッド（テンプレート)
        //-------------------//
        #region メソッド（テンプレート)

        /// <summary>
        /// マイウィザードのデータか
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="mondaiID"></param>
        /// <returns></returns>
        /// 
        public static bool IsMyMondai(string kyokaID, string mondaiID, int sw)
        {
       
            // Reads my_flg for one question id and compares it with a fixed text. sw picks the
            // database as in the other helpers.
            string strCon = "";
            if (sw == 1)
            {
                strCon = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCon = GetConnectStringTeikyo(kyokaID);
            }          
            //初期化
            string str = "10001";
        //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT my_flg FROM questions Where ID = @MID";
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@MID", mondaiID));
                    object obj = cmd.ExecuteScalar();
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        // A missing row or a NULL my_flg becomes an empty string, which never
                        // equals the compared text.
                        str = ""; 
                    }
                    else
                    {
                        str = obj.ToString(); 
                    }
                }
                catch (SqlCeException ex)
                {
                    // After an error, str keeps its starting value "10001", which differs from the
                    // compared text, so the method returns false once the message is closed.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

            // Only the exact text "マイデータ" counts as My data. A null value or any other value gives
            // false.
            if (str == "マイデータ")
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        /// <summary>
        /// マイウィザードで作成した印刷局データか
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        /// 
        public static bool IsMyPrint(string kyokaID, string printID, int sw)
        {

            // Performs the same test as IsMyMondai, but on the prints table and keyed by a print
            // id.
            string strCon = "";
            if (sw == 1)
            {
                strCon = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strCon = GetConnectStringTeikyo(kyokaID);
            }     
            //初期化
            string str = "";
           
            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT my_flg FROM prints Where ID = @PID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@PID", printID));
                    object obj = cmd.ExecuteScalar();
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        str = ""; 
                      }
                    else
                    {
                        str = obj.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }

            // Only the exact text "マイデータ" counts. A null value, a missing row or a query error
            // gives false.
            if (str == "マイデータ")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion

        //------------------//
        // メソッド（メディアドライブ）
        //-------------------//

        #region メソッド（メディアドライブ）

        /// <summary>
        /// メディアドライブ取得
        /// </summary>
        /// <returns>メディアドライブ文字</returns>
        ///       
        public static string GetDrive()
        {
            //初期化
            string strDrive = null;

            //接続文字のドライブを取得 
            string[] drvName = Environment.GetLogicalDrives();
            DriveInfo info = null;
            // Each optical drive found overwrites the previous one, so the last in
            // GetLogicalDrives order wins. Returns null when there is none. The result is the
            // single letter only, with no colon.
            foreach (string s in drvName)
            {
                // GetLogicalDrives returns roots such as "D:\", so Substring(0, 1) keeps "D", and
                // DriveInfo accepts that bare letter.
                info = new DriveInfo(s.Substring(0, 1));
                if (info.DriveType == DriveType.CDRom)
                {
                    strDrive = s.Substring(0, 1);
                }
            }
            return strDrive;

        }
        #endregion

        //------------------//
        // メソッド（メディアドライブ）
        //-------------------//

        #region メソッド（メディアドライブ）

        /// <summary>
        /// メディアドライブ取得
        /// </summary>
        /// <returns>メディアドライブ文字</returns>
        ///       
        public static ArrayList GetDriveAll()
        {
            //初期化
            ArrayList alDrive = new ArrayList();

            //接続文字のドライブを取得 
            string[] drvName = Environment.GetLogicalDrives();
            // GetDrive keeps only the last optical drive. This method collects the letter of every
            // optical or removable drive.
            DriveInfo info = null;
            foreach (string s in drvName)
            {
                info = new DriveInfo(s.Substring(0, 1));
                // Optical and removable drives are both collected as bare letters, in drive order.
                // The list is empty when none are present.
                if (info.DriveType == DriveType.CDRom || info.DriveType == DriveType.Removable)
                {
                    // Each entry is a one-character string stored as an object in the ArrayList.
                    alDrive.Add(s.Substring(0, 1));
                }
            }
            return alDrive;

        }
        #endregion

        #region メソッド（Gridtbl作成)

        // 入試存在可
        ///<summary>
        /// 入試問題　true存在可
        ///</summary>
        ///<returns>Bool</returns>
        public static bool IsNyushiExistGridtbl(string kyokaID)
        {
            // Reports whether any GridTbl row in the Teikyo database has K1005 equal to a fixed
            // text. There is no sw choice here.
            bool res = false;

            string strCon = GetConnectStringTeikyo(kyokaID);
            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "Select count(*) FROM GridTbl WHERE (K1005 = '入試問題')";
                    // The filter text is written into the SQL as a literal, so this command takes
                    // no parameters.
                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    // COUNT(*) yields an int, so the cast holds for any count. For example, 3
                    // matching rows give true and 0 give false.
                    int count = (int)cmd.ExecuteScalar();
                    if (count == 0)
                    {
                        res = false;
                    }
                    else
                    {
                        res = true;
                    }

                }
                catch (SqlCeException ex)
                {
                    // A failed query shows its message and then answers false, the same answer as
                    // when no row matches.
                    MessageBox.Show(ex.Message);
                    res = false;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return res;
        }
        //-----------

        // 項目存在可

        ///<summary>
        /// 項目存在可　true存在可
        ///</summary>
        ///<returns>Bool</returns>
        public static bool IsKomokuExistGridtbl(string kyokaID, string komokuMei)
        {
            // A GridTbl column counts as existing when its name equals komokuMei exactly,
            // including case.
            bool res = false;
            DataSet dst = new DataSet("gridtbls");
            DataTable dt = null;

            // 接続文字
            string strCon = GetConnectStringTeikyo(kyokaID);
            // Each call opens its own connection and loads GridTbl again. AddGridTbl calls this
            // twice for every property row of every changed question, so each of those calls
            // repeats the read.
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    // SQLの作成
                    string sql = "Select * FROM GridTbl WHERE (id < 10100)";
                    //データベースの項目を取得
                    SqlCeDataAdapter mySqlDataAdapter = new SqlCeDataAdapter(sql, cn);
                    // Fill builds the DataTable's columns from the result schema even when no row
                    // matches, so the column names are available in either case.
                    mySqlDataAdapter.Fill(dst, "gridtbl");
                    dt = dst.Tables["gridtbl"];
                }

                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    res = false;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            // The query returns no rows, only the columns, which are checked by name. When the
            // query fails, dt stays null and the result is false.
            //項目名のチェック
            if (dt != null)
            {
                // The loop does not stop at the first match. Checking the remaining columns does
                // not change the result.
                foreach (DataColumn Dc in dt.Columns)
                {
                    if (komokuMei == Dc.ColumnName)
                    {
                        res = true;
                    }
                }
            }

            return res;
        }


        ///<summary>
        /// Gridtblテーブル作成
        ///</summary> 
        public static int AddGridTbl(string kyokaID)
        {
            int res = 0;
            int count = 0;
            // This is the starting sort value. Each question reassigns it before it is used in
            // that question's insert.
            string strSortNo = "9010";
            string strCon = GetConnectStringTeikyo(kyokaID);
            // dst holds the changed questions. Each question's property values go into a new
            // DataSet of their own inside the loop.
            DataSet dst = new DataSet("Propatys");
            DataTable dt = null;
            DataTable dtPvalue = null;


            //Dbcon--Gridtblをクリア
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                // Step one deletes the GridTbl rows of every question still flagged uppdate = 1,
                // so after this run each changed question has only the row inserted below.
                cn.Open();
                try
                {
                    try
                    {
                        // Gridtblの存在する問題IDをクリアする
                         string strSQL = "DELETE FROM GridTbl WHERE id IN (SELECT id FROM questions WHERE uppdate = 1)";
                        SqlCeCommand acmd = new SqlCeCommand(strSQL, cn);
                        acmd.ExecuteNonQuery();
                    }
                    catch (SqlCeException ex)
                    {
                        MessageBox.Show(ex.Message);
                        // Returning here skips every later step. No flags are cleared, and the
                        // next call starts again from the same set of questions.
                        return -1;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            // Dbcon--変更のあったデータを取得する
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQLの作成
                    string sql = "SELECT * FROM questions Where uppdate = 1";
                    //データベースの項目を取得
                    SqlCeDataAdapter mySqlDataAdapter = new SqlCeDataAdapter(sql, cn);
                    // Step two loads every flagged question. Because both steps filter on uppdate
                    // = 1, this set matches the GridTbl rows just deleted.
                    mySqlDataAdapter.Fill(dst, "Question");
                    dt = dst.Tables["Question"];
                }

                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return -1;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            // Dbcon--変更のあったデータを取得完了

            count = dt.Rows.Count;
            // Dbcon--property_valuesの検索
            for (int n = 0; n < count; n++)
            {
                // For each question, step three reads its property_values and builds one INSERT.
                // Its column list grows with each property that has a matching GridTbl column.
                string strID = dt.Rows[n]["id"].ToString();
                using (SqlCeConnection cn = new SqlCeConnection(strCon))
                {
                    try
                    {
                        cn.Open();

                        //SQLの作成
                        string sql = "SELECT * FROM property_values WHERE question_id = @QID";
                        //データベースの問題プロパティー項目を取得
                        SqlCeDataAdapter mySqlDataAdapter = new SqlCeDataAdapter(sql, cn);
                        mySqlDataAdapter.SelectCommand.Parameters.Add(new SqlCeParameter("@QID", strID));
                        DataSet dstP = new DataSet();
                        mySqlDataAdapter.Fill(dstP, "Propertyv");
                        dtPvalue = dstP.Tables["Propertyv"];
                        // Dbcon--property_valuesの検索完

                        //INSERT文の作成
                        string strsql = "INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified, K1015";
                        // insParam collects the parameters in the same order in which their
                        // placeholders are appended to strsql.
                        List<SqlCeParameter> insParam = new List<SqlCeParameter>();

                        {
                            //存在項目名
                            int count1 = dtPvalue.Rows.Count;
                            string komoku = "";
                            // A property becomes a column only if GridTbl reports a column named
                            // "K" plus its type_id. For example, type_id 1007 becomes column
                            // K1007.
                            for (int no = 0; no < count1; no++)
                            {
                                komoku = "K" + dtPvalue.Rows[no]["type_id"].ToString();
                                // K1015 is skipped because it is already in the fixed column list,
                                // where it receives the sort number. Listing it again would name
                                // the same column twice in the INSERT.
                                if (komoku != "K1015" && IsKomokuExistGridtbl(kyokaID, komoku))
                                {
                                    strsql = strsql + ", " + komoku;
                                }
                            }

                            // Only rows whose my_flg is "収録データ" look up a sort number from series.
                            // Every other row gets "9010", which is reset on each pass so a value
                            // never carries over from the previous question.
                            if (dt.Rows[n]["my_flg"].ToString() == "収録データ")
                            {
                                // GetSortNO receives this method's Teikyo connection string and
                                // the question's filename. When no series row matches, it returns
                                // "", and that empty text is stored as the sort value.
                                strSortNo = GetSortNO(strCon, dt.Rows[n]["filename"].ToString());
                            }
                            else
                            {
                                strSortNo = "9010";
                            }

                            // The fixed values follow in the same order as the fixed columns: id,
                            // title, category_code, my_flg, filename, created, modified, and then
                            // the sort number for K1015.
                            strsql = strsql + ") VALUES (";
                            strsql = strsql + "@ID";
                            // The id is passed as the original column value, while every other
                            // fixed value below is converted to text first.
                            insParam.Add(new SqlCeParameter("@ID", dt.Rows[n]["id"]));
                            strsql = strsql + ",@TITLE";
                            insParam.Add(new SqlCeParameter("@TITLE", dt.Rows[n]["title"].ToString()));
                            strsql = strsql + ",@CATEGORY";
                            insParam.Add(new SqlCeParameter("@CATEGORY", dt.Rows[n]["category_code"].ToString()));
                            strsql = strsql + ",@MYFLG";
                            insParam.Add(new SqlCeParameter("@MYFLG", dt.Rows[n]["my_flg"].ToString()));
                            strsql = strsql + ",@FILENAME";
                            insParam.Add(new SqlCeParameter("@FILENAME", dt.Rows[n]["filename"].ToString()));
                            dt.Rows[n]["created"].ToString();
                            strsql = strsql + ",@CREATED";
                            // created and modified are passed as their ToString text rather than
                            // as the original column values.
                            insParam.Add(new SqlCeParameter("@CREATED", dt.Rows[n]["created"].ToString()));
                            strsql = strsql + ",@MODIFIED";
                            insParam.Add(new SqlCeParameter("@MODIFIED", dt.Rows[n]["modified"].ToString()));
                            strsql = strsql + ",@SORTNO";
                            insParam.Add(new SqlCeParameter("@SORTNO", strSortNo));
                            { //存在項目値
                                // This loop must apply the same filter, in the same row order, as
                                // the column loop above. Otherwise the values would land in the
                                // wrong columns. Parameter names use the row index, so skipped
                                // rows leave gaps, as in @V0 followed by @V2, but the names stay
                                // unique.
                                for (int no = 0; no < count1; no++)
                                {
                                    komoku = "K" + dtPvalue.Rows[no]["type_id"].ToString();
                                    if (komoku != "K1015" && IsKomokuExistGridtbl(kyokaID, komoku))
                                    {
                                        // For example, take property rows with type_id 1007, 1015
                                        // and 1020, where only K1007 and K1020 exist in GridTbl.
                                        // The column list ends in K1007, K1020 and the value list
                                        // ends in @V0, @V2, so each value reaches its own column.
                                        strsql = strsql + ",@V" + no.ToString();
                                        insParam.Add(new SqlCeParameter("@V" + no.ToString(), dtPvalue.Rows[no]["value"].ToString()));
                                    }
                                }
                            }
                            // With no matching properties, the statement holds only the eight
                            // fixed columns and values.
                            strsql += ")";
                        }

                        // Dbcon--３つのテーブルを一つのGridtblに格納
                        using (SqlCeConnection cnn = new SqlCeConnection(strCon))
                        {
                            // The insert uses a separate connection, cnn, while the read
                            // connection cn is still open. Both come from the same connection
                            // string.
                            try
                            {
                                cnn.Open();

                                SqlCeCommand acmd = new SqlCeCommand(strsql, cnn);
                                foreach (SqlCeParameter p in insParam)
                                {
                                    acmd.Parameters.Add(p);
                                }
                                // A failed insert returns -1 at once. Questions inserted in
                                // earlier passes stay in GridTbl, and all uppdate flags stay set,
                                // so the next call deletes and rebuilds them.
                                acmd.ExecuteNonQuery();
                            }
                            catch (SqlCeException ex)
                            {
                                MessageBox.Show(ex.Message);
                                return -1;
                            }
                            finally
                            {
                                //Connectionオブジェクトを閉じる
                                if (cnn != null)
                                {
                                    cnn.Close();
                                }
                            }
                        }
                        // Dbcon--３つのテーブルを一つのGridtblに格納できた

                    }
                    catch (SqlCeException ex)
                    {
                        MessageBox.Show(ex.Message);
                        return -1;
                    }
                    finally
                    {
                        //Connectionオブジェクトを閉じる
                        if (cn != null)
                        {
                            cn.Close();
                        }
                    }
                }
            }
            // ユーザpropertyを一つのテーブルに出合えた

       


            // 正常にデータを取得し終えたら、questionsのuppdateをクリアします。
            using (SqlCeConnection cncn = new SqlCeConnection(strCon))
            {
                try
                {
                    cncn.Open();

                    //create sql
                    string upqry = "UPDATE questions SET uppdate = Null WHERE uppdate =1";

                    // Setting uppdate to NULL rather than another number takes these questions out
                    // of the uppdate = 1 filter used by both the delete and the read above.
                    SqlCeCommand cnm = new SqlCeCommand(upqry, cncn);
                    cnm.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // If only this update fails, GridTbl already holds the new rows. The flags are
                    // still set, so the next call deletes and rebuilds the same rows.
                    return -1;
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cncn != null)
                    {
                        cncn.Close();
                    }
                }
            }
            // Returns 0 on success and -1 after any database error, which has already been shown
            // to the user.
            return res;
        }
        #endregion

        //------------------//
        // メソッド（repair共通メソッド)
        //-------------------//
        #region メソッド（repair共通メソッド)

        /// <summary>
        /// 教科ファイルから購入日seriesの内容を抜き出し
        /// </summary>
        /// <param name="strCon">接続文字</param>
        /// <param name="filename">問題ファイル名</param>
        /// <returns>series文字列</returns>
        ///       
        public static string GetSortNO(string strCon, string filename)
        {
            // Returns as text the series sort value for the key taken from the filename.
            // AddGridTbl stores the result in the K1015 column.
            string res = "";
            string keyid = "";
            string strFile =  filename;

            // The filename must contain at least two underscores, because the key is taken from
            // the third segment. For example, "a_b_123_c" gives keyid "123". Only SqlCeException
            // is caught below, so a filename with fewer segments throws out of this method.
            string[] strSplits = strFile.Split('_');
            keyid = strSplits[2];


            //初期化

            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //SQL文の作成
                    string sql = "SELECT sort FROM series Where keyid = @KEYID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    cmd.Parameters.Add(new SqlCeParameter("@KEYID", keyid));
                    object obj = cmd.ExecuteScalar();
                    // Returns "" both when no series row matches and when the query fails.
                    if (obj == System.DBNull.Value || obj == null)
                    {
                        res = "";
                    }
                    else
                    {
                        // ToString gives the sort value's text whatever the column type. For
                        // example, a stored 12 becomes "12", without any padding.
                        res = obj.ToString();
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Gridtblの頁数を編集
        /// </summary>
        /// <param name="kyokaID">教科ID</param>
        /// <returns>0:正常、-1:エラー</returns>
        ///   
        public static int Page3keta(string kyokaID)
        {
            // A failed read returns -1 at once. A failed update only sets res to -1, and the loop
            // goes on with the next row.
            int res = 0;
            string strCon = GetConnectStringTeikyo(kyokaID);
            DataSet dst = new DataSet("Prints");
            DataTable dt = null;
            
                // The first pass reads every GridTbl row in id order and rewrites K1007 for each
                // one. Rows are not filtered, so a value that is already padded, such as "007", is
                // written back unchanged.
                using (SqlCeConnection cn = new SqlCeConnection(strCon))
                {
                    try
                    {
                        cn.Open();

                        //検索文sさくせい
                        string sql = "SELECT * FROM GridTbl";
                        sql += " ORDER BY id";

                        SqlCeDataAdapter mySqlDataAdapter = new SqlCeDataAdapter(sql, cn);
                        mySqlDataAdapter.Fill(dst, "Print");
                        dt = dst.Tables["Print"];
                    }
                    catch (SqlCeException ex)
                    {
                        MessageBox.Show(ex.Message);
                        return -1;
                    }
                    finally
                    {
                        //Connectionオブジェクトを閉じる
                        if (cn != null)
                        {
                            cn.Close();
                        }
                    }
                }

                //Datatableで操作---頁に２ケタ入力があった場合２ケタから３ケタに補充
                int count = dt.Rows.Count;
                for (int n = 0; n < count; n++)
                {
                    string strID = dt.Rows[n]["id"].ToString();
                    // K1007 is read as text. A NULL becomes "", which fails the pattern and turns
                    // into "999".
                    string pageno = dt.Rows[n]["K1007"].ToString();

                    string strChange = "";

                    //条件分岐を作る。数字のマッチングする場合は、３桁で取得する。３ケタにあてはまらない場合は999とする
                    if (System.Text.RegularExpressions.Regex.IsMatch(pageno, "^[0-9]{1,3}$"))
                    {
                        //hennkann;
                        int kazu = int.Parse(pageno);
                        // For example, "7" becomes "007", "45" becomes "045" and "123" stays
                        // "123", while "1234", "12a" or "" become "999". int.Parse cannot overflow
                        // here, because at most three digits reach it.
                        strChange = kazu.ToString("000");
                    }
                    else
                    {
                        strChange = "999";
                    }

                    //データベースに更新
                    //接続
                    string strCons = GetConnectStringTeikyo(kyokaID);


                    // Each row is updated by its id on a new connection of its own.
                    using (SqlCeConnection cn = new SqlCeConnection(strCons))
                    {
                        try
                        {
                            cn.Open();

                            //Update文の作成
                            string sql = "UPDATE GridTbl SET K1007 = @PAGENO Where id = @ID";

                            //値の設定(パラメータVerup)
                            SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                            List<SqlCeParameter> param = new List<SqlCeParameter>();
                            param.Add(new SqlCeParameter("@PAGENO", strChange));
                            param.Add(new SqlCeParameter("@ID", strID));
                            foreach (SqlCeParameter p in param)
                            {
                                cmd.Parameters.Add(p);
                            }

                            //実行
                            cmd.ExecuteNonQuery();
                        }
                        catch (SqlCeException ex)
                        {
                            MessageBox.Show(ex.Message);
                            // Once set here, res stays -1 for the rest of the method even if later
                            // rows update without error.
                            res = -1;
                        }
                        finally
                        {
                            //Connectionオブジェクトを閉じる
                            if (cn != null)
                            {
                                cn.Close();
                            }
                        }
                    }
                }
                //---

                // 同様にプロパティー運用1007に関しても頁の３桁化補充する
                {
                    //Datatableで操作---頁に２ケタ入力があった場合２ケタから３ケタに補充
                    DataSet dsp = new DataSet("propertys");
                    DataTable dtp = null;

                    // The second pass applies the same rewrite to property_values rows with
                    // type_id 1007, updating their value column by property row id.
                    using (SqlCeConnection cncn = new SqlCeConnection(strCon))
                    {
                        try
                        {
                            cncn.Open();

                            //検索文sさくせい
                            string qry = "SELECT * FROM property_values Where type_id = 1007";
                            qry += " ORDER BY id";

                            SqlCeDataAdapter mySqlData = new SqlCeDataAdapter(qry, cncn);
                            mySqlData.Fill(dsp, "property");
                            dtp = dsp.Tables["property"];
                        }
                        catch (SqlCeException ex)
                        {
                            MessageBox.Show(ex.Message);
                            // Returning -1 here leaves the GridTbl changes already made by the
                            // first pass in place.
                            return -1;
                        }
                        finally
                        {
                            //Connectionオブジェクトを閉じる
                            if (cncn != null)
                            {
                                cncn.Close();
                            }
                        }
                    }
                    int cnt = dtp.Rows.Count;
                    for (int n = 0; n < cnt; n++)
                    {
                        string strID = dtp.Rows[n]["id"].ToString();
                        // value is padded by the same rule as K1007 above. Equal inputs in both
                        // tables therefore end with the same three-digit text.
                        string pageno = dtp.Rows[n]["value"].ToString();


                        string strChange = "";

                        //条件分岐を作る。数字のマッチングする場合は、３桁で取得する。３ケタにあてはまらない場合は999とする
                        if (System.Text.RegularExpressions.Regex.IsMatch(pageno, "^[0-9]{1,3}$"))
                        {
                            //hennkann;
                            int kazu = int.Parse(pageno);
                            strChange = kazu.ToString("000");
                        }
                        else
                        {
                            strChange = "999";
                        }

                        //データベースに更新
                        //接続
                        string strCon1 = GetConnectStringTeikyo(kyokaID);
                        using (SqlCeConnection cn = new SqlCeConnection(strCon1))
                        {
                            try
                            {
                                cn.Open();

                                //Update文の作成
                                string sql = "UPDATE property_values SET value = @PAGENO Where id = @ID";

                                //値の設定(パラメータVerup)
                                SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                                List<SqlCeParameter> param = new List<SqlCeParameter>();
                                param.Add(new SqlCeParameter("@PAGENO", strChange));
                                param.Add(new SqlCeParameter("@ID", strID));
                                foreach (SqlCeParameter p in param)
                                {
                                    cmd.Parameters.Add(p);
                                }

                                //実行
                                cmd.ExecuteNonQuery();
                            }
                            catch (SqlCeException ex)
                            {
                                MessageBox.Show(ex.Message);
                                res = -1;
                            }
                            finally
                            {
                                //Connectionオブジェクトを閉じる
                                if (cn != null)
                                {
                                    cn.Close();
                                }
                            }
                        }
                    }

                }
                //-- 同様にプロパティー運用に関して頁の３桁化補充する END

                return res;
            }
        #endregion

        #region メソッド（採点・提出）
        /// <summary>
        /// 教科fileのproperty_typesの指定IDの行を変更する
        /// </summary>
        /// <param name="kyokaID">教科ID</param>
        /// <param name="mojiretu">入力置き換え文字</param>
         public static void UpdateSashibunrui(string kyokaID, string mojiretu)
        {
            // Overwrites input_option of the property_types row with id 1005 in the Teikyo
            // database with mojiretu.
            string strCon = GetConnectStringTeikyo(kyokaID);
            //接続
            using (SqlCeConnection cn = new SqlCeConnection(strCon))
            {
                try
                {
                    cn.Open();

                    //Update文の作成
                    string sql = "UPDATE property_types SET input_option = @OPTION WHERE " +
                        "id = 1005";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cn);
                    // mojiretu is bound as a parameter, so its text is stored exactly as given.
                    cmd.Parameters.Add(new SqlCeParameter("@OPTION", mojiretu));

                    //実行
                    cmd.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    // The method returns nothing and the affected-row count is not read. A failure
                    // shows only this message, and the caller continues as if the update had run.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    //Connectionオブジェクトを閉じる
                    if (cn != null)
                    {
                        cn.Close();
                    }
                }
            }
        }
        #endregion
    }
    #endregion

   }
