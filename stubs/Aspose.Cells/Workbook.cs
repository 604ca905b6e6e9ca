// Replaces Aspose.Cells.Workbook: opens an .xls or .xlsx workbook from a stream through NPOI.
using System.IO;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Workbook
    {
        internal readonly IWorkbook _book;

        public Workbook(Stream stream)
        {
            _book = WorkbookFactory.Create(stream);
            Worksheets = new WorksheetCollection(this);
        }

        public WorksheetCollection Worksheets { get; }
    }
}
