/*
 * Imports questions and printouts from CSV files: each import handler parses its CSV, keeps rows
 * by their first field and passes each row to WordRead, WordReadPrint or WordReadPrint2, which
 * reuse or allocate an ID through ClsDB, create its save folder and open the Word file. Question
 * import writes one XML and one preview per section; print import writes one preview and an
 * ID-named copy. Both preview methods render Word's active document to XPS and then to PNG pages,
 * so callers activate the source first. Other handlers run one-off database and folder
 * conversions; aryCategory and maxAry carry ReadCategoryFile's mapping to GetCategory.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.FileIO;

namespace CalriTix.UserForms
{
    public partial class Form_KanriMenu : Form
    {
        /// <summary>
        /// Word interop methods take their optional arguments as ref object, so these boxed values
        /// live in fields that can be passed by ref. MISSING leaves an argument at Word's default,
        /// and FALSE is passed as the Visible argument when the preview methods open their temp
        /// copies.
        /// </summary>
        private static object TRUE = true;
        private static object FALSE = false;
        private static object MISSING = System.Type.Missing;
        private static object openFormat = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatDocument;
        /// <summary>
        /// Set by WordRead from the row's subject letter before it is used: false for M, true for
        /// S, and left as the previous row set it for any other letter. True means a three-section
        /// document whose second section is saved as Col; false means two sections with the second
        /// saved as Ans.
        /// </summary>
        private bool KaitoranAriF = false;
        public Form_KanriMenu()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Exports the sections of each chosen .docx through GetWord, one file after another in the
        /// order the dialog returns them.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // openFileDialog1 is shared by every handler, so each one resets extension, title,
            // filter and multi-select before showing it; a handler that skipped this would inherit
            // the settings of whichever handler ran last.
            openFileDialog1.DefaultExt = ".docx";
            openFileDialog1.Title = "Wordを選択してください";
            openFileDialog1.Filter = "Word|*.docx";
            openFileDialog1.Multiselect = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string[] fName = openFileDialog1.FileNames;
                foreach (string wname in fName)
                {
                    GetWord(wname);
                }
            }
        }

        /// <summary>
        /// Opens the document in Word, writes the WordOpenXML of its sections to XML files beside
        /// it, and closes it without saving. Each section is handled in its own try block, so a
        /// failure in one section is reported and the loop moves on to the next.
        /// </summary>
        private void GetWord(string wordfile)
        {
            object filename = wordfile;
            string typename;

            object missing = System.Reflection.Missing.Value;
            Microsoft.Office.Interop.Word.Document doc =
                Globals.ThisAddIn.Application.Documents.Open(ref filename, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing);
            doc.Activate();
            for (int i = 1; i <= doc.Sections.Count; i++)
            {
                try
                {
                    string worddata;
                    // WordOpenXML gives the section's content as a flat OPC XML string, the form
                    // that InsertXML in MakeWord accepts when pasting it back with its formatting.
                    worddata = doc.Sections[i].Range.WordOpenXML;
                    // The section index picks the file suffix: 1 gives Mon, 2 AnR, 3 Ans and
                    // anything else XXX. For C:\q\a.docx, section 2 is written to C:\q\a-AnR.xml.
                    switch (i)
                    {
                        case 1: typename ="Mon";break;
                        case 2: typename ="AnR"; break;
                        case 3: typename ="Ans"; break;
                        default: typename ="XXX"; break;
                    }
                    string fname = System.IO.Path.GetDirectoryName(wordfile) + "\\" + System.IO.Path.GetFileNameWithoutExtension(wordfile) + "-" + typename + ".xml";
                    // Sections with five characters of text or fewer are skipped, so a near-empty
                    // section leaves no XML behind; a written file replaces any earlier file of
                    // the same name because the writer is opened with append set to false.
                    if (doc.Sections[i].Range.Text.Length > 5)
                    {
                        System.IO.StreamWriter file = new System.IO.StreamWriter(fname, false);
                        file.Write(worddata);
                        file.Close();
                    }
                }
                catch (Exception err)
                {
                    System.Windows.Forms.MessageBox.Show(err.Message);
                }
            }
            object missing0 = System.Type.Missing;
            // Closing with wdDoNotSaveChanges discards anything Word changed while the file was
            // open, so the source .docx stays as it was.
            object farg1 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            ((Microsoft.Office.Interop.Word._Document)doc).Close(ref farg1, ref missing0, ref missing0);
        }

        /// <summary>
        /// Pastes each chosen XML file into the active document through MakeWord, numbering the
        /// files 1, 2, 3 in dialog order; the count decides both the spacing before each paste and
        /// the number written into it.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            int icnt = 0;
            openFileDialog1.DefaultExt = ".xml";
            openFileDialog1.Title = "XMLを選択してください";
            openFileDialog1.Filter = "WordXml|*.xml";
            openFileDialog1.Multiselect = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string[] fName = openFileDialog1.FileNames;
                foreach (string wname in fName)
                {
                    icnt++;
                    MakeWord(wname,icnt);
                }
            }
        }

        /// <summary>
        /// Appends one saved section to the end of whatever document is active, replaces the first
        /// $$ marker found with the file's number, then empties section 1's primary header and
        /// returns the cursor to the top.
        /// </summary>
        private void MakeWord(string wordfile,int cnt)
        {
            object missing = System.Type.Missing;
            Microsoft.Office.Interop.Word.Document doc;

            // The whole file is read as one string because InsertXML needs the complete XML
            // document in a single call.
            System.IO.StreamReader vFileStrm = new System.IO.StreamReader(wordfile);
            string xmldata = vFileStrm.ReadToEnd();
            vFileStrm.Close();

            doc = Globals.ThisAddIn.Application.ActiveDocument;
            object unit = Microsoft.Office.Interop.Word.WdUnits.wdStory;
            // EndKey with wdStory collapses the selection at the very end of the document, so
            // every paste appends instead of replacing text.
            Globals.ThisAddIn.Application.Selection.EndKey(ref unit, ref missing);
            // From the second file on, three empty paragraphs are inserted at the cursor so
            // consecutive pastes are separated; the first paste goes straight to the end.
            if (cnt > 1)
            {
                Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
                Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
                Globals.ThisAddIn.Application.Selection.InsertParagraphBefore();
            }

            Globals.ThisAddIn.Application.Selection.EndKey(ref unit, ref missing);
            Globals.ThisAddIn.Application.Selection.InsertXML(xmldata, ref missing);
            Globals.ThisAddIn.Application.Selection.Find.Text= "$$";
            Globals.ThisAddIn.Application.Selection.Find.Forward = true;

            // When Execute finds the marker it selects it, so the assignment to
            // Selection.Range.Text below overwrites the two characters with the number.
            Globals.ThisAddIn.Application.Selection.Find.Execute(); 
 
            string fn;
            // Numbers 1 to 9 are turned into full-width digits by StrConv with VbStrConv.Wide, so
            // 3 becomes ３; from 10 on the ordinary digits are kept and the tenth file writes 10.
            if (cnt < 10) 
            { fn = Strings.StrConv(cnt.ToString(), VbStrConv.Wide, 0); 
            }
            else { fn = cnt.ToString(); }
            Globals.ThisAddIn.Application.Selection.Range.Text = fn;
            // Assigning null to the header range empties the text of section 1's primary header;
            // every call repeats this after its paste.
            doc.Sections[1].Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = null;

            // HomeKey with wdStory leaves the cursor at the start of the document once the paste
            // and replacement are done.
            Globals.ThisAddIn.Application.Selection.HomeKey(ref unit, ref missing);
        }

        /// <summary>
        /// Opens a fixed question XML in Word, removes its section 1 header, copies that section
        /// into a new document, and replaces the first $# found there with an EQ field that boxes
        /// the digit ２.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            string PathName = "C:\\Documents and Settings\\All Users\\Application Data\\SysavelJH\\MATH_問題\\0000\\10034-Que.xml";
            object missing = System.Type.Missing;
            object filename = PathName;
            object confirmConversions = false;

            Microsoft.Office.Interop.Word.Document doc;
            Microsoft.Office.Interop.Word.Document CreateA3doc;
            doc = Globals.ThisAddIn.Application.Documents.Open(ref filename, ref confirmConversions, ref missing,
                ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                ref missing, ref missing);
            doc.Activate();
            Globals.ThisAddIn.Application.WordBasic.PageSetupMargins.HeaderDistance = 8;
            // The primary header of section 1 is deleted from the source before its XML is taken,
            // so the header text is already gone when the section is copied.
            doc.Sections[1].Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Delete();

            // Documents.Add with every argument missing creates a blank document; activating it
            // makes it the document that the Selection calls below act on.
            CreateA3doc = Globals.ThisAddIn.Application.Documents.Add(ref missing, ref missing, ref missing, ref missing);
            CreateA3doc.Activate();
            object doansw = missing;
            object doans = missing;
            CreateA3doc.Sections.Add(ref doansw, ref doans);
            // Round-tripping through WordOpenXML carries the source section's formatting, not only
            // its text, into section 1 of the new document.
            CreateA3doc.Sections[1].Range.InsertXML(doc.Sections[1].Range.WordOpenXML, ref missing);

            Globals.ThisAddIn.Application.Selection.Find.Text = "$#";
            Globals.ThisAddIn.Application.Selection.Find.Forward = true;
            // Execute selects the first $# it finds, and that selection's range is where the field
            // is inserted.
            Globals.ThisAddIn.Application.Selection.Find.Execute();
            string fpath = "２";
            Microsoft.Office.Interop.Word.Range range = Globals.ThisAddIn.Application.Selection.Range;
            object fieldtype = Microsoft.Office.Interop.Word.WdFieldType.wdFieldEmpty;
            object preserve = false;
            // The field code is an EQ field with the \x switch, which draws a box around its
            // argument; here the argument is the full-width digit ２.
            object formula = "eq \\x(" + fpath + ")";
            // With wdFieldEmpty the given text becomes the whole field code, and
            // PreserveFormatting false adds no MERGEFORMAT switch to it.
            Globals.ThisAddIn.Application.Selection.Fields.Add(range, ref fieldtype, ref formula, ref preserve);

        }
        /// <summary>
        /// XMLからフォルダを作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_MakeFolderFromXML_Click(object sender, EventArgs e)
        {

            // Both dialogs must be confirmed; cancelling either one returns before anything is
            // read or created.
            openFileDialog1.DefaultExt = ".xml";
            openFileDialog1.Title = "XMLを選択してください";
            openFileDialog1.Filter = "WordXml|*.xml";
            openFileDialog1.Multiselect = false;
            string xmlName;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                xmlName = openFileDialog1.FileName;
            }
            else { return; }
                folderBrowserDialog1.Description = "作成するルートフォルダを選択してください。";
                string rootpath;
                DialogResult result = folderBrowserDialog1.ShowDialog();
                if (result == DialogResult.OK)
                {
                    rootpath = folderBrowserDialog1.SelectedPath;
                } else { return ;}

                try
                {
                    // ClsXml parses the chosen file and exposes the result as a TreeNode through
                    // TNode; any exception while parsing or creating folders ends in the message
                    // box below.
                    CalriTix.MyClass.ClsXml clsx = new MyClass.ClsXml(xmlName);
                    // The node is added to treeView1 first because TreeNode.FullPath only works on
                    // a node that belongs to a TreeView, and it joins names with that view's path
                    // separator.
                    treeView1.Nodes.Add(clsx.TNode);
                    // Folders are built from the tree's first root node under the chosen root
                    // folder.
                    MakeFolder(treeView1.Nodes[0], rootpath);
                }
                catch (Exception x)
                {
                    System.Windows.Forms.MessageBox.Show(x.Message);
                }
        }

        /// <summary>
        /// treeviewに入ったxmlからフォルダを作る
        /// </summary>
        /// <param name="tn"></param>
        private void MakeFolder(TreeNode inNode, string rootpath)
        {
            RecursiveMakeFolder(inNode, rootpath);
        }
        /// <summary>
        /// Creates rootpath\FullPath for the node and every descendant; with the default backslash
        /// separator a node B under root A gives rootpath\A\B. CreateDirectory also makes missing
        /// parent folders, and the Exists checks mean a second run creates nothing new.
        /// </summary>
        private void RecursiveMakeFolder(TreeNode inNode, string rootpath)
        {
            string ap = rootpath + "\\" + inNode.FullPath;
            if (!System.IO.Directory.Exists(ap))
            {
                System.IO.Directory.CreateDirectory(ap);
            }
            foreach (TreeNode tNode in inNode.Nodes)
            {
                // Each child is created here and checked again at the start of its own recursive
                // call, where the second check finds it already present.
                ap = rootpath + "\\" + tNode.FullPath;
                if (!System.IO.Directory.Exists(ap))
                {
                    System.IO.Directory.CreateDirectory(ap);
                }
                RecursiveMakeFolder(tNode, rootpath);
            }
        }
        /// <summary>
        /// csv登録
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_CSV_Click(object sender, EventArgs e)
        {
            // Registers questions from a CSV whose rows name Word files in the CSV's folder. Only
            // rows whose first field is exactly M or S are kept, all rows are read before any Word
            // work starts, and the first row that WordRead reports as failed stops the run;
            // AddGridTbl then runs for each subject of the rows processed.
            string CSVfilePath;
            string kamoku="";
            System.Collections.Generic.List<string> kamokus = new System.Collections.Generic.List<string>();
            string wpath;
            // rd counts the kept rows and bounds the loop over fieldsAry.
            long rd = 0;
            System.Collections.ArrayList fieldsAry = new System.Collections.ArrayList();
            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";
            openFileDialog1.Filter = "CSV|*.csv";
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                CSVfilePath = openFileDialog1.FileName;
            }
            else
            { return; }
     
            wpath = System.IO.Path.GetDirectoryName(CSVfilePath);

            // Fields are decoded with code page 932, split on commas with quoted fields allowed,
            // and trimmed; any row whose first field is not M or S, such as a heading row, is
            // dropped below.
            TextFieldParser csvrd = new TextFieldParser(CSVfilePath, System.Text.Encoding.GetEncoding(932));
            csvrd.TextFieldType = FieldType.Delimited;
            csvrd.Delimiters = new string[] { "," };
            csvrd.HasFieldsEnclosedInQuotes = true;
            csvrd.TrimWhiteSpace = true;
            try
            {
                while (!csvrd.EndOfData)
                {
                    string[] fields = csvrd.ReadFields();
                    if (fields[0] == "M" || fields[0] == "S")
                    {
                        fieldsAry.Add(fields);
                        rd++;
                    }
                }
                // kamokus collects the subject of each row processed: for rows M, M, S it holds
                // MATH and SCIENCE, and if the loop stops at the first row only that row's subject.
                for (int i = 0; i < rd; i++)
                {
                    string[] fields = (string [])fieldsAry[i];
                    if (fields[0] == "M")
                    {
                        kamoku = "MATH";
                    } else if (fields[0] == "S")
                    {
                        kamoku = "SCIENCE";
                    }
                    if (!kamokus.Contains(kamoku)) kamokus.Add(kamoku);
                    // WordRead returns 0 on success and -1 when a database save or a section
                    // failed; fields[12] in the message is the Word file name that WordRead
                    // opened.
                    int intRet = WordRead(wpath, fields);
                    if (intRet != 0)
                    {
                        System.Windows.Forms.MessageBox.Show(fields[12] + "　でエラーが発生しました！");
                        break;
                    }
                }
                // kamokus stays empty only when no row was kept, and then AddGridTbl is not called.
                foreach (string kamokuDone in kamokus)
                {
                    int ret = CalriTix.MyClass.ClsDB.AddGridTbl(kamokuDone);
                    if (ret != 0)
                    {
                        System.Windows.Forms.MessageBox.Show("DB構築時にエラーが発生しました！");
                    }
                }
                // The count shown is rd, the number of rows kept by the first-field filter.
                System.Windows.Forms.MessageBox.Show(rd.ToString() + " 件登録完了しました！");
                this.BringToFront();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                // The finally block closes the parser whether the loop ended normally, stopped or
                // threw, and brings the form back in front of Word.
                csvrd.Close();
                this.BringToFront();
            }
            
        }

        /// <summary>
        /// Word読み込み
        /// </summary>
        /// <param name="fields"></param>
        private int WordRead(string wpath, string[] fields)
        {
            // Registers one question row and returns 0 or -1. Fields used: [0] subject letter, [3]
            // 分野, [4] 問題形式, [5] a file name whose third underscore part picks the ParentID suffix,
            // and [12] the Word file relative to the CSV folder. With checkBoxPonly checked only
            // database rows change; otherwise the document is also split into per-section XML
            // files and rendered to PNG previews in the ID's folder.
            int rtn = 0;

            string wordfile = wpath + "\\" + fields[12];
            object filename = wordfile;
            string kamoku,mondaiID,newfName,savepath;
            string 所属教科 = fields[0];
            string 分野 = fields[3];
            string 問題形式 = fields[4];
            string ファイル名 = fields[5];
            string tyName = ファイル名;
            // Splitting fields[5] on underscores needs at least three parts; with fewer,
            // arrayStr[2] throws and the exception reaches the catch in button_CSV_Click, which
            // ends the whole import.
            string[] arrayStr = tyName.Split('_');
            string sub = arrayStr[2];
            string ParentID;
            // ParentID is 分野 without its first two characters plus a digit chosen by the third
            // part of the file name: EX adds 3, CPH 4, CPV 5 and anything else 1. For 分野 K-102 and
            // file name A_B_CPH_01 this gives 1024. A 分野 shorter than two characters throws.
            ParentID = 分野.Substring(2);
            if (問題形式.IndexOf("CP") >= 0){ 問題形式 = 問題形式.Substring(0, 2); }
            switch (sub)
            {
                case ("EX"): ParentID += "3"; break;
                case ("CPH"): ParentID += "4"; break;
                case ("CPV"): ParentID += "5"; break;
                default: ParentID += "1"; break;
            }
            // The subject letter sets kamoku and KaitoranAriF; a letter other than M or S gives
            // kamoku XXXX and leaves KaitoranAriF as the previous row set it.
            switch (所属教科)
            {
                case ("M"):
                    kamoku = "MATH";
                    KaitoranAriF = false;
                    break;
                case ("S"):
                    kamoku = "SCIENCE";
                    KaitoranAriF = true;
                    break;
                default:
                    kamoku = "XXXX";
                    break;
            }

            //ファイル名で問題を検索
            mondaiID = CalriTix.MyClass.ClsDB.ExcelQuestionExist(kamoku, fields);
            //存在しないときIDのみ取得
            if (mondaiID == null)
            {
                // A question already registered under this file keeps its ID, so a re-import
                // overwrites its files; only a new question gets a fresh ID from GetMondaiID2
                // under ParentID.
                mondaiID = CalriTix.MyClass.ClsDB.GetMondaiID2(kamoku, ParentID, 2);
            }
            //問題保存場所を取得して、格納　末尾に￥　￥はファイル名取得で利用する
            savepath = CalriTix.MyClass.ClsDB.GetPathNameNew(kamoku,"question",false);
            // GetSaveFolder maps the ID to a subfolder name, and savepath plus that name is
            // created on first use; tyName is reused here to hold the subfolder name.
            tyName = CalriTix.MyClass.ClsDB.GetSaveFolder(mondaiID);
            //フォルダ名付加して作る
            savepath = savepath + "\\" + tyName;
            if (System.IO.Directory.Exists(savepath) == false)
            {
                System.IO.Directory.CreateDirectory(savepath);
            }

            // Property-only mode saves the question row, calls DeleteQuestionList and
            // ExcelPropertySave, and returns 0 once ExcelQuestionSave has succeeded, without
            // opening Word or writing any XML or PNG.
            if (checkBoxPonly.Checked)
            {
                //プロパティのみ登録
                rtn = CalriTix.MyClass.ClsDB.ExcelQuestionSave(kamoku, mondaiID, fields);
                if (rtn != 0)
                {
                    System.Windows.Forms.MessageBox.Show("問題　" + wordfile + "　でDB登録エラーが発生しました！");
                    return -1;
                }
                rtn = CalriTix.MyClass.ClsDB.DeleteQuestionList(kamoku, mondaiID, 2);
                rtn = CalriTix.MyClass.ClsDB.ExcelPropertySave(kamoku, mondaiID, fields);
                return 0;
            }
            else
            {
                // farg3 fills Documents.Open's second positional argument, ConfirmConversions; the
                // document is closed unsaved at the end of this branch.
                object farg3 = true;
                object farg5 = filename;
                Microsoft.Office.Interop.Word.Document hDoc = Globals.ThisAddIn.Application.Documents.Open(ref farg5, ref farg3,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING);

                hDoc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;

                // Question and property rows are saved before any file is written, so a failure
                // later in the section loop leaves these database rows in place.
                rtn = CalriTix.MyClass.ClsDB.ExcelQuestionSave(kamoku, mondaiID, fields);
                if (rtn != 0)
                {
                    System.Windows.Forms.MessageBox.Show("問題　" + wordfile + "　でDB登録エラーが発生しました！");
                    object farg4 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref farg4, ref MISSING, ref MISSING);
                    return -1;
                }
                rtn = CalriTix.MyClass.ClsDB.ExcelPropertySave(kamoku, mondaiID, fields);

                //セクションのチェック
                int ch = 2;
                // SCIENCE documents are expected to have three sections and MATH two; a different
                // count only shows a warning, and the loop below still runs over the sections
                // actually present.
                if (KaitoranAriF){ ch = 3; }else{ch = 2;}
                if (hDoc.Sections.Count != ch)
                {
                    string errorstr = "セクション区切りエラー：" + hDoc.Name;
                    System.Windows.Forms.MessageBox.Show(errorstr);
                }

                //ファイルを開く
                hDoc.Activate();
                int MaxSec = hDoc.Sections.Count;

                // Each section gets its own copy of the source file in the temp folder, named
                // resta1_, resta2_ or resta3_ plus a timestamp down to ten-thousandths of a
                // second; CreateAXml receives that copy with MaxSec and the section number, and a
                // copy of the same name is overwritten.
                string tmpName = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";
                object tmpNameA = System.IO.Path.GetTempPath() + "resta1_" + tmpName;
                System.IO.File.Copy(wordfile, tmpNameA.ToString(), true);

                object tmpNameB = System.IO.Path.GetTempPath() + "resta2_" + tmpName;
                System.IO.File.Copy(wordfile, tmpNameB.ToString(), true);

                object tmpNameC = null;
                // The third copy exists only when the document has more than two sections, which
                // is also the only case in which the loop reaches section 3 and uses tmpNameC.
                if (MaxSec > 2)
                {
                    tmpNameC = System.IO.Path.GetTempPath() + "resta3_" + tmpName;
                    System.IO.File.Copy(wordfile, tmpNameC.ToString(), true);
                }
                // Section numbers map to output names: 1 is Que, 2 is Col for SCIENCE and Ans for
                // MATH, 3 is Ans, and a fourth or later section is XXX, which gets a preview but
                // no XML from the branches below. For a SCIENCE question with ID 500 the files are
                // 500-Que.xml, 500-Col.xml and 500-Ans.xml.
                for (int i = 1; i <= MaxSec; i++)
                {
                    try
                    {
                        switch (i)
                        {
                            case 1: newfName = "Que"; break;
                            case 2:
                                if (KaitoranAriF)
                                { newfName = "Col"; }
                                else
                                { newfName = "Ans"; }
                                break;
                            case 3: newfName = "Ans"; break;
                            default: newfName = "XXX"; break;
                        }
                        string xmlName = savepath + "\\" + mondaiID + "-" + newfName + ".xml";
                        if (i == 1)
                        {
                            CalriTix.MyClass.ClsWord.CreateAXml(tmpNameA, xmlName, MaxSec, 1);
                        }
                        else if(i == 2)
                        {
                            CalriTix.MyClass.ClsWord.CreateAXml(tmpNameB, xmlName, MaxSec, 2); 
                        }
                        else if (i == 3)
                        {
                            CalriTix.MyClass.ClsWord.CreateAXml(tmpNameC, xmlName, MaxSec, 3); 
                        }
                        string idName = mondaiID + "-" + newfName;
                        // CreatePreview copies Word's active document, the one activated above,
                        // keeps only section i, and writes PNGs named like 500-Que-0.png into
                        // savepath.
                        CreatePreview(xmlName, savepath, idName, wordfile, kamoku, i);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        rtn = -1;
                    }
                }
                object missing1 = System.Type.Missing;
                // The document is closed without saving, so nothing done to it while open reaches
                // the source file.
                object farg2 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref farg2, ref missing1, ref missing1);
                hDoc = null;

            }
            return rtn;
        }
        /// <summary>
        /// プレビュー作成
        /// </summary>
        /// <param name="fname"></param>
        /// <param name="path"></param>
        public void CreatePreview
            (string fname, string path,string idname,string infname, string kyokaID,int secno)
        {


            // Renders one section of Word's active document to PNG files. FullName is read before
            // anything else is opened, so the caller must have activated the source document; the
            // temp copy is what gets trimmed, and both temp files are deleted in the finally
            // block.
            object srcName = Globals.ThisAddIn.Application.ActiveDocument.FullName;
            // Both temp names use the same timestamp format and differ in extension: the .docx
            // copy is opened and trimmed, and the .xps receives the saved pages.
            object tmpName = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";
            object tmpPreName = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".xps";

            //裏で書き込んでいるため、コピー（上書き）
            System.IO.File.Copy(srcName.ToString(), tmpName.ToString(), true);
            object saveFmt;

            try
            {
                saveFmt = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXPS;
                Microsoft.Office.Interop.Word.Document hDoc =
                Globals.ThisAddIn.Application.Documents.Open(ref tmpName, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref FALSE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                hDoc.Activate();
                hDoc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;
                Globals.ThisAddIn.Application.ActiveWindow.ActivePane.View.Zoom.Percentage = 100;


                //プレビューに不要なセクションを削除
                try
                {
                    // Sections are deleted from the last one backwards, so removing one never
                    // shifts the index of a section not yet visited. With three sections and secno
                    // 2, section 3 is deleted, section 2 has its primary header emptied, and
                    // section 1 is deleted.
                    for (int i = hDoc.Sections.Count ; i >= 1; i--)
                    {
                        if (i != secno)
                        {
                            object r1 = System.Reflection.Missing.Value;
                            object r2 = System.Reflection.Missing.Value;
                            // If a deletion throws, the empty catch lets the method go on and save
                            // the document with whatever sections remain.
                            hDoc.Sections[i].Range.Delete(ref r1, ref r2);
                        }
                        else
                        {
                            hDoc.Sections[i].Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text = null;
                        }

                    }
                }
                catch { }
                //文書を保管

                ((Microsoft.Office.Interop.Word._Document)hDoc).SaveAs2(ref tmpPreName, ref saveFmt, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING,ref MISSING,ref MISSING,ref MISSING,ref MISSING,ref MISSING,
                    ref MISSING,ref MISSING);
                // Marking the document saved and closing with wdDoNotSaveChanges keeps Word from
                // prompting and leaves the trimmed copy unchanged on disk until it is deleted.
                hDoc.Saved = true;
                object missing1 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref missing1, ref MISSING, ref MISSING);


                //XPSをBitmapに変換
                using (System.Windows.Xps.Packaging.XpsDocument xpsDoc = new System.Windows.Xps.Packaging.XpsDocument(tmpPreName.ToString(), System.IO.FileAccess.Read))
                {
                    // Pages are fetched through the paginator of the whole sequence and numbered
                    // from 0, so a two-page section yields idname-0.png and idname-1.png,
                    // replacing any PNG of the same name.
                    var sequence = xpsDoc.GetFixedDocumentSequence();
                    var references = sequence.References;
                    foreach (var reference in references)
                    {
                        // GetDocument(false) loads the referenced FixedDocument so the sequence's
                        // paginator can report its pages.
                        reference.GetDocument(false);
                        var pageCount = sequence.DocumentPaginator.PageCount;
                        for (int i = 0; i < pageCount; i++)
                        {
                            System.Windows.Documents.FixedPage fixedPage = (System.Windows.Documents.FixedPage)sequence.DocumentPaginator.GetPage(i).Visual;
                            //ビットマップを取り出す
                            System.Drawing.Bitmap _bitmap = TranslateBitmap(fixedPage);
                            // The bitmap was decoded from a PNG stream, so Save with only a file
                            // name writes PNG data.
                            _bitmap.Save(path + "\\" + idname + "-" + i.ToString() + ".png");
                        }
                    }
                }


            }
            catch
            {
                // Any failure from opening to rendering is reported once with the source
                // document's name and not rethrown, so WordRead does not count it as an error.
                System.Windows.Forms.MessageBox.Show(srcName + " プレビュー作成エラー！");
            }
            finally
            {
                //権限を取得してファイルを消す
                string authName = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                try
                {
                    // ClsWord.AddFileSecurity is called with a full-control Allow entry for the
                    // current user before each delete; each file has its own try block, so a
                    // failure with one does not keep the other from being removed, and errors are
                    // swallowed.
                    CalriTix.MyClass.ClsWord.AddFileSecurity(tmpName.ToString(),
                        authName,
                        System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.AccessControlType.Allow);
                    System.IO.File.Delete(tmpName.ToString());
                }
                catch { }
                try
                {
                    CalriTix.MyClass.ClsWord.AddFileSecurity(tmpPreName.ToString(),
                        authName,
                        System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.AccessControlType.Allow);
                    System.IO.File.Delete(tmpPreName.ToString());
                }
                catch { }
            }
        }


        /// <summary>
        /// ビットマップ変換
        /// </summary>
        /// <param name="fixedPage"></param>
        /// <returns></returns>
        private static System.Drawing.Bitmap TranslateBitmap(System.Windows.Documents.FixedPage fixedPage)
        {
            // Draws a FixedPage into a 96 dpi PNG and returns it as a System.Drawing.Bitmap. At 96
            // dpi one WPF unit is one pixel, so an A4 page of 793.7 by 1122.5 units becomes a 793
            // by 1122 pixel image, the casts dropping the fractions.
            System.Drawing.Bitmap ret = null;

            System.Windows.Size size = new System.Windows.Size(fixedPage.Width, fixedPage.Height);

            //FixedPageの描画開始
            fixedPage.Measure(size);
            // RenderTargetBitmap draws the visual as it is currently laid out, so the page is
            // measured, arranged and updated at its own size first.
            fixedPage.Arrange(new System.Windows.Rect(new System.Windows.Point(), size));
            fixedPage.UpdateLayout();

            System.Windows.Media.Imaging.BitmapImage _bitmapImg = new System.Windows.Media.Imaging.BitmapImage();
            System.Windows.Media.Imaging.RenderTargetBitmap _rtb = new System.Windows.Media.Imaging.RenderTargetBitmap((Int32)size.Width, (Int32)size.Height, 96, 96, System.Windows.Media.PixelFormats.Default);
            _rtb.Render((System.Windows.Media.Visual)fixedPage);

            // The render is encoded to PNG in memory and read back by System.Drawing, which is how
            // the WPF image becomes a GDI+ Bitmap.
            System.Windows.Media.Imaging.BitmapEncoder _encoder = new System.Windows.Media.Imaging.PngBitmapEncoder(); //Pngで作成
            System.Windows.Media.Imaging.BitmapFrame _bitmapFrame = System.Windows.Media.Imaging.BitmapFrame.Create(_rtb);
            _encoder.Frames.Add(_bitmapFrame); //画像追加

            //ビットマップに変換
            using (System.IO.MemoryStream _msImg = new System.IO.MemoryStream())
            {
                _encoder.Save(_msImg);
                // Rewinding is required because Save leaves the stream positioned at its end and
                // Bitmap reads from the current position.
                _msImg.Position = 0;
                ret = new System.Drawing.Bitmap(_msImg);
            }

            return ret;
        }

        /// <summary>
        /// Registers printouts from a CSV: keeps rows whose first field is exactly M or S,
        /// registers each Word file through WordReadPrint with the code typed into textBoxCode3,
        /// and unless checkBoxPrintOnly is checked rebuilds the print's question list through
        /// ExcelPrintListAdd; the first failure of either step stops the loop.
        /// </summary>
        private void buttonPrintAdd_Click(object sender, EventArgs e)
        {
            //少学校てきか考慮
            string Code3 = textBoxCode3.Text;

            string CSVfilePath;
            string kamoku = "";
            string wpath;
            long rd = 0;
            System.Collections.ArrayList fieldsAry = new System.Collections.ArrayList();
            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";
            openFileDialog1.Filter = "CSV|*.csv";
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                CSVfilePath = openFileDialog1.FileName;
            }
            else
            { return; }

            wpath = System.IO.Path.GetDirectoryName(CSVfilePath);

            // Same parsing as the question import: code page 932, comma-separated, quotes allowed,
            // fields trimmed.
            TextFieldParser csvrd = new TextFieldParser(CSVfilePath, System.Text.Encoding.GetEncoding(932));
            csvrd.TextFieldType = FieldType.Delimited;
            csvrd.Delimiters = new string[] { "," };
            csvrd.HasFieldsEnclosedInQuotes = true;
            csvrd.TrimWhiteSpace = true;
            try
            {
                while (!csvrd.EndOfData)
                {
                    string[] fields = csvrd.ReadFields();
                    if (fields[0] == "M" || fields[0] == "S")
                    {
                        fieldsAry.Add(fields);
                        rd++;
                    }
                }
                // kamoku follows the current row and is passed on to ExcelPrintListAdd as its
                // second argument.
                for (int i = 0; i < rd; i++)
                {
                    string[] fields = (string[])fieldsAry[i];
                    if (fields[0] == "M")
                    {
                        kamoku = "MATH";
                    }
                    else if (fields[0] == "S")
                    {
                        kamoku = "SCIENCE";
                    }
                    //Wordファイル処理
                    int intRet = WordReadPrint(wpath, fields, Code3);
                    if (intRet != 0)
                    {
                        // fields[1] is the print's Word file name without extension, as
                        // WordReadPrint builds the path from it.
                        System.Windows.Forms.MessageBox.Show(fields[1] + "　でプリント登録エラーが発生しました！");
                        break;
                    }
                    if (!checkBoxPrintOnly.Checked)
                    {
                        //問題のリスト登録開始
                        intRet = ExcelPrintListAdd(wpath, kamoku, fields);
                        if (intRet != 0)
                        {
                            System.Windows.Forms.MessageBox.Show(fields[1] + "　でプリントリスト登録エラーが発生しました！");
                            break;
                        }
                    }
                }
                // MydataUpdate_F on the add-in is cleared after the loop, also when the loop
                // stopped early; an exception skips this step.
                Globals.ThisAddIn.MydataUpdate_F = false;
                System.Windows.Forms.MessageBox.Show("登録完了しました！");
                this.BringToFront();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                csvrd.Close();
            }
            this.BringToFront();
            
        }

        /// <summary>
        /// Word読み込み
        /// </summary>
        /// <param name="fields"></param>
        private int WordReadPrint(string wpath, string[] fields, string code3)
        {
            // Registers one print row: the Word file is fields[1] plus .docx in the CSV folder,
            // fields[0] chooses kamoku from seven known letters (others give XXXX), an existing
            // print keeps its ID and a new one gets an ID from GetPrintID2 with code3. After
            // ExcelPrintSave the document is opened, previewed as ID-Prn-n.png and closed unsaved,
            // and the source file is copied into the save folder as ID.docx.
            int rtn = 0;

            string wordfile = wpath + "\\" + fields[1] + ".docx";
            object filename = wordfile;
            string kamoku, printID, newfName, savepath;

            string 所属教科 = fields[0];
            switch (所属教科)
            {
                case ("M"): kamoku = "MATH"; break;
                case ("S"): kamoku = "SCIENCE"; break;
                case ("P"): kamoku = "Physical"; break;
                case ("C"): kamoku = "Chemistry"; break;
                case ("B"): kamoku = "Biology"; break;
                case ("E"): kamoku = "Earth"; break;
                case ("H"): kamoku = "Human"; break;
                default: kamoku = "XXXX"; break;
            }

            //ファイル名でプリントを検索
            printID = CalriTix.MyClass.ClsDB.ExcelPrintExist(kamoku, fields);
            //存在しない場合プリントIDのみ取得
            if (printID == null)
            {
                printID = CalriTix.MyClass.ClsDB.GetPrintID2(kamoku,code3,2);
            }
            //プリント保存場所を取得して、格納　末尾に￥　￥はファイル名取得で利用する
            savepath = CalriTix.MyClass.ClsDB.GetPathNameNew(kamoku, "print", false);
            // GetSaveFolder turns the ID into a subfolder of the print folder; it is created when
            // missing so the previews and the copy have somewhere to go.
            string ty = CalriTix.MyClass.ClsDB.GetSaveFolder(printID);
            //フォルダ名付加して作る
            savepath = savepath + "\\" + ty;
            if (System.IO.Directory.Exists(savepath) == false)
            {
                System.IO.Directory.CreateDirectory(savepath);
            }
            
            //プロパティ登録
            rtn = CalriTix.MyClass.ClsDB.ExcelPrintSave(kamoku, printID, fields);
            // A failed property save returns -1 before Word is opened, so no preview or copy is
            // made for that row.
            if (rtn != 0)
            {
                System.Windows.Forms.MessageBox.Show("プリント　" + wordfile + "　でDB登録エラーが発生しました！");
                return -1;
            }

            //プレビュー作成

            //ワードドキュメントを開く
            object farg3 = Type.Missing;
            object farg5 = filename;
            Microsoft.Office.Interop.Word.Document hDoc = Globals.ThisAddIn.Application.Documents.Open(ref farg5, ref farg3,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING);
            // Activation is required because CreatePrintPreview takes its source from Word's
            // active document.
            hDoc.Activate();

            newfName = "Prn";

            string idName = printID + "-" + newfName;
            CreatePrintPreview(savepath, idName, wordfile, kamoku);
            object missing1 = System.Type.Missing;
            object farg2 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref farg2, ref missing1, ref missing1);

            //IDでコピーして保存
            string strFname = savepath + "\\" + printID + ".docx";
            // The copy is taken from the file on disk after the document is closed and overwrites
            // any earlier ID.docx.
            System.IO.File.Copy(wordfile, strFname, true);

            return rtn;
        }

        /// <summary>
        /// printリストのcsv作成
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        private int ExcelPrintListAdd(string strPath,string strID, string[] fields)
        {
            // Rebuilds the question list of one print from a second CSV named after the print and
            // stored beside the import CSV. strID receives the subject string from
            // buttonPrintAdd_Click and is passed as the subject to every ClsDB call. Returns -1
            // when the print, the list file or a question is not found, or when reading throws.
            int rtn = 0;
            int i = 0;
            string QueName = "";
            string PrintName = "";
            //問題一覧の配列
            System.Collections.ArrayList QueId = new System.Collections.ArrayList();
            //問題ファイル名の格納
            if (fields[1].Contains(".docx"))
            {
                QueName = fields[1];
            }else{ QueName =fields[1] + ".docx"; }

            PrintName = QueName.Replace(".docx", "");
            //プリントID取得する
            string prID = CalriTix.MyClass.ClsDB.GetPIDFromFilename(strID, QueName, 2);
            if (prID == null)
            {
                System.Windows.Forms.MessageBox.Show(QueName + "　が登録されていません！");
                return -1;
            }
            //問題格納リストファイルのフルパス
            string csvName = strPath + "\\" + PrintName + ".csv";
            if (System.IO.File.Exists(csvName) == false)
            {
                System.Windows.Forms.MessageBox.Show(csvName + "　が見つかりません！");
                return -1;
            }

            TextFieldParser csvrd = new TextFieldParser(csvName, System.Text.Encoding.GetEncoding(932));
            csvrd.TextFieldType = FieldType.Delimited;
            csvrd.Delimiters = new string[] { "," };
            csvrd.HasFieldsEnclosedInQuotes = true;
            csvrd.TrimWhiteSpace = true;
            try
            {
                while (!csvrd.EndOfData)
                {
                    string[] qFields = csvrd.ReadFields();
                    // Rows whose first field contains 問題 are skipped as headings; every other row
                    // supplies a question file name in list order.
                    if (qFields[0].Contains("問題") == false)
                    {
                        QueId.Add(qFields);
                        i++;
                    }
                }
                // The print's existing list is deleted before any entry is written, so an import
                // replaces the list instead of appending to it; a question not found after this
                // point returns -1 with only the earlier entries written.
                CalriTix.MyClass.ClsDB.DeletePrintList(strID, prID, 2);
                for (int j = 0; j < i; j++)
                {
                    string[] pFields = (string[])QueId[j];

                    //問題ファイル名
                    string strF = pFields[0];
                    if ((strF.Contains(".docx")==false)) { strF = strF + ".docx"; }
                    //問題ID取得
                    string queID = CalriTix.MyClass.ClsDB.GetQIDFromFilename(strID, strF, 2);
                    if (queID == null)
                    {
                        System.Windows.Forms.MessageBox.Show(strF + "　が登録されていません！");
                        return -1;
                    }
                    // Positions are 1-based in file order: for rows Q1 and Q2.docx the entries are
                    // Q1.docx at position 1 and Q2.docx at position 2.
                    int t = j + 1;
                    int intRet = CalriTix.MyClass.ClsDB.WritePrintList(strID, prID,queID, t, 2);
                    if (intRet != 0)
                    {
                        System.Windows.Forms.MessageBox.Show(strF + "　でプリントリスト登録エラーが発生しました！");
                        break;
                    }
                }
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
                rtn = -1;
            }
            finally
            {
                csvrd.Close();
            }
            return rtn;
        }

        //印刷のプレビュー作成
        public void CreatePrintPreview(string path, string idname, string infname, string kyokaID)
        {


            // Renders every page of Word's active document to PNG the same way CreatePreview does,
            // without removing sections or clearing headers. Errors are swallowed without a
            // message, so the caller does not learn whether any PNG was written; the finally block
            // removes the XPS file.
            object srcName = Globals.ThisAddIn.Application.ActiveDocument.FullName;
            object tmpName = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".docx";
            object tmpPreName = System.IO.Path.GetTempPath() + "resta_" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss-ffff ") + ".xps";

            //裏で書き込んでいるため、コピー（上書き）
            System.IO.File.Copy(srcName.ToString(), tmpName.ToString(), true);
            object saveFmt;

            try
            {
                saveFmt = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatXPS;
                Microsoft.Office.Interop.Word.Document hDoc =
                Globals.ThisAddIn.Application.Documents.Open(ref tmpName, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                ref MISSING, ref MISSING, ref MISSING, ref FALSE, ref MISSING, ref MISSING, ref MISSING, ref MISSING);
                hDoc.Activate();
                hDoc.ActiveWindow.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintView;

                ((Microsoft.Office.Interop.Word._Document)hDoc).SaveAs2(ref tmpPreName, ref saveFmt, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING,ref MISSING,ref MISSING,ref MISSING,ref MISSING,ref MISSING,
                    ref MISSING,ref MISSING);
                hDoc.Saved = true;

                object missing1 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref missing1, ref MISSING, ref MISSING);


                //XPSをBitmapに変換
                using (System.Windows.Xps.Packaging.XpsDocument xpsDoc = new System.Windows.Xps.Packaging.XpsDocument(tmpPreName.ToString(), System.IO.FileAccess.Read))
                {
                    var sequence = xpsDoc.GetFixedDocumentSequence();
                    var references = sequence.References;
                    foreach (var reference in references)
                    {
                        reference.GetDocument(false);
                        // Page numbers start at 0 across the whole sequence, so ID-Prn-0.png holds
                        // the first page.
                        var pageCount = sequence.DocumentPaginator.PageCount;
                        for (int i = 0; i < pageCount; i++)
                        {
                            System.Windows.Documents.FixedPage fixedPage = (System.Windows.Documents.FixedPage)sequence.DocumentPaginator.GetPage(i).Visual;
                            //ビットマップを取り出す
                            System.Drawing.Bitmap _bitmap = TranslateBitmap(fixedPage);
                            _bitmap.Save(path + "\\" + idname + "-" + i.ToString() + ".png");
                        }
                    }
                }


            }
            catch
            {
            }
            finally
            {
                //権限を取得してファイルを消す
                string authName = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                try
                {
                    CalriTix.MyClass.ClsWord.AddFileSecurity(tmpPreName.ToString(),
                        authName,
                        System.Security.AccessControl.FileSystemRights.FullControl,
                        System.Security.AccessControl.AccessControlType.Allow);
                    System.IO.File.Delete(tmpPreName.ToString());
                }
                catch { }
            }
        }


        /// <summary>
        /// /プリントのページ数だけXML作る
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button4_Click(object sender, EventArgs e)
        {
            // Runs ClsDB.Page3keta for MATH; a nonzero result shows the error text, and the
            // completion message follows in both cases.
            int ret = CalriTix.MyClass.ClsDB.Page3keta("MATH");
            if (ret != 0)
            {
                System.Windows.Forms.MessageBox.Show("DB構築時にエラーが発生しました！");
            }

            System.Windows.Forms.MessageBox.Show("登録完了しました！");
            this.BringToFront();
        }

        private void button_Shougakou_Click(object sender, EventArgs e)
        {
            // Registers printouts through WordReadPrint2 without touching print lists or
            // MydataUpdate_F; the first failed row stops the loop.
            string CSVfilePath;
            string wpath;
            long rd = 0;
            System.Collections.ArrayList fieldsAry = new System.Collections.ArrayList();
            openFileDialog1.DefaultExt = ".csv";
            openFileDialog1.Title = "CSVを選択してください";
            openFileDialog1.Filter = "CSV|*.csv";
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                CSVfilePath = openFileDialog1.FileName;
            }
            else
            { return; }

            wpath = System.IO.Path.GetDirectoryName(CSVfilePath);

            TextFieldParser csvrd = new TextFieldParser(CSVfilePath, System.Text.Encoding.GetEncoding(932));
            csvrd.TextFieldType = FieldType.Delimited;
            csvrd.Delimiters = new string[] { "," };
            csvrd.HasFieldsEnclosedInQuotes = true;
            csvrd.TrimWhiteSpace = true;
            try
            {
                while (!csvrd.EndOfData)
                {
                    string[] fields = csvrd.ReadFields();
                    // This filter uses Contains rather than equality, so a first field such as M2
                    // or SJ is kept; WordReadPrint2 then uses only its first letter.
                    if (fields[0].Contains("M") || fields[0].Contains("S"))
                    {
                        fieldsAry.Add(fields);
                        rd++;
                    }
                }
                for (int i = 0; i < rd; i++)
                {
                    string[] fields = (string[])fieldsAry[i];
                    //Wordファイル処理
                    int intRet = WordReadPrint2(wpath, fields);
                    if (intRet != 0)
                    {
                        System.Windows.Forms.MessageBox.Show(fields[1] + "　でプリント登録エラーが発生しました！");
                        break;
                    }
                }
                System.Windows.Forms.MessageBox.Show("登録完了しました！");
                this.BringToFront();
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(x.Message);
            }
            finally
            {
                csvrd.Close();
            }
            this.BringToFront();
        }

        /// <summary>
        /// Word読み込み
        /// </summary>
        /// <param name="fields"></param>
        private int WordReadPrint2(string wpath, string[] fields)
        {
            // Same steps as WordReadPrint, with three differences: the code is read from
            // textBoxCode3 here, the file name may already carry .docx, and the subject is the
            // first letter of fields[0].
            string Code3 = textBoxCode3.Text;
            int rtn = 0;

            //文書ファイル名
            string wordfile = fields[1];
            // Stripping and re-adding the extension gives the same path for P01 and P01.docx,
            // namely wpath\P01.docx; the row keeps the name without it, to which ExcelPrintExist and
            // ExcelPrintSave add .docx.
            if (wordfile.Contains(".docx"))
            {
                fields[1] = wordfile = wordfile.Replace(".docx", "");
            }
            wordfile = wpath + "\\" + wordfile + ".docx";

            object filename = wordfile;
            string kamoku, printID, newfName, savepath;

            // Substring(0, 1) would throw on an empty first field, but the caller only passes rows
            // whose first field contains M or S, so there is always a first letter.
            string 所属教科 = fields[0].Substring(0, 1);
            switch (所属教科)
            {
                case ("M"): kamoku = "MATH"; break;
                case ("S"): kamoku = "SCIENCE"; break;
                case ("P"): kamoku = "Physical"; break;
                case ("C"): kamoku = "Chemistry"; break;
                case ("B"): kamoku = "Biology"; break;
                case ("E"): kamoku = "Earth"; break;
                case ("H"): kamoku = "Human"; break;
                default: kamoku = "XXXX"; break;
            }

            //ファイル名でプリントを検索
            printID = CalriTix.MyClass.ClsDB.ExcelPrintExist(kamoku, fields);
            //存在しない場合プリントIDのみ取得
            if (printID == null)
            {
                printID = CalriTix.MyClass.ClsDB.GetPrintID2(kamoku,Code3,2);
            }
            //プリント保存場所を取得して、格納　末尾に￥　￥はファイル名取得で利用する
            savepath = CalriTix.MyClass.ClsDB.GetPathNameNew(kamoku, "print", false);
            string ty = CalriTix.MyClass.ClsDB.GetSaveFolder(printID);
            //フォルダ名付加して作る
            savepath = savepath + "\\" + ty;
            if (System.IO.Directory.Exists(savepath) == false)
            {
                System.IO.Directory.CreateDirectory(savepath);
            }

            //プロパティ登録
            fields[4] = "指定なし"; //出題範囲
            // fields[4] was overwritten with 指定なし just before this save; the array is the one held
            // in the caller's list, so the change stays with that row.
            rtn = CalriTix.MyClass.ClsDB.ExcelPrintSave(kamoku, printID, fields);
            if (rtn != 0)
            {
                System.Windows.Forms.MessageBox.Show("プリント　" + wordfile + "　でDB登録エラーが発生しました！");
                return -1;
            }

            //プレビュー作成

            //ワードドキュメントを開く
            object farg3 = Type.Missing;
            object farg5 = filename;
            Microsoft.Office.Interop.Word.Document hDoc = Globals.ThisAddIn.Application.Documents.Open(ref farg5, ref farg3,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING, ref MISSING,
                    ref MISSING, ref MISSING);
            hDoc.Activate();

            newfName = "Prn";

            string idName = printID + "-" + newfName;
            CreatePrintPreview(savepath, idName, wordfile, kamoku);
            object missing1 = System.Type.Missing;
            object farg2 = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            ((Microsoft.Office.Interop.Word._Document)hDoc).Close(ref farg2, ref missing1, ref missing1);

            //IDでコピーして保存
            string strFname = savepath + "\\" + printID + ".docx";
            System.IO.File.Copy(wordfile, strFname, true);

            return rtn;
        }

        private void Form_KanriMenu_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Passes each direct child control of the form to ClsWindowsSize.FontSizeChange2 with the
        /// add-in's F_size, but only when the primary screen is at least W_size pixels wide; on a
        /// narrower screen the fonts stay as designed.
        /// </summary>
        private void FontSizeChanges2()
        {
            float f_C;
            int intWidth;

            intWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            f_C = Globals.ThisAddIn.F_size;

            if (intWidth >= Globals.ThisAddIn.W_size)
            {
                foreach (Control objChild in this.Controls)
                {
                    CalriTix.MyClass.ClsWindowsSize.FontSizeChange2(objChild, f_C);
                }
            }

        }

        private void buttonQuestionMnt_Click(object sender, EventArgs e)
        {
            // A new question maintenance form is created and shown modeless on every click.
            Form_QuestionMentenance f = new Form_QuestionMentenance();
            f.Show();
        }

        private void buttonPrintMnt_Click(object sender, EventArgs e)
        {
            // The print maintenance form is kept in Globals.ThisAddIn.formPrintMnt so other code
            // can reach it; each click replaces the stored reference with a new form.
            Globals.ThisAddIn.formPrintMnt = new Form_PrintMentenance();
            Globals.ThisAddIn.formPrintMnt.Show();
        }

        private void buttonPropaty_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks this menu until the property form closes.
            Form_PropatyMnt f = new Form_PropatyMnt();
            f.ShowDialog();
        }
        //末尾3桁のみ変換
        private string Title3keta(string intitle)
        {
            // Pads the number after the last underscore to three digits: WEEK_7 becomes WEEK_007.
            // The title is returned unchanged when there is no underscore, when the only
            // underscore is the first character, or when the tail is not an integer such as 7b; a
            // tail of four or more digits keeps all of them, since format 000 only sets a minimum.
            string rettitle = intitle;
            string weektitle = "";
            int weekint = 0;
            int titlelen = intitle.LastIndexOf("_");
           
                if (titlelen > 0)
                {
                    weektitle = intitle.Substring(titlelen + 1);
                    if (int.TryParse(weektitle, out weekint))
                    {
                        rettitle = intitle.Substring(0, titlelen+1) + weekint.ToString("000");
                    }
                }
            return rettitle;
        }

        private void button5_Click(object sender, EventArgs e)
        {
            string strCNN = "C:\\ProgramData\\SysavelDB\\SysavelJH\\MATH\\Repository.sdf";
            strCNN = "D:\\renlabex\\TEST\\Repository.sdf";
            // DeleteTables receives the file path held in strCNN after both assignments, and the
            // message appears once it returns.
            CalriTix.MyClass.ClsDB.DeleteTables(strCNN);
            System.Windows.Forms.MessageBox.Show("削除完了しました！");
        }

        private void button6_Click(object sender, EventArgs e)
        {
            // Asks GetMondaiID2 for an ID with subject SCIENCE, parent 102 and third argument 1,
            // and shows the returned string.
            string i = CalriTix.MyClass.ClsDB.GetMondaiID2("SCIENCE", "102", 1);
            System.Windows.Forms.MessageBox.Show(i);
        }

        private void buttonCategory_Click(object sender, EventArgs e)
        {
            // Questions are converted before GridTbl; each method opens and closes its own
            // connection, and the message appears after both.
            Title3ketaQuestions();
            Title3ketaGrid();
            System.Windows.Forms.MessageBox.Show("完了");
        }

        /// <summary>
        /// DataPath names the database file shared by the category, ID and mapping conversions; the
        /// connection string built from it in buttonCnv_Click is passed on to ChangeCategory.
        /// </summary>
        const string DataPath = "D:\\renlabex\\TEST\\Repository.sdf";
        private void Title3ketaQuestions()
        {
            // Rewrites category_code of every questions row so each hyphen-separated part has at
            // least two characters: 2-3-12 becomes 02-03-12. A code of one character or none gets
            // a single leading zero, so 5 gives 05 and an empty code gives 0. Padded codes come
            // out unchanged, so a second run only alters values still one character or shorter,
            // such as 0 becoming 00.
            string strCNN;
            strCNN = "Data Source=" + DataPath + ";Password=;Persist Security Info=False";
            System.Data.DataSet ds2 = new DataSet("Update");
            System.Data.SqlServerCe.SqlCeDataAdapter adp;
            System.Data.DataTable dt = null;

            using (System.Data.SqlServerCe.SqlCeConnection cnn = new System.Data.SqlServerCe.SqlCeConnection(strCNN))
            {
                try
                {
                    //読み込みだけはSelectを使う
                    //テーブルを開く
                    cnn.Open();
                    string strS = "SELECT id, category_code FROM questions";
                    adp = new System.Data.SqlServerCe.SqlCeDataAdapter(strS, cnn);
                    // All ids and codes are loaded into the DataSet first, and each row is then
                    // updated by id with its own parameterised command on the same open
                    // connection.
                    adp.Fill(ds2, "Text");
                    dt = ds2.Tables["Text"];
                    int dtcnt = dt.Rows.Count;
                    object st_id = null;
                    string st_title = "";
                    string st_cat;
                    string st_strSQL = "";
                    for (int i = 0; i < dtcnt; i++)
                    {
                        st_id = dt.Rows[i]["id"];
                        st_title = dt.Rows[i]["category_code"].ToString();
                        if (st_title.Length > 1)
                        {
                            string[] pString = st_title.Split('-');
                            st_cat = "";
                            for (int j = 0; j < pString.Length; j++)
                            {
                                // Only parts of exactly one character get a zero; an empty part
                                // between two hyphens stays empty, so 2--3 becomes 02--03.
                                if (pString[j].Length == 1)
                                {
                                    st_cat = st_cat + '0' + pString[j];
                                }
                                else
                                {
                                    st_cat = st_cat + pString[j];
                                }
                                if (j < pString.Length - 1)
                                {
                                    st_cat = st_cat + "-";
                                }
                            }
                        }
                        else{
                            st_cat = "0" + st_title;
                        }

                        //SQLの作成
                        st_strSQL = "UPDATE questions SET category_code = @cat Where id = @id";
                        System.Data.SqlServerCe.SqlCeCommand cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                        cd.Parameters.AddWithValue("@cat", st_cat);
                        cd.Parameters.AddWithValue("@id", st_id);
                        cd.ExecuteNonQuery();
                        cd.Dispose();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ce)
                {
                    // Only SqlCeException is caught here; rows updated before the failure keep
                    // their new codes, because each UPDATE runs on its own without a transaction.
                    System.Windows.Forms.MessageBox.Show(ce.Message);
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
      
        private void Title3ketaGrid()
        {
            // Applies the same two-character padding to category_code in GridTbl, so 1-4 becomes
            // 01-04 and 7 becomes 07.
            string strCNN;
            strCNN = "Data Source=" + DataPath + ";Password=;Persist Security Info=False";
            System.Data.DataSet ds2 = new DataSet("Update");
            System.Data.SqlServerCe.SqlCeDataAdapter adp;
            System.Data.DataTable dt = null;

            using (System.Data.SqlServerCe.SqlCeConnection cnn = new System.Data.SqlServerCe.SqlCeConnection(strCNN))
            {
                try
                {
                    //読み込みだけはSelectを使う
                    //テーブルを開く
                    cnn.Open();
                    string strS = "SELECT id, category_code FROM GridTbl";
                    adp = new System.Data.SqlServerCe.SqlCeDataAdapter(strS, cnn);
                    adp.Fill(ds2, "Text");
                    dt = ds2.Tables["Text"];
                    int dtcnt = dt.Rows.Count;
                    object st_id = null;
                    string st_title = "";
                    string st_cat;
                    string st_strSQL = "";
                    for (int i = 0; i < dtcnt; i++)
                    {
                        st_id = dt.Rows[i]["id"];
                        st_title = dt.Rows[i]["category_code"].ToString();
                        if (st_title.Length > 1)
                        {
                            string[] pString = st_title.Split('-');
                            st_cat = "";
                            for (int j = 0; j < pString.Length; j++)
                            {
                                if (pString[j].Length == 1)
                                {
                                    st_cat = st_cat + '0' + pString[j];
                                }
                                else
                                {
                                    st_cat = st_cat + pString[j];
                                }
                                if (j < pString.Length - 1)
                                {
                                    st_cat = st_cat + "-";
                                }
                            }
                        }
                        else
                        {
                            st_cat = "0" + st_title;
                        }

                        //SQLの作成
                        st_strSQL = "UPDATE GridTbl SET category_code = @cat Where id = @id";
                        System.Data.SqlServerCe.SqlCeCommand cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                        cd.Parameters.AddWithValue("@cat", st_cat);
                        cd.Parameters.AddWithValue("@id", st_id);
                        cd.ExecuteNonQuery();
                        cd.Dispose();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ce)
                {
                    System.Windows.Forms.MessageBox.Show(ce.Message);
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

        private void buttonCnv_Click(object sender, EventArgs e)
        {
            // Shifts IDs in GridTbl, questions, property_values, prints and print_list, creates
            // the series table, and then remaps categories through ChangeCategory. Every statement
            // runs on its own without a transaction, so if one fails the catch shows the message,
            // earlier statements stay applied and later ones in this block are skipped;
            // ChangeCategory still runs afterwards.
            string strCNN;
            strCNN = "Data Source=" + DataPath + ";Password=;Persist Security Info=False";
            System.Data.DataSet ds2 = new DataSet("Update");

            using (System.Data.SqlServerCe.SqlCeConnection cnn = new System.Data.SqlServerCe.SqlCeConnection(strCNN))
            {
                try
                {
                    //テーブルを開く
                    cnn.Open();
                    //項目ID重複を考慮してテーブルごとに処理
                    //①GridTbl    ID
                    string st_strSQL = "";
                    // Each ID column is shifted in two steps whose order matters: values below
                    // 200000 gain 12000000 first (150 becomes 12000150), then values still below
                    // 12000000 gain 10000000 (250000 becomes 10250000). Done the other way round,
                    // 150 would land at 10000150. Values of 12000000 and above are not touched.
                    st_strSQL = "UPDATE GridTbl SET id = id + 12000000  Where id < 200000";
                    System.Data.SqlServerCe.SqlCeCommand cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    // A second run shifts the 10000000 group again, since 10250000 is still below
                    // 12000000 and becomes 20250000; IDs moved by the first step stay where they
                    // are.
                    st_strSQL = "UPDATE GridTbl SET id = id + 10000000  Where id < 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                    //②questions  questions_id 
                    st_strSQL = "UPDATE questions SET id = id + 12000000  Where id < 200000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE questions SET id = id + 10000000  Where id< 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                    //③property_values　 question_id
                    st_strSQL = "UPDATE property_values SET question_id = question_id + 12000000  Where question_id < 200000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE  property_values SET question_id = question_id + 10000000  Where question_id < 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                    //④prints   prints_id 
                    st_strSQL = "UPDATE prints SET id = id + 12000000  Where id < 200000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE  prints SET id = id + 10000000  Where id < 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                    //⑤print_list　print_id, question_id
                    st_strSQL = "UPDATE print_list SET print_id = print_id + 12000000  Where print_id < 200000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE  print_list SET print_id = print_id + 10000000  Where print_id < 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE print_list SET question_id = question_id + 12000000  Where question_id < 200000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();
                    st_strSQL = "UPDATE  print_list SET question_id = question_id + 10000000  Where question_id < 12000000";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(st_strSQL, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                    //⑥好きずな単元テーブル　　series

                    //⑥テーブルの新規作成
                    string strA = "CREATE TABLE series (";
                    strA = strA + "id int IDENTITY(1001,1) NOT NULL PRIMARY KEY, ";
                    strA = strA + "sort int, ";
                    strA = strA + "name nvarchar (300), ";
                    strA = strA + "display nvarchar (300), ";
                    strA = strA + "bunrui nvarchar (100), ";
                    strA = strA + "simbol nvarchar (100), ";
                    strA = strA + "instal int, ";
                    strA = strA + "school nvarchar (100), ";
                    strA = strA + "keyid nvarchar (100) ) ";
                    cd = new System.Data.SqlServerCe.SqlCeCommand(strA, cnn);
                    cd.ExecuteNonQuery();
                    cd.Dispose();

                }
                catch (System.Data.SqlServerCe.SqlCeException ce)
                {
                    System.Windows.Forms.MessageBox.Show(ce.Message);
                }
                finally
                {
                    if (cnn != null)
                    {
                        cnn.Close();
                    }
                }
            }
            // ChangeCategory opens its own connection with the same string, after this one has
            // been closed.
            ChangeCategory(strCNN);

            System.Windows.Forms.MessageBox.Show("完了！");

        }
        
        /// <summary>
        /// カテゴリーコードと分野を変更する
        /// </summary>
        /// <param name="cnnString"></param>
        private void ChangeCategory(string cnnString)
        {
            // Maps each question's category_code through the text file loaded into aryCategory and
            // writes the mapped values to GridTbl columns K1017 to K1019 and to property_values
            // types 1017 to 1019; for SCIENCE it then renumbers two category codes.
            System.Data.DataSet ds = new DataSet("Update");
            System.Data.SqlServerCe.SqlCeDataAdapter adp;
            System.Data.DataTable dt = null;
            System.Data.SqlServerCe.SqlCeCommand cd;
            using (System.Data.SqlServerCe.SqlCeConnection cnn = new System.Data.SqlServerCe.SqlCeConnection(cnnString))
            {
                try
                {
                    //読み込みだけはSelectを使う
                    //テーブルを開く
                    cnn.Open();
                    string strS = "SELECT id, category_code, filename FROM questions";
                    adp = new System.Data.SqlServerCe.SqlCeDataAdapter(strS, cnn);
                    adp.Fill(ds, "Text");
                    dt = ds.Tables["Text"];
                    int dtcnt = dt.Rows.Count;
                    //①カテゴリーコードファイルの取得
                    object strid = null;
                    string strcc = "";
                    string strfn = "";
                    string ctfile = "";
                    string strSQL = "";
                    string 所属教科 = "";
                    // The subject is decided from the filename of the second row only: a filename
                    // containing _M_ after its first character selects the MATH mapping file,
                    // anything else the SCIENCE one. With fewer than two rows Rows[1] throws, and
                    // that exception is not a SqlCeException, so the catch below does not handle
                    // it.
                    strfn = dt.Rows[1]["filename"].ToString();
                    if (strfn.IndexOf("_M_") > 0)
                    {
                        ctfile = "D:\\renlabex\\中学校Net対応ソース\\入力マクロ\\数学カテゴリ変更.TXT";
                        所属教科 = "MATH";
                    }
                    else
                    {
                        ctfile = "D:\\renlabex\\中学校Net対応ソース\\入力マクロ\\理科カテゴリ変更.TXT";
                        所属教科 = "SCIENCE";
                    }
                    // If the file cannot be read, ReadCategoryFile shows a message and sets
                    // maxAry to 0, so no row matches and only the SCIENCE renumbering below can
                    // change data.
                    ReadCategoryFile(ctfile);
                    for (int i = 0; i < dtcnt; i++)
                    {
                        strid = dt.Rows[i]["id"];
                        strcc = dt.Rows[i]["category_code"].ToString();
                        //配列の２次元を調べておいてあったら
                        int t = GetCategory(strcc);
                        if (t > -1)
                        {
                            //変更しているのは
                            //K1016 ; aryCategory[i, 0]
                            //K1017 ; aryCategory[i, 1]
                            //K1018 ; aryCategory[i, 2]
                            //K1019 ; aryCategory[i, 3]
                            //無いときは　""　にする
                            string s1017 = aryCategory[t, 1];
                            string s1018;
                            if (aryCategory[t, 2].Length > 0)
                            {
                                s1018 = aryCategory[t, 2];
                            }
                            else
                            {
                                s1018 = "";
                            }
                            string s1019;
                            if (aryCategory[t, 3].Length > 0)
                            {
                                s1019 = aryCategory[t, 3];
                            }
                            else
                            {
                                s1019 = "";
                            }
                            // GridTbl is updated by the question's id, so this relies on each
                            // GridTbl row sharing its id with a questions row.
                            strSQL = "UPDATE GridTbl SET K1017 = @k1017,";
                            strSQL += " K1018 = @k1018, ";
                            strSQL += " K1019 = @k1019";
                            strSQL += " Where id = @id";
       
                            cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                            cd.Parameters.AddWithValue("@k1017", s1017);
                            cd.Parameters.AddWithValue("@k1018", s1018);
                            cd.Parameters.AddWithValue("@k1019", s1019);
                            cd.Parameters.AddWithValue("@id", strid);
                            cd.ExecuteNonQuery();
                            cd.Dispose();
                            strSQL = "UPDATE property_values SET value = @value";
                            strSQL += " Where type_id = 1017 AND question_id = @id";
                            cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                            cd.Parameters.AddWithValue("@value", s1017);
                            cd.Parameters.AddWithValue("@id", strid);
                            cd.ExecuteNonQuery();
                            cd.Dispose();
                            strSQL = "UPDATE property_values SET value = @value";
                            strSQL += " Where type_id = 1018 AND question_id = @id";
                            cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                            cd.Parameters.AddWithValue("@value", s1018);
                            cd.Parameters.AddWithValue("@id", strid);
                            cd.ExecuteNonQuery();
                            cd.Dispose();
                            strSQL = "UPDATE property_values SET value = @value";
                            strSQL += " Where type_id = 1019 AND question_id = @id";
                            cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                            cd.Parameters.AddWithValue("@value", s1019);
                            cd.Parameters.AddWithValue("@id", strid);
                            cd.ExecuteNonQuery();
                            cd.Dispose();

                        }

                    }
                    //理科のときは単元番号も変更
                    if (所属教科 == "SCIENCE")
                    {
                        // 2-3-3 is moved to 2-3-4 before 2-3-2 is moved to 2-3-3; in the other
                        // order both groups would end up at 2-3-4. Only unpadded codes match, so
                        // once Title3ketaQuestions and Title3ketaGrid have turned them into
                        // 02-03-03 these statements change nothing.
                        strSQL = "UPDATE GridTbl SET category_code = '2-3-4' Where category_code = '2-3-3'";
                        cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                        cd.ExecuteNonQuery();
                        cd.Dispose();
                        strSQL = "UPDATE GridTbl SET category_code = '2-3-3' Where category_code = '2-3-2'";
                        cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                        cd.ExecuteNonQuery();
                        cd.Dispose();

                        // questions get the same renumbering in the same order, keeping the codes
                        // of the two tables in step.
                        strSQL = "UPDATE questions SET category_code = '2-3-4' Where category_code = '2-3-3'";
                        cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                        cd.ExecuteNonQuery();
                        cd.Dispose();
                        strSQL = "UPDATE questions SET category_code = '2-3-3' Where category_code = '2-3-2'";
                        cd = new System.Data.SqlServerCe.SqlCeCommand(strSQL, cnn);
                        cd.ExecuteNonQuery();
                        cd.Dispose();
                    }
                }
                catch (System.Data.SqlServerCe.SqlCeException ce)
                {
                    System.Windows.Forms.MessageBox.Show(ce.Message);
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
        /// Holds up to 100 mapping lines, each with the code to match in column 0 and up to three
        /// values in columns 1 to 3; only the first maxAry rows are valid, so rows left over from
        /// an earlier, longer file are ignored.
        /// </summary>
        string[,] aryCategory = new string [100,4];
       
        /// <summary>
        /// Number of rows ReadCategoryFile stored on its last read, 0 if that failed; GetCategory
        /// searches only below it.
        /// </summary>
        int maxAry = 0;
        /// <summary>
        /// カテゴリー配列からカテゴリーコードを探す
        /// </summary>
        /// <param name="strCode"></param>
        /// <returns></returns>
        private int GetCategory(string strCode)
        {
            // Linear search over the loaded rows: when a code appears twice the first match wins,
            // and -1 means no mapping.
            int rtn = -1;
            for (int i = 0; i < maxAry; i++)
            {
                if (aryCategory[i, 0] == strCode)
                {
                    rtn = i;
                    return rtn;
                }
            }
            return rtn;
        }
        /// <summary>
        /// カテゴリ変換配列の作成
        /// </summary>
        /// <param name="strFileName"></param>
        private void ReadCategoryFile(string strFileName)
        {
            // A file that cannot be read leaves no mapping, not that of an earlier file.
            maxAry = 0;
            System.IO.StreamReader processedFile = null;
            try
            {
                // Lines are read as Shift_JIS (code page 932) and split on |.
                // Reading stops at the first empty line, so anything after a blank line is
                // ignored.
                processedFile = new System.IO.StreamReader(strFileName, System.Text.Encoding.GetEncoding(932));
                string readLine;
                String[] pString = null;
                int k = 0;
                while ((readLine = processedFile.ReadLine()) != null)
                {
                    if (readLine.Length < 1)
                    {
                        break;
                    }
                    pString = readLine.Split('|');
                    aryCategory[k, 0] = pString[0];
                    // Column 1 is required: a line without a | throws, the catch closes the file,
                    // shows the message and maxAry stays 0. A 101st line throws the same way
                    // because the array has 100 rows.
                    aryCategory[k, 1] = pString[1];
                    // Missing third and fourth columns are stored as empty strings, so
                    // ChangeCategory always has a string to write.
                    if (pString.Length > 2)
                    {
                        aryCategory[k, 2] = pString[2];
                    }
                    else
                    {
                        aryCategory[k, 2] = "";
                    }
                    if (pString.Length > 3)
                    {
                        aryCategory[k, 3] = pString[3];
                    }
                    else
                    {
                        aryCategory[k, 3] = "";
                    }
                    k++;
                }
                maxAry = k;
                processedFile.Close();
            }
            catch
            {
                if (processedFile != null) processedFile.Close();
                System.Windows.Forms.MessageBox.Show("カテゴリ変換ファイルが読めません！");
            }
        }

        private void buttonFileCnv_Click(object sender, EventArgs e)
        {
            // Copies the png, xml and docx files of each immediate subfolder of the chosen folder
            // into a new layout, with a two-digit prefix on every file name. A subfolder named
            // MyData has its 0000 folder copied to 00000 inside itself with prefix 10; any other
            // subfolder N goes to 2012\0N with prefix 12, so N\300-Que.xml becomes
            // 2012\0N\12300-Que.xml.
            string strPath, newPath, s1,s2;
            folderBrowserDialog1.Description = "処理するフォルダを選択してください。";
            //コードがひとつずれるので注意する
            DialogResult result = folderBrowserDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                strPath = folderBrowserDialog1.SelectedPath;
            }
            else { return; }
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            // The subfolder list is taken before 2012 is created, so a first run does not copy
            // 2012 into itself; on a later run the existing 2012 folder is listed and copied to
            // 2012\02012.
            string[] dirs = System.IO.Directory.GetDirectories(strPath, "*", System.IO.SearchOption.TopDirectoryOnly);
            foreach (string d in dirs)
            {
                //フォルダを作る
                newPath = strPath + "\\" + "2012";
                if (System.IO.Directory.Exists(newPath) == false)
                {
                    System.IO.Directory.CreateDirectory(newPath);
                }
                s1 = System.IO.Path.GetFileName(d);
                if (s1 == "MyData")
                {
                    s2 = d + "\\00000";
                    if (System.IO.Directory.Exists(s2) == false)
                    {
                        System.IO.Directory.CreateDirectory(s2);
                    }
                    // Only files directly inside MyData\0000 are copied; other files and
                    // subfolders of MyData are not visited.
                    FilesCopy(d + "\\0000", s2, 1);
                }
                else
                {
                    s2 = newPath + "\\0" + s1;
                    if (System.IO.Directory.Exists(s2) == false)
                    {
                        System.IO.Directory.CreateDirectory(s2);
                    }
                    // Only files directly in the subfolder are copied; its own subfolders are not
                    // visited.
                    FilesCopy(d, s2, 0);
                }
                
            }
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            System.Windows.Forms.MessageBox.Show("完了！");
        }

        private void FilesCopy(string folder1, string folder2,int myData)
        {
            // Copies the .png, .xml and .docx files found directly in folder1 to folder2,
            // prefixing each name with 10 when myData is 1 and 12 otherwise, and overwriting
            // existing copies. The extension test is case-sensitive, so a file ending in .PNG is
            // left out.
            string PathName, fileName, newName;
            string newpath;
            string extName;
            foreach (string file in System.IO.Directory.GetFiles(folder1, "*.*"))
            {
                PathName = System.IO.Path.GetDirectoryName(file);
                fileName = System.IO.Path.GetFileName(file);
                extName = System.IO.Path.GetExtension(file);
                if (extName == ".png" || extName == ".xml" || extName == ".docx")
                {
                    string c;
                    if (myData == 1)
                    { c = "10"; }
                    else
                    { c= "12"; }
                    newName = c + fileName;
                    newpath = folder2 + "\\" + newName;
                    // folder2 is created here as well, so the method also works when a caller has
                    // not made it.
                    if (System.IO.Directory.Exists(folder2) == false)
                    {
                        System.IO.Directory.CreateDirectory(folder2);
                    }
                    System.IO.File.Copy(file, newpath,true);
                }
            }
        }
    }
}
