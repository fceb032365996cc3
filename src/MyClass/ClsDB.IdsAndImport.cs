/*
 * Generates the next ids for question and print-booklet rows and imports spreadsheet rows into SQL
 * Server Compact databases, opening one connection per call. The id helpers read Max(id) from
 * questions or prints, sometimes limited to one prefix range, and return that value plus one as a
 * string. ExcelQuestionSave and ExcelPrintSave insert a row when its id is absent and update it
 * otherwise. For the category code they clear the shared static strTag, run GetCategoryTag on a
 * category XML file, and then write whatever strTag holds. ExcelPropertySave maps one row's fields
 * to property types, converting coded values through ConvertItemValue and finding type ids through
 * GetTypeID before each PropertySave call. The database methods catch SqlCeException, show its
 * message in a message box and return a fallback value.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ionic.Zip;
using CalriTix.MyClass;
using Microsoft.VisualBasic;
using System.Data;

namespace CalriTix.MyClass {
	public sealed partial class ClsDB {
        /// <summary>
        /// Returns one more than the largest questions.id in the subject database from
        /// GetConnectStringKyoka. When the table is empty, or a SqlCeException is caught, the
        /// fallback "16100001" is returned unchanged. Example: a Max(id) of 16100457 gives
        /// "16100458".
        /// </summary>
        public static string GetMondaiID(string kyokaID)
        {
            string strConn = GetConnectStringKyoka(kyokaID);

            string mondai_id = "16100001";


            using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
            {
                try
                {
                    con.Open();

                    string strSQL = "SELECT Max(id) FROM questions";
                    System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, con);

                    Object resultObj = cmd.ExecuteScalar();

                    // Max over zero rows yields DBNull rather than no result, so this check is
                    // what detects an empty table.
                    if (resultObj == DBNull.Value)
                    {
                        mondai_id = "16100001";
                    }
                    else
                    {
                        // The cast requires id to be an int column. The increment is numeric, and
                        // the result is turned back into the string form that callers store.
                        int tempInt = (int)resultObj + 1;
                        mondai_id = tempInt.ToString();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return mondai_id;
        }
        /// <summary>
        /// Same as GetMondaiID but limited to ids that start with code3. A sw of 1 selects
        /// GetConnectStringKyoka and any other value selects GetConnectStringTeikyo. Example: code3
        /// "161" searches 16100000 to 16199999. If the highest id there is 16100020, the result is
        /// "16100021"; if no id matches, it is "16100001".
        /// </summary>
        public static string GetMondaiID2(string kyokaID , string code3, int sw)
        {
            string strConn = "";
            if (sw == 1)
            {
                strConn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strConn = GetConnectStringTeikyo(kyokaID);
            }
            // The bounds cover every five-digit suffix after the prefix, so a prefix of n
            // characters gives ids of n+5 digits. The bounds are bound to the query as strings.
            string mondai_ID1 = code3 + "00000";
            string mondai_ID2 = code3 + "99999";

            // Returned only when the query throws. An empty range gives mondai_NewID instead.
            string mondai_id = "16100001";
            string sqlStr;
            string mondai_NewID = code3 + "00001";

            using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
            {
                try
                {
                    con.Open();

                    sqlStr = "SELECT Max(id) FROM questions Where id BETWEEN @ID1 AND @ID2";
                    System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID1", mondai_ID1));
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID2", mondai_ID2));
                    Object resultObj = cmd.ExecuteScalar();

                    // A range with no rows makes Max return DBNull. A plain null is treated the
                    // same way, so either case starts the range at prefix + "00001".
                    if (resultObj == DBNull.Value || resultObj == null)
                    {
                        mondai_id = mondai_NewID;
                    }
                    else
                    {
                        // Nothing keeps the result inside the prefix range. If the highest id is
                        // code3 + "99999", for example 16199999, the next value is 16200000, which
                        // has the following prefix.
                        int tempInt = (int)resultObj + 1;
                        mondai_id = tempInt.ToString();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return mondai_id;
        }

        /// <summary>
        /// The prints-table counterpart of GetMondaiID2. It gives the next booklet id under prefix
        /// code3, and sw picks the database in the same way.
        /// </summary>
        public static string GetPrintID2(string kyokaID, string code3, int sw)
        {
            string strConn = GetConnectStringKyoka(kyokaID);
            if (sw == 1)
            {
                strConn = GetConnectStringKyoka(kyokaID);
            }
            else
            {
                strConn = GetConnectStringTeikyo(kyokaID);
            }
            string mondai_ID1 = code3 + "00000";
            string mondai_ID2 = code3 + "99999";

            string printID = "16100001";
            string sqlStr;
            // The first id of an empty prefix range, for example "16100001" when code3 is "161".
            string print_NewID = code3 + "00001";

            using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
            {
                try
                {
                    con.Open();

                    sqlStr = "SELECT Max(id) FROM prints Where id BETWEEN @ID1 AND @ID2";
                    System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID1", mondai_ID1));
                    cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID2", mondai_ID2));
                    Object resultObj = cmd.ExecuteScalar();

                    if (resultObj == DBNull.Value || resultObj == null)
                    {
                        printID = print_NewID;
                    }
                    else
                    {
                        int tempInt = (int)resultObj + 1;
                        printID = tempInt.ToString();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            return printID;
        }
		/// <summary>
		/// Returns one past the largest prints.id in the subject database, with no prefix range. An
		/// empty table or a caught SqlCeException yields "16100001".
		/// </summary>
		public static string GetPrintID(string kyokaID)
		{
			 string strConn = GetConnectStringKyoka(kyokaID);

			 string printID = "16100001";


			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					con.Open();

					string strSQL = "SELECT Max(id) FROM prints";
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, con);

                    Object resultObj = cmd.ExecuteScalar();

					// Only DBNull is tested here, while the range variants also accept null.
					if ( resultObj == DBNull.Value )
					{
						printID = "16100001";
					}
					else
					{
						int tempInt = (int)resultObj + 1;
						printID = tempInt.ToString();
					}
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			return printID;
		}
		/// <summary>
		/// 問題情報保存
		/// </summary>
		/// <param name="kyokaID"></param>
		/// <param name="mondaiID"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
        public static int ExcelQuestionSave(string kyokaID, string mondaiID, string[] fields)
        {
			// Stays 0 on success and becomes -1 only when a SqlCeException is caught. Other
			// exception types, such as a too-short fields array, propagate to the caller.
			int result = 0;

            // Rows are written to the database from GetConnectStringTeikyo, while GetMondaiID
            // reads ids from the GetConnectStringKyoka one.
            string strConn = GetConnectStringTeikyo(kyokaID);

			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					con.Open();

					string sqlStr = "SELECT Count(*) FROM questions Where id = @ID";
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

					List<System.Data.SqlServerCe.SqlCeParameter> parameters = 
					new List<System.Data.SqlServerCe.SqlCeParameter>();
					parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", mondaiID));
					foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);
					
					// The number of rows with this id chooses the branch below: 0 leads to INSERT,
					// and any other count leads to UPDATE.
					int pintNum = (int)cmd.ExecuteScalar();

					//問題種の探索
                    string rootFolder = GetSysavelRoot();
                    // The category file is <root>\SysavelJH\<kyokaID>\question_category.xml.
                    string strFolder = rootFolder + "\\SysavelJH\\" + kyokaID;
                    string fileName = strFolder + "\\question_category.xml";
                    // strTag is a static field shared with GetCategoryTag. It is cleared first, so
                    // a tag left from an earlier row is not reused when this lookup assigns
                    // nothing. Its value afterwards becomes category_code.
                    strTag = "";
                    // fields[14] is the "＞"-separated unit path. ExcelPropertySave splits the same
                    // field into level properties.
                    GetCategoryTag(fileName, fields[14]);
					
					
					string myFlg = "収録データ";
					// fields[13] is the title and fields[12] the file name, so fields must hold at
					// least 15 entries.
					if (pintNum == 0)
					{
						sqlStr =
							"INSERT INTO questions " +
							"(id, title, category_code, my_flg, created, modified, filename, uppdate) \r\n" +
							"VALUES (@ID, @TITLE, @CATEGORY, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @UPPDATE)";

						cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

						parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", mondaiID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TITLE", fields[13]));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CATEGORY", strTag));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MYFLG", myFlg));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CREATED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MODIFIED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@FILENAME", fields[12]));
                        // New rows start with uppdate = 1, and the update branch also sets it to
                        // 1, so every imported question ends up flagged.
                        parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@UPPDATE", 1));
						foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);

						cmd.ExecuteNonQuery();
					}
					else
					{
						// The update keeps the created time and refreshes modified with the
						// current time.
						sqlStr =
							"UPDATE questions  \r\n" +
							"SET title = @TITLE, category_code = @CATEGORY, uppdate = 1, \r\n" +
							"    my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME\r\n" +
							"Where id = @ID";

						cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

						parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", mondaiID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TITLE", fields[13]));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CATEGORY", strTag));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MYFLG", myFlg));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MODIFIED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@FILENAME", fields[12]));

						foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);

						cmd.ExecuteNonQuery();
					}
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
					result = -1;
				}
			}
			return result;
        }

		/// <summary>
		/// 印刷冊子情報保存
		/// </summary>
		/// <param name="kyokaID"></param>
		/// <param name="printID"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
        public static int ExcelPrintSave(string kyokaID, string printID, string[] fields)
        {
			// Stays 0 on success and becomes -1 only when a SqlCeException is caught.
			int result = 0;

            string strConn = GetConnectStringTeikyo(kyokaID);

			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					con.Open();

					string sqlStr = "SELECT Count(*) FROM prints Where id = @ID";
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

					List<System.Data.SqlServerCe.SqlCeParameter> parameters =
					new List<System.Data.SqlServerCe.SqlCeParameter>();
					parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", printID));
					foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);
					
					// As in ExcelQuestionSave, a count of 0 leads to INSERT and anything else
					// leads to UPDATE.
					int pintNum = (int)cmd.ExecuteScalar();

					//印刷冊子種の探索
                    string rootFolder = GetSysavelRoot();
                    string strFolder = rootFolder + "\\SysavelJH\\" + kyokaID;
                    string fileName = strFolder + "\\print_category.xml";
                    // Cleared for the same reason as in ExcelQuestionSave. Here fields[2] is
                    // looked up in print_category.xml.
                    strTag = "";
                    GetCategoryTag(fileName, fields[2]);

					string myFlg = "収録データ"; 
					// Every imported booklet gets the directory "default" and a file name built
					// from its title. For example, the title "Unit1" gives "Unit1.docx".
					string directory = "default";
					string filename = fields[1] + ".docx";
					//テンプレート
					string templateID = GetPTemplateID(kyokaID, fields[3], 1); 
					//タイトル欄
					string titleID = GetPNamesID(kyokaID, fields[4], 1); 
					// When the title/name column text is not registered, the user gets a message,
					// and the row is still saved with id "1000".
					if (titleID == null)
					{
						MessageBox.Show(fields[1] + " の タイトル・名前欄「" + fields[4] + "」は登録されていません！");
						titleID = "1000";
					}
					//解答欄
					string ansID = "1000";
					// Columns 5 and 6 are optional. A row shorter than that keeps "1000" for both.
					// A value that is present but unregistered falls back to "1002" or "1003"
					// after a message.
					if (fields.Length > 5)
					{
						ansID = GetPNamesID(kyokaID, fields[5], 2);
						if (ansID == null )
						{
							MessageBox.Show(fields[1] + " の 解答欄「" + fields[5] + "」は登録されていません！");
							ansID = "1002";
						}
					}
					//名前欄
					string nameID = "1000";
					if (fields.Length > 6)
					{
						nameID = GetPNamesID(kyokaID, fields[6], 2);
						if (nameID == null )
						{
							MessageBox.Show(fields[1] + " の 解答欄「" + fields[6] + "」は登録されていません！");
							nameID = "1003";
						}
					}

					if (pintNum == 0)
					{
						sqlStr =
							"INSERT INTO prints " +
							"(id, title, directory_code, category_code, template_id, name_id, my_flg, created, modified, filename, name_col_id, name_ans_id) \r\n" +
							"VALUES (@ID, @TITLE, @DIRECTORY, @CATEGORY, @TEMPLATEID, @NAMEID, @MYFLG, @CREATED, @MODIFIED, @FILENAME, @NAMECOL, @NAMEANS)";

						cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

						parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", printID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TITLE", fields[1])); 
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@DIRECTORY", directory));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CATEGORY", strTag));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TEMPLATEID", templateID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEID", titleID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MYFLG", myFlg));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CREATED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MODIFIED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@FILENAME", filename));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMECOL", ansID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEANS", nameID));

						foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);

						cmd.ExecuteNonQuery();
					}
					else
					{
						// As with questions, the created column is left as it was, and modified
						// takes the current time.
						sqlStr =
							"UPDATE prints  \r\n" +
							"SET title = @TITLE, directory_code = @DIRECTORY, category_code = @CATEGORY,\r\n" +
							"    template_id = @TEMPLATEID, name_id = @NAMEID, name_col_id = @NAMECOL, name_ans_id = @NAMEANS,\r\n" +
							"    my_flg = @MYFLG, modified = @MODIFIED, filename = @FILENAME\r\n" +
							"Where id = @ID";

						cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

						parameters = new List<System.Data.SqlServerCe.SqlCeParameter>();
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@ID", printID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TITLE", fields[1]));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@DIRECTORY", directory));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@CATEGORY", strTag));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@TEMPLATEID", templateID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEID", titleID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MYFLG", myFlg));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@MODIFIED", DateTime.Now));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@FILENAME", filename));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMECOL", ansID));
						parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAMEANS", nameID));

						foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);

						cmd.ExecuteNonQuery();
					}
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
					result = -1;
				}
			}
			return result;
        }

		/// <summary>
		/// 問題の属性保存
		/// </summary>
		/// <param name="kyokaID"></param>
		/// <param name="mondaiID"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
        public static int ExcelPropertySave(string kyokaID, string mondaiID, string[] fields)
        {
			// Each PropertySave call overwrites result, so the returned value is that of the last
			// call made. The highest index read is fields[23], so a row needs at least 24 entries,
			// or an IndexOutOfRangeException is thrown.
			int result = 0;
			
			//問題等の属性の登録
			string str;
			string TypeID;
			string MondaiSyu = "";

			// fields[4] is used twice. It is compared with "EX" to choose between a comment and a
			// page property, and it is also converted below as the booklet category.
			MondaiSyu = fields[4];   //ＥＸ＠＠＠＠の解説かどうか

			//教科
			str = ConvertItemValue("教科・科目", fields[0]);
			// ConvertItemValue returns "<col4>|<col3>", so Substring(2) keeps the text after a
			// one-character code and the bar. A null result is passed to PropertySave as null.
			if (str != null) str = str.Substring(2);
			// Each property is written only when its type name exists in property_types. If it
			// does not, that column is skipped without a message.
			TypeID = GetTypeID(kyokaID, "教科・科目");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//領域（中学理科）
			if (kyokaID == "SCIENCE")
			{
				// Only the SCIENCE subject stores fields[1] as a domain property.
				str = fields[1];
				TypeID = GetTypeID(kyokaID, "領域");
				if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);
			}

			//学校種
			str = ConvertItemValue("学校種", fields[2]);
			if (str != null) str = str.Substring(2);
			TypeID = GetTypeID(kyokaID, "学校種");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//収録冊子（年度）
			str = fields[3];
			TypeID = GetTypeID(kyokaID, "収録冊子（年度）");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//収録冊子（分類）
			str = ConvertItemValue("収録冊子（分類）", fields[4]);
			if (str != null) str = str.Substring(2);
			TypeID = GetTypeID(kyokaID, "収録冊子（分類）");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//収録冊子（名称）
			str = fields[5];
			// Drops the four-character code that a booklet name starts with; an empty field stays empty.
			if (str.Length >= 4) str = str.Substring(4); //2013/09名称は、４桁が付加
			TypeID = GetTypeID(kyokaID, "収録冊子（名称）");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			// For "EX" rows, fields[6] is stored under the fixed type id 1013 without a GetTypeID
			// lookup. All other rows treat fields[6] as a page number.
			if (MondaiSyu == "EX")
			{
				str = fields[6];　//コメントを...
				TypeID = "1013";
				result = PropertySave(kyokaID, mondaiID, TypeID, str);
			}
			else
			{
				//ページ
				string strPage = fields[6];
				if (string.IsNullOrEmpty(strPage))
				{
					// An empty page becomes "999" before the regex runs. The pattern also matches
					// an empty string, and int.Parse would throw on it.
					strPage = "999";
				}

				string strPage3 = "";
				// Up to three digits are zero-padded to three, so "7" gives "007" and "42" gives
				// "042". Anything else, such as "1234" or "12a", becomes "999".
				if (System.Text.RegularExpressions.Regex.IsMatch(strPage, "^[0-9]{0,3}$"))
				{
					int p_num = int.Parse(strPage);
					strPage3 = p_num.ToString("000");
				}
				else
				{
					strPage3 = "999";
				}
				TypeID = GetTypeID(kyokaID, "ページ");
				if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, strPage3);
			}
			//問題種
			string bunrui = "1";
			string mondaisyu = fields[7];
			if (mondaisyu == "Ga")  
			{
				// 理科解説の名前が異なるので対応させる。
				if (kyokaID == "SCIENCE")
				{
					mondaisyu = "Gas";
				}
				else
				{
					mondaisyu = "Gam";
				}
			}
			// A conversion result such as "2|abc" gives bunrui "2" and str "abc". A null result
			// leaves str null and bunrui at "1".
			str = ConvertItemValue("問題種", mondaisyu);
			if (str != null) 
			{
				bunrui = str.Substring(0, 1);
				str = str.Substring(2);
			}

			// Ho1 replaces the converted text with a placeholder template. bunrui still comes from
			// the conversion, so "n" is filled only when that bunrui is "2" or "3".
			if (mondaisyu == "Ho1") //★ 最後の問題集
			{
                if (kyokaID == "SCIENCE")
                {
                    str = "n単元補充問題";
                }
                else
                {
                    str = "n章補充問題";  
                }
            }

			// fields[8] supplies the number. The cases below drop its first two characters, so it
			// needs at least two, or Substring throws.
			string ansStr = fields[8];
			if (bunrui == "2" || bunrui == "3") //★会宿題・教師用
			{
				string str2;
				switch (mondaisyu)
				{
					// Replace changes every "n" in str, not only the first. For example, ansStr
					// "No5" turns "n章補充問題" into "5章補充問題".
					case "Ho1":
						str = str.Replace("n", ansStr.Substring(2));
						break;
					case "St1":
						str = str.Replace("n", ansStr.Substring(2));
						break;
					case "Ty1":
						str = str.Replace("n", ansStr.Substring(2));
						break;
					case "Kt1":
						str = str.Replace("n", ansStr.Substring(2));
						break;
					case "Ch1":
						str = str.Replace("n", ansStr.Substring(2));
						break;
					// Ta1 fills the "n単元" placeholder with the domain text from fields[1] rather
					// than with a number.
					case "Ta1":
						str = str.Replace("n単元", fields[1]);
						break;
                    case "Sy1-1":   //選択問題
						// Drops two characters and then keeps what follows the first "-". For
						// example, "xx1-4" gives "4". Without a "-", IndexOf returns -1, so the
						// whole remainder is kept.
						str2 = ansStr.Substring(2);
						ansStr = str2.Substring(str2.IndexOf("-") + 1);

						// Both placeholders are filled: "n単元" from fields[1], and every "m" from
						// the trailing number.
						str = str.Replace("n単元", fields[1]);
						str = str.Replace("m", ansStr);
						break;
					default:
						//特に何もすることもなし
						break;
				}
			}

			TypeID = GetTypeID(kyokaID, "問題種");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//問題番号
			str = fields[9];
			TypeID = GetTypeID(kyokaID, "問題番号");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//学年・教科
			str = fields[10];
			TypeID = GetTypeID(kyokaID, "学年・教科");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//著作権
			str = ConvertItemValue("著作権", fields[11]);
			if (str != null) str = str.Substring(2);
			TypeID = GetTypeID(kyokaID, "著作権");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			int itemnum = 0;
			// fields[14] is split on the full-width "＞". Parts 1 to 4 map to the grade and then
			// three heading levels. For SCIENCE the level names are 単元名, 章名, 節名; for other
			// subjects they are 章名, 節名, 項名. Parts after the fourth match no case and are ignored.
			string[] title = Strings.Split(fields[14], "＞", -1, CompareMethod.Text);
			foreach (string str1 in title)
			{
				// Counts from 1, so the first path segment is always saved as the grade.
				itemnum++;
				switch (itemnum)
				{
					case 1:
						TypeID = GetTypeID(kyokaID, "学年");
						if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str1);
						break;
					case 2:
                        if (kyokaID == "SCIENCE")
                        {
                            TypeID = GetTypeID(kyokaID, "単元名");
                        }
                        else
                        {
						    TypeID = GetTypeID(kyokaID, "章名");
                        }
						if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str1);
						break;
					case 3:
                        if (kyokaID == "SCIENCE")
                        {
                            TypeID = GetTypeID(kyokaID, "章名");
                        }
                        else
                        {
						    TypeID = GetTypeID(kyokaID, "節名");
                        }
						if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str1);
						break;
					case 4:
                        if (kyokaID == "SCIENCE")
                        {
                            TypeID = GetTypeID(kyokaID, "節名");
                        }
                        else
                        {
                            TypeID = GetTypeID(kyokaID, "項名");
                        }
						if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str1);
						break;
				}
			}
			

			//型
			str = fields[15];
			// Each remaining property uses a fixed field index, and each is skipped only when
			// GetTypeID finds no type of that exact name.
			TypeID = GetTypeID(kyokaID, "型");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//備考
			str = fields[16];
			TypeID = GetTypeID(kyokaID, "備考");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			// 難易度
            str = ConvertItemValue("難易度", fields[17]);
                    // The same "<code>|<text>" stripping as for the other converted columns. An
                    // unknown difficulty symbol is passed on as null.
                    if (str != null) str = str.Substring(2);
                    TypeID = GetTypeID(kyokaID, "難易度");
                    if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);


            //問題著者
			str = fields[20];
			// The type name is matched exactly, so the author property is saved only when
			// property_types holds this exact name.
			TypeID = GetTypeID(kyokaID, "問題著作者");
			if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//著作権備考
            str = fields[21];
            TypeID = GetTypeID(kyokaID, "著作権備考");
            if (TypeID != null) result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//データ入力者
			str = fields[22];
			TypeID = GetTypeID(kyokaID, "データ入力者");
			// The last property written, so its PropertySave result becomes the method's return
			// value.
			if(TypeID != null)result = PropertySave(kyokaID, mondaiID, TypeID, str);

			//図版・写真作成者
			str = fields[23];
			TypeID = GetTypeID(kyokaID, "図版・写真作成者");
			if(TypeID != null)result = PropertySave(kyokaID, mondaiID, TypeID, str);

			return result;
		}

		//変換属性問題保存 ==============================================
		private static string ConvertItemValue(string strBunrui, string strKigo)
		{
			// Looks up one conversion row by category and symbol in the database from
			// GetConnectString, not a subject database. A null return means no match or a caught
			// SqlCeException.
			string strValue = null;

			string strConn = GetConnectString();

			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					DataSet ds = new DataSet("Propertys");
					System.Data.SqlServerCe.SqlCeDataAdapter adapter;
					DataTable table = null;

				
					con.Open();

					// Create Query.
					string cmdString;
					cmdString = "SELECT * FROM PropertyConv Where bunrui = @BUNRUI and kigo = @KIGO";

					// Create SqlDataAdapter.
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(cmdString, con);
					// A null argument is sent as "", so the parameter always has a value, and then
					// only rows whose column equals "" can match.
					cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@BUNRUI", strBunrui ?? ""));
					cmd.Parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@KIGO", strKigo ?? ""));
					adapter = new System.Data.SqlServerCe.SqlCeDataAdapter(cmd);

					// Fill DataSet.
					adapter.Fill(ds, "Property");
					table = ds.Tables["Property"];

					// When several rows share the same pair, only the first row in the filled
					// table is used.
					if (table.Rows.Count > 0)
					{
						// Column 4 comes before column 3 in the result, joined by "|". Callers
						// take the first character as a code and skip two characters to reach the
						// text.
						strValue = table.Rows[0][4].ToString() + "|" + table.Rows[0][3].ToString();
					}
					else
					{
						strValue = null;
					}
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
					strValue = null;
				}
			}

			return strValue;
		}



		//プロパティー型ID取得
		public static string GetTypeID(string kyokaID, string typename)
		{
            // Type ids come from the property_types table of the GetConnectStringTeikyo database,
            // matched by exact name.
            string strConn = GetConnectStringTeikyo(kyokaID);

			string TypeID = "";

			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					con.Open();

					string sqlStr = "SELECT id FROM property_types Where name = @NAME";
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

					List<System.Data.SqlServerCe.SqlCeParameter> parameters =
					new List<System.Data.SqlServerCe.SqlCeParameter>();
					parameters.Add(new System.Data.SqlServerCe.SqlCeParameter("@NAME", typename));
					foreach (System.Data.SqlServerCe.SqlCeParameter p in parameters) cmd.Parameters.Add(p);

					Object resultObj = cmd.ExecuteScalar();

					// null means there is no type of that name. Callers rely on it to skip saving
					// that property.
					if (resultObj == DBNull.Value || resultObj == null)
					{
						TypeID = null;
					}
					else
					{
						// The cast requires id to be an int column. Its string form is what
						// PropertySave receives as the type id.
						int tempInt = (int)resultObj;
						TypeID = tempInt.ToString();
					}
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
					TypeID = null;
				}
			}
			return TypeID;
		}

		//差し込み文書用の単元名があるかどうか検索
		public static string GetSashiBunrui(string kyokaID)
		{
			// Stays null when the query throws. Otherwise it is the input_option of the property
			// type whose id is fixed at 1005.
			string Bunrui = null;

            string strConn = GetConnectStringTeikyo(kyokaID);

			using (System.Data.SqlServerCe.SqlCeConnection con = new System.Data.SqlServerCe.SqlCeConnection(strConn))
			{
				try
				{
					con.Open();

					string sqlStr;
					sqlStr = "SELECT input_option FROM property_types ";
					sqlStr += " WHERE (id = 1005)";
					System.Data.SqlServerCe.SqlCeCommand cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlStr, con);

					// ExecuteScalar returns null when no row has id 1005, and the string cast
					// passes that null through to the caller.
					Bunrui = (string)cmd.ExecuteScalar();
				}
				catch (System.Data.SqlServerCe.SqlCeException ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
			return Bunrui;
		}

	}
} // CalriTix.MyClass
