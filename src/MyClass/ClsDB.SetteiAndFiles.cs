/*
 * Saves the add-in's current user and path settings to Shift_JIS text files under a local root and
 * copies them to a network share. It also supplies file helpers: a recursive directory copy that
 * skips excluded folder names, a single-file copy, adding an access rule, and turning ASCII digits
 * full-width. SetSettei and SetSettei2 read every value from Globals.ThisAddIn and take the local
 * root from GetSysavelRoot. Each writes the local file first and only then copies it, so the copy
 * step reads what was just written. CopyDirectory calls itself for each subfolder and asks
 * IsExFolder which ones to skip. Errors are handled differently per method: returned as a message
 * string, shown in a message box, or dropped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Collections;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using System.Security.AccessControl; 

namespace CalriTix.MyClass
{
    public sealed partial class ClsDB
    {
        /// <summary>
        /// Plain holder of user and path strings. Each property only reads or writes its backing
        /// field with no checks, and unset values stay null. The settings writers below read
        /// Globals.ThisAddIn, not this type.
        /// </summary>
        public class DbSettings
        {
            private string _UserID;
            public string UserID
            {
                get { return _UserID; }
                set { _UserID = value; }
            }
            private string _UserName;
            public string UserName
            {
                get { return _UserName; }
                set { _UserName = value; }
            }
            private string _UserPath;
            public string UserPath
            {
                get { return _UserPath; }
                set { _UserPath = value; }
            }
            private string _NetworkPath;
            public string NetworkPath
            {
                get { return _NetworkPath; }
                set { _NetworkPath = value; }
            }
            private string _LocalPath;
            public string LocalPath
            {
                get { return _LocalPath; }
                set { _LocalPath = value; }
            }
            private string _CurrentKyoka;
            public string CurrentKyoka
            {
                get { return _CurrentKyoka; }
                set { _CurrentKyoka = value; }
            }
            private string _InstallKyoka;
            public string InstallKyoka
            {
                get { return _InstallKyoka; }
                set { _InstallKyoka = value; }
            }
            private string _InstallKamoku;
            public string InstallKamoku
            {
                get { return _InstallKamoku; }
                set { _InstallKamoku = value; }
            }
        }
        
        /// <summary>
        /// 各種設定ファイル
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string SetSettei(string strFileName)
        {
            #region "set"
            
            // An empty string means success or nothing to do. On failure the exception message is
            // returned instead.
            string r = "";
            //配布パス
            string stHaifu = GetSysavelRoot();

            // With no user there is nothing to save, and the caller gets the same empty string as
            // on success. A null UserID would throw here, outside the try.
            if (Globals.ThisAddIn.UserID.Length == 0)
                return "";

            string stLocalPath = stHaifu + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName;
            // Only settings.txt must already exist locally. Any other name is created by the
            // writer below if it is missing.
            if (!File.Exists(stLocalPath))
            {
                if (strFileName == "settings.txt")
                    return "";
            }
            //ネットワークパス
            string stNetworkPath = Globals.ThisAddIn.NetworkPath + @"\SysavelDB\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName;

            try
            {
                #region "settings"
                // Append false truncates the file, so it holds exactly these eleven key＝value
                // lines, separated by a full-width equals sign. The content is the same whatever
                // strFileName is.
                using (System.IO.StreamWriter objLocal = new System.IO.StreamWriter(stLocalPath, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    objLocal.WriteLine("UserID＝" + Globals.ThisAddIn.UserID);
                    objLocal.WriteLine("UserName＝" + Globals.ThisAddIn.UserName);
                    objLocal.WriteLine("UserPath＝" + Globals.ThisAddIn.UserPath);
                    objLocal.WriteLine("NetworkPath＝" + Globals.ThisAddIn.NetworkPath);
                    objLocal.WriteLine("GazouPath_M＝" + Globals.ThisAddIn.GazouPath_M);
                    objLocal.WriteLine("GazouPath_S＝" + Globals.ThisAddIn.GazouPath_S);
                    objLocal.WriteLine("LocalPath＝" + Globals.ThisAddIn.LocalPath);
                    objLocal.WriteLine("CurrentKyoka＝" + Globals.ThisAddIn.CurrentKyokaID);
                    objLocal.WriteLine("InstallKyoka＝" + Globals.ThisAddIn.InstallKyoka);
                    objLocal.WriteLine("PrintTemplate_M＝" + Globals.ThisAddIn.PrintTemplate_M);
                    objLocal.WriteLine("PrintTemplate_S＝" + Globals.ThisAddIn.PrintTemplate_S);
                }
                #endregion

                // Users.txt is rebuilt from UsersDic with one key|value line per entry. On the
                // share it is stored under the machine name, e.g. PC01_Users.txt, so each PC keeps
                // its own list.
                string fpath = stHaifu + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\Users.txt";
                string PCNAME = System.Environment.MachineName;
                string setteiUsersPath = Globals.ThisAddIn.NetworkPath + @"\SysavelDB\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + PCNAME + "_Users.txt";
                using (System.IO.StreamWriter objLocal = new System.IO.StreamWriter(fpath, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    foreach (KeyValuePair<string, string> item in Globals.ThisAddIn.UsersDic)
                    {
                        objLocal.WriteLine(item.Key + "|" + item.Value);
                    }
                }

                // Both copies overwrite the target. They run after the using blocks have closed
                // the writers, so the local files are complete and no longer held open.
                File.Copy(stLocalPath, stNetworkPath, true);

                File.Copy(fpath, setteiUsersPath, true);

            }
            catch (Exception ex)
            {
                // Any failure in writing or copying ends here. Files written before the failing
                // step are left as they are.
                r = ex.Message;
                return r;
            }
            #endregion

            return r;
        }

        /// <summary>
        /// 各種設定ファイル
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static string SetSettei2(string strFileName)
        {
            #region "set"
            
            // Same contract as SetSettei: an empty string on success or early exit, the exception
            // message otherwise.
            string r = "";
            //配布パス
            string stHaifu = GetSysavelRoot();

            if (Globals.ThisAddIn.UserID.Length == 0)
                return "";

            string stLocalPath = stHaifu + @"\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName;
            if (!File.Exists(stLocalPath))
            {
                if (strFileName == "settings.txt")
                    return "";
            }
            //ネットワークパス
            string stNetworkPath = Globals.ThisAddIn.NetworkPath + @"\SysavelDB\" + Globals.ThisAddIn.CurrentGakkouID + @"\" + strFileName;

            try
            {
                #region "settings"
                // Writes the same settings block as SetSettei but leaves Users.txt alone, and
                // afterwards copies only this file to the share.
                using (System.IO.StreamWriter objLocal = new System.IO.StreamWriter(stLocalPath, false, Encoding.GetEncoding("Shift_JIS")))
                {
                    objLocal.WriteLine("UserID＝" + Globals.ThisAddIn.UserID);
                    objLocal.WriteLine("UserName＝" + Globals.ThisAddIn.UserName);
                    objLocal.WriteLine("UserPath＝" + Globals.ThisAddIn.UserPath);
                    objLocal.WriteLine("NetworkPath＝" + Globals.ThisAddIn.NetworkPath);
                    objLocal.WriteLine("GazouPath_M＝" + Globals.ThisAddIn.GazouPath_M);
                    objLocal.WriteLine("GazouPath_S＝" + Globals.ThisAddIn.GazouPath_S);
                    objLocal.WriteLine("LocalPath＝" + Globals.ThisAddIn.LocalPath);
                    objLocal.WriteLine("CurrentKyoka＝" + Globals.ThisAddIn.CurrentKyokaID);
                    objLocal.WriteLine("InstallKyoka＝" + Globals.ThisAddIn.InstallKyoka);
                    objLocal.WriteLine("PrintTemplate_M＝" + Globals.ThisAddIn.PrintTemplate_M);
                    objLocal.WriteLine("PrintTemplate_S＝" + Globals.ThisAddIn.PrintTemplate_S);
                }
                #endregion

                File.Copy(stLocalPath, stNetworkPath, true);

            }
            catch (Exception ex)
            {
                r = ex.Message;
                return r;
            }
            #endregion

            return r;
        }
        
        /// <summary>
        /// Copies the files of one level, then recurses into each subfolder whose name is not in
        /// ExList. With bOverwrite false and an existing destination, this level's files are
        /// skipped. Every subfolder is still copied with overwrite on, because the recursive call
        /// passes true.
        /// </summary>
        public static void CopyDirectory(string stSourcePath, string stDestPath, bool bOverwrite, ArrayList ExList)
        {
            try
            {
                //コピー先のディレクトリがなければ作成する
                if (Directory.Exists(stDestPath) == false)
                {
                    Directory.CreateDirectory(stDestPath);
                    // A new destination folder gets the source folder's attributes with ReadOnly
                    // removed.
                    File.SetAttributes(stDestPath, File.GetAttributes(stSourcePath) & ~FileAttributes.ReadOnly);
                    // A folder that did not exist holds nothing to keep, so its files are always
                    // copied.
                    bOverwrite = true;
                }

                //コピー元のディレクトリから、ファイルをコピーをする bOverwrite=trueにあたる

                if (bOverwrite == true)
                {
                   Directory.GetFiles(stSourcePath);

                    int i = 0;
                    int j = 0;
                    bool iCopyFailFlg = false;
                    foreach (string stFileName in Directory.GetFiles(stSourcePath))
                    {
                        // Any path containing Thumbs.db is skipped and not counted in i.
                        if (stFileName.Contains("Thumbs.db") == true)
                            continue;
                        i++;

                        string stDestFileName = Path.Combine(stDestPath, Path.GetFileName(stFileName));

                        //上書きをする場合、書込連打でコピー書込失敗を防ぐ
                        j = 0;
                        iCopyFailFlg = false;
                        // Each copy is tried up to six times, with j running 0 to 5, to get past a
                        // file that is briefly locked. The loop stops on the first success.
                        do
                        {
                            try
                            {
                                iCopyFailFlg = false;
                                System.IO.File.Copy(stFileName, stDestFileName, true);
                            }
                            catch
                            {
                                iCopyFailFlg = true;
                            }
                            j++;
                        } while (j <= 5 && iCopyFailFlg != false);
                        System.IO.FileAttributes fileAttributes = System.IO.File.GetAttributes(stFileName);
                        // Maps the source file path to the destination by replacing the source
                        // folder text. Then ReadOnly is cleared on the copy while its other
                        // attributes are kept.
                        string stRename = stFileName.Replace(stSourcePath, stDestPath);
                        System.IO.File.SetAttributes(stRename, fileAttributes & ~System.IO.FileAttributes.ReadOnly);
                    }
                }
                //コピー元のディレクトリにあるディレクトリについて、再帰を呼び出す。
                foreach (string stDirPath in Directory.GetDirectories(stSourcePath))
                {
                    if (IsExFolder(stDirPath, ExList) == false)
                    {
                        string stDestDirPath = Path.Combine(stDestPath, Path.GetFileName(stDirPath));
                        CopyDirectory(stDirPath, stDestDirPath, true, ExList);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors inside a subfolder's own call are caught there, so the loop over sibling
                // folders goes on. An error at this level shows a message and ends this call; the
                // caller is not told.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Takes the text after the last backslash as the folder name, e.g. C:\data\Temp gives
        /// Temp. Returns true on an exact, case-sensitive match with any ExList entry. A path
        /// ending in a backslash gives an empty name.
        /// </summary>
        public static bool IsExFolder(string inFolder, ArrayList ExList)
        {
            bool rc = false;
            //パスからフォルダ名を取得する
            string tmp = inFolder.Substring(inFolder.LastIndexOf(@"\") + 1);

            //除外フォルダが見つかればtrueを返す
            for (int i = 0; i < ExList.Count; i++)
            {
                // Each entry is cast to string, so ExList must hold only strings.
                if (tmp == (string)ExList[i])
                {
                    return true;
                }
            }
            return rc;
        }

        /// <summary>
        /// Overwrites strDest, then gives it the source's attributes without ReadOnly so later
        /// writes are allowed. Any failure shows a message naming the source and returns normally.
        /// </summary>
        private static void CopyAFile(string strSorce, string strDest)
        {
            try
            {
                File.Copy(strSorce, strDest, true);
                System.IO.FileAttributes fileAttributes = System.IO.File.GetAttributes(strSorce);

                System.IO.File.SetAttributes(strDest, fileAttributes & ~System.IO.FileAttributes.ReadOnly);
            
            }
            catch
            {
                MessageBox.Show(strSorce + " のコピーに失敗しました。");
                return;
            }
        }

        /// <summary>
        /// Adds one allow or deny rule for account to the file's existing access list and writes
        /// the list back. Every exception is swallowed, so the caller cannot tell whether the rule
        /// was applied.
        /// </summary>
        public static void AddFileSecurity(string fileName, string account,
            FileSystemRights rights, AccessControlType controlType)
        {
            try
            {
                // Get a FileSecurity object that represents the 
                // current security settings.
                FileSecurity fSecurity = File.GetAccessControl(fileName);

                // Add the FileSystemAccessRule to the security settings. 
                fSecurity.AddAccessRule(new FileSystemAccessRule(account,
                    rights, controlType));

                // Set the new access settings.
                File.SetAccessControl(fileName, fSecurity);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces each ASCII digit with its full-width form and keeps every other character, e.g.
        /// "A12-3" becomes "A１２-３".
        /// </summary>
        public static string HanToZen(string strHankaku)
        {
            string r = "";

            //文字数を取得
            int len = 0;
            // A null argument throws here. An empty string returns an empty string.
            len = strHankaku.Length;

            for (int i = 0; i < len; i++)
            {
                //i番目の文字列を取得
                string chk_str = strHankaku.Substring(i, 1);
                // Each character is checked as a one-character string. The result grows by
                // concatenation, so cost rises with the square of the length.
                switch (chk_str)
                {
                    case "0":
                        r = r + "０";
                        break;
                    case "1":
                        r = r + "１";
                        break;
                    case "2":
                        r = r + "２";
                        break;
                    case "3":
                        r = r + "３";
                        break;
                    case "4":
                        r = r + "４";
                        break;
                    case "5":
                        r = r + "５";
                        break;
                    case "6":
                        r = r + "６";
                        break;
                    case "7":
                        r = r + "７";
                        break;
                    case "8":
                        r = r + "８";
                        break;
                    case "9":
                        r = r + "９";
                        break;
                    default:
                        r += chk_str;
                        break;
                }
            }
            return r;
        }
    }
}
