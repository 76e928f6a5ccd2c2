/*
 * Wraps loosely typed objects in small sealed classes that give their properties and methods typed
 * signatures. Every access is forwarded by member name through Type.InvokeMember at run time.
 * Getters either unbox the returned value or wrap a returned sub-object in the matching class.
 * That lets callers walk from a table to a column, its cells and their borders, or from a text
 * frame to its range and font. Most members make a fresh call on every access, while a few
 * constructors fetch sub-objects once and keep them in readonly fields. Nothing is caught, so a
 * missing member or a failing call reaches the caller as an exception.
 */
using System;
using System.Reflection;

namespace LANROTOR
{
    public sealed class ppColorFormat
    {
        /// <summary>
        /// The wrapped object is set once by the constructor, and every member below calls into it
        /// by name.
        /// </summary>
        private object colorFormat;
        public ppColorFormat(object colorFormat)
        {
            this.colorFormat = colorFormat;
        }
        public Int32 RGB
        {
            get
            {
                // The unboxing cast needs the call to return a boxed Int32 exactly; a boxed value
                // of any other numeric type throws InvalidCastException instead of being
                // converted.
                return (Int32)colorFormat.GetType().InvokeMember("RGB", BindingFlags.GetProperty, null, colorFormat, null);
            }
            set
            {
                // InvokeMember takes the new property value inside an argument array, so the value
                // is boxed into a one-element array; every setter in this file follows the same
                // pattern.
                object[] param = new object[] { value };
                colorFormat.GetType().InvokeMember("RGB", BindingFlags.SetProperty, null, colorFormat, param);
            }
        }
    }

    public sealed class ppFont
    {
        private object font;
        public ppFont(object font)
        {
            this.font = font;
        }
        public String Name
        {
            get
            {
                return (String)font.GetType().InvokeMember("Name", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                object[] param = new object[] { value };
                font.GetType().InvokeMember("Name", BindingFlags.SetProperty, null, font, param);
            }
        }
        public ppColorFormat Color
        {
            get
            {
                // Each read makes a new call and returns a new wrapper, so two reads give two
                // distinct ppColorFormat instances.
                return new ppColorFormat(font.GetType().InvokeMember("Color", BindingFlags.GetProperty, null, font, null));
            }
        }
        public Single Size
        {
            get
            {
                // Size must come back as a boxed Single; the cast does not convert a boxed Double.
                return (Single)font.GetType().InvokeMember("Size", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                object[] param = new object[] { value };
                font.GetType().InvokeMember("Size", BindingFlags.SetProperty, null, font, param);
            }
        }
        public Boolean Bold
        {
            get
            {
                return (Boolean)font.GetType().InvokeMember("Bold", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                object[] param = new object[] { value };
                font.GetType().InvokeMember("Bold", BindingFlags.SetProperty, null, font, param);
            }
        }
        public Boolean Italic
        {
            get
            {
                return (Boolean)font.GetType().InvokeMember("Italic", BindingFlags.GetProperty, null, font, null);
            }
            set
            {
                object[] param = new object[] { value };
                font.GetType().InvokeMember("Italic", BindingFlags.SetProperty, null, font, param);
            }
        }
    }

    public sealed class ppParagraphFormat
    {
        private object paragraphFormat;
        public ppParagraphFormat(object paragraphFormat)
        {
            this.paragraphFormat = paragraphFormat;
        }
        public Alignment Alignment
        {
            get
            {
                // The cast to Alignment does no range check, so a returned number outside the
                // enum's declared members still becomes an Alignment holding that number.
                return (Alignment)paragraphFormat.GetType().InvokeMember("Alignment", BindingFlags.GetProperty, null, paragraphFormat, null);
            }
            set
            {
                object[] param = new object[] { value };
                paragraphFormat.GetType().InvokeMember("Alignment", BindingFlags.SetProperty, null, paragraphFormat, param);
            }
        }
    }

    public sealed class ppTextRange
    {
        /// <summary>
        /// The range object that Text, InsertAfter, Lines and the other members call into.
        /// </summary>
        private object textRange;
        public readonly ppFont Font;
        public readonly ppParagraphFormat ParagraphFormat;
        public ppTextRange(object textRange)
        {
            this.textRange = textRange;
            // Font and ParagraphFormat are fetched once here and keep the objects returned at that
            // moment; building any ppTextRange therefore makes two extra calls and throws if
            // either member is missing.
            this.Font = new ppFont(textRange.GetType().InvokeMember("Font", BindingFlags.GetProperty, null, textRange, null));
            this.ParagraphFormat = new ppParagraphFormat(textRange.GetType().InvokeMember("ParagraphFormat", BindingFlags.GetProperty, null, textRange, null));
        }
        public String Text
        {
            get
            {
                return (String)textRange.GetType().InvokeMember("Text", BindingFlags.GetProperty, null, textRange, null);
            }
            set
            {
                object[] param = new object[] { value };
                textRange.GetType().InvokeMember("Text", BindingFlags.SetProperty, null, textRange, param);
            }
        }
        public ppTextRange InsertAfter(String text)
        {
            object[] param = new object[] { text };
            // The range returned by the call is wrapped in a new ppTextRange, whose constructor at
            // once fetches that range's Font and ParagraphFormat.
            return new ppTextRange(textRange.GetType().InvokeMember("InsertAfter", BindingFlags.InvokeMethod, null, textRange, param));
        }
        public ppTextFrame Parent
        {
            get
            {
                // Every access costs four calls: Parent itself, then the ppTextFrame constructor
                // reads TextRange, whose own constructor reads Font and ParagraphFormat.
                return new ppTextFrame(textRange.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, textRange, null));
            }
        }
        public Single BoundWidth
        {
            get
            {
                return (Single)textRange.GetType().InvokeMember("BoundWidth", BindingFlags.GetProperty, null, textRange, null);
            }
            set
            {
                object[] param = new object[] { value };
                textRange.GetType().InvokeMember("BoundWidth", BindingFlags.SetProperty, null, textRange, param);
            }
        }
        public Single BoundHeight
        {
            get
            {
                return (Single)textRange.GetType().InvokeMember("BoundHeight", BindingFlags.GetProperty, null, textRange, null);
            }
            set
            {
                object[] param = new object[] { value };
                textRange.GetType().InvokeMember("BoundHeight", BindingFlags.SetProperty, null, textRange, param);
            }
        }
        public Int32 Count
        {
            get
            {
                // Count is read-only and is fetched fresh on every access.
                return (Int32)textRange.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, textRange, null);
            }
        }
        public ppTextRange Lines
        {
            get
            {
                // Missing.Value in both slots makes the called Lines use its own defaults for
                // start and count, instead of the explicit values GetLines supplies.
                object[] param = new object[] { Missing.Value, Missing.Value };
                return new ppTextRange(textRange.GetType().InvokeMember("Lines", BindingFlags.InvokeMethod, null, textRange, param));
            }
        }
        public ppTextRange GetLines(Int32 start, Int32 number)
        {
            // Unlike this file's indexers, start and number are passed without adding 1, so
            // callers must give the numbering the underlying Lines method expects.
            object[] param = new object[] { start, number };
            return new ppTextRange(textRange.GetType().InvokeMember("Lines", BindingFlags.InvokeMethod, null, textRange, param));
        }
    }

