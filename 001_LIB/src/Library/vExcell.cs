using System.IO;
using NPOI.SS.UserModel;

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
                    IWorkbook wb = WorkbookFactory.Create(fs);
                    ISheet sh = wb.GetSheetAt(sheet);
                    var formatter = new DataFormatter();
                    var evaluator = wb.GetCreationHelper().CreateFormulaEvaluator();
                    for (int r = sh.FirstRowNum; r <= sh.LastRowNum; r++)
                    {
                        IRow row = sh.GetRow(r);
                        if (row == null) continue;
                        foreach (ICell cell in row)
                            if (formatter.FormatCellValue(cell, evaluator).Trim() == vString._getValueToString(text))
                                return r;
                    }
                }
            }
            catch { }
            return 0;
        }
    }
}
