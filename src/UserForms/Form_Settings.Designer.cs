namespace CalriTix.UserForms
{
    using Microsoft.Office.Tools.Word;
    using Microsoft.Office.Interop.Word;
    using Word = Microsoft.Office.Interop.Word;
    using System;
    using System.Windows.Forms;

    public partial class Form_Settings : System.Windows.Forms.Form
    {
        private static object TRUE = true;
        private static object FALSE = false;
        private static object MISSING = Type.Missing;
        private static object openFormat = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatDocument;
        private static object documentType = Microsoft.Office.Interop.Word.WdDocumentType.wdTypeDocument;
    }
}