    public sealed class ppTextFrame
    {
        private object textFrame;
        public readonly ppTextRange TextRange;
        public ppTextFrame(object textFrame)
        {
            this.textFrame = textFrame;
            // TextRange is read once at construction, so a ppTextFrame keeps the range object
            // returned at that moment.
            this.TextRange = new ppTextRange(textFrame.GetType().InvokeMember("TextRange", BindingFlags.GetProperty, null, textFrame, null));
        }
        public Boolean HasText
        {
            get
            {
                // The value is logged before being tested, so every HasText read leaves a log
                // line.
                var hasText = (MsoTriState)textFrame.GetType().InvokeMember("HasText", BindingFlags.GetProperty, null, textFrame, null);
                RENVATRA.DebugLog.WriteLine("PowerPointApp.HasText: " + hasText);
                // Any state other than msoFalse counts as text present, so msoTrue and every other
                // tri-state value return true.
                return !MsoTriState.msoFalse.Equals(hasText);
            }
        }
        public ppShape Parent
        {
            get
            {
                // Each access wraps the returned object in a new ppShape.
                return new ppShape(textFrame.GetType().InvokeMember("Parent", BindingFlags.GetProperty, null, textFrame, null));
            }
        }
        public HorizontalAnchor HorizontalAnchor
        {
            get
            {
                return (HorizontalAnchor)textFrame.GetType().InvokeMember("HorizontalAnchor", BindingFlags.GetProperty, null, textFrame, null);
            }
            set
            {
                object[] param = new object[] { value };
                textFrame.GetType().InvokeMember("HorizontalAnchor", BindingFlags.SetProperty, null, textFrame, param);
            }
        }
        public VerticalAnchor VerticalAnchor
        {
            get
            {
                return (VerticalAnchor)textFrame.GetType().InvokeMember("VerticalAnchor", BindingFlags.GetProperty, null, textFrame, null);
            }
            set
            {
                object[] param = new object[] { value };
                textFrame.GetType().InvokeMember("VerticalAnchor", BindingFlags.SetProperty, null, textFrame, param);
            }
        }
        public Boolean AutoSize
        {
            get
            {
                // AutoSize is unboxed as Boolean, so the call must return a boxed bool for this
                // getter to succeed.
                return (Boolean)textFrame.GetType().InvokeMember("AutoSize", BindingFlags.GetProperty, null, textFrame, null);
            }
            set
            {
                object[] param = new object[] { value };
                textFrame.GetType().InvokeMember("AutoSize", BindingFlags.SetProperty, null, textFrame, param);
            }
        }
    }

