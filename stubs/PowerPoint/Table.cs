// Stands in for PowerPoint's tables (see Application.cs): rows and columns of cells, each cell a text
// box with its four borders; a column's or row's cells together answer for their borders.
using System;
using System.Collections.Generic;

namespace PowerPoint
{
	public sealed class Table
	{
		private readonly Cell[,] cells;
		private readonly Columns columns;
		private readonly Rows rows;

		internal Table(int numRows, int numColumns, float width, float height)
		{
			this.cells = new Cell[numRows, numColumns];
			for (int r = 0; r < numRows; r++)
				for (int c = 0; c < numColumns; c++)
					this.cells[r, c] = new Cell();
			this.columns = new Columns(this, numColumns, width / numColumns);
			this.rows = new Rows(this, numRows, height / numRows);
		}

		public Columns Columns
		{
			get { return this.columns; }
		}

		public Rows Rows
		{
			get { return this.rows; }
		}

		/// <summary>
		/// The cell in row and column (1 for the first).
		/// </summary>
		public Cell Cell(int row, int column)
		{
			// Out-of-range indexes throw ArgumentOutOfRangeException here, naming row even for a
			// bad column; PowerPoint raises a COMException instead.
			if (row < 1 || row > this.cells.GetLength(0) || column < 1 || column > this.cells.GetLength(1))
				throw new ArgumentOutOfRangeException("row");
			return this.cells[row - 1, column - 1];
		}

		internal CellRange GetCells(int row, int column)
		{
			List<Cell> cells = new List<Cell>();
			for (int r = 0; r < this.cells.GetLength(0); r++)
				for (int c = 0; c < this.cells.GetLength(1); c++)
					if (r == row || c == column)
						cells.Add(this.cells[r, c]);
			return new CellRange(cells);
		}
	}

	public sealed class Columns
	{
		private readonly List<Column> list = new List<Column>();

		internal Columns(Table table, int count, float width)
		{
			for (int c = 0; c < count; c++)
				this.list.Add(new Column(table, c, width));
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public Column Item(int index)
		{
			return Items.Get(this.list, index);
		}
	}

	public sealed class Column
	{
		private readonly Table table;
		private readonly int index;
		private float width;

		internal Column(Table table, int index, float width)
		{
			this.table = table;
			this.index = index;
			this.width = width;
		}

		public float Width
		{
			get { return this.width; }
			set { this.width = value; }
		}

		public CellRange Cells
		{
			get { return this.table.GetCells(-1, this.index); }
		}
	}

	public sealed class Rows
	{
		private readonly List<Row> list = new List<Row>();

		internal Rows(Table table, int count, float height)
		{
			for (int r = 0; r < count; r++)
				this.list.Add(new Row(table, r, height));
		}

		public int Count
		{
			get { return this.list.Count; }
		}

		public Row Item(int index)
		{
			return Items.Get(this.list, index);
		}
	}

	public sealed class Row
	{
		private readonly Table table;
		private readonly int index;
		private float height;

		internal Row(Table table, int index, float height)
		{
			this.table = table;
			this.index = index;
			this.height = height;
		}

		public float Height
		{
			get { return this.height; }
			set { this.height = value; }
		}

		public CellRange Cells
		{
			get { return this.table.GetCells(this.index, -1); }
		}
	}

	public sealed class CellRange
	{
		private readonly List<Cell> cells;

		internal CellRange(List<Cell> cells)
		{
			this.cells = cells;
		}

		public Borders Borders
		{
			get
			{
				List<Borders> borders = new List<Borders>();
				foreach (Cell cell in this.cells)
					borders.Add(cell.Borders);
				return new Borders(borders);
			}
		}
	}

	public sealed class Cell
	{
		private readonly Shape shape = new Shape(ShapeKind.TextBox, 0, 0, 0, 0);
		private readonly Borders borders = new Borders(null);

		internal Cell()
		{
			this.shape.textFrame = new TextFrame(this.shape);
		}

		public Shape Shape
		{
			get { return this.shape; }
		}

		public Borders Borders
		{
			get { return this.borders; }
		}
	}

	/// <summary>
	/// A cell's borders, or those of several cells together (what is set is set on each).
	/// </summary>
	public sealed class Borders
	{
		private readonly Dictionary<int, LineFormat> lines = new Dictionary<int, LineFormat>();
		private readonly List<Borders> members;

		internal Borders(List<Borders> members)
		{
			this.members = members;
		}

		/// <summary>
		/// The border (the host's number: 1 top, 2 left, 3 bottom, 4 right).
		/// </summary>
		public LineFormat Item(object borderType)
		{
			int type = Convert.ToInt32(borderType);
			if (this.members != null)
				return new LineFormat(this.members.ConvertAll(delegate(Borders b) { return b.Item(type); }));
			LineFormat line;
			if (!this.lines.TryGetValue(type, out line))
				this.lines[type] = line = new LineFormat(null);
			return line;
		}
	}

	/// <summary>
	/// A line: its style (the host's number, 1 single) and whether it shows.
	/// </summary>
	public sealed class LineFormat
	{
		private readonly List<LineFormat> members;
		private int style = 1;
		private bool visible = true;

		internal LineFormat(List<LineFormat> members)
		{
			this.members = members;
		}

		public object Style
		{
			get { return this.members != null && this.members.Count > 0 ? this.members[0].Style : this.style; }
			set
			{
				this.style = Convert.ToInt32(value);
				if (this.members != null)
					foreach (LineFormat line in this.members)
						line.Style = value;
			}
		}

		public bool Visible
		{
			get { return this.members != null && this.members.Count > 0 ? this.members[0].Visible : this.visible; }
			set
			{
				this.visible = value;
				if (this.members != null)
					foreach (LineFormat line in this.members)
						line.Visible = value;
			}
		}
	}
}
