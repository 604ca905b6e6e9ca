using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace LIB.Library
{
    /// <summary>
    /// Cell editors for the grid columns built from the saved layout.
    /// </summary>
    public class vRepository
    {
        public static RepositoryItemMemoEdit _rpMemoEdit()
        {
            return new RepositoryItemMemoEdit();
        }

        public static RepositoryItemCheckEdit _rpCheck()
        {
            return new RepositoryItemCheckEdit();
        }

        /// <summary>
        /// Numbers with _soLe decimal places and group separators. Example: _soLe 0 shows 1234.5 as "1,235".
        /// </summary>
        public static RepositoryItemTextEdit _rpDecimal(int _soLe)
        {
            RepositoryItemTextEdit rp = new RepositoryItemTextEdit();
            rp.DisplayFormat.FormatType = FormatType.Numeric;
            rp.DisplayFormat.FormatString = "n" + _soLe;
            return rp;
        }

        public static RepositoryItemTextEdit _maskDatetime(string _format)
        {
            RepositoryItemTextEdit rp = new RepositoryItemTextEdit();
            rp.DisplayFormat.FormatType = FormatType.DateTime;
            rp.DisplayFormat.FormatString = _format;
            return rp;
        }
    }
}
