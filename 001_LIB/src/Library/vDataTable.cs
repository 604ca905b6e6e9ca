/*
 * Loads Excel worksheets into DataTables through Aspose.Cells, and converts between DataTables and
 * typed lists through reflection. The readers find a start row, either from marker text located by
 * vExcell._getIndexRowByText or from a fixed number. They export from that row to the last used
 * row and keep only rows whose key column has text. Several readers first copy the file to a
 * temporary folder, so a file held by another program can still be read. If that copy fails and
 * the file is open, they show a message and return an empty table. The list converters match
 * public properties to column names and parse each cell's text according to the property type.
 * Most failures are swallowed: a reader then returns the table it has so far or null, and a
 * converter leaves the property at its default. Every member is static and no state is shared, so
 * calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Aspose.Cells;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace LIB.Library
{
    public class vDataTable
    {
        /// <summary>
        /// Builds one column per public property of T, as listed by TypeDescriptor, and one row per
        /// item, in list order.
        /// </summary>
        public static DataTable _convertToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Reads the first worksheet from its top row, using the first row as column names, and
        /// keeps only rows whose "ten" column has text. The file is read in place, without the
        /// temporary copy used by the other readers.
        /// </summary>
        public static DataTable _createDataTableToFileExCellSMS(string sPathFile)
        {
            // The stream is opened before the try, so a missing or locked file throws straight to
            // the caller.
            FileStream fs = new FileStream(sPathFile, FileMode.Open);
            DataTable dta = new DataTable();
            try
            {
                const int sheet = 0;
                var wb = new Workbook(fs);
                var sh1 = wb.Worksheets[sheet];
                // The constant sheet also serves as the start row. With it at 0, the row count is
                // MaxRow - (0 - 1) = MaxRow + 1, which covers every row from 0 to the last used
                // one. MaxColumn + 4 exports four columns past the last used one.
                dta = sh1.Cells.ExportDataTableAsString(sheet, 0, sh1.Cells.MaxRow - (sheet - 1), sh1.Cells.MaxColumn + 4, true);
                try
                {
                    // The catch returns the unfiltered export if there is no "ten" column, because
                    // Field throws, or if no row has text in it, because CopyToDataTable throws on
                    // an empty result.
                    dta = dta.AsEnumerable().Where(row => row.Field<string>("ten") != null && row.Field<string>("ten").Length > 0).CopyToDataTable();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    fs.Close();
                    return dta;
                }
            }
            catch (Exception ex)
            {
                fs.Close();
                // A loading error is passed on to the caller after the stream is closed.
                throw ex;
            }
            return dta;
        }

        /// <summary>
        /// Creates a fresh T per row through its parameterless constructor and fills each writable
        /// property whose name equals a column name. Each assignment has its own try, so a cell
        /// that fails to parse leaves that property at its constructor default, and the row is
        /// still returned.
        /// </summary>
        public static List<T> _convertDataTableToList<T>(DataTable dt, T objT)
        {
            // List.Contains compares names exactly, so a property "Name" is not matched by a
            // column "name".
            List<string> columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

            PropertyInfo[] _pInfo = typeof(T).GetProperties();
            var propertyInfos = _pInfo.Where(p => columnNames.Contains(p.Name) && p.CanWrite).ToList();
            // Select is lazy: rows are converted only when ToList runs, so an exception from
            // Activator.CreateInstance, such as a type with no parameterless constructor, surfaces
            // there.
            var o = dt.AsEnumerable().Select(row =>
            {
                objT = Activator.CreateInstance<T>();
                foreach (PropertyInfo pro in propertyInfos)
                {
                    if (columnNames.Contains(pro.Name))
                    {
                        try
                        {
                            PropertyInfo p = objT.GetType().GetProperty(pro.Name);
                            // A DBNull cell becomes an empty string through ToString, so empty and
                            // missing cells follow the same path.
                            string sVal = row[pro.Name].ToString();
                            // The switch uses the short type name, so a Nullable of any type
                            // reports "Nullable`1" and takes the Int32 branch.
                            switch (p.PropertyType.Name)
                            {
                                case "String":
                                    try
                                    {
                                        p.SetValue(objT, vString._getValueToString(sVal), null);
                                    }
                                    catch { }
                                    break;
                                case "Boolean":
                                    try
                                    {
                                        // "x" or " X " counts as true after trimming and
                                        // upper-casing, and blank text counts as false. Any other
                                        // text goes to NumberUtils._attemptConvertBool.
                                        if (sVal.Trim().ToUpper() == "X")
                                            p.SetValue(objT, true, null);
                                        else
                                        {
                                            if (sVal.Trim().Length == 0)
                                                p.SetValue(objT, false, null);
                                            else
                                                p.SetValue(objT, NumberUtils._attemptConvertBool(sVal), null);
                                        }
                                    }
                                    catch { }
                                    break;
                                case "Single":
                                    try
                                    {
                                        p.SetValue(objT, NumberUtils._attemptConvertFloat(sVal), null);
                                    }
                                    catch { }
                                    break;
                                case "Decimal":
                                    try
                                    {
                                        // Both '.' and ',' are stripped before parsing, so "1.234"
                                        // and "1,234" both become 1234, and "12,50" becomes 1250.
                                        // Digits after a separator are not kept as a fraction.
                                        p.SetValue(objT, NumberUtils._attemptConvertDecimal(sVal.Replace(".", "").Replace(",", "")), null);
                                    }
                                    catch { }
                                    break;
                                // Nullable`1 and Int32 share one chain: integer first, then
                                // decimal, then date. Each step runs only when the step before it
                                // throws, either in the conversion or in SetValue when the value's
                                // type does not fit the property. A DateTime? property therefore
                                // reaches the date step after the two number attempts fail.
                                case "Nullable`1":
                                case "Int32":
                                    try
                                    {
                                        p.SetValue(objT, NumberUtils._attemptConvertInt(sVal.Replace(".", "").Replace(",", "")), null);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            p.SetValue(objT, NumberUtils._attemptConvertDecimal(sVal.Replace(".", "").Replace(",", "")), null);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                // Text of exactly 10 characters goes to
                                                // vDateTime.Convert_DDMMYYY; text of any other
                                                // length goes to Convert.ToDateTime, which parses
                                                // with the current culture.
                                                if (vString._getValueToString(sVal).Length == 10)
                                                    p.SetValue(objT, vDateTime.Convert_DDMMYYY(vString._getValueToString(sVal)), null);
                                                else
                                                    p.SetValue(objT, Convert.ToDateTime(vString._getValueToString(sVal)), null);
                                            }
                                            catch { }
                                        }
                                    }
                                    break;
                                case "DateTime":
                                    try
                                    {
                                        // Same length rule as the date fallback above: 10
                                        // characters go to vDateTime.Convert_DDMMYYY, and anything
                                        // else is parsed by Convert.ToDateTime.
                                        if (vString._getValueToString(sVal).Length == 10)
                                            p.SetValue(objT, vDateTime.Convert_DDMMYYY(vString._getValueToString(sVal)), null);
                                        else
                                            p.SetValue(objT, Convert.ToDateTime(vString._getValueToString(sVal)), null);
                                    }
                                    catch { }
                                    break;
                                // Any other property type is given an empty string. For a property
                                // that is not a string, SetValue throws, the catch swallows it,
                                // and the property keeps its default.
                                default:
                                    try
                                    {
                                        p.SetValue(objT, "", null);
                                    }
                                    catch { }
                                    break;
                            }
                        }
                        catch { }
                    }
                }
                return objT;
            });
            return o.ToList();
        }

        /// <summary>
        /// Uses the same mapping as _convertDataTableToList, with different number handling.
        /// Decimal text keeps its separators. An empty cell sets a Nullable or Int32 property to
        /// null. The decimal fallback uses NumberUtils._attemptConvertDecimalFromExcel.
        /// </summary>
        public static List<T> _convertDataTableToListDecimal<T>(DataTable dt, T objT)
        {
            List<string> columnNames = dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();

            PropertyInfo[] _pInfo = typeof(T).GetProperties();
            var propertyInfos = _pInfo.Where(p => columnNames.Contains(p.Name) && p.CanWrite).ToList();
            var o = dt.AsEnumerable().Select(row =>
            {
                objT = Activator.CreateInstance<T>();
                foreach (PropertyInfo pro in propertyInfos)
                {
                    if (columnNames.Contains(pro.Name))
                    {
                        try
                        {
                            PropertyInfo p = objT.GetType().GetProperty(pro.Name);
                            string sVal = row[pro.Name].ToString();
                            switch (p.PropertyType.Name)
                            {
                                case "String":
                                    try
                                    {
                                        p.SetValue(objT, vString._getValueToString(sVal), null);
                                    }
                                    catch { }
                                    break;
                                case "Boolean":
                                    try
                                    {
                                        if (sVal.Trim().ToUpper() == "X")
                                            p.SetValue(objT, true, null);
                                        else
                                        {
                                            if (sVal.Trim().Length == 0)
                                                p.SetValue(objT, false, null);
                                            else
                                                p.SetValue(objT, NumberUtils._attemptConvertBool(sVal), null);
                                        }
                                    }
                                    catch { }
                                    break;
                                case "Single":
                                    try
                                    {
                                        p.SetValue(objT, NumberUtils._attemptConvertFloat(sVal), null);
                                    }
                                    catch { }
                                    break;
                                case "Decimal":
                                    try
                                    {
                                        // Unlike the other converter, '.' and ',' are left in
                                        // place, so how separators are read depends on
                                        // NumberUtils._attemptConvertDecimal.
                                        p.SetValue(objT, NumberUtils._attemptConvertDecimal(sVal), null);
                                    }
                                    catch { }
                                    break;
                                case "Nullable`1":
                                case "Int32":
                                    try
                                    {
                                        // Empty text, which includes DBNull cells, sets null
                                        // instead of parsing, so a Nullable property is cleared
                                        // rather than left at a parsed value.
                                        if (sVal == "")
                                            p.SetValue(objT, null, null);
                                        else
                                            p.SetValue(objT, NumberUtils._attemptConvertInt(sVal), null);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            if (sVal == "")
                                                p.SetValue(objT, null, null);
                                            else
                                                p.SetValue(objT, NumberUtils._attemptConvertDecimalFromExcel(sVal), null);
                                        }
                                        catch
                                        {
                                            try
                                            {
                                                // Last fallback, with the same 10-character rule as
                                                // the DateTime branch.
                                                if (vString._getValueToString(sVal).Length == 10)
                                                    p.SetValue(objT, vDateTime.Convert_DDMMYYY(vString._getValueToString(sVal)), null);
                                                else
                                                    p.SetValue(objT, Convert.ToDateTime(vString._getValueToString(sVal)), null);
                                            }
                                            catch { }
                                        }
                                    }
                                    break;
                                case "DateTime":
                                    try
                                    {
                                        if (vString._getValueToString(sVal).Length == 10)
                                            p.SetValue(objT, vDateTime.Convert_DDMMYYY(vString._getValueToString(sVal)), null);
                                        else
                                            p.SetValue(objT, Convert.ToDateTime(vString._getValueToString(sVal)), null);
                                    }
                                    catch { }
                                    break;
                                // As in the other converter, assigning "" to a property that is
                                // not a string throws and is swallowed, so the property keeps its
                                // default.
                                default:
                                    try
                                    {
                                        p.SetValue(objT, "", null);
                                    }
                                    catch { }
                                    break;
                            }
                        }
                        catch { }
                    }
                }
                return objT;
            });
            return o.ToList();
        }


        /// <summary>
        /// Reads the first worksheet from a temporary copy of the file. It finds the start row from
        /// marker text, exports from there as strings, then filters on the first of several name
        /// columns that exists and has data. It returns an empty table if the file is open and
        /// cannot be copied, and the table read so far on any other error.
        /// </summary>
        public static DataTable _createDataTableToFileExCell(string sPathFile)
        {
            FileStream fs = null;
            DataTable dta = new DataTable();
            DataTable dtaNew = new DataTable();
            try
            {
                //https://stackoverflow.com/questions/11012523/copy-a-file-using-workingdir-but-without-copying-sub-folders-c-sharp
                string _pathFileTemp = Files._getPathTemptLogs(DateTime.Now, "CreateDataTableToFileExCell");
                FileInfo fileInfo = new FileInfo(sPathFile);
                string sPath = _pathFileTemp + "\\" + Guid.NewGuid().ToString().Substring(0, 10) + "_" + fileInfo.Name;
                sPath = Files._copyFile(sPathFile, sPath);
                // An empty path from Files._copyFile means the copy failed. The source is then
                // read in place only when Files._isOpenFile reports it is not open; otherwise a
                // message tells the user to close the file, and an empty table is returned.
                if (sPath == "")
                {
                    if (Files._isOpenFile(sPathFile, ref fs))
                    {
                        Publib._showError("File \"" + sPathFile + "\" đang mở.\r\nVui lòng đóng file trước khi thực hiện!", "Thông báo");
                        return dta;
                    }
                    else
                    {
                        sPath = sPathFile;
                    }
                }

                if (sPath != "")
                {
                    fs = new FileStream(sPath, FileMode.Open);
                    // A result of 0 from _getIndexRowByText is treated as not found. If "STT" is
                    // found at index 5, export starts at 7. Otherwise, "1" found at 5 gives 6.
                    // Otherwise, "(1)" found at 5 gives 6.
                    int iRowStarts = vExcell._getIndexRowByText(sPath, 0, "STT");
                    if (iRowStarts == 0)
                    {
                        iRowStarts = vExcell._getIndexRowByText(sPath, 0, "1");
                        if (iRowStarts == 0)
                            iRowStarts = vExcell._getIndexRowByText(sPath, 0, "(1)") + 1;
                        else
                            iRowStarts = iRowStarts + 1; // thêm 1 dòng
                    }
                    else
                    {
                        iRowStarts = iRowStarts + 2; // Cộng 2 dòng trống
                    }
                    // When "(1)" is also missing, 0 + 1 = 1 here, and the start is forced to row
                    // 4.
                    if (iRowStarts == 1)
                        iRowStarts = 4; // ép cứng dòng bắt đầu lấy

                    var wb = new Workbook(fs);
                    var sh1 = wb.Worksheets[0];
                    // The count MaxRow - (iRowStarts - 1) covers iRowStarts through MaxRow: with
                    // MaxRow 50 and a start of 7, that is 44 rows. The first exported row supplies
                    // the column names used by the filters below.
                    dta = sh1.Cells.ExportDataTableAsString(iRowStarts, 0, sh1.Cells.MaxRow - (iRowStarts - 1), sh1.Cells.MaxColumn + 4, true);
                    try
                    {
                        // Tries C_NAME, then HoTen, then Name, then C_GOODS_NAME. An attempt fails
                        // when its column is absent or when no row has text in it, because
                        // CopyToDataTable throws on an empty result. If all four fail, the
                        // unfiltered export is returned.
                        dta = dta.AsEnumerable().Where(row => row.Field<string>("C_NAME") != null && row.Field<string>("C_NAME").Length > 0).CopyToDataTable();
                        fs.Close();
                    }
                    catch
                    {
                        try
                        {
                            dta = dta.AsEnumerable().Where(row => row.Field<string>("HoTen") != null && row.Field<string>("HoTen").Length > 0).CopyToDataTable();
                            fs.Close();
                        }
                        catch
                        {
                            try
                            {
                                dta = dta.AsEnumerable().Where(row => row.Field<string>("Name") != null && row.Field<string>("Name").Length > 0).CopyToDataTable();
                                fs.Close();
                            }
                            catch
                            {
                                try
                                {
                                    dta = dta.AsEnumerable().Where(row => row.Field<string>("C_GOODS_NAME") != null && row.Field<string>("C_GOODS_NAME").Length > 0).CopyToDataTable();
                                    fs.Close();
                                }
                                catch { fs.Close(); }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure in copying, locating or loading ends here. The stream is closed if
                // it was opened, and dta is returned: still empty if the export had not run.
                if (fs != null) { fs.Close(); }
                return dta;
            }
            return dta;
        }

        /// <summary>
        /// Reads the given sheet, using the row where _columNameStart is found as the header row
        /// with no offset. It trims the header names and keeps rows whose _columnWhere column has
        /// text. It makes the same temporary copy and open-file check as the single-argument
        /// overload, returns null if loading fails, and returns the unfiltered export if filtering
        /// fails.
        /// </summary>
        public static DataTable _createDataTableToFileExCell(string sPathFile, int sheet, string _columNameStart, string _columnWhere)
        {
            FileStream fs = null;
            DataTable dta = new DataTable();
            try
            {
                //https://stackoverflow.com/questions/11012523/copy-a-file-using-workingdir-but-without-copying-sub-folders-c-sharp
                string _pathFileTemp = Files._getPathTemptLogs(DateTime.Now, "CreateDataTableToFileExCell");
                FileInfo fileInfo = new FileInfo(sPathFile);
                string sPath = _pathFileTemp + "\\" + Guid.NewGuid().ToString().Substring(0, 10) + "_" + fileInfo.Name;
                sPath = Files._copyFile(sPathFile, sPath);
                if (sPath == "")
                {
                    if (Files._isOpenFile(sPathFile, ref fs))
                    {
                        Publib._showError("File \"" + sPathFile + "\" đang mở.\r\nVui lòng đóng file trước khi thực hiện!", "Thông báo");
                        return dta;
                    }
                    else
                    {
                        sPath = sPathFile;
                    }
                }

                if (sPath != "")
                {
                    fs = new FileStream(sPath, FileMode.Open);
                    // The found index is used directly, so the marker row itself becomes the
                    // header row. If the marker is not found, 0 is returned and export starts at
                    // the first row.
                    int iRowStarts = vExcell._getIndexRowByText(sPath, sheet, _columNameStart);

                    var wb = new Workbook(fs);
                    var sh1 = wb.Worksheets[sheet];
                    dta = sh1.Cells.ExportDataTableAsString(iRowStarts, 0, sh1.Cells.MaxRow - (iRowStarts - 1), sh1.Cells.MaxColumn + 4, true);
                    try
                    {
                        foreach (DataColumn item in dta.Columns)
                        {
                            // Trimming lets a header cell such as " Name " match a _columnWhere of
                            // "Name". It must happen before the filter, because the filter looks
                            // the column up by its exact name.
                            item.ColumnName = item.ColumnName.Trim();
                        }
                        // If _columnWhere names no column, or no row has text in it, the catch
                        // returns the trimmed but unfiltered table.
                        dta = dta.AsEnumerable().Where(row => row.Field<string>(_columnWhere) != null && row.Field<string>(_columnWhere).Length > 0).CopyToDataTable();
                        // The stream is closed before File.Delete below, because a FileStream
                        // opened with FileMode.Open and the default sharing keeps the file from
                        // being deleted.
                        if (fs != null) { fs.Close(); }
                    }
                    catch
                    {
                        if (fs != null) { fs.Close(); }
                        // This early return skips the File.Delete step below.
                        return dta;
                    }
                    try
                    {
                        // Deletes the file that was read from sPath; any error is ignored.
                        File.Delete(sPath);
                    }
                    catch { }

                }
            }
            catch
            {
                if(fs !=null) { fs.Close(); }    
                // Unlike the filtering failure above, a failure in copying or loading returns
                // null, so callers must check for null.
                return null;
            }
            return dta;
        }

        /// <summary>
        /// Reads a sheet without treating any row as headers. It drops the first exported row,
        /// which is the marker row. It names the columns by position from dtaMau and keeps rows
        /// whose _columnWhere column has text. It uses the same temporary copy and open-file check
        /// as the other readers. An exception is shown to the user, and null is returned.
        /// </summary>
        public static DataTable _createDataTableExcelElectric(string sPathFile, int sheet, string _columNameStart, string _columnWhere)
        {
            FileStream fs = null;
            // dtaMau is only a list of target names; it never receives rows. Order matters: the
            // i-th exported column takes the i-th name, so a sheet whose columns are shifted gets
            // wrong names without any error.
            DataTable dtaMau = new DataTable();
            dtaMau.Columns.Add("itemNo", typeof(string));
            dtaMau.Columns.Add("group", typeof(string));
            dtaMau.Columns.Add("buyerCode", typeof(string));
            dtaMau.Columns.Add("buyerName", typeof(string));
            dtaMau.Columns.Add("buyerAddress", typeof(string));
            dtaMau.Columns.Add("buyerPhone", typeof(string));
            dtaMau.Columns.Add("buyerEmail", typeof(string));
            dtaMau.Columns.Add("buyerTaxCode", typeof(string));
            dtaMau.Columns.Add("buyerIdType", typeof(string));
            dtaMau.Columns.Add("buyerIdNo", typeof(string));
            dtaMau.Columns.Add("buyerLegalName", typeof(string));
            dtaMau.Columns.Add("payMethod", typeof(string));
            dtaMau.Columns.Add("payStatus", typeof(string));
            dtaMau.Columns.Add("currencyCode", typeof(string));
            dtaMau.Columns.Add("selection", typeof(string));
            dtaMau.Columns.Add("itemCode", typeof(string));
            dtaMau.Columns.Add("itemName", typeof(string));
            dtaMau.Columns.Add("itemNote", typeof(string));
            dtaMau.Columns.Add("batchNo", typeof(string));
            dtaMau.Columns.Add("expDate", typeof(string));
            dtaMau.Columns.Add("itemUnit", typeof(string));
            dtaMau.Columns.Add("itemQuantity", typeof(string));
            dtaMau.Columns.Add("itemPrice", typeof(string));
            dtaMau.Columns.Add("amountBeforeTax", typeof(string));
            dtaMau.Columns.Add("taxPercentag", typeof(string));
            dtaMau.Columns.Add("meterName", typeof(string));
            dtaMau.Columns.Add("previousIndex", typeof(string));
            dtaMau.Columns.Add("currentIndex", typeof(string));
            dtaMau.Columns.Add("factor", typeof(string));
            dtaMau.Columns.Add("amount", typeof(string));
            dtaMau.Columns.Add("startDate", typeof(string));
            dtaMau.Columns.Add("endDate", typeof(string));
            dtaMau.Columns.Add("buyerCodeRePlay", typeof(string));
            dtaMau.Columns.Add("clockCode", typeof(string));
            dtaMau.Columns.Add("peopleNum", typeof(string));
            dtaMau.Columns.Add("pointNum", typeof(string));

            DataTable dta = new DataTable();
            try
            {
                //https://stackoverflow.com/questions/11012523/copy-a-file-using-workingdir-but-without-copying-sub-folders-c-sharp
                string _pathFileTemp = Files._getPathTemptLogs(DateTime.Now, "CreateDataTableToFileExCell");
                FileInfo fileInfo = new FileInfo(sPathFile);
                string sPath = _pathFileTemp + "\\" + Guid.NewGuid().ToString().Substring(0, 10) + "_" + fileInfo.Name;
                sPath = Files._copyFile(sPathFile, sPath);
                if (sPath == "")
                {
                    if (Files._isOpenFile(sPathFile, ref fs))
                    {
                        Publib._showError("File \"" + sPathFile + "\" đang mở.\r\nVui lòng đóng file trước khi thực hiện!", "Thông báo");
                        return dta;
                    }
                    else
                    {
                        sPath = sPathFile;
                    }
                }

                if (sPath != "")
                {
                    fs = new FileStream(sPath, FileMode.Open);
                    int iRowStarts = vExcell._getIndexRowByText(sPath, sheet, _columNameStart);
                    var wb = new Workbook(fs);
                    var sh1 = wb.Worksheets[sheet];
                    // Passing false keeps the sheet's header text as data, so the header text
                    // lands in the first row and the columns carry generated names until they are
                    // renamed below.
                    dta = sh1.Cells.ExportDataTable(iRowStarts, 0, sh1.Cells.MaxRow - (iRowStarts - 1), sh1.Cells.MaxColumn + 4, false);
                    try
                    {
                        // Export starts at the marker row found by _getIndexRowByText, so this
                        // removes that marker row from the data.
                        dta.Rows[0].Delete();
                        for (int i = 0; i < dta.Columns.Count; i++)
                        {
                            // Columns past the 36 template names keep their generated names. For
                            // example, MaxColumn 39 exports 43 columns, and indexes 36 to 42 are
                            // not renamed.
                            if (i < dtaMau.Columns.Count)
                                dta.Columns[i].ColumnName = dtaMau.Columns[i].ColumnName;
                        }
                        // _columnWhere must be one of the template names, such as "buyerCode";
                        // otherwise Field throws, and the catch returns the renamed but unfiltered
                        // table.
                        dta = dta.AsEnumerable().Where(row => row.Field<string>(_columnWhere) != null && row.Field<string>(_columnWhere).Length > 0).CopyToDataTable();
                        if (fs != null) { fs.Close(); }
                    }
                    catch
                    {
                        if (fs != null) { fs.Close(); }
                        return dta;
                    }
                    try
                    {
                        File.Delete(sPath);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                // The exception is shown through Publib._showError before the stream is closed and
                // null is returned.
                Publib._showError(ex);
                if (fs != null) { fs.Close(); }
                return null;
            }
            return dta;
        }


        /// <summary>
        /// Follows the same steps as _createDataTableExcelElectric, but with a 24-name template in
        /// a different order. buyerTaxCode follows buyerAddress, there is no group of buyer ID
        /// fields, and amountTax, environmentProtection and totalPayment are added.
        /// </summary>
        public static DataTable _createDataTableExcelElectricSolviVel(string sPathFile, int sheet, string _columNameStart, string _columnWhere)
        {
            FileStream fs = null;
            // The template order must match the sheet's column layout, because names are assigned
            // by position only.
            DataTable dtaMau = new DataTable();
            dtaMau.Columns.Add("itemNo", typeof(string));
            dtaMau.Columns.Add("group", typeof(string));
            dtaMau.Columns.Add("buyerCode", typeof(string));
            dtaMau.Columns.Add("buyerName", typeof(string));
            dtaMau.Columns.Add("buyerAddress", typeof(string));
            dtaMau.Columns.Add("buyerTaxCode", typeof(string));
            dtaMau.Columns.Add("buyerPhone", typeof(string));
            dtaMau.Columns.Add("buyerEmail", typeof(string));
            dtaMau.Columns.Add("payMethod", typeof(string));
            dtaMau.Columns.Add("currencyCode", typeof(string));
            dtaMau.Columns.Add("itemCode", typeof(string));
            dtaMau.Columns.Add("itemName", typeof(string));
            dtaMau.Columns.Add("itemUnit", typeof(string));
            dtaMau.Columns.Add("previousIndex", typeof(string));
            dtaMau.Columns.Add("currentIndex", typeof(string));
            dtaMau.Columns.Add("itemQuantity", typeof(string));
            dtaMau.Columns.Add("itemPrice", typeof(string));
            dtaMau.Columns.Add("amountBeforeTax", typeof(string));
            dtaMau.Columns.Add("taxPercentag", typeof(string));
            dtaMau.Columns.Add("amountTax", typeof(string));
            dtaMau.Columns.Add("environmentProtection", typeof(string));
            dtaMau.Columns.Add("totalPayment", typeof(string));
            dtaMau.Columns.Add("startDate", typeof(string));
            dtaMau.Columns.Add("endDate", typeof(string));
            DataTable dta = new DataTable();
            try
            {
                //https://stackoverflow.com/questions/11012523/copy-a-file-using-workingdir-but-without-copying-sub-folders-c-sharp
                string _pathFileTemp = Files._getPathTemptLogs(DateTime.Now, "CreateDataTableToFileExCell");
                FileInfo fileInfo = new FileInfo(sPathFile);
                string sPath = _pathFileTemp + "\\" + Guid.NewGuid().ToString().Substring(0, 10) + "_" + fileInfo.Name;
                sPath = Files._copyFile(sPathFile, sPath);
                if (sPath == "")
                {
                    if (Files._isOpenFile(sPathFile, ref fs))
                    {
                        Publib._showError("File \"" + sPathFile + "\" đang mở.\r\nVui lòng đóng file trước khi thực hiện!", "Thông báo");
                        return dta;
                    }
                    else
                    {
                        sPath = sPathFile;
                    }
                }

                if (sPath != "")
                {
                    fs = new FileStream(sPath, FileMode.Open);
                    int iRowStarts = vExcell._getIndexRowByText(sPath, sheet, _columNameStart);
                    var wb = new Workbook(fs);
                    var sh1 = wb.Worksheets[sheet];
                    dta = sh1.Cells.ExportDataTable(iRowStarts, 0, sh1.Cells.MaxRow - (iRowStarts - 1), sh1.Cells.MaxColumn + 4, false);
                    try
                    {
                        dta.Rows[0].Delete();
                        for (int i = 0; i < dta.Columns.Count; i++)
                        {
                            // Only the first 24 exported columns are renamed; any later ones keep
                            // their generated names.
                            if (i < dtaMau.Columns.Count)
                                dta.Columns[i].ColumnName = dtaMau.Columns[i].ColumnName;
                        }
                        // If _columnWhere is not one of the 24 template names, Field throws, and
                        // the renamed but unfiltered table is returned.
                        dta = dta.AsEnumerable().Where(row => row.Field<string>(_columnWhere) != null && row.Field<string>(_columnWhere).Length > 0).CopyToDataTable();
                        if (fs != null) { fs.Close(); }
                    }
                    catch
                    {
                        if (fs != null) { fs.Close(); }
                        return dta;
                    }
                    try
                    {
                        // Runs after the stream is closed, so the file is not held open; any error
                        // is ignored.
                        File.Delete(sPath);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                Publib._showError(ex);
                if (fs != null) { fs.Close(); }
                return null;
            }
            return dta;
        }


        // Bỏ không lấy dòng,cột phía sau
        public static DataTable _createDataTableToFileExCell(string sPathFile, int _intRowStart, string _columName)
        {
            // The stream is opened in place before the try, with no temporary copy, so a file
            // locked by another program throws to the caller.
            FileStream fs = new FileStream(sPathFile, FileMode.Open);
            DataTable dta = new DataTable();
            try
            {
                var wb = new Workbook(fs);
                var sh1 = wb.Worksheets[0];
                // The start row is used as given. For example, _intRowStart 3 with MaxRow 20
                // exports 18 rows, and row 3 supplies the column names.
                dta = sh1.Cells.ExportDataTableAsString(_intRowStart, 0, sh1.Cells.MaxRow - (_intRowStart - 1), sh1.Cells.MaxColumn + 4, true);
                try
                {
                    // An empty column name skips filtering and returns every exported row. A name
                    // that matches no column, or no non-empty rows, falls into the catch and also
                    // returns the unfiltered table.
                    if (vString._getValueToString(_columName) != "")
                    {
                        dta = dta.AsEnumerable().Where(row => row.Field<string>(_columName) != null && row.Field<string>(_columName).Length > 0).CopyToDataTable();
                    }
                    fs.Close();
                }
                catch
                {
                    fs.Close();
                    return dta;
                }
            }
            catch
            {
                fs.Close();
                return dta;
            }
            return dta;
        }

        // Bỏ không lấy dòng,cột phía sau
        public static DataTable _createDataTableToFileExCell(string sPathFile, int IndexSheet)
        {
            // The file is opened in place on sPathFile before the try, so open errors reach the
            // caller.
            FileStream fs = new FileStream(sPathFile, FileMode.Open);
            DataTable dta = new DataTable();
            try
            {
                // The start row is fixed: 3 is not 0, so the else branch makes it 4, and row 4 of
                // the chosen sheet supplies the column names.
                int iRowStarts = 3;
                if (iRowStarts == 0)
                    iRowStarts = 4;
                else
                    iRowStarts = iRowStarts + 1;
                var wb = new Workbook(fs);
                var sh1 = wb.Worksheets[IndexSheet];
                dta = sh1.Cells.ExportDataTableAsString(iRowStarts, 0, sh1.Cells.MaxRow - (iRowStarts - 1), sh1.Cells.MaxColumn + 4, true);
                try
                {
                    // Tries C_NAME, then HoTen, then Name, then C_RECEIPTS_NO. The last attempt
                    // has no catch of its own, so its failure goes to the outer catch, which
                    // returns the unfiltered export.
                    dta = dta.AsEnumerable().Where(row => row.Field<string>("C_NAME") != null && row.Field<string>("C_NAME").Length > 0).CopyToDataTable();
                    fs.Close();
                }
                catch
                {
                    try
                    {
                        dta = dta.AsEnumerable().Where(row => row.Field<string>("HoTen") != null && row.Field<string>("HoTen").Length > 0).CopyToDataTable();
                        fs.Close();
                    }
                    catch
                    {
                        try
                        {
                            dta = dta.AsEnumerable().Where(row => row.Field<string>("Name") != null && row.Field<string>("Name").Length > 0).CopyToDataTable();
                            fs.Close();
                        }
                        catch
                        {
                            dta = dta.AsEnumerable().Where(row => row.Field<string>("C_RECEIPTS_NO") != null && row.Field<string>("C_RECEIPTS_NO").Length > 0).CopyToDataTable();
                            fs.Close();
                        }
                    }
                }
                // On success, Close can run twice; closing a FileStream that is already closed has
                // no effect.
                fs.Close();
            }
            catch
            {
                fs.Close();
                return dta;
            }
            return dta;
        }

        /// <summary>
        /// Builds the same table as _convertToDataTable: one column per property, with Nullable
        /// types unwrapped to their underlying types, and null values stored as DBNull.
        /// </summary>
        public static DataTable _convertListToDataTable<T>(IList<T> data)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable();
            foreach (PropertyDescriptor prop in properties)
                table.Columns.Add(prop.Name, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
            foreach (T item in data)
            {
                DataRow row = table.NewRow();
                foreach (PropertyDescriptor prop in properties)
                    row[prop.Name] = prop.GetValue(item) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// Names the table listName. Columns take each property's declared type as is, without the
        /// Nullable unwrapping done by the other overloads. Rows are filled from one object array,
        /// in property order.
        /// </summary>
        public static DataTable _convertListToDataTable<T>(IList<T> data, string listName)
        {
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(T));
            DataTable table = new DataTable(listName);
            for (int i = 0; i < props.Count; i++)
            {
                PropertyDescriptor prop = props[i];
                table.Columns.Add(prop.Name, prop.PropertyType);
            }
            // One buffer is reused for every item; its length equals the number of properties, so
            // values line up with the columns by index.
            object[] values = new object[props.Count];
            foreach (T item in data)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = props[i].GetValue(item);
                }
                // Rows.Add copies the array's values into the new row, which lets the same array
                // be refilled for the next item.
                table.Rows.Add(values);
            }
            return table;
        }

        /// <summary>
        /// Finds the header row on the first worksheet and passes its index back through
        /// _intRowStart. It then exports from that row a single row of 100 columns, with the first
        /// row used as column names, so the caller gets the header names along with the row to read
        /// from.
        /// </summary>
        public static DataTable _getHeaderToFileExCell(string sPathFile, ref int _intRowStart, string _columnNameStart)
        {
            // The stream is opened before the try, so a missing or locked file throws to the
            // caller.
            FileStream fs = new FileStream(sPathFile, FileMode.Open);
            DataTable dta = new DataTable();
            try
            {
                // A given marker is used as found, with no offset, like the sheet and marker
                // overload of _createDataTableToFileExCell.
                if (vString._getValueToString(_columnNameStart) != "")
                {
                    // _intRowStart is assigned before the workbook loads, so the caller receives
                    // the computed index even if the export then fails.
                    _intRowStart = vExcell._getIndexRowByText(sPathFile, 0, _columnNameStart);
                }
                else
                {
                    // Fallback order: "STT" found gives its index plus 2. Otherwise "(1)", and if
                    // that is missing "C1", gives its index plus 1. If none is found, the row is
                    // 4. For example, "C1" found at index 6 gives 7.
                    _intRowStart = vExcell._getIndexRowByText(sPathFile, 0, "STT");
                    if (_intRowStart == 0)
                    {
                        _intRowStart = vExcell._getIndexRowByText(sPathFile, 0, "(1)");
                        if (_intRowStart == 0)
                            _intRowStart = vExcell._getIndexRowByText(sPathFile, 0, "C1");
                        if (_intRowStart == 0)
                            _intRowStart = 4; // ép cứng dòng bắt đầu lấy
                        else
                            _intRowStart = _intRowStart + 1; // thêm 1 dòng
                    }
                    else
                    {
                        _intRowStart = _intRowStart + 2; // Cộng 2 dòng trống
                    }
                }

                var wb = new Workbook(fs);
                var sh1 = wb.Worksheets[0];
                // The width is fixed at 100 columns, whatever the sheet's MaxColumn is.
                dta = sh1.Cells.ExportDataTableAsString(_intRowStart, 0, 1, 100, true);

                fs.Close();
            }
            catch
            {
                // Returns an empty table unless the export had already finished before the
                // failure.
                fs.Close();
                return dta;
            }
            return dta;
        }
    }
}
