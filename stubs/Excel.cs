// Stand-in for the Excel workbook library of the grid's maker (Infragistics.Excel).
// Written from how the exporter calls it; the workbook is kept in an NPOI HSSF workbook, which writes the .xls (BIFF8) file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Infragistics.Excel
{
	#region Enums

	/// <summary>
	/// How the colours of a workbook reach its palette: Serialized puts each colour into the palette, over the standard
	/// colours from the last one down (the nearest colour once all 56 are taken); StandardPalette takes the nearest
	/// colour of the standard palette.
	/// </summary>
	public enum WorkbookPaletteMode
	{
		Serialized,
		StandardPalette
	}

	public enum ExcelDefaultableBoolean
	{
		Default,
		True,
		False
	}

	public enum FillPatternStyle
	{
		None,
		Solid
	}

	public enum CellBorderLineStyle
	{
		None,
		Thin
	}

	public enum HorizontalCellAlignment
	{
		General,
		Left,
		Center,
		Right
	}

	public enum VerticalCellAlignment
	{
		Top,
		Center,
		Bottom
	}

	public enum FontUnderlineStyle
	{
		None,
		Single
	}

	#endregion // Enums

	#region Workbook

	/// <summary>
	/// An Excel workbook.
	/// </summary>
	public class Workbook
	{
		private HSSFWorkbook hssfWorkbook = new HSSFWorkbook();
		private Hashtable styles = new Hashtable();
		private Hashtable fonts = new Hashtable();
		private short nextPaletteIndex = 0x3F;
		private HashSet<short> usedPaletteIndexes = new HashSet<short>();

		/// <summary>
		/// Creates an empty workbook.
		/// </summary>
		public Workbook(WorkbookPaletteMode paletteMode)
		{
			this.PaletteMode = paletteMode;
			this.Worksheets = new WorksheetCollection(this);
		}

		public WorkbookPaletteMode PaletteMode { get; }

		public WorksheetCollection Worksheets { get; }

		/// <summary>
		/// The active worksheet: the first one added, until another is set.
		/// </summary>
		public Worksheet ActiveWorksheet { get; private set; }

		/// <summary>
		/// Adds a worksheet to the workbook; the first one becomes the active worksheet.
		/// </summary>
		internal Worksheet AddWorksheet(string name)
		{
			Worksheet worksheet = new Worksheet(this, this.hssfWorkbook.CreateSheet(name));

			if (this.ActiveWorksheet == null)
			{
				this.ActiveWorksheet = worksheet;
			}

			return worksheet;
		}

		public IWorksheetCellFormat CreateNewWorksheetCellFormat()
		{
			return new WorksheetCellFormat(null);
		}

		public IWorkbookFont CreateNewWorkbookFont()
		{
			return new WorkbookFont();
		}

		internal HSSFWorkbook HssfWorkbook
		{
			get
			{
				return this.hssfWorkbook;
			}
		}

		/// <summary>
		/// The cell style of a format, one per distinct format; a date with no number format of its own is shown as a date.
		/// </summary>
		internal ICellStyle GetCellStyle(WorksheetCellFormat format, bool isDate)
		{
			string formatString = format.FormatString ?? (isDate ? "m/d/yy" : null);
			string key = format.Key + "|" + formatString;
			ICellStyle style = (ICellStyle)this.styles[key];

			if (style == null)
			{
				style = this.hssfWorkbook.CreateCellStyle();

				if (format.FillPattern == FillPatternStyle.Solid)
				{
					style.FillPattern = FillPattern.SolidForeground;
					style.FillForegroundColor = this.GetColorIndex(format.FillPatternForegroundColor);
				}

				style.BorderLeft = (BorderStyle)format.LeftBorderStyle;
				style.BorderRight = (BorderStyle)format.RightBorderStyle;
				style.BorderTop = (BorderStyle)format.TopBorderStyle;
				style.BorderBottom = (BorderStyle)format.BottomBorderStyle;
				style.LeftBorderColor = this.GetColorIndex(format.LeftBorderColor);
				style.RightBorderColor = this.GetColorIndex(format.RightBorderColor);
				style.TopBorderColor = this.GetColorIndex(format.TopBorderColor);
				style.BottomBorderColor = this.GetColorIndex(format.BottomBorderColor);
				style.Alignment = (HorizontalAlignment)format.Alignment;
				style.VerticalAlignment = (VerticalAlignment)format.VerticalAlignment;
				style.WrapText = format.WrapText == ExcelDefaultableBoolean.True;

				if (formatString != null)
				{
					style.DataFormat = this.hssfWorkbook.CreateDataFormat().GetFormat(formatString);
				}

				WorkbookFont font = (WorkbookFont)format.Font;

				if (font.Key != new WorkbookFont().Key)
				{
					style.SetFont(this.GetFont(font));
				}

				this.styles[key] = style;
			}

			return style;
		}

		private IFont GetFont(WorkbookFont workbookFont)
		{
			IFont font = (IFont)this.fonts[workbookFont.Key];

			if (font == null)
			{
				font = this.hssfWorkbook.CreateFont();

				if (workbookFont.Name != null)
				{
					font.FontName = workbookFont.Name;
				}

				if (workbookFont.Height > 0)
				{
					font.FontHeight = workbookFont.Height;
				}

				if (!workbookFont.Color.IsEmpty)
				{
					font.Color = this.GetColorIndex(workbookFont.Color);
				}

				font.IsBold = workbookFont.Bold == ExcelDefaultableBoolean.True;
				font.IsItalic = workbookFont.Italic == ExcelDefaultableBoolean.True;
				font.IsStrikeout = workbookFont.Strikeout == ExcelDefaultableBoolean.True;
				font.Underline = (FontUnderlineType)workbookFont.UnderlineStyle;

				this.fonts[workbookFont.Key] = font;
			}

			return font;
		}

		private short GetColorIndex(Color color)
		{
			if (color.IsEmpty)
			{
				return HSSFColor.Automatic.Index;
			}

			HSSFPalette palette = this.hssfWorkbook.GetCustomPalette();
			HSSFColor found = palette.FindColor(color.R, color.G, color.B);

			// a new colour never takes the entry of a colour already handed out
			while (found == null && this.usedPaletteIndexes.Contains(this.nextPaletteIndex))
			{
				this.nextPaletteIndex--;
			}

			if (found == null && this.PaletteMode == WorkbookPaletteMode.Serialized && this.nextPaletteIndex >= 0x08)
			{
				palette.SetColorAtIndex(this.nextPaletteIndex, color.R, color.G, color.B);
				found = palette.GetColor(this.nextPaletteIndex--);
			}

			found = found ?? palette.FindSimilarColor(color.R, color.G, color.B);
			this.usedPaletteIndexes.Add(found.Indexed);
			return found.Indexed;
		}
	}

	/// <summary>
	/// The worksheets of a workbook.
	/// </summary>
	public class WorksheetCollection
	{
		private Workbook workbook;

		internal WorksheetCollection(Workbook workbook)
		{
			this.workbook = workbook;
		}

		/// <summary>
		/// Adds a worksheet; the first one added becomes the active worksheet.
		/// </summary>
		public Worksheet Add(string name)
		{
			return this.workbook.AddWorksheet(name);
		}
	}

	/// <summary>
	/// Writes a workbook as an Excel 97-2003 (.xls) file.
	/// </summary>
	public static class BIFF8Writer
	{
		public static void WriteWorkbookToFile(Workbook workbook, string fileName)
		{
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				workbook.HssfWorkbook.Write(stream);
			}
		}
	}

	#endregion // Workbook

	#region Worksheet

	/// <summary>
	/// A worksheet of a workbook.
	/// </summary>
	public class Worksheet
	{
		private Dictionary<long, WorksheetCell> cells = new Dictionary<long, WorksheetCell>();

		internal Worksheet(Workbook workbook, ISheet sheet)
		{
			this.Workbook = workbook;
			this.Sheet = sheet;
			this.Rows = new WorksheetRowCollection(this);
			this.Columns = new WorksheetColumnCollection(this);
			this.MergedCellsRegions = new WorksheetMergedCellsRegionCollection(sheet);
		}

		public Workbook Workbook { get; }

		public WorksheetRowCollection Rows { get; }

		public WorksheetColumnCollection Columns { get; }

		public WorksheetMergedCellsRegionCollection MergedCellsRegions { get; }

		internal ISheet Sheet { get; }

		/// <summary>
		/// The indexes of the columns whose width has been set.
		/// </summary>
		internal HashSet<int> ColumnsWithWidth { get; } = new HashSet<int>();

		/// <summary>
		/// The indexes of the rows whose height has been set.
		/// </summary>
		internal HashSet<int> RowsWithHeight { get; } = new HashSet<int>();

		internal WorksheetCell GetCell(IRow row, int columnIndex)
		{
			long key = ((long)row.RowNum << 8) + columnIndex;
			WorksheetCell cell;

			if (!this.cells.TryGetValue(key, out cell))
			{
				cell = new WorksheetCell(this, row.GetCell(columnIndex) ?? row.CreateCell(columnIndex));
				this.cells.Add(key, cell);
			}

			return cell;
		}
	}

	/// <summary>
	/// The rows of a worksheet, by 0-based index.
	/// </summary>
	public class WorksheetRowCollection
	{
		private Worksheet worksheet;

		internal WorksheetRowCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public WorksheetRow this[int index]
		{
			get
			{
				return new WorksheetRow(this.worksheet, this.worksheet.Sheet.GetRow(index) ?? this.worksheet.Sheet.CreateRow(index));
			}
		}
	}

	/// <summary>
	/// A row of a worksheet.
	/// </summary>
	public class WorksheetRow
	{
		private Worksheet worksheet;
		private IRow row;

		internal WorksheetRow(Worksheet worksheet, IRow row)
		{
			this.worksheet = worksheet;
			this.row = row;
			this.Cells = new WorksheetCellCollection(worksheet, row);
		}

		public WorksheetCellCollection Cells { get; }

		/// <summary>
		/// The outline (grouping) level of the row.
		/// </summary>
		public int OutlineLevel
		{
			set
			{
				// Excel keeps at most seven outline levels
				value = Math.Min(value, 7);

				while (this.row.OutlineLevel < value)
				{
					this.worksheet.Sheet.GroupRow(this.row.RowNum, this.row.RowNum);
				}

				while (this.row.OutlineLevel > value)
				{
					this.worksheet.Sheet.UngroupRow(this.row.RowNum, this.row.RowNum);
				}
			}
		}

		/// <summary>
		/// False when the row is collapsed into its outline group (hidden).
		/// </summary>
		public bool Expanded
		{
			set
			{
				this.row.ZeroHeight = !value;
			}
		}

		/// <summary>
		/// The height of the row in twips; -1 while nothing has set it.
		/// </summary>
		public int Height
		{
			get
			{
				return this.worksheet.RowsWithHeight.Contains(this.row.RowNum) ? this.row.Height : -1;
			}
			set
			{
				this.worksheet.RowsWithHeight.Add(this.row.RowNum);
				this.row.Height = (short)value;
			}
		}
	}

	/// <summary>
	/// The columns of a worksheet, by 0-based index.
	/// </summary>
	public class WorksheetColumnCollection
	{
		private Worksheet worksheet;

		internal WorksheetColumnCollection(Worksheet worksheet)
		{
			this.worksheet = worksheet;
		}

		public WorksheetColumn this[int index]
		{
			get
			{
				return new WorksheetColumn(this.worksheet, index);
			}
		}
	}

	/// <summary>
	/// A column of a worksheet.
	/// </summary>
	public class WorksheetColumn
	{
		private Worksheet worksheet;
		private int index;

		internal WorksheetColumn(Worksheet worksheet, int index)
		{
			this.worksheet = worksheet;
			this.index = index;
		}

		/// <summary>
		/// The width of the column in 256ths of the width of a character (at most 255 characters); -1 while nothing has set it.
		/// </summary>
		public int Width
		{
			get
			{
				return this.worksheet.ColumnsWithWidth.Contains(this.index) ? this.worksheet.Sheet.GetColumnWidth(this.index) : -1;
			}
			set
			{
				this.worksheet.ColumnsWithWidth.Add(this.index);
				this.worksheet.Sheet.SetColumnWidth(this.index, Math.Min(value, 255 * 256));
			}
		}
	}

	/// <summary>
	/// The merged regions of a worksheet.
	/// </summary>
	public class WorksheetMergedCellsRegionCollection
	{
		private ISheet sheet;

		internal WorksheetMergedCellsRegionCollection(ISheet sheet)
		{
			this.sheet = sheet;
		}

		public void Add(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			this.sheet.AddMergedRegion(new CellRangeAddress(firstRow, lastRow, firstColumn, lastColumn));
		}

		public bool IsOverlappingWithMergedRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			for (int i = 0; i < this.sheet.NumMergedRegions; i++)
			{
				CellRangeAddress region = this.sheet.GetMergedRegion(i);

				if (region.FirstRow <= lastRow && firstRow <= region.LastRow && region.FirstColumn <= lastColumn && firstColumn <= region.LastColumn)
				{
					return true;
				}
			}

			return false;
		}
	}

	#endregion // Worksheet

	#region Cells

	/// <summary>
	/// The cells of a worksheet row, by 0-based column index.
	/// </summary>
	public class WorksheetCellCollection
	{
		private Worksheet worksheet;
		private IRow row;

		internal WorksheetCellCollection(Worksheet worksheet, IRow row)
		{
			this.worksheet = worksheet;
			this.row = row;
		}

		public WorksheetCell this[int index]
		{
			get
			{
				return this.worksheet.GetCell(this.row, index);
			}
		}
	}

	/// <summary>
	/// A cell of a worksheet.
	/// </summary>
	public class WorksheetCell
	{
		private Worksheet worksheet;
		private ICell cell;
		private object value;
		private WorksheetCellFormat cellFormat;

		internal WorksheetCell(Worksheet worksheet, ICell cell)
		{
			this.worksheet = worksheet;
			this.cell = cell;
			this.cellFormat = new WorksheetCellFormat(this);
		}

		/// <summary>
		/// The value of the cell: numbers stay numbers, dates dates, booleans booleans, and anything else its text.
		/// </summary>
		public object Value
		{
			set
			{
				this.value = value;

				if (value == null)
				{
					this.cell.SetCellType(CellType.Blank);
				}
				else if (value is DateTime)
				{
					this.cell.SetCellValue((DateTime)value);
				}
				else if (value is bool)
				{
					this.cell.SetCellValue((bool)value);
				}
				else if (value is string || !WorksheetCell.IsCellTypeSupported(value.GetType()))
				{
					this.cell.SetCellValue(value.ToString());
				}
				else
				{
					this.cell.SetCellValue(Convert.ToDouble(value));
				}

				this.ApplyFormat();
			}
		}

		public IWorksheetCellFormat CellFormat
		{
			get
			{
				return this.cellFormat;
			}
		}

		/// <summary>
		/// Returns true for the types a cell holds as they are: numbers, text, dates and booleans.
		/// </summary>
		public static bool IsCellTypeSupported(Type type)
		{
			return type == typeof(string) || type == typeof(DateTime) || type == typeof(bool) || type == typeof(decimal)
				|| (type.IsPrimitive && type != typeof(char) && type != typeof(IntPtr) && type != typeof(UIntPtr));
		}

		internal void ApplyFormat()
		{
			this.cell.CellStyle = this.worksheet.Workbook.GetCellStyle(this.cellFormat, this.value is DateTime);
		}
	}

	#endregion // Cells

	#region Formats

	/// <summary>
	/// The format of a cell.
	/// </summary>
	public interface IWorksheetCellFormat
	{
		Color FillPatternForegroundColor { get; set; }
		FillPatternStyle FillPattern { get; set; }
		Color LeftBorderColor { get; set; }
		Color RightBorderColor { get; set; }
		Color TopBorderColor { get; set; }
		Color BottomBorderColor { get; set; }
		CellBorderLineStyle LeftBorderStyle { get; set; }
		CellBorderLineStyle RightBorderStyle { get; set; }
		CellBorderLineStyle TopBorderStyle { get; set; }
		CellBorderLineStyle BottomBorderStyle { get; set; }
		IWorkbookFont Font { get; }
		HorizontalCellAlignment Alignment { get; set; }
		VerticalCellAlignment VerticalAlignment { get; set; }
		ExcelDefaultableBoolean WrapText { get; set; }
		string FormatString { get; set; }

		/// <summary>
		/// Takes every property of another format.
		/// </summary>
		void SetFormatting(IWorksheetCellFormat source);
	}

	/// <summary>
	/// A font of a workbook.
	/// </summary>
	public interface IWorkbookFont
	{
		string Name { get; set; }

		/// <summary>
		/// The height of the font in twips (20ths of a point).
		/// </summary>
		int Height { get; set; }
		Color Color { get; set; }
		ExcelDefaultableBoolean Bold { get; set; }
		ExcelDefaultableBoolean Italic { get; set; }
		ExcelDefaultableBoolean Strikeout { get; set; }
		FontUnderlineStyle UnderlineStyle { get; set; }

		/// <summary>
		/// Takes every property of another font.
		/// </summary>
		void SetFontFormatting(IWorkbookFont source);
	}

	internal class WorksheetCellFormat : IWorksheetCellFormat
	{
		private WorksheetCell owner;
		private WorkbookFont font = new WorkbookFont();

		internal WorksheetCellFormat(WorksheetCell owner)
		{
			this.owner = owner;
			this.VerticalAlignment = VerticalCellAlignment.Bottom;
		}

		public Color FillPatternForegroundColor { get; set; }
		public FillPatternStyle FillPattern { get; set; }
		public Color LeftBorderColor { get; set; }
		public Color RightBorderColor { get; set; }
		public Color TopBorderColor { get; set; }
		public Color BottomBorderColor { get; set; }
		public CellBorderLineStyle LeftBorderStyle { get; set; }
		public CellBorderLineStyle RightBorderStyle { get; set; }
		public CellBorderLineStyle TopBorderStyle { get; set; }
		public CellBorderLineStyle BottomBorderStyle { get; set; }
		public HorizontalCellAlignment Alignment { get; set; }
		public VerticalCellAlignment VerticalAlignment { get; set; }
		public ExcelDefaultableBoolean WrapText { get; set; }
		public string FormatString { get; set; }

		public IWorkbookFont Font
		{
			get
			{
				return this.font;
			}
		}

		internal string Key
		{
			get
			{
				return string.Join("|", this.FillPatternForegroundColor.ToArgb(), this.FillPattern, this.LeftBorderColor.ToArgb(), this.RightBorderColor.ToArgb(),
					this.TopBorderColor.ToArgb(), this.BottomBorderColor.ToArgb(), this.LeftBorderStyle, this.RightBorderStyle, this.TopBorderStyle,
					this.BottomBorderStyle, this.Alignment, this.VerticalAlignment, this.WrapText, this.font.Key);
			}
		}

		public void SetFormatting(IWorksheetCellFormat source)
		{
			this.FillPatternForegroundColor = source.FillPatternForegroundColor;
			this.FillPattern = source.FillPattern;
			this.LeftBorderColor = source.LeftBorderColor;
			this.RightBorderColor = source.RightBorderColor;
			this.TopBorderColor = source.TopBorderColor;
			this.BottomBorderColor = source.BottomBorderColor;
			this.LeftBorderStyle = source.LeftBorderStyle;
			this.RightBorderStyle = source.RightBorderStyle;
			this.TopBorderStyle = source.TopBorderStyle;
			this.BottomBorderStyle = source.BottomBorderStyle;
			this.Alignment = source.Alignment;
			this.VerticalAlignment = source.VerticalAlignment;
			this.WrapText = source.WrapText;
			this.FormatString = source.FormatString;
			this.font.SetFontFormatting(source.Font);

			if (this.owner != null)
			{
				this.owner.ApplyFormat();
			}
		}
	}

	internal class WorkbookFont : IWorkbookFont
	{
		public string Name { get; set; }
		public int Height { get; set; }
		public Color Color { get; set; }
		public ExcelDefaultableBoolean Bold { get; set; }
		public ExcelDefaultableBoolean Italic { get; set; }
		public ExcelDefaultableBoolean Strikeout { get; set; }
		public FontUnderlineStyle UnderlineStyle { get; set; }

		internal string Key
		{
			get
			{
				return string.Join("|", this.Name, this.Height, this.Color.ToArgb(), this.Bold, this.Italic, this.Strikeout, this.UnderlineStyle);
			}
		}

		public void SetFontFormatting(IWorkbookFont source)
		{
			this.Name = source.Name;
			this.Height = source.Height;
			this.Color = source.Color;
			this.Bold = source.Bold;
			this.Italic = source.Italic;
			this.Strikeout = source.Strikeout;
			this.UnderlineStyle = source.UnderlineStyle;
		}
	}

	#endregion // Formats
}
