// Stand-in for Word/Office/VSTO written for this project: the VSTO add-in base class, created
// by the host program with the Word Application, and the custom task panes. A host shows the
// panes itself: it reads CustomTaskPanes and listens to its Changed event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    /// <summary>
    /// Base of ThisAddIn. The host creates the add-in with its Word Application, calls Start()
    /// (raises Startup), asks RequestRibbon() for the ribbon, and calls Stop() (raises Shutdown)
    /// at the end.
    /// </summary>
    public class AddInBase
    {
        protected AddInBase() { }

        protected AddInBase(Microsoft.Office.Interop.Word.Application application)
        {
            Application = application;
        }

        public Microsoft.Office.Interop.Word.Application Application { get; set; }

        public CustomTaskPaneCollection CustomTaskPanes { get; } = new CustomTaskPaneCollection();

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public void Start() => OnStartup();

        public void Stop() => OnShutdown();

        /// <summary>What the host asks for its ribbon; the add-in answers by overriding CreateRibbonExtensibilityObject.</summary>
        public IRibbonExtensibility RequestRibbon() => CreateRibbonExtensibilityObject();

        protected virtual IRibbonExtensibility CreateRibbonExtensibilityObject() => null;

        protected virtual void OnStartup() => Startup?.Invoke(this, EventArgs.Empty);

        protected virtual void OnShutdown() => Shutdown?.Invoke(this, EventArgs.Empty);
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>
    {
        private readonly List<CustomTaskPane> panes = new List<CustomTaskPane>();

        /// <summary>Raised (for the host) when a pane is added or removed or a pane's Visible or Width changes.</summary>
        public event EventHandler Changed;

        public int Count => panes.Count;

        public CustomTaskPane this[int index] => panes[index];

        /// <summary>A new pane, not yet visible, showing control under title.</summary>
        public CustomTaskPane Add(UserControl control, string title)
        {
            var pane = new CustomTaskPane(control, title, OnChanged);
            panes.Add(pane);
            OnChanged();
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            bool removed = panes.Remove(customTaskPane);
            if (removed) OnChanged();
            return removed;
        }

        public void RemoveAt(int index)
        {
            panes.RemoveAt(index);
            OnChanged();
        }

        public IEnumerator<CustomTaskPane> GetEnumerator() => panes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => panes.GetEnumerator();

        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class CustomTaskPane
    {
        private readonly Action changed;
        private bool visible;
        private int width;

        internal CustomTaskPane(UserControl control, string title, Action changed)
        {
            Control = control;
            Title = title;
            this.changed = changed;
            width = control.Width;
        }

        public UserControl Control { get; }
        public string Title { get; }

        public event EventHandler VisibleChanged;

        public bool Visible
        {
            get => visible;
            set
            {
                if (visible == value) return;
                visible = value;
                VisibleChanged?.Invoke(this, EventArgs.Empty);
                changed();
            }
        }

        public int Width
        {
            get => width;
            set
            {
                if (width == value) return;
                width = value;
                changed();
            }
        }
    }
}
