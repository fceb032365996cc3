/*
 * Static helpers that read, count and clear rows in SQL Server Compact database files, covering
 * the questions, GridTbl, property_values, prints, print_list, names, templates and series tables.
 * Every method opens its own SqlCeConnection, runs one or a few parameterised or fixed statements,
 * and closes the connection in a finally block, so no connection state is shared between calls and
 * they can run in any order. Most methods turn a kyokaID into a connection string through
 * GetConnectStringTeikyo or GetConnectStringKyoka; the *Mydata, names and templates readers take a
 * ready connection string instead. A SqlCeException is shown in a MessageBox and replaced by a
 * fallback value (null, 0, "" or false); other exception types reach the caller.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;

namespace CalriTix.MyClass
{
    public sealed partial class ClsDB
    {
        #region パブリック メソッド

        /// <summary>
        /// データベースに保存された全データを削除
        /// </summary>
        /// <param name="dbFileneme"></param>
        public static void DeleteTables(string dbFileneme)
        {
            // The connection string is built straight from the given database file path rather
            // than through GetConnectStringTeikyo or GetConnectStringKyoka, so the caller chooses
            // exactly which file is emptied.
            string cnnString = @"Data Source=" + dbFileneme + ";Password=;Persist Security Info=False";

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    // The five DELETE statements run one after another on one open connection with
                    // no transaction. If one fails, the tables already emptied stay empty, the
                    // remaining ones are left untouched, and the error only appears in the
                    // MessageBox.
                    cnn.Open();

                    // GridTblの削除
                    string sql = "delete from GridTbl";
                    // GridTbl and property_values are emptied before questions, and print_list
                    // before prints, so dependent rows are removed before the rows they refer to.
                    SqlCeCommand cmd2 = new SqlCeCommand(sql, cnn);
                    cmd2.ExecuteNonQuery();

                    // property_valuesの削除
                    sql = "delete from property_values";
                    SqlCeCommand cmd3 = new SqlCeCommand(sql, cnn);
                    cmd3.ExecuteNonQuery();

                    // questionsの削除
                    sql = "delete from questions";
                    SqlCeCommand cmd4 = new SqlCeCommand(sql, cnn);
                    cmd4.ExecuteNonQuery();

                    // print_listの削除
                    sql = "delete from print_list";
                    SqlCeCommand cmd5 = new SqlCeCommand(sql, cnn);
                    cmd5.ExecuteNonQuery();

                    // printsの削除
                    sql = "delete from prints";
                    SqlCeCommand cmd6 = new SqlCeCommand(sql, cnn);
                    cmd6.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    // The caller is not told about a failure, because the method returns void and
                    // the exception is caught here after being shown.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    // Close runs even after a failure; the using block then disposes the
                    // connection as well.
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        /// <summary>
        /// データベースに保存された表データを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDataSetQuestions(string kyokaID, string mondaiID)
        {
            // All four single-record readers below take their connection string from
            // GetConnectStringTeikyo, while the count helpers further down use
            // GetConnectStringKyoka, so the two groups may point at different database files.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Grids");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // 表データの取得
                    string sql = "SELECT * FROM questions ";
                    sql += " WHERE id = @ID";

                    da = new SqlCeDataAdapter(sql, cnn);
                    // A null mondaiID is sent as DBNull, and "id = NULL" matches nothing in SQL,
                    // so a null ID gives an empty table rather than an error.
                    da.SelectCommand.Parameters.AddWithValue("@ID", (object)mondaiID ?? DBNull.Value);

                    // Fill adds a DataTable called "Grid" to the new DataSet. When no row matches,
                    // the table still exists with zero rows, so the caller receives an empty
                    // table, not null.
                    da.Fill(dataSet, "Grid");

                    dataTable = dataSet.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // null is returned only when a SqlCeException occurs, so callers can tell a
                    // database error (null) apart from "no such question" (empty table).
                    return null;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存された表データを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDataSetProperty(string kyokaID, string mondaiID)
        {
            // Same pattern as GetDataSetQuestions, but property_values is filtered on question_id,
            // so one question can give several rows, one for each stored property.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Grids");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // 表データの取得
                    string sql = "SELECT * FROM property_values ";
                    sql += " WHERE question_id = @QUESTION_ID";

                    da = new SqlCeDataAdapter(sql, cnn);
                    // As in the other readers, a null question ID becomes DBNull and matches no
                    // rows.
                    da.SelectCommand.Parameters.AddWithValue("@QUESTION_ID", (object)mondaiID ?? DBNull.Value);

                    da.Fill(dataSet, "Grid");

                    dataTable = dataSet.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存された印刷データを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDataSetPrints(string kyokaID, string printID)
        {
            // Reads the prints row whose id equals printID from the GetConnectStringTeikyo
            // database; it returns an empty table when nothing matches and null after a
            // SqlCeException.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Grids");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // 印刷データの取得
                    string sql = "SELECT * FROM prints ";
                    sql += " WHERE id = @ID";

                    da = new SqlCeDataAdapter(sql, cnn);
                    // printID is bound as a parameter rather than joined into the SQL text; null
                    // becomes DBNull and yields no rows.
                    da.SelectCommand.Parameters.AddWithValue("@ID", (object)printID ?? DBNull.Value);

                    da.Fill(dataSet, "Grid");

                    dataTable = dataSet.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存された印刷リストデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetDataSetPrintList(string kyokaID, string printID)
        {
            // Reads every print_list row that belongs to one print, so the result can hold many
            // rows, one for each entry in that print.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Grids");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // 印刷リストデータの取得
                    string sql = "SELECT * FROM print_list ";
                    sql += " WHERE print_id = @PRINT_ID";

                    da = new SqlCeDataAdapter(sql, cnn);
                    // print_id is matched here, not id, so this call pairs with GetDataSetPrints
                    // for the same printID.
                    da.SelectCommand.Parameters.AddWithValue("@PRINT_ID", (object)printID ?? DBNull.Value);

                    da.Fill(dataSet, "Grid");

                    dataTable = dataSet.Tables["Grid"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }
        /// <summary>
        /// GridTbl と questionsの更新日時を現在日時に更新する
        /// </summary>
        /// <param name="strKyokaID"></param>
        /// <param name="strQuestionID"></param>
        public static void KoshinbiUpdate(string strKyokaID, string strQuestionID)
        {
            // Both arguments must be non-empty or nothing is updated. Only the empty string is
            // checked; a null ID gets past this guard and is passed on to GetConnectStringTeikyo
            // and the parameters.
            if (strKyokaID == "" || strQuestionID == "")
                return;

            // The timestamps are written to the GetConnectStringTeikyo database, the same one the
            // single-record readers above read from.
            string cnnString = GetConnectStringTeikyo(strKyokaID);

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // 保存するテーブルの更新

                    // GridTbl 更新日時の更新
                    string sql = "UPDATE GridTbl SET modified = @MODIFI Where id = @ID";
                    // The GridTbl row is updated first, then the questions row with the same id. A
                    // failure in the first UPDATE skips the second, and there is no transaction
                    // tying them together.
                    SqlCeCommand cmd2 = new SqlCeCommand(sql, cnn);

                    List<SqlCeParameter> pList = new List<SqlCeParameter>();

                    // 更新日時
                    pList.Add(new SqlCeParameter("@MODIFI", DateTime.Now));
                    // 問題番号
                    pList.Add(new SqlCeParameter("@ID", strQuestionID));

                    // Parameterにセット
                    foreach (SqlCeParameter p in pList)
                    {
                        // Each parameter object is added to one command only; a second list is
                        // built below for the questions command instead of reusing these objects.
                        cmd2.Parameters.Add(p);
                    }
                    // UPDATE
                    cmd2.ExecuteNonQuery();


                    // questions　テーブル 更新日時の更新
                    sql = "UPDATE questions SET modified = @MODIFI Where id = @ID";
                    // The same id is used for questions as for GridTbl, so both tables' rows for
                    // one question are stamped on each call. A missing row in either table just
                    // updates nothing there.
                    SqlCeCommand cmd4 = new SqlCeCommand(sql, cnn);

                    List<SqlCeParameter> pList2 = new List<SqlCeParameter>();

                    // 更新日時
                    pList2.Add(new SqlCeParameter("@MODIFI", DateTime.Now));
                    // 問題番号
                    pList2.Add(new SqlCeParameter("@ID", strQuestionID));

                    // Parameterにセット
                    foreach (SqlCeParameter p in pList2)
                    {
                        cmd4.Parameters.Add(p);
                    }
                    // UPDATE
                    cmd4.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    // Errors are only shown, so the caller cannot tell whether zero, one or both
                    // timestamps were written.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetGridTableMydata(string strConn)
        {
            // Returns every GridTbl row with id up to 10299999 from the database named by strConn.
            // The result is null if a SqlCeException occurs, because dataTable is assigned only
            // after Fill succeeds.
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // 表データの取得
                    string sql = "SELECT * FROM GridTbl";
                    // The upper bound is inclusive. For example, id 10299999 is returned and
                    // 10300000 is not. GetMondaiMydata and GetPropertyMydata use the same bound so
                    // the three tables stay in step.
                    sql += " WHERE (id <= 10299999)";

                    da = new SqlCeDataAdapter(sql, cnn);

                    // The table name "Text" is only the name of the DataTable inside this local
                    // DataSet; it does not need to match the database table.
                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    // Unlike GetDataSetQuestions, there is no explicit return here; execution
                    // falls through to return dataTable, which is still null when Open or Fill
                    // threw.
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetMondaiMydata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // 問題データの取得
                    string sql = "SELECT * FROM questions";
                    // Same id bound as GetGridTableMydata, so question rows and grid rows come
                    // back for the same set of ids.
                    sql += " WHERE (id <= 10299999)";

                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPropertyMydata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // プロパティデータの取得
                    string sql = "SELECT * FROM property_values";
                    // property_values has its own id, so the bound is applied to question_id to
                    // pick the properties of exactly the questions GetMondaiMydata returns.
                    sql += " WHERE (question_id <= 10299999)";

                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPrintsMydata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // 印刷データの取得
                    string sql = "SELECT * FROM prints";
                    // A prints row is returned when either condition holds: its my_flg equals the
                    // literal N'マイデータ' (N marks a Unicode literal) whatever its id, or its id is
                    // 10299999 or below.
                    sql += " WHERE  (my_flg = N'マイデータ')";
                    sql += " OR (id <= 10299999)";

                    // As with the other Mydata readers, a SqlCeException leaves dataTable null,
                    // and that null is returned.
                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetPrintListMydata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // 印刷リストデータの取得
                    string sql = "SELECT * FROM print_list";
                    // The subquery repeats GetPrintsMydata's filter, so the print_list rows
                    // returned here belong exactly to the prints rows that method returns. A
                    // print_list row whose print_id has no prints row is left out.
                    sql += " WHERE print_id in (SELECT id FROM prints ";
                    sql += "WHERE (my_flg = N'マイデータ')";
                    // The closing parenthesis ends the IN subquery opened two lines above; the OR
                    // stays inside the subquery, not at the outer WHERE level.
                    sql += " OR (id <= 10299999))";

                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetNamesdata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // 名称データの取得
                    string sql = "SELECT * FROM names order by sort";

                    // Reads the whole names table, ordered by sort, with no filter and no
                    // parameters. The result is null after a SqlCeException.
                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// データベースに保存されたデータを取得
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTemplatesdata(string strConn)
        {
            DataSet dataSet = new DataSet("Update");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(strConn))
            {
                try
                {
                    cnn.Open();

                    // テンプレートデータの取得
                    string sql = "SELECT * FROM templates order by sort";

                    // Reads the whole templates table, ordered by sort, in the same way as
                    // GetNamesdata; the result is null after a SqlCeException.
                    da = new SqlCeDataAdapter(sql, cnn);

                    da.Fill(dataSet, "Text");

                    dataTable = dataSet.Tables["Text"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        #region 存在チェック

        /// <summary>
        /// 該当データ数を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="mondaiID"></param>
        /// <returns></returns>
        public static int GetQuestionsCount(string kyokaID, string mondaiID)
        {
            // All count helpers use GetConnectStringKyoka, while the data readers above use
            // GetConnectStringTeikyo, so a count and a read with the same kyokaID may check
            // different databases.
            string cnnString = GetConnectStringKyoka(kyokaID);

            object cntObj;
            int result = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();
                    string sql = "SELECT Count(*) FROM questions ";
                    sql += " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    // A null mondaiID is sent as DBNull; "id = NULL" matches nothing, so the count
                    // is 0.
                    cmd.Parameters.AddWithValue("@ID", (object)mondaiID ?? DBNull.Value);

                    // Count(*) always returns exactly one row, so ExecuteScalar gives the number
                    // of matching rows. The DBNull branch only guards against a null scalar.
                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == DBNull.Value)
                    {
                        result = 0;
                    }
                    else
                    {
                        // The unboxing cast assumes the provider returns Count(*) as a 32-bit int;
                        // any other boxed type would throw an InvalidCastException, which the
                        // SqlCeException handler does not catch.
                        result = (int)cntObj;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    // Returning 0 on error makes a database failure look the same as "no matching
                    // row" to the caller.
                    return 0;
                }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
            return result;
        }

        /// <summary>
        /// 該当データ数を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="mondaiID"></param>
        /// <returns></returns>
        public static int GetGridTblCount(string kyokaID, string mondaiID)
        {
            // Counts the GridTbl rows with id equal to mondaiID in the GetConnectStringKyoka
            // database. The result is 0 for no match, for a null ID or after a SqlCeException.
            string cnnString = GetConnectStringKyoka(kyokaID);

            object cntObj;
            int result = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();
                    string sql = "SELECT Count(*) FROM GridTbl ";
                    sql += " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    // The ID is bound as a parameter, so a value such as "10200001" is compared to
                    // the id column as given.
                    cmd.Parameters.AddWithValue("@ID", (object)mondaiID ?? DBNull.Value);

                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == DBNull.Value)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (int)cntObj;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
            return result;
        }

        /// <summary>
        /// 該当データ数を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <returns></returns>
        public static int GetPrintsCount(string kyokaID, string printID)
        {
            // Counts the prints rows whose id equals printID. A result above 0 means the print
            // exists in the GetConnectStringKyoka database.
            string cnnString = GetConnectStringKyoka(kyokaID);

            object cntObj;
            int result = 0;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();
                    string sql = "SELECT Count(*) FROM prints ";
                    sql += " WHERE id = @ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    // A null printID becomes DBNull and yields 0.
                    cmd.Parameters.AddWithValue("@ID", (object)printID ?? DBNull.Value);

                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == DBNull.Value)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (int)cntObj;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
            return result;
        }

        /// <summary>
        /// 該当データ数を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="mondaiID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static int GetPropertyCount(string kyokaID, string mondaiID, string typeID)
        {
            // Counts the property_values rows that match both the question and the property type,
            // so it checks for one particular property of one question rather than for any of its
            // properties.
            string cnnString = GetConnectStringKyoka(kyokaID);

            int result = 0;

            object cntObj;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string sql = "SELECT Count(*) FROM property_values";
                    sql += " WHERE question_id = @QUESTION_ID";
                    // Both conditions must hold. For example, question "A" with rows of type "1"
                    // and "2" counts 1 for typeID "1", and 0 for typeID "3".
                    sql += " AND type_id = @TYPE_ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    // If either ID is null it becomes DBNull, the comparison with NULL is never
                    // true, and the count is 0.
                    cmd.Parameters.AddWithValue("@QUESTION_ID", (object)mondaiID ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@TYPE_ID", (object)typeID ?? DBNull.Value);

                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == DBNull.Value)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (int)cntObj;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
            return result;
        }

        /// <summary>
        /// 該当データ数を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="printID"></param>
        /// <param name="mondaiID"></param>
        /// <returns></returns>
        public static int GetPrintListCount(string kyokaID, string printID, string mondaiID)
        {
            // Counts the print_list rows that tie this question to this print. A result above 0
            // means the question is already listed in that print.
            string cnnString = GetConnectStringKyoka(kyokaID);

            int result = 0;

            object cntObj;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string sql = "SELECT Count(*) FROM print_list";
                    sql += " WHERE print_id = @PRINT_ID";
                    // Both print_id and question_id must match, so the same question on another
                    // print is not counted.
                    sql += " AND question_id = @QUESTION_ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    cmd.Parameters.AddWithValue("@PRINT_ID", (object)printID ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@QUESTION_ID", (object)mondaiID ?? DBNull.Value);

                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == DBNull.Value)
                    {
                        result = 0;
                    }
                    else
                    {
                        result = (int)cntObj;
                    }
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                    return 0;
                }
                finally
                {
                    if (cnn != null) { cnn.Close(); }
                }
            }
            return result;
        }
        #endregion
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// 保存フォルダを取得
        /// </summary>
        /// <param name="mondaiID"></param>
        /// <returns></returns>
        public static string GetSaveFolder(string mondaiID)
        {
            // 移動先を設定
            string folderName;

            string strFolder = "";
            // mondaiID must have at least 3 characters, and at least 5 unless it starts with
            // "102", or Substring throws ArgumentOutOfRangeException; a null mondaiID throws
            // before that.
            string beforMondaiID = mondaiID.Substring(0, 3);
            // IDs starting with "102" all map to the single folder name "00000", whatever their
            // remaining digits.
            if (beforMondaiID == "102")
            {
                folderName = "00000";
            }
            else
            {
                // Otherwise the name is the first three characters, a backslash, the fourth and
                // fifth characters, then "000". For example, "10512345" gives prefix "105" and
                // digits "12", so the result is "105\12000".
                strFolder = strFolder + beforMondaiID + "\\";
                // 第4・5桁目からの番号
                folderName = strFolder + mondaiID.Substring(3, 2) + "000";
            }
            return folderName;
        }

        /// <summary>
        /// プロパティが設定されているか
        /// </summary>
        /// <param name="cnnString"></param>
        /// <param name="mondaiID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static bool IsInstalProperty(string cnnString, string mondaiID, string typeID)
        {
            // Unlike GetProperty, this method takes a full connection string, so the caller
            // chooses the database. It answers only whether a matching property_values row exists,
            // using that row's id.
            string propertyID = "";

            object cntObj;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string sql = "SELECT id FROM property_values Where question_id = @QUESTION_ID";
                    sql += " AND type_id = @TYPE_ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    // A null question or type ID becomes DBNull and never matches, so the result
                    // is false.
                    cmd.Parameters.AddWithValue("@QUESTION_ID", (object)mondaiID ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@TYPE_ID", (object)typeID ?? DBNull.Value);

                    // ExecuteScalar returns the first column of the first row, or null when no row
                    // matches. Both null and DBNull count as "not set".
                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == null || cntObj == DBNull.Value)
                    {
                        propertyID = "";
                    }
                    else
                    {
                        // Any non-null id is turned into a string; a non-empty string is what
                        // makes the method return true.
                        propertyID = cntObj.ToString();
                    }

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
            // propertyID stays "" when no row matched and also when a SqlCeException was caught,
            // so a database error returns false, just like a missing property.
            if (propertyID == "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// プロパティの値を取得する
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="mondaiID"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        public static string GetProperty(string kyokaID, string mondaiID, string typeID)
        {
            // The connection string is computed before the null check below, so
            // GetConnectStringKyoka runs even when the method then returns "" at once.
            string cnnString = GetConnectStringKyoka(kyokaID);

            string result = "";

            // A null mondaiID returns "" without touching the database, which is why the parameter
            // below can bind mondaiID without the DBNull fallback.
            if (mondaiID == null)
            {
                return "";
            }

            object cntObj;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    string sql = "SELECT value FROM property_values Where question_id = @QUESTION_ID";
                    sql += " AND type_id = @TYPE_ID";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);
                    cmd.Parameters.AddWithValue("@QUESTION_ID", mondaiID);
                    // typeID still gets the DBNull fallback; a null typeID matches no row, and ""
                    // is returned.
                    cmd.Parameters.AddWithValue("@TYPE_ID", (object)typeID ?? DBNull.Value);

                    // If several rows share the same question and type, ExecuteScalar returns only
                    // the first row's value; the order of the rows is not set by the query.
                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == null || cntObj == DBNull.Value)
                    {
                        result = "";
                    }
                    else
                    {
                        // The value is returned as its ToString() text whatever its column type.
                        // "" means no row, a NULL value, or a caught SqlCeException; the caller
                        // cannot tell these apart.
                        result = cntObj.ToString();
                    }

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// シリーズ情報を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="swScholl"></param>
        public static DataTable GetDataSetSeriesPropaty(string kyokaID, string swScholl)
        {
            // Reads the series rows for one school, taking only rows with instal equal to 1 and
            // bunrui other than 'CP', in sort order. GetDataSetSeriesPropatyCP returns the 'CP'
            // rows instead.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Propatys");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // シリーズデータの取得
                    string sql = "SELECT * FROM series ";
                    sql += " WHERE school = @SCHOOL";
                    // Rows whose bunrui is NULL fail both "!= 'CP'" here and "= 'CP'" in
                    // GetDataSetSeriesPropatyCP, so they appear in neither result.
                    sql += " AND bunrui != 'CP'";
                    sql += " AND instal = 1";
                    sql += " ORDER BY sort";

                    da = new SqlCeDataAdapter(sql, cnn);
                    // A null school becomes DBNull and gives an empty table; a SqlCeException
                    // leaves dataTable null, and that null is returned.
                    da.SelectCommand.Parameters.AddWithValue("@SCHOOL", (object)swScholl ?? DBNull.Value);

                    da.Fill(dataSet, "Propaty");

                    dataTable = dataSet.Tables["Propaty"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// シリーズ情報(CP)を取得
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <param name="swScholl"></param>
        public static DataTable GetDataSetSeriesPropatyCP(string kyokaID, string swScholl)
        {
            // Same query as GetDataSetSeriesPropaty except that bunrui must equal 'CP'. Together
            // the two methods split a school's installed series rows by this column.
            string cnnString = GetConnectStringTeikyo(kyokaID);

            DataSet dataSet = new DataSet("Propatys");
            SqlCeDataAdapter da;
            DataTable dataTable = null;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // シリーズデータの取得
                    string sql = "SELECT * FROM series ";
                    sql += " WHERE school = @SCHOOL";
                    // Only this condition differs from GetDataSetSeriesPropaty; the school, instal
                    // and sort parts are the same.
                    sql += " AND bunrui = 'CP'";
                    sql += " AND instal = 1";
                    sql += " ORDER BY sort";

                    da = new SqlCeDataAdapter(sql, cnn);
                    da.SelectCommand.Parameters.AddWithValue("@SCHOOL", (object)swScholl ?? DBNull.Value);

                    da.Fill(dataSet, "Propaty");

                    dataTable = dataSet.Tables["Propaty"];
                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            return dataTable;
        }

        /// <summary>
        /// EXがインストールされているか
        /// </summary>
        /// <param name="kyokaID"></param>
        /// <returns></returns>
        public static bool IsInstalEX(string kyokaID)
        {
            // Reads the instal column of the series row whose bunrui is 'EX' from the
            // GetConnectStringTeikyo database and reports true only when its text is "1".
            string cnnString = GetConnectStringTeikyo(kyokaID);

            string str_instal = "";

            object cntObj;

            using (SqlCeConnection cnn = new SqlCeConnection(cnnString))
            {
                try
                {
                    cnn.Open();

                    // No school or other filter is applied, so any series row with bunrui 'EX' can
                    // supply the answer.
                    string sql = "SELECT instal FROM series Where bunrui = 'EX'";

                    SqlCeCommand cmd = new SqlCeCommand(sql, cnn);

                    // With more than one 'EX' row, ExecuteScalar returns the instal value of the
                    // first row only; with none it returns null, and the method returns false.
                    cntObj = cmd.ExecuteScalar();
                    if (cntObj == null || cntObj == DBNull.Value)
                    {
                        str_instal = "";
                    }
                    else
                    {
                        str_instal = cntObj.ToString();
                    }

                }
                catch (SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (cnn != null)
                        cnn.Close();
                }
            }

            // A value whose text is anything other than "1", no 'EX' row, or a caught
            // SqlCeException all give false.
            if (str_instal == "1")
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
