using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SourceGrid;
using SourceGrid.Cells;
using ZetaLongPaths;

namespace TeltaDex
{
    partial class ActionClipsGrid
    {
        private List<SellanexActionClip> actionClipsList;
        private HoverPreviewController hoverPreviewController;
        private KeyController keyController;
        private ActionClipNameEditor nameCellEditor;
        private string searchKeyword;

        partial class ActionClipOperationToolStrip
        {
            // Shared by all tool strips: the sort menu items carry them as Tags and the grid's
            // column header keeps the one chosen last.
            private static IComparer byNameComparer;
            private static IComparer byTimeModifiedComparer;

            private CellContext cellContext;
            private int[] selectedRowsIndex;

            private ToolStripButton editToolStripButton;
            private ToolStripDropDownButton sortToolStripDropDownButton;
            private ToolStripMenuItem sortByNameToolStripMenuItem;
            private ToolStripMenuItem sortByTimeModifiedToolStripMenuItem;
            private ToolStripDropDownButton removeToolStripDropDownButton;
            private ToolStripMenuItem removeToolStripMenuItem;
            private ToolStripMenuItem invertRemoveToolStripMenuItem;
            private ToolStripMenuItem removeActionClipsBeforeToolStripMenuItem;
            private ToolStripMenuItem removeActionClipsAfterToolStripMenuItem;
            private ToolStripMenuItem removeAllActionClipsToolStripMenuItem;
            private ToolStripLabel searchLabel;
            private CueToolStripTextBox searchToolStripTextBox;
        }

        partial class HoverPreviewController
        {
            private Timer importActionClipTimer;
        }
    }

    /// <summary>
    /// Orders action clip cells (their Tag is the clip) by clip name, ignoring case.
    /// </summary>
    class ActionClipsGridRowByNameComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(ActionClipOf(x).Name, ActionClipOf(y).Name, StringComparison.CurrentCultureIgnoreCase);
        }

        internal static SellanexActionClip ActionClipOf(object cell)
        {
            return (SellanexActionClip)((Cell)cell).Tag;
        }
    }

    /// <summary>
    /// Orders action clip cells by the time their clip files were last written, oldest first.
    /// </summary>
    class ActionClipsGridRowByTimeModifiedComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var timeX = File.GetLastWriteTimeUtc(ActionClipsGridRowByNameComparer.ActionClipOf(x).FullName);
            var timeY = File.GetLastWriteTimeUtc(ActionClipsGridRowByNameComparer.ActionClipOf(y).FullName);
            return timeX.CompareTo(timeY);
        }
    }

    /// <summary>
    /// Orders files by the time they were last written, newest first.
    /// </summary>
    class FileInfoComparer : IComparer<ZlpFileInfo>
    {
        public int Compare(ZlpFileInfo x, ZlpFileInfo y)
        {
            return File.GetLastWriteTimeUtc(y.FullName).CompareTo(File.GetLastWriteTimeUtc(x.FullName));
        }
    }
}
