/*
 * Keeps the add-in's shared state in public fields that the static helpers read and write through
 * Globals.ThisAddIn. The constructor publishes the instance, and startup then reads the current
 * school ID, loads the settings file and hooks Word's document events. On each document change,
 * only the task pane matching the active document stays visible. Before a document closes, its
 * panes are removed.
 */
using System;
using System.Collections.Generic;
using CalriTix.MyClass;
using CalriTix.UserForms;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix
{
    /// <summary>
    /// The add-in that Word loads. It keeps the user's settings, the open documents and task panes,
    /// and the forms that other parts of the add-in reach through Globals.ThisAddIn.
    /// </summary>
    public partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Names a folder both under the local root and under NetworkPath\SysavelDB, so SetSettei
        /// builds both paths from it. Startup fills it before loading the settings file.
        /// </summary>
        public string CurrentGakkouID;
        /// <summary>
        /// SetSettei writes this under the key "CurrentKyoka", not "CurrentKyokaID".
        /// </summary>
        public string CurrentKyokaID;
        public string InstallKyoka;
        /// <summary>
        /// An empty value makes SetSettei write nothing, and a null value throws on its Length
        /// check.
        /// </summary>
        public string UserID;
        public string UserName;
        public string UserPath;
        public string NetworkPath;
        public string LocalPath;
        public string CD_DATA_PATH = @"\DATA";
        public string GazouPath_M;
        public string GazouPath_S;
        public string PrintTemplate_M;
        public string PrintTemplate_S;

        public string CurrentDocName;
        public string OldWordName;
        public string OldTitleName;
        public string OldMondaiID;
        public string NamesTitle;
        public string NamesTitleShurui;
        public string OverWrite_ID;
        public string OverWrite_Word;
        public string RuidaiID;
        public string PrintTemplate;
        public string PrintCategry;
        public string PrintNameColumnQ;
        public string PrintNameColumnA;
        public string PrintNameColumnC;

        public bool KanrishaMode;
        public bool DocumentSave_F;
        public bool OverWrite_F;
        public bool Sushiki30_F;
        public bool NotAutosave_F;
        public bool MydataUpdate_F;
        public int kyoukaSentaku;
        public int callQuestionMode;
        public int PrintFolderMode;

        // Fonts are set to F_size on screens at least W_size pixels wide.
        public float F_size = 11F;
        public int W_size = 1920;

        public Ribbon Ribbon;
        public Form_Settings formSettings;
        public Form_PrintMentenance formPrintMnt;
        public UserControl_MakeQuestion userControlMakeQuestion;

        /// <summary>
        /// ControlsList holds task pane titles, which UpdateLists prunes against CustomTaskPanes.
        /// </summary>
        public List<string> DocumentsList = new List<string>();
        public List<string> ControlsList = new List<string>();
        /// <summary>
        /// SetSettei saves each pair as one key|value line in Users.txt and copies it to the share
        /// as &lt;machine name&gt;_Users.txt.
        /// </summary>
        public Dictionary<string, string> UsersDic = new Dictionary<string, string>();

        public ThisAddIn(Word.Application application) : base(application)
        {
            // Set first, so startup code and the ClsDB/ClsWord helpers it calls can reach this
            // instance.
            Globals.ThisAddIn = this;
            this.Startup += new EventHandler(ThisAddIn_Startup);
        }

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            CurrentGakkouID = ClsDB.GetSettings("CurrentGakkou");
            ClsDB.GetSettei("Settei.txt");
            Application.DocumentChange += new Word.ApplicationEvents4_DocumentChangeEventHandler(Application_DocumentChange);
            Application.DocumentBeforeClose += new Word.ApplicationEvents4_DocumentBeforeCloseEventHandler(Application_DocumentBeforeClose);
        }

        protected override Microsoft.Office.Core.IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            // Kept in a field so other code can reach the ribbon after Word has taken it.
            Ribbon = new Ribbon();
            return Ribbon;
        }

        // The pane of the active document shows, the others hide.
        private void Application_DocumentChange()
        {
            // With no open document, strDocName and strPanelName are both null, and any pane with
            // a non-null title hides.
            string strDocName = Application.Documents.Count > 0 ? Application.ActiveDocument.Name : null;
            string strPanelName = ClsWord.IsMyDocument(strDocName) ? ClsWord.GetPanelName(strDocName) : null;
            for (int i = 0; i < CustomTaskPanes.Count; i++)
            {
                CustomTaskPanes[i].Visible = CustomTaskPanes[i].Title == strPanelName;
            }
        }

        private void Application_DocumentBeforeClose(Word.Document Doc, ref bool Cancel)
        {
            ClsWord.DeleteCustomPanes(Doc.Name);
        }
    }

    internal static class Globals
    {
        public static ThisAddIn ThisAddIn;
    }
}
