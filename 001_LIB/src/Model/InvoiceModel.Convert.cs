/*
 * InvoiceModel extends the MySQL invoice entity, and this part adds conversion and cloning
 * helpers. _modelToEntities copies every invoice column shown onto a caller-supplied SQL Server
 * invoice entity and hands back that same object. Identifiers and text columns go through the
 * LIB.Library helper _getValueToString. Dates, amounts and flags are assigned directly. Clone and
 * _cloneList produce shallow copies, so a list of invoices can be duplicated before editing
 * without changing the source list itself.
 */
using System;
using System.Collections.Generic;
using LIB.Library;
namespace LIB.Model
{
    public partial class InvoiceModel : LIB.Database.MySql.mysql_t_ihd_invoice, ICloneable
    {
        #region Convert
        /// <summary>
        /// Fills the target passed in as _in in place rather than creating one, so any other
        /// reference the caller holds to that entity sees the new values. Neither argument is
        /// checked, so a null _item or _in throws NullReferenceException on the first assignment.
        /// Direct assignments compile only while the source and target property types stay
        /// assignable, so a type change in either entity shows up here at build time.
        /// </summary>
        public static LIB.Database.SqlServer.mssql_t_ihd_invoice _modelToEntities(InvoiceModel _item,LIB.Database.SqlServer.mssql_t_ihd_invoice _in)
        {
            // Keys and text columns from here on pass through _getValueToString. Each line reads
            // one property of _item and writes the property of the same name on _in, so the order
            // of lines does not matter.
            _in.PK_INVOICE = _item.PK_INVOICE._getValueToString();
            _in.FK_ACCOUNT = _item.FK_ACCOUNT._getValueToString();
            _in.FK_INVOICE_ID = _item.FK_INVOICE_ID._getValueToString();
            _in.FK_ORIGINAL_INVOICE_ID = _item.FK_ORIGINAL_INVOICE_ID._getValueToString();
            _in.FK_FORM_RELEASE = _item.FK_FORM_RELEASE._getValueToString();
            _in.FK_USER = _item.FK_USER._getValueToString();
            _in.FK_USER_DELETE = _item.FK_USER_DELETE._getValueToString();
            _in.FK_APPROVER = _item.FK_APPROVER._getValueToString();
            _in.FK_CUSTOMER = _item.FK_CUSTOMER._getValueToString();
            _in.C_TAX_CODE = _item.C_TAX_CODE._getValueToString();
            _in.C_USER_DEPARTMENT = _item.C_USER_DEPARTMENT._getValueToString();
            _in.C_DEPARTMENT_MEDICAL_EXAMINATION = _item.C_DEPARTMENT_MEDICAL_EXAMINATION._getValueToString();
            _in.C_CUSTOMER_CODE = _item.C_CUSTOMER_CODE._getValueToString();
            _in.C_CUSTOMER_NAME = _item.C_CUSTOMER_NAME._getValueToString();
            _in.C_CUSTOMER_TYPE = _item.C_CUSTOMER_TYPE._getValueToString();
            _in.C_CUSTOMER_OBJECT = _item.C_CUSTOMER_OBJECT._getValueToString();
            _in.C_FREE_REDUCED = _item.C_FREE_REDUCED._getValueToString();
            _in.C_MONTH = _item.C_MONTH._getValueToString();
            // The period bounds are assigned without conversion, so their values reach the target
            // unchanged.
            _in.C_FROM_DATE = _item.C_FROM_DATE;
            _in.C_TO_DATE = _item.C_TO_DATE;
            _in.C_YEAR = _item.C_YEAR._getValueToString();
            _in.C_CONTACT_NAME = _item.C_CONTACT_NAME._getValueToString();
            _in.C_CONTACT_MOBILE = _item.C_CONTACT_MOBILE._getValueToString();
            _in.C_CONTACT_EMAIL = _item.C_CONTACT_EMAIL._getValueToString();
            _in.C_CONTACT_ADRESS = _item.C_CONTACT_ADRESS._getValueToString();
            _in.C_PLACES_EXPORT_INV_CODE = _item.C_PLACES_EXPORT_INV_CODE._getValueToString();
            _in.C_PLACES_EXPORT_INV_NAME = _item.C_PLACES_EXPORT_INV_NAME._getValueToString();
            _in.C_ACCOUNT_NUMBER = _item.C_ACCOUNT_NUMBER._getValueToString();
            _in.C_BANK_NUMBER = _item.C_BANK_NUMBER._getValueToString();
            _in.C_CLOCK_CODE = _item.C_CLOCK_CODE._getValueToString();
            _in.C_PEOPLE_NUM = _item.C_PEOPLE_NUM._getValueToString();
            _in.C_POINT_NUM = _item.C_POINT_NUM._getValueToString();
            // The invoice date is assigned as is, so a missing value stays missing in the target.
            _in.C_INVOICE_DATE = _item.C_INVOICE_DATE;
            // This is the only column given a default. For example, a model whose C_CREATE_DATE is
            // null produces a target stamped with the local time at the moment of conversion, so
            // this method never leaves the target's creation date empty.
            _in.C_CREATE_DATE = (_item.C_CREATE_DATE.HasValue) ? _item.C_CREATE_DATE.Value : DateTime.Now;
            _in.C_DELETE_DATE = _item.C_DELETE_DATE;
            _in.C_LOT_INVOICE = _item.C_LOT_INVOICE._getValueToString();
            // The invoice number and its temporary counterpart are assigned directly, without the
            // string helper used for the surrounding text columns.
            _in.C_INVOICE_NUMBER = _item.C_INVOICE_NUMBER;
            _in.C_INVOICE_NUMBER_TEMPT = _item.C_INVOICE_NUMBER_TEMPT;
            _in.C_CERTIFIED_ID = _item.C_CERTIFIED_ID._getValueToString();
            _in.C_VERIFY_INVOICE_CODE = _item.C_VERIFY_INVOICE_CODE._getValueToString();
            _in.C_MONEY_TYPE = _item.C_MONEY_TYPE._getValueToString();
            _in.C_EXCHANG_RATE = _item.C_EXCHANG_RATE._getValueToString();
            _in.C_PAY_TYPE = _item.C_PAY_TYPE._getValueToString();
            _in.C_NOTE_ON_INVOICE = _item.C_NOTE_ON_INVOICE._getValueToString();
            // C_PAYMENT_TERM is assigned as is, unlike the text columns around it, which pass
            // through _getValueToString.
            _in.C_PAYMENT_TERM = _item.C_PAYMENT_TERM;
            _in.C_LOCAL_NOTE = _item.C_LOCAL_NOTE._getValueToString();
            _in.C_REASON = _item.C_REASON._getValueToString();
            // All monetary totals are assigned as they are, and none are recalculated. For
            // example, C_TOTAL_WITH_VAT is not derived from C_TOTAL plus C_TOTAL_VAT here, so the
            // model must already hold consistent figures before conversion.
            _in.C_TOTAL_FOREIGN_CURRENCY = _item.C_TOTAL_FOREIGN_CURRENCY;
            _in.C_TOTAL_NUMBER = _item.C_TOTAL_NUMBER;
            _in.C_TOTAL = _item.C_TOTAL;
            _in.C_TOTAL_DISCOUNT = _item.C_TOTAL_DISCOUNT;
            _in.C_TOTAL_VAT5 = _item.C_TOTAL_VAT5;
            _in.C_TOTAL_VAT10 = _item.C_TOTAL_VAT10;
            _in.C_TOTAL_VAT_OTHER = _item.C_TOTAL_VAT_OTHER;
            _in.C_TOTAL_VAT = _item.C_TOTAL_VAT;
            _in.C_TOTAL_WITH_VAT = _item.C_TOTAL_WITH_VAT;
            _in.C_TOTAL_OTHER = _item.C_TOTAL_OTHER;
            _in.C_MONEY_TICKET = _item.C_MONEY_TICKET;
            _in.C_MONEY_TICKET_RETURN = _item.C_MONEY_TICKET_RETURN;
            _in.C_VAT_TICKET = _item.C_VAT_TICKET;
            _in.C_TOTAL_VAT_TICKET = _item.C_TOTAL_VAT_TICKET;
            _in.C_TOTAL_TICKET = _item.C_TOTAL_TICKET;
            _in.C_TOTAL_PAYMENT = _item.C_TOTAL_PAYMENT;
            _in.C_TOTAL_PAYMENT_WORD = _item.C_TOTAL_PAYMENT_WORD;
            _in.C_STATUS = _item.C_STATUS._getValueToString();
            _in.C_PROCESS_INVOICE_STATUS = _item.C_PROCESS_INVOICE_STATUS._getValueToString();
            _in.C_AUTO_VALUE = _item.C_AUTO_VALUE._getValueToString();
            _in.C_AUTO_VALUE_REVERSE = _item.C_AUTO_VALUE_REVERSE._getValueToString();
            _in.C_ORDER_CODE = _item.C_ORDER_CODE._getValueToString();
            _in.C_AUTO_PRINT = _item.C_AUTO_PRINT._getValueToString();
            // The print count is assigned directly, while the print flag above goes through the
            // helper.
            _in.C_NUMBER_PRINT = _item.C_NUMBER_PRINT;
            _in.C_ADJUSTED_FORM = _item.C_ADJUSTED_FORM._getValueToString();
            _in.C_ADJUSTED_TYPE = _item.C_ADJUSTED_TYPE._getValueToString();
            _in.C_ADDITIONAL_REFERENCE_DESC = _item.C_ADDITIONAL_REFERENCE_DESC._getValueToString();
            _in.C_ADDITIONAL_REFERENCE_DATE = _item.C_ADDITIONAL_REFERENCE_DATE;
            _in.C_DATE_CONVERSION = _item.C_DATE_CONVERSION;
            _in.C_USER_CONVERSION = _item.C_USER_CONVERSION._getValueToString();
            _in.C_STATUS_RECEIVE_INVOICE = _item.C_STATUS_RECEIVE_INVOICE._getValueToString();
            _in.C_STATUS_RECEIVE_INV = _item.C_STATUS_RECEIVE_INV._getValueToString();
            _in.C_IP_RECEIVED = _item.C_IP_RECEIVED._getValueToString();
            _in.C_RECEIVED_DATE = _item.C_RECEIVED_DATE;
            _in.C_DATA_ERROR_GW = _item.C_DATA_ERROR_GW._getValueToString();
            _in.C_DELIVERY_ORDER_NUMBER = _item.C_DELIVERY_ORDER_NUMBER._getValueToString();
            _in.C_DELIVERY_ORDER_DATE = _item.C_DELIVERY_ORDER_DATE;
            _in.C_DELIVERY_ORDER_BY = _item.C_DELIVERY_ORDER_BY._getValueToString();
            _in.C_DELIVERY_ORDER_CONTENT = _item.C_DELIVERY_ORDER_CONTENT._getValueToString();
            _in.C_DELIVERY_BY = _item.C_DELIVERY_BY._getValueToString();
            _in.C_TRANSPORTATION_CONTRACT = _item.C_TRANSPORTATION_CONTRACT._getValueToString();
            _in.C_TRANSPORTATION_METHOD = _item.C_TRANSPORTATION_METHOD._getValueToString();
            _in.C_FROM_WAREHOUSE = _item.C_FROM_WAREHOUSE._getValueToString();
            _in.C_TO_WAREHOUSE = _item.C_TO_WAREHOUSE._getValueToString();
            _in.C_FROM_WAREHOUSE_NAME = _item.C_FROM_WAREHOUSE_NAME._getValueToString();
            _in.C_TO_WAREHOUSE_NAME = _item.C_TO_WAREHOUSE_NAME._getValueToString();
            _in.C_DELIVERY_DATE = _item.C_DELIVERY_DATE;
            _in.C_CONTENT = _item.C_CONTENT._getValueToString();
            _in.C_DELIVERY_USER = _item.C_DELIVERY_USER._getValueToString();
            _in.C_INVOICE_ID_CRM = _item.C_INVOICE_ID_CRM._getValueToString();
            _in.C_INVOICE_SOURCE = _item.C_INVOICE_SOURCE._getValueToString();
            _in.C_INVOICE_SOURCE_CRM = _item.C_INVOICE_SOURCE_CRM._getValueToString();
            _in.C_LINK_FILE = _item.C_LINK_FILE._getValueToString();
            _in.C_RECEIPTS_NO = _item.C_RECEIPTS_NO._getValueToString();
            _in.C_BOOK_NO = _item.C_BOOK_NO._getValueToString();
            _in.C_STRUCTURE_DECIMAL = _item.C_STRUCTURE_DECIMAL._getValueToString();
            _in.C_TRANSPORT_NUMBER = _item.C_TRANSPORT_NUMBER._getValueToString();
            _in.C_TRAIN_NAME = _item.C_TRAIN_NAME._getValueToString();
            _in.C_ADDRESS_EXPORT_INV = _item.C_ADDRESS_EXPORT_INV._getValueToString();
            // The buyer-sign flag is assigned directly. The signed date and signer name that
            // follow pass through _getValueToString.
            _in.C_IS_BUYER_SIGN = _item.C_IS_BUYER_SIGN;
            _in.C_BUYER_SIGNED_DATE = _item.C_BUYER_SIGNED_DATE._getValueToString();
            _in.C_BUYER_SIGNED_NAME = _item.C_BUYER_SIGNED_NAME._getValueToString();
            _in.C_UNIT_INFO = _item.C_UNIT_INFO._getValueToString();
            _in.C_EXPORT_FORM = _item.C_EXPORT_FORM._getValueToString();
            _in.C_DRIVERS_NAME = _item.C_DRIVERS_NAME._getValueToString();
            _in.C_CAR_REGISTERED_NO = _item.C_CAR_REGISTERED_NO._getValueToString();
            _in.C_XML_DATA = _item.C_XML_DATA._getValueToString();
            _in.C_ID_EXCEL = _item.C_ID_EXCEL._getValueToString();
            // These discount-only, original-invoice and clock-code flags, along with the original
            // invoice date and number, are assigned without conversion.
            _in.C_IS_ONLY_DISCOUNT = _item.C_IS_ONLY_DISCOUNT;
            _in.C_INVOICE_DATE_ORI = _item.C_INVOICE_DATE_ORI;
            _in.C_INVOICE_NUMBER_ORI = _item.C_INVOICE_NUMBER_ORI;
            _in.C_INVOICE_FORM_ORI = _item.C_INVOICE_FORM_ORI._getValueToString();
            _in.C_SYMBOL_ORI = _item.C_SYMBOL_ORI._getValueToString();
            _in.C_SWITCH_STATUS = _item.C_SWITCH_STATUS._getValueToString();
            _in.C_NOT_VIEW_DETAIL_ORI = _item.C_NOT_VIEW_DETAIL_ORI;
            _in.C_IS_CHANGE_CLOCK_CODE = _item.C_IS_CHANGE_CLOCK_CODE;
            _in.C_DOB = _item.C_DOB;
            // The tax-reduction flags, their amounts, the rate percent and C_TOTAL_VAT8 are all
            // copied across as they are, with no conversion.
            _in.C_GIAM_THUE_ND92 = _item.C_GIAM_THUE_ND92;
            _in.C_GIAM_THUE_NQ43 = _item.C_GIAM_THUE_NQ43;
            _in.C_TIEN_GIAM_THUE_ND92 = _item.C_TIEN_GIAM_THUE_ND92;
            _in.C_TIEN_GIAM_THUE_NQ43 = _item.C_TIEN_GIAM_THUE_NQ43;
            _in.C_RATE_PERCENT = _item.C_RATE_PERCENT;
            _in.C_TOTAL_VAT8 = _item.C_TOTAL_VAT8;
            // Returns the same instance that came in as _in, so callers can either use the result
            // or keep their own reference.
            return _in;
        }
        /// <summary>
        /// Implements ICloneable. The result is typed as object, so callers must cast it, as
        /// _cloneList does.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. Value-type fields are duplicated, but
            // reference-type members such as strings still point to the same objects as the
            // original.
            return MemberwiseClone();
        }
        /// <summary>
        /// Builds a new list holding one clone for each element, in the original order. Adding or
        /// removing entries in the result does not affect the source list.
        /// </summary>
        public static List<InvoiceModel> _cloneList(List<InvoiceModel> lst)
        {
            List<InvoiceModel> lstClone = new List<InvoiceModel>();
            // A null input list yields an empty list rather than null, so callers can iterate over
            // the result without checking it.
            if (lst != null)
            {
                foreach (InvoiceModel item in lst)
                {
                    // Each element is cloned through Clone, so every entry is a shallow copy. A
                    // null element would throw NullReferenceException at this call.
                    lstClone.Add((InvoiceModel)item.Clone());
                }
            }
            // The returned list's count always matches the input's count, or is zero when the
            // input is null.
            return lstClone;
        }
        #endregion
    }
}
