// Stands in for SourceGrid's cell editors: a control shown over the cell being edited, loaded with the
// cell's value and written back when the edit ends (Enter or leaving the control; Escape cancels).
using System;
using System.Globalization;
using System.Windows.Forms;
using DevAge.Windows.Forms;
using SourceGrid.Cells;

namespace SourceGrid.Cells.Editors
{
    public abstract class EditorBase
    {
        private System.Windows.Forms.Control control;
        private bool ending;

        protected EditorBase(Type valueType)
        {
            ValueType = valueType;
            EditableMode = EditableMode.Default;
            UseCellViewProperties = true;
        }

        public Type ValueType { get; }
        public EditableMode EditableMode { get; set; }

        /// <summary>
        /// When set, the editor takes the font of the cell it edits.
        /// </summary>
        public bool UseCellViewProperties { get; set; }

        /// <summary>
        /// The cell being edited, null when no edit is running.
        /// </summary>
        public Cell EditCell { get; private set; }

        internal System.Windows.Forms.Control EditControl
        {
            get
            {
                if (control == null)
                {
                    control = CreateControl();
                    control.Visible = false;
                    control.KeyDown += Control_KeyDown;
                    control.Validated += (sender, e) => EndEdit(true);
                }
                return control;
            }
        }

        protected abstract System.Windows.Forms.Control CreateControl();

        protected abstract void SetEditValue(object value);

        /// <summary>
        /// The value in the control, converted to the editor's value type.
        /// </summary>
        public abstract object GetEditedValue();

        /// <summary>
        /// Writes the edited value into the cell; false keeps the old value.
        /// </summary>
        public virtual bool SetCellValue(CellContext cellContext, object p_NewValue)
        {
            cellContext.Cell.Value = p_NewValue;
            return true;
        }

        internal void BeginEdit(Cell cell, System.Drawing.Rectangle bounds)
        {
            var grid = cell.Grid;
            var editControl = EditControl;
            EditCell = cell;
            grid.Controls.Add(editControl);
            if (UseCellViewProperties)
                editControl.Font = cell.View.Font ?? grid.Font;
            SetEditValue(cell.Value);
            editControl.Bounds = bounds;
            editControl.Visible = true;
            editControl.BringToFront();
            editControl.Focus();
        }

        /// <summary>
        /// Ends the edit, writing the value to the cell if apply is set. The focus goes back to
        /// the grid, which validates the control first (a cancelled validation keeps the edit
        /// open); a cancelled edit first puts the cell's value back into the control.
        /// </summary>
        internal void EndEdit(bool apply)
        {
            var cell = EditCell;
            if (cell == null || ending)
                return;
            var grid = cell.Grid;
            ending = true;
            try
            {
                if (!apply)
                    SetEditValue(cell.Value);
                if (grid != null && EditControl.ContainsFocus)
                {
                    grid.Focus();
                    if (EditControl.ContainsFocus)
                        return;
                }
                if (apply && grid != null)
                    SetCellValue(new CellContext(grid, cell.Position), GetEditedValue());
            }
            finally
            {
                ending = false;
            }
            EditCell = null;
            EditControl.Visible = false;
            // Off the grid while no edit runs, so nothing validates it then.
            EditControl.Parent?.Controls.Remove(EditControl);
            grid?.Invalidate();
        }

        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            if (EditCell == null)
                return;
            if (e.KeyCode == Keys.Escape)
            {
                e.SuppressKeyPress = true;
                EndEdit(false);
            }
            else if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                EndEdit(true);
            }
        }

        protected object ConvertValue(object value)
        {
            try
            {
                return Convert.ChangeType(value, ValueType, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return value;
            }
        }
    }

    public class TextBox : EditorBase
    {
        public TextBox(Type valueType)
            : base(valueType)
        {
        }

        public DevAgeTextBox Control
        {
            get { return (DevAgeTextBox)EditControl; }
        }

        protected override System.Windows.Forms.Control CreateControl()
        {
            return new DevAgeTextBox();
        }

        protected override void SetEditValue(object value)
        {
            Control.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
            Control.SelectAll();
        }

        public override object GetEditedValue()
        {
            return ConvertValue(Control.Text);
        }
    }

    public class NumericUpDown : EditorBase
    {
        private readonly decimal maximum;
        private readonly decimal minimum;
        private readonly decimal increment;

        public NumericUpDown(Type valueType, decimal maximum, decimal minimum, decimal increment)
            : base(valueType)
        {
            this.maximum = maximum;
            this.minimum = minimum;
            this.increment = increment;
        }

        public System.Windows.Forms.NumericUpDown Control
        {
            get { return (System.Windows.Forms.NumericUpDown)EditControl; }
        }

        protected override System.Windows.Forms.Control CreateControl()
        {
            return new System.Windows.Forms.NumericUpDown
            {
                Maximum = maximum,
                Minimum = minimum,
                Increment = increment
            };
        }

        protected override void SetEditValue(object value)
        {
            decimal number;
            if (!decimal.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), out number))
                number = Control.Minimum;
            Control.Value = Math.Max(Control.Minimum, Math.Min(Control.Maximum, number));
            Control.Select(0, Control.Text.Length);
        }

        /// <summary>
        /// Reads the typed text, so the value is current while typing too; text that is no number
        /// gives the control's last value. The number is kept within the control's range.
        /// </summary>
        public override object GetEditedValue()
        {
            decimal number;
            if (!decimal.TryParse(Control.Text, out number))
                number = Control.Value;
            number = Math.Max(Control.Minimum, Math.Min(Control.Maximum, number));
            return ConvertValue(number);
        }
    }
}
