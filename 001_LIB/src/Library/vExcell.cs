using System.Data;
using System.IO;
using Aspose.Cells;

namespace LIB.Library
{
    public class vExcell
    {
        /// <summary>
        /// The 0-based index of the first row (from the top) of the sheet that has a cell showing
        /// exactly the text (spaces around it ignored); 0 when no cell does, or the workbook or
        /// sheet can't be read. The file may be held open by the caller.
        /// </summary>
        public static int _getIndexRowByText(string sPathFile, int sheet, string text)
        {
            try
            {
                using (var fs = new FileStream(sPathFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var wb = new Workbook(fs);
                    var sh = wb.Worksheets[sheet];
                    DataTable dta = sh.Cells.ExportDataTableAsString(0, 0, sh.Cells.MaxRow + 1, sh.Cells.MaxColumn + 1, false);
                    for (int r = 0; r < dta.Rows.Count; r++)
                        foreach (object cell in dta.Rows[r].ItemArray)
                            if (cell.ToString().Trim() == vString._getValueToString(text))
                                return r;
                }
            }
            catch { }
            return 0;
        }
    }
}
