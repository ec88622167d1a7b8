// Stands in for SourceGrid's small shared types: cell positions and ranges, the cell context handed to
// controllers and editors, the option enums and the event arguments of the grid.
using System;
using System.Windows.Forms;

namespace SourceGrid
{
    public struct Position
    {
        public static readonly Position Empty = new Position(-1, -1);

        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }
        public int Column { get; }

        public static bool operator ==(Position a, Position b)
        {
            return a.Row == b.Row && a.Column == b.Column;
        }

        public static bool operator !=(Position a, Position b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Position && this == (Position)obj;
        }

        public override int GetHashCode()
        {
            return Row * 397 ^ Column;
        }
    }

    public struct Range
    {
        public Range(Position start, Position end)
        {
            Start = start;
            End = end;
        }

        public Position Start { get; }
        public Position End { get; }
    }

    /// <summary>
    /// A cell of a grid as seen by controllers and editors.
    /// </summary>
    public struct CellContext
    {
        public CellContext(Grid grid, Position position)
        {
            Grid = grid;
            Position = position;
        }

        public Grid Grid { get; }
        public Position Position { get; }

        public Cells.Cell Cell
        {
            get { return Grid == null ? null : Grid[Position.Row, Position.Column]; }
        }

        public void StartEdit()
        {
            if (Grid != null)
                Grid.StartEdit(Position);
        }
    }

    [Flags]
    public enum AutoSizeMode
    {
        None = 0,
        EnableAutoSize = 1,
        EnableStretch = 2,
        Default = EnableAutoSize | EnableStretch
    }

    [Flags]
    public enum EditableMode
    {
        Focus = 1,
        SingleClick = 2,
        DoubleClick = 4,
        Default = Focus | DoubleClick
    }

    public enum GridSelectionMode
    {
        Row
    }

    public enum CellOptimizeMode
    {
        ForRows
    }

    public class RangeRegionChangedEventArgs : EventArgs
    {
    }

    public delegate void RangeRegionChangedEventHandler(object sender, RangeRegionChangedEventArgs e);

    public class SortRangeRowsEventArgs : EventArgs
    {
    }

    public class IndexRangeEventArgs : EventArgs
    {
        public IndexRangeEventArgs(int startIndex, int count)
        {
            StartIndex = startIndex;
            Count = count;
        }

        public int StartIndex { get; }
        public int Count { get; }
    }

    public delegate void IndexRangeEventHandler(object sender, IndexRangeEventArgs e);

    /// <summary>
    /// A control placed over a cell of the grid.
    /// </summary>
    public class LinkedControlValue
    {
        public LinkedControlValue(Control control, Position position)
        {
            Control = control;
            Position = position;
        }

        public Control Control { get; }
        public Position Position { get; }
    }
}
