// Replaces Aspose.Cells.Cells: the used range (MaxRow/MaxColumn, 0-based, -1 when empty) and the
// exports to a DataTable: as the text each cell shows, or as typed values (number, date, text, bool).
using System;
using System.Collections.Generic;
using System.Data;
using NPOI.SS.UserModel;

namespace Aspose.Cells
{
    public class Cells
    {
        private readonly ISheet _sheet;
        private readonly DataFormatter _formatter = new DataFormatter();
        private readonly IFormulaEvaluator _evaluator;

        internal Cells(ISheet sheet)
        {
            _sheet = sheet;
            _evaluator = sheet.Workbook.GetCreationHelper().CreateFormulaEvaluator();
        }

        public int MaxRow => _sheet.PhysicalNumberOfRows == 0 ? -1 : _sheet.LastRowNum;

        public int MaxColumn
        {
            get
            {
                int max = -1;
                for (int r = _sheet.FirstRowNum; r <= _sheet.LastRowNum; r++)
                {
                    IRow row = _sheet.GetRow(r);
                    if (row != null && row.LastCellNum - 1 > max) max = row.LastCellNum - 1;
                }
                return max;
            }
        }

        public DataTable ExportDataTableAsString(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return _export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, true);
        }

        public DataTable ExportDataTable(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName)
        {
            return _export(firstRow, firstColumn, totalRows, totalColumns, exportColumnName, false);
        }

        private DataTable _export(int firstRow, int firstColumn, int totalRows, int totalColumns, bool exportColumnName, bool asString)
        {
            var table = new DataTable();
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int c = 0; c < totalColumns; c++)
            {
                string name = exportColumnName ? _text(firstRow, firstColumn + c) : "";
                if (name == "") name = "Column" + (c + 1);
                string unique = name;
                for (int n = 1; names.Contains(unique); n++) unique = name + n;
                names.Add(unique);
                table.Columns.Add(unique, asString ? typeof(string) : typeof(object));
            }
            int start = exportColumnName ? firstRow + 1 : firstRow;
            for (int r = start; r < firstRow + totalRows; r++)
            {
                DataRow row = table.NewRow();
                for (int c = 0; c < totalColumns; c++)
                {
                    object v = asString ? _text(r, firstColumn + c) : _value(r, firstColumn + c);
                    row[c] = v == null || (v is string s && s == "") ? DBNull.Value : v;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private ICell _cell(int r, int c)
        {
            return _sheet.GetRow(r)?.GetCell(c);
        }

        private string _text(int r, int c)
        {
            ICell cell = _cell(r, c);
            return cell == null ? "" : _formatter.FormatCellValue(cell, _evaluator);
        }

        private object _value(int r, int c)
        {
            ICell cell = _cell(r, c);
            if (cell == null) return null;
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    return DateUtil.IsCellDateFormatted(cell) ? (object)cell.DateCellValue : cell.NumericCellValue;
                case CellType.Boolean:
                    return cell.BooleanCellValue;
                case CellType.String:
                    return cell.StringCellValue;
                default:
                    return null;
            }
        }
    }
}
