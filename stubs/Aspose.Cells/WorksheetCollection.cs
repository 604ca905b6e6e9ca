// Replaces Aspose.Cells.WorksheetCollection: the sheets of a workbook by index.
namespace Aspose.Cells
{
    public class WorksheetCollection
    {
        private readonly Workbook _wb;

        internal WorksheetCollection(Workbook wb) { _wb = wb; }

        public Worksheet this[int index] => new Worksheet(_wb._book.GetSheetAt(index));

        public int Count => _wb._book.NumberOfSheets;
    }
}
