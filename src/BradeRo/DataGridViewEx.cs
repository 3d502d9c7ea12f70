/*
 * Turns a DataGridView into a fixed grid that does not scroll, with its height split evenly
 * between the column header and the rows; SetGrid lays it out and SetData then fills the first row
 * and its headers. Editing starts only from Enter or a double-click. Arrow keys wrap around at the
 * edges, and Ctrl+V pastes tab- and line-separated clipboard text starting at the current cell.
 * Cell painting is taken over: data cells get a flat fill with a black frame when selected, row
 * headers get left-aligned text, and DrawInhibit blanks everything. SetWarning and SetNoWarning
 * switch a red background on and off for first-row cells.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BradeRo
{
    public class DataGridViewEx : DataGridView
    {
        #region Constructor

        /// <summary>
        /// Handlers are attached once here. SetGrid later makes editing programmatic, so the Enter
        /// and double-click handlers are the ways editing begins. Header visual styles are turned
        /// off so that the header back colours set in SetGrid take effect.
        /// </summary>
        public DataGridViewEx()
        {
            DoubleBuffered = true;
            CellDoubleClick += OnDoubleClick;
            KeyDown += OnKeyDown;
            CellPainting += OnCellPainting;
            EnableHeadersVisualStyles = false;
        }

        #endregion

        #region Public

        /// <summary>
        /// Lays out and styles the grid, and must run before SetData, which needs row 0. Header
        /// height and row height are the same value: _Height divided by RowCount + 1 with integer
        /// division. For example, _Height 200 and RowCount 3 give 50 each and a grid 200 high,
        /// while _Height 100 and RowCount 2 give 33 each and a height of 99. The current width is
        /// kept.
        /// </summary>
        public void SetGrid(int ColCount, int RowCount, int _Height, int RowHeaderWidth)
        {
            RowHeadersWidth = RowHeaderWidth;
            AllowUserToAddRows = false;
            ColumnHeadersHeight = _Height / (RowCount + 1);
            // Set before RowCount below, so the rows created there take this height.
            RowTemplate.Height = ColumnHeadersHeight;
            Size = new Size(Width, ColumnHeadersHeight + (RowTemplate.Height * RowCount));
            Font = new Font(Font.Name, 9);
            // The column loops below come after this, so they see the new columns.
            ColumnCount = ColCount;
            this.RowCount = RowCount;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            BorderStyle = BorderStyle.None;
            ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            DefaultCellStyle.BackColor = gCellBackColor;
            ColumnHeadersDefaultCellStyle.BackColor = gHeaderBackColor;
            RowHeadersDefaultCellStyle.BackColor = gHeaderBackColor;
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            RowHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            for (var i = 0; i < Columns.Count; i++)
            {
                Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                Columns[i].ReadOnly = false;
            }
            ColumnHeadersDefaultCellStyle.ForeColor = gHeaderFontColor;
            RowHeadersDefaultCellStyle.ForeColor = gHeaderFontColor;
            ScrollBars = ScrollBars.None;
            foreach (DataGridViewColumn C in Columns)
            {
                // With programmatic sort mode, clicking a header does not sort the rows.
                C.SortMode = DataGridViewColumnSortMode.Programmatic;
            }
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            // With programmatic editing, typing into a cell does not open an editor; OnKeyDown and
            // OnDoubleClick call BeginEdit instead.
            EditMode = DataGridViewEditMode.EditProgrammatically;
            ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            AllowUserToResizeColumns = true;
            AllowUserToResizeRows = false;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ShowCellToolTips = false;
            DefaultCellStyle.SelectionForeColor = Color.Black;
        }

        /// <summary>
        /// Writes only into row 0: Title goes to its row header, Name[i] to the header of column i,
        /// and Data[i] to cell (i, 0). Entries past the column count are skipped, so a 3-column
        /// grid given 5 names uses the first 3. Shorter lists leave the remaining headers and cells
        /// unchanged.
        /// </summary>
        public void SetData(string Title, System.Collections.Generic.List<string> Name, System.Collections.Generic.List<string> Data)
        {
            Rows[0].HeaderCell.Value = Title;
            for(var i = 0; i < Name.Count; i++)
            {
                if(i < Columns.Count)
                {
                    Columns[i].HeaderCell.Value = Name[i];
                }
            }
            for (var i = 0; i < Data.Count; i++)
            {
                if (i < Columns.Count)
                {
                    this[i, 0].Value = Data[i];
                }
            }
        }

        /// <summary>
        /// Marks first-row cell Pos red; a Pos at or beyond the column count is ignored.
        /// SetNoWarning returns the same cell to the shared cell back colour.
        /// </summary>
        public void SetWarning(int Pos)
        {
            if (Pos < Columns.Count)
            {
                this[Pos, 0].Style.BackColor = Color.Red;
            }
        }

        public void SetNoWarning(int Pos)
        {
            if (Pos < Columns.Count)
            {
                this[Pos, 0].Style.BackColor = gCellBackColor;
            }
        }

        /// <summary>
        /// When true, OnCellPainting fills each painted area with the cell's back colour and skips
        /// all other drawing.
        /// </summary>
        public bool DrawInhibit;
        #endregion

        #region Private 変数
        private readonly Color gCellBackColor = SystemColors.Control;
        private readonly Color gHeaderBackColor = Color.LightGray;
        private readonly Color gHeaderFontColor = Color.FromArgb(100, 100, 100);
        /// <summary>
        /// Left offset in pixels for the row-header text drawn in OnCellPainting.
        /// </summary>
        private readonly int gPaddingH = 3;
        #endregion

        #region Private
        /// <summary>
        /// The DrawInhibit check returns first. After it, data cells (both indexes 0 or more) and
        /// row-header cells (column -1, which also covers the top-left corner) are drawn here and
        /// marked handled. Column-header cells match neither branch and fall through to default
        /// painting.
        /// </summary>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (DrawInhibit)
            {
                e.Graphics.Clear(e.CellStyle.BackColor);
                e.Handled = true;
                return;
            }

            if (e.ColumnIndex >= 0 && e.RowIndex >= 0
                && (e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
            {
                // The fill uses the cell-style back colour whether or not the cell is selected.
                // Selected cells also get a 2-pixel black frame, inset so it stays inside the cell
                // bounds.
                e.Graphics.FillRectangle(new SolidBrush(e.CellStyle.BackColor), e.CellBounds);
                if ((e.PaintParts & DataGridViewPaintParts.SelectionBackground) == DataGridViewPaintParts.SelectionBackground
                    && (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                {
                    using (var Pen = new Pen(Color.Black, 2))
                    {
                        e.Graphics.DrawRectangle(Pen
                            , e.CellBounds.X + 1
                            , e.CellBounds.Y + 1
                            , e.CellBounds.Width - 3
                            , e.CellBounds.Height - 3);
                    }
                }
                // Background is removed so the default paint draws text and borders over the
                // custom fill and frame without repainting them.
                var PaintParts = e.PaintParts & ~DataGridViewPaintParts.Background;
                e.Paint(e.ClipBounds, PaintParts);
                e.Handled = true;
            }
            if (e.ColumnIndex == -1)
            {
                var PaintParts = e.PaintParts;
                // Everything except the content is drawn the default way; the value text is then
                // drawn by hand below.
                PaintParts &= ~(DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground);
                e.Paint(e.ClipBounds, PaintParts);
                var TextFormat = new StringFormat(StringFormat.GenericTypographic)
                {
                    Alignment = StringAlignment.Near
                };
                // Text is centred vertically. For example, bounds Y 50, height 30 and a font
                // height of 12 give Y = 50 + 9 = 59. X is a fixed gPaddingH from the grid's left
                // edge, in line with the MiddleLeft alignment set for row headers.
                var CY = e.CellStyle.Font.GetHeight();
                var X = gPaddingH;
                var Y = e.CellBounds.Y
                    + (int)((e.CellBounds.Height - CY) / 2);
                e.Graphics.DrawString(e.Value?.ToString(),
                    e.CellStyle.Font,
                    new SolidBrush(e.CellStyle.ForeColor),
                    new Point(X, Y),
                    TextFormat);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Arrow keys wrap only at the edges: Up on row 0 goes to the last row of the same column,
        /// and Down on the last row goes to row 0. Left on column 0 goes to the last column, and
        /// Right on the last column goes to column 0. Elsewhere the key is left unhandled, and the
        /// grid moves the selection itself. Enter opens the editor with its text selected.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        BeginEdit(true);
                        e.Handled = true;
                        break;
                    }
                case Keys.Up:
                    {
                        if (CurrentCell.RowIndex == 0)
                        {
                            CurrentCell = this[CurrentCell.ColumnIndex, RowCount - 1];
                            e.Handled = true;
                        }
                        break;
                    }
                case Keys.Down:
                    {
                        if (CurrentCell.RowIndex == (RowCount - 1))
                        {
                            CurrentCell = this[CurrentCell.ColumnIndex, 0];
                            e.Handled = true;
                        }
                        break;
                    }
                case Keys.Left:
                    {
                        if (CurrentCell.ColumnIndex == 0)
                        {
                            CurrentCell = this[ColumnCount - 1, CurrentCell.RowIndex];
                            e.Handled = true;
                        }
                        break;
                    }
                case Keys.Right:
                    {
                        if (CurrentCell.ColumnIndex == (ColumnCount - 1))
                        {
                            CurrentCell = this[0, CurrentCell.RowIndex];
                            e.Handled = true;
                        }
                        break;
                    }
                case Keys.V:
                    {
                        if (e.Control)
                        {
                            Paste();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Pastes clipboard text as a block anchored at the current cell, where lines become rows
        /// and tabs separate columns. Line endings are normalised to \n and trailing ones trimmed,
        /// so a final newline adds no empty row. Parts beyond the grid are dropped. For example,
        /// "a\tb\r\nc\r\n" pasted at column 1, row 0 of a 3-column grid puts a and b in columns 1
        /// and 2 of row 0, and c in column 1 of row 1. An empty line still writes an empty string
        /// into its first cell.
        /// </summary>
        private void Paste()
        {
            if(CurrentCell == null)
            {
                return;
            }
            var R = CurrentCell.RowIndex;
            var C = CurrentCell.ColumnIndex;
            var S = Clipboard.GetText();
            if(string.IsNullOrEmpty(S))
            {
                return;
            }
            S = S.Replace("\r\n", "\n");
            S = S.Replace('\r', '\n');
            S = S.TrimEnd('\n');
            var LineArray = S.Split('\n');
            foreach(var T in LineArray)
            {
                var ColArray = T.Split('\t');
                if(R < RowCount)
                {
                    for(var i = 0; i < ColArray.Length; i++)
                    {
                        if(C + i < ColumnCount)
                        {
                            this[C + i, R].Value = ColArray[i];
                        }
                    }
                }
                // R advances for every line, even lines below the last row, so all later lines are
                // skipped too.
                R++;
            }

        }

        /// <summary>
        /// Opens the editor on the current cell with its text selected.
        /// </summary>
        private void OnDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            BeginEdit(true);
        }
        #endregion
    }
}