    public sealed class ppCellRange
    {
        private object cellRange;
        public ppCellRange(object cellRange)
        {
            this.cellRange = cellRange;
        }
        public ppBorders Borders
        {
            get
            {
                // Borders is wrapped fresh on each access, so per-side changes made through it go
                // to whatever object the call returns at that moment.
                return new ppBorders(cellRange.GetType().InvokeMember("Borders", BindingFlags.GetProperty, null, cellRange, null));
            }
        }
    }

    public sealed class ppColumn
    {
        private object column;
        public ppColumn(object column)
        {
            this.column = column;
        }
        public Single Width
        {
            get
            {
                return (Single)column.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, column, null);
            }
            set
            {
                object[] param = new object[] { value };
                column.GetType().InvokeMember("Width", BindingFlags.SetProperty, null, column, param);
            }
        }
        public ppCellRange Cells
        {
            get
            {
                // Cells wraps the column's cell range, which ppTable.ClearBorders uses to reach
                // all of the column's borders at once.
                return new ppCellRange(column.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, column, null));
            }
        }
    }

    public sealed class ppColumns
    {
        private object columns;
        public ppColumns(object columns)
        {
            this.columns = columns;
        }
        public ppColumn this[Int32 index]
        {
            get
            {
                // Callers index from zero and the value is shifted by one before the Item call, so
                // this[0] asks for item 1 and this[Count - 1] asks for item Count.
                object[] param = new object[] { index + 1 };
                return new ppColumn(columns.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, columns, param));
            }
        }
        public Int32 Count
        {
            get
            {
                // Count is passed through unshifted, so the valid indexer range is 0 to Count - 1.
                return (Int32)columns.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, columns, null);
            }
        }
    }

    public sealed class ppRow
    {
        private object row;
        public ppRow(object row)
        {
            this.row = row;
        }
        public Single Height
        {
            get
            {
                return (Single)row.GetType().InvokeMember("Height", BindingFlags.GetProperty, null, row, null);
            }
            set
            {
                object[] param = new object[] { value };
                row.GetType().InvokeMember("Height", BindingFlags.SetProperty, null, row, param);
            }
        }
        public ppCellRange Cells
        {
            get
            {
                return new ppCellRange(row.GetType().InvokeMember("Cells", BindingFlags.GetProperty, null, row, null));
            }
        }
    }

    public sealed class ppRows
    {
        private object rows;
        public ppRows(object rows)
        {
            this.rows = rows;
        }
        public ppRow this[Int32 index]
        {
            get
            {
                // Same zero-to-one shift as ppColumns: this[0] requests row item 1.
                object[] param = new object[] { index + 1 };
                return new ppRow(rows.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, rows, param));
            }
        }
        public Int32 Count
        {
            get
            {
                return (Int32)rows.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, rows, null);
            }
        }
    }

    public sealed class ppLineFormat
    {
        private object lineFormat;
        public ppLineFormat(object lineFormat)
        {
            this.lineFormat = lineFormat;
        }
        public LineStyle Style
        {
            get
            {
                return (LineStyle)lineFormat.GetType().InvokeMember("Style", BindingFlags.GetProperty, null, lineFormat, null);
            }
            set
            {
                object[] param = new object[] { value };
                // The LineStyle value is boxed as is, so the callee receives the enum's value.
                lineFormat.GetType().InvokeMember("Style", BindingFlags.SetProperty, null, lineFormat, param);
            }
        }
        public Boolean Visible
        {
            get
            {
                return (Boolean)lineFormat.GetType().InvokeMember("Visible", BindingFlags.GetProperty, null, lineFormat, null);
            }
            set
            {
                object[] param = new object[] { value };
                lineFormat.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, lineFormat, param);
            }
        }
    }

    public sealed class ppBorders
    {
        private object borders;
        public ppBorders(object borders)
        {
            this.borders = borders;
        }
        public ppLineFormat this[BorderType border]
        {
            get
            {
                // The border type is passed as the boxed enum value with no offset, unlike the
                // numeric indexers, which add 1.
                object[] param = new object[] { border };
                return new ppLineFormat(borders.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, borders, param));
            }
        }
    }

    public sealed class ppCell
    {
        private object cell;
        public readonly ppShape Shape;
        public readonly ppBorders Borders;
        public ppCell(object cell)
        {
            this.cell = cell;
            // Shape and Borders are both fetched at construction, so creating a ppCell makes two
            // calls; ppShape's own constructor may make more.
            this.Shape = new ppShape(cell.GetType().InvokeMember("Shape", BindingFlags.GetProperty, null, cell, null));
            this.Borders = new ppBorders(cell.GetType().InvokeMember("Borders", BindingFlags.GetProperty, null, cell, null));
        }
    }

    public sealed class ppTable
    {
        private object table;
        public readonly ppColumns Columns;
        public readonly ppRows Rows;
        public ppTable(object table)
        {
            this.table = table;
            // Columns and Rows are read once here, and their Count values are fetched fresh each
            // time they are read.
            this.Columns = new ppColumns(table.GetType().InvokeMember("Columns", BindingFlags.GetProperty, null, table, null));
            this.Rows = new ppRows(table.GetType().InvokeMember("Rows", BindingFlags.GetProperty, null, table, null));
        }
        public ppCell Cell(Int32 x, Int32 y)
        {
            // Both coordinates shift from zero-based to one-based and are passed in the given
            // order, so Cell(0, 2) calls Cell with 1 and 3.
            object[] param = new object[] { x + 1, y + 1 };
            return new ppCell(table.GetType().InvokeMember("Cell", BindingFlags.InvokeMethod, null, table, param));
        }
        /// <summary>
        /// Hides table borders column by column, going through each column's whole cell range
        /// rather than one cell at a time.
        /// </summary>
        public void ClearBorders()
        {
            // Count is read once, so the loop covers the columns present when it starts.
            var count = this.Columns.Count;
            for (var x = 0; x < count; x++)
            {
                // Each pass fetches the column through the zero-based indexer, so x = 0 reads item
                // 1, and takes the Borders of that column's cell range.
                var borders = this.Columns[x].Cells.Borders;
                // Only the first column has its Left border hidden, while Top, Bottom and Right
                // are hidden for every column; with three columns that is 1 + 3 × 3 = 10 Visible
                // sets.
                if (x == 0)
                {
                    borders[BorderType.Left].Visible = false;
                }
                borders[BorderType.Top].Visible = false;
                borders[BorderType.Bottom].Visible = false;
                borders[BorderType.Right].Visible = false;
            }
        }
    }

    public sealed class ppFillFormat
    {
        private object fillFormat;
        public ppFillFormat(object fillFormat)
        {
            this.fillFormat = fillFormat;
        }
        public FillType Type
        {
            get
            {
                // Type has only a getter here and is cast to FillType without a range check.
                return (FillType)fillFormat.GetType().InvokeMember("Type", BindingFlags.GetProperty, null, fillFormat, null);
            }
        }
        public ppColorFormat BackColor
        {
            get
            {
                return new ppColorFormat(fillFormat.GetType().InvokeMember("BackColor", BindingFlags.GetProperty, null, fillFormat, null));
            }
        }
        public ppColorFormat ForeColor
        {
            get
            {
                return new ppColorFormat(fillFormat.GetType().InvokeMember("ForeColor", BindingFlags.GetProperty, null, fillFormat, null));
            }
        }
        /// <summary>
        /// Solid takes no arguments, so null is passed as the argument array.
        /// </summary>
        public void Solid()
        {
            fillFormat.GetType().InvokeMember("Solid", BindingFlags.InvokeMethod, null, fillFormat, null);
        }
        public void UserPicture(String path)
        {
            // The path is forwarded unchanged, and nothing here checks that it names an existing
            // file.
            object[] param = new object[] { path };
            fillFormat.GetType().InvokeMember("UserPicture", BindingFlags.InvokeMethod, null, fillFormat, param);
        }
        public void UserTextured(String path)
        {
            object[] param = new object[] { path };
            fillFormat.GetType().InvokeMember("UserTextured", BindingFlags.InvokeMethod, null, fillFormat, param);
        }
        public Single Transparency
        {
            get
            {
                // Transparency must come back as a boxed Single for the unboxing cast to succeed.
                return (Single)fillFormat.GetType().InvokeMember("Transparency", BindingFlags.GetProperty, null, fillFormat, null);
            }
            set
            {
                object[] param = new object[] { value };
                fillFormat.GetType().InvokeMember("Transparency", BindingFlags.SetProperty, null, fillFormat, param);
            }
        }
        public void OneColorGradient(GradientType style, Single variant, Single degree)
        {
            // The arguments are forwarded by position in the order style, variant, degree, with
            // the GradientType boxed as is.
            object[] param = new object[] { style, variant, degree };
            fillFormat.GetType().InvokeMember("OneColorGradient", BindingFlags.InvokeMethod, null, fillFormat, param);
        }
    }
}
