// Replaces Aspose.Cells.Worksheet: a sheet and its cells.
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal Worksheet(ISheet sheet)
        {
            Cells = new Cells(sheet);
        }

        public Cells Cells { get; }
    }
}
