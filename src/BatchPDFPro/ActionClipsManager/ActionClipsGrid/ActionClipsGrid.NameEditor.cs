/*
 * Edits an action clip's name in place and renames the clip when the edit is committed. Each text
 * change checks the text: it must be a valid file name, and the lowercased path it maps to in the
 * clips folder must either not exist or be the clip's own file. Invalid text shows a warning
 * balloon and cancels validation, so the edit cannot be left. SetCellValue then renames the clip
 * from the text box and writes the resulting name back to the cell.
 */
using System;
using System.ComponentModel;
using SourceGrid;
using SourceGrid.Cells;
using PocketNerd.Windows.Forms;
using BatchPDFPro.Utilities;
using BatchPDFPro.Properties;
using BatchPDFPro.Controls;

namespace BatchPDFPro.ActionClipsManager.ActionClipsGrid
{
    internal partial class ActionClipsGrid
    {
        protected class ActionClipNameEditor : FileNameEditor
        {
            public ActionClipNameEditor()
            {
                // The grid sets this mode to Focus plus DoubleClick after construction.
                EditableMode = EditableMode.Focus;
                Control.Validating += new CancelEventHandler(Control_Validating);
                Control.TextChanged += new EventHandler(Control_TextChanged);
            }

            private SellanexActionClip ActionClip
            {
                get
                {
                    return (SellanexActionClip)((Cell)EditCell).Tag;
                }
            }

            private string ActionClipFileName
            {
                get
                {
                    // Example: the text "Invoice" maps to ActionClipsDir + "invoice" + Extension.
                    return SellanexActionClip.ActionClipsDir + Control.Text.ToLower() + SellanexActionClip.Extension;
                }
            }

            private bool IsValidActionClipName
            {
                get
                {
                    if (!Helper.IsValidFileName(Control.Text))
                    {
                        return false;
                    }

                    // Matching the clip's own FullName, ignoring case, lets a clip keep its name
                    // or change only the letter case.
                    return !IoUtils.FileExists(ActionClipFileName) || ActionClipFileName.Equals(ActionClip.FullName, StringComparison.OrdinalIgnoreCase);
                }
            }

            #region Event Response

            void Control_Validating(object sender, CancelEventArgs e)
            {
                e.Cancel = !IsValidActionClipName;
            }

            void Control_TextChanged(object sender, EventArgs e)
            {
                if (!IsValidActionClipName)
                {
                    string label = String.Empty;

                    // An existing file means the name is taken; otherwise the text failed the file
                    // name check.
                    if (IoUtils.FileExists(ActionClipFileName))
                    {
                        label = Resources.ActionClipNameAlreadyExists;
                        label = label.Replace("{name}", Control.Text);
                    }
                    else
                    {
                        label = Resources.BadActionClipName;
                    }

                    ((PocketNerd.Windows.Forms.TextBox)Control).ShowBalloon(label, Resources.ErrorHappened, BalloonIcon.Warning);
                }
            }

            #endregion

            /// <summary>
            /// Takes the name from the text box rather than from p_NewValue, and shows the name as
            /// the clip reports it after Rename.
            /// </summary>
            public override bool SetCellValue(CellContext cellContext, object p_NewValue)
            {
                Cell cell = (Cell)EditCell;
                SellanexActionClip actionClip = (SellanexActionClip)cell.Tag;
                actionClip.Rename(Control.Text);
                cell.Value = actionClip.Name;

                return true;
            }
        }
    }
}
