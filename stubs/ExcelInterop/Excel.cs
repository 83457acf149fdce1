// Stand-in for the Excel interop types: only the members 098_PatronLivre calls. Excel is reached through COM
// (Activator.CreateInstance of its class id), which Mono can't do; these interfaces only let the part compile.
using System.Runtime.CompilerServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        bool Visible { get; set; }
        bool UserControl { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    public interface Workbooks
    {
        Workbook Add(object Template);
    }

    public interface Workbook
    {
        object ActiveSheet { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local);
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public interface _Worksheet
    {
        Range Cells { get; }
        Range UsedRange { get; }
    }

    public interface Range
    {
        [IndexerName("_Default")]
        object this[object RowIndex, object ColumnIndex] { get; set; }
        object HorizontalAlignment { get; set; }
        Borders Borders { get; }
    }

    public interface Borders
    {
        object LineStyle { get; set; }
        object Weight { get; set; }
    }

    public enum XlVAlign { xlVAlignCenter = -4108 }

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlBorderWeight { xlThin = 2 }

    public enum XlFileFormat { xlOpenXMLWorkbook = 51 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }
}
