// Stand-in for Excel, a host program that cannot run here. It holds only the members that
// src/ calls, and hands the real work to ClosedXML: Open loads the workbook, Value2 writes cells,
// SaveAs writes the .xlsx and Close disposes it.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform { xlWindows = 2 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class Application : _Application
    {
    }

    // Holds Application's members, as in Excel's own interop, so that one can be named Application.
    public class _Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public _Application Application => this;

        // The stand-in has no window of its own; libuser32.so answers with this process for it.
        public int Hwnd => 0;
    }

    public class Workbooks
    {
        public Workbook Open(object Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return new Workbook(new XLWorkbook((string)Filename));
        }
    }

    public class Workbook
    {
        readonly XLWorkbook book;

        internal Workbook(XLWorkbook book)
        {
            this.book = book;
            Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            book.SaveAs((string)Filename);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            book.Dispose();
        }
    }

    public class Sheets
    {
        readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        // Throws for a name the workbook lacks, as Excel does.
        public object this[object Index] => new Worksheet(book.Worksheet((string)Index));
    }

    public class Worksheet
    {
        internal Worksheet(IXLWorksheet sheet)
        {
            Range = new SheetRanges(sheet);
        }

        public SheetRanges Range { get; }

        public Range get_Range(object Cell1, object Cell2) => Range[Cell1, Cell2];
    }

    // Gives Worksheet.Range["A1", "B2"] its indexer.
    public class SheetRanges
    {
        readonly IXLWorksheet sheet;

        internal SheetRanges(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        // As in Excel, the range spans both corners in whichever order they are given.
        public Range this[object Cell1, object Cell2]
        {
            get
            {
                IXLAddress first = sheet.Cell((string)Cell1).Address, last = sheet.Cell((string)Cell2).Address;
                return new Range(sheet.Range(System.Math.Min(first.RowNumber, last.RowNumber), System.Math.Min(first.ColumnNumber, last.ColumnNumber),
                    System.Math.Max(first.RowNumber, last.RowNumber), System.Math.Max(first.ColumnNumber, last.ColumnNumber)));
            }
        }
    }

    public class Range
    {
        readonly IXLRange cells;

        internal Range(IXLRange cells)
        {
            this.cells = cells;
        }

        // Writes a string[,] from the range's top-left cell, within the range; null entries leave
        // their cells as they are, and cells of the range beyond the array get #N/A, as in Excel.
        public object Value2
        {
            set
            {
                string[,] values = (string[,])value;
                for (int r = 0; r < cells.RowCount(); r++)
                    for (int c = 0; c < cells.ColumnCount(); c++)
                        if (r >= values.GetLength(0) || c >= values.GetLength(1))
                            cells.Cell(r + 1, c + 1).FormulaA1 = "NA()";
                        else if (values[r, c] != null)
                            cells.Cell(r + 1, c + 1).Value = values[r, c];
            }
        }
    }
}
