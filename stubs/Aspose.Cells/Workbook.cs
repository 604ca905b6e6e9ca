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
            // NPOI closes the stream it reads; Aspose leaves the caller's stream open.
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            _book = WorkbookFactory.Create(copy);
            Worksheets = new WorksheetCollection(this);
        }

        public WorksheetCollection Worksheets { get; }
    }
}
