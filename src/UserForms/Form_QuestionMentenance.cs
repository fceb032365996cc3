/*
 * Declares the state of a Windows Forms form: control references, a width constant, three
 * string-to-string dictionaries, string lists and strings, and arrays that group controls for
 * indexed access. The Dispose override releases the component container when the form is disposed.
 * No field is initialized here, so every reference field, including each array and list, is null
 * until something assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using word = Microsoft.Office.Interop.Word;
using wordframework = Microsoft.Office.Tools;
using Microsoft.Office.Interop;
using Ionic.Zip;

namespace CalriTix.UserForms
{
	public partial class Form_QuestionMentenance : Form
	{
		
		/// <summary>
		/// Being const, its value of 350 is compiled into every place that uses it, so changing it
		/// requires recompiling those uses.
		/// </summary>
		private const int CONTROL_WIDTH = 350;

		private TextBox textBoxK1001;

		/// <summary>
		/// Container for components that Dispose must release; it can be null, which is why Dispose
		/// tests it first.
		/// </summary>
		private IContainer components;
		private ImageList imageList1;
		private Panel panel1;

		private SplitContainer splitContainer1;
		private SplitContainer splitContainer2;
		private SplitContainer splitContainer3;
		private Panel panel2;
		private TreeView treeView_Categories;
		private Panel panel3;
		private Label label7;
		private Button button_Clear;
		private Button buttonKensaku;
		private Label label8;
		private FlowLayoutPanel flowLayoutPanel1;
		private DataGridView dataGridView1;
		private ToolTip toolTip1;
		private Panel panelDB;
		private Label labelK1016;
		private Label label17;
		private Label label16;
		private Label label14;
		private Label label13;
		private Label label12;
		private Label label11;
		private Label label10;
		private Label label9;
		private Label label6;
		private Label label5;
		private Label label4;
		private Label label3;
		private ComboBox comboBoxK1003;
		private Label label2;
		private Label label22;
		private Label label23;
		private Label labelK1008;
		private Label labelK1002;
		private Label labelK1018;
		private Label labelK1017;
		private Label labelK1030;
		private TextBox textBoxK1004;
		private TextBox textBoxK1016;
		private TextBox textBoxK1021;
		private TextBox textBoxTitle;
		private TextBox textBoxCategoryCode;
		private TextBox textBoxMyflg;
		private TextBox textBoxK1028;
		private TextBox textBoxK1027;
		private TextBox textBoxK1026;
		private TextBox textBoxK1012;
		private ComboBox comboBoxK1002;
		private ComboBox comboBoxK1018;
		private ComboBox comboBoxK1017;
		private ComboBox comboBoxK1030;
		private ComboBox comboBoxK1011;
		private TextBox textBoxK1010;
		private TextBox textBoxK1007;
		private ComboBox comboBoxK1006;
		private ComboBox comboBoxK1005;
		private TextBox textBoxFilename;
		private TextBox textBoxK1008;
		private ComboBox comboBox_DataSelect;
		private Button buttonUpdateAll;
		private Button buttonUpdate;
		private TextBox textBoxK1025;
		private PictureBox pictureBox1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem 問題削除ToolStripMenuItem;
		private Label label15;
		private FlowLayoutPanel flowLayoutPanel2;
		private SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.DataGridView dataGridView2;
		private System.Windows.Forms.Panel panelB;
		private System.Windows.Forms.Button buttonDispMondai;
		private System.Windows.Forms.Panel panelA;
		private System.Windows.Forms.Button button_Search;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_TitleSearch;
		private System.Windows.Forms.Button buttonCsvIn;
		private System.Windows.Forms.Button buttonCsvOut;

		private string g_strTag;

		// 問題データ格納Directory
		private Dictionary<string, string> dbArry;
		// 更新用問題データ格納Directory
		private Dictionary<string, string> dbUpdateArry;
		// ダウンロードデータ格納Directory
		private Dictionary<string, string> downLoadArry;

		private OpenFileDialog openFileDialog1;
		private Button buttonOpenWord;
		/// <summary>
		/// These lists have no initializer, so calling Add or reading Count before they are created
		/// throws a NullReferenceException.
		/// </summary>
		private List<string> listID;
		private List<string> listTitle;
		private List<string> listSeries;
		private string strID;
		private System.Windows.Forms.Button buttonPreview;
		private System.Windows.Forms.Button buttonMakeDownload;
		private System.Windows.Forms.Button buttonListClear;
		private System.Windows.Forms.Button buttonListAdd;
		private System.Windows.Forms.Button buttonAllClear;
		private System.Windows.Forms.Button buttonAllSel;
		private System.Windows.Forms.Button buttonMakeDownLoadSet;
		private System.Windows.Forms.Button buttonFolderSel;
		private System.Windows.Forms.TextBox textBoxFolder;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox textBoxDownLoadCode;
		private System.Windows.Forms.Label label18;
		private Label labelShuroku;
		private Label labelSashi;
		private Label labelGakunen;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private FlowLayoutPanel flowShuroku;
		
		private FlowLayoutPanel flowShuroku2;
		
		private FlowLayoutPanel flowSashi;
		
		private FlowLayoutPanel flowSashi2;
		
		private FlowLayoutPanel flowGakunen;
		
		private FlowLayoutPanel flowGakunen2;
		
		private CheckBox chekShuroku1;
		
		private CheckBox chekShuroku2;
		
		private CheckBox chekSashi1;
		
		private CheckBox chekSashi2;
		
		private CheckBox chekGakunen1;
		
		private CheckBox chekGakunen2;
		
		private CheckBox chekGakunen3;
		
		private CheckBox chekGakunen4;
		
		private CheckBox chekGakunen5;
		
		private CheckBox chekGakunen6;
		
		private CheckBox chekPageA;
		
		private CheckBox chekPageB;
		
		private Label label26;
		private Label label25;
		private Label label24;
		
		/// <summary>
		/// Grouping controls in arrays lets code loop over them by index instead of naming each
		/// field; the array must be created and sized before any element is set.
		/// </summary>
		private TextBox[] myTextBoxes;
		
		private Label[] myLabels;

		/// <summary>
		/// Two-dimensional, so each check box is reached by a pair of indexes, for example
		/// myChekBoxes[0, 1] for row 0, column 1; both dimensions are fixed when the array is
		/// created.
		/// </summary>
		private CheckBox[,] myChekBoxes;
		private System.Windows.Forms.Button buttonWordUpdate;
		private ComboBox[] myComboBoxes;
		
		private FlowLayoutPanel[] myFlowPanels;
		
		private TextBox[] myTextBoxes2;
		
		private Label[] myLabels2;
		
		private CheckBox[] myChekBoxes2;
		
		/// <summary>
		/// Also two-dimensional, so each radio button is addressed by two indexes, and the array's
		/// size cannot change after creation.
		/// </summary>
		private RadioButton[,] myRadioButtons2;
		
		private CheckBox[] myChekBoxes3;
		
		private FlowLayoutPanel[] myFlowPanels2;
		
		private CheckBox[] myChekBoxSashi;
		private System.Windows.Forms.Label labelK1015;
		private System.Windows.Forms.Label labelK1013;
		private System.Windows.Forms.TextBox textBoxK1015;
		private System.Windows.Forms.TextBox textBoxK1013;
		private TextBox textKyword;
		private Label labelKyword;
		/// <summary>
		/// Plain string fields start as null rather than empty, so string methods called on them
		/// before assignment throw.
		/// </summary>
		private string strNendo;
		private string strPage;
		/// <summary>
		/// Null until assigned; code that reads its Length or elements before then throws.
		/// </summary>
		private string[] dispList;

		/// <summary>
		/// The disposing flag is true when Dispose is called explicitly and false when called from
		/// a finalizer; managed components are released only in the first case, because during
		/// finalization they may already have been collected.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			// Called in both cases so the base Form still releases its window handle and its own
			// resources, whatever the flag's value.
			base.Dispose( disposing );
		}

	}
}
