// Stand-in for Word/Office/VSTO written for this project: the Word enumerations and event
// delegates the CalriTix code and its host use, with Word's own values.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word's own enumerations have more members than these; only the names listed exist in this
    /// stub, and they keep Word's numbers.
    /// </summary>
    public enum WdSaveFormat
    {
        wdFormatDocumentDefault = 16,
        wdFormatXPS = 18,
    }

    public enum WdOpenFormat
    {
        wdOpenFormatDocument = 1,
    }

    public enum WdDocumentType
    {
        wdTypeDocument = 0,
    }

    public enum WdSaveOptions
    {
        wdSaveChanges = -1,
        wdDoNotSaveChanges = 0,
    }

    public enum WdViewType
    {
        wdPrintView = 3,
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1,
    }

    public enum WdInformation
    {
        wdActiveEndAdjustedPageNumber = 1,
        wdVerticalPositionRelativeToPage = 6,
    }

    public enum WdUnits
    {
        wdStory = 6,
        wdSection = 8,
    }

    public enum WdGoToItem
    {
        wdGoToSection = 0,
    }

    public enum WdFieldType
    {
        wdFieldEmpty = -1,
    }

    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);
}
