// Stand-in for Word/Office/VSTO written for this project: the Office ribbon interfaces. The
// add-in implements IRibbonExtensibility; the host program implements IRibbonUI and
// IRibbonControl and passes them to the ribbon's callbacks.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        /// <summary>The ribbon XML (customUI) for the given ribbon id.</summary>
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }
}
