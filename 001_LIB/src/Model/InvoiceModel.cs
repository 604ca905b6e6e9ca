/*
 * Extends the MySQL invoice entity with extra caller-set properties and converts invoices between
 * the two entity shapes. The constructor that takes a SQL Server invoice copies each column onto
 * the new model. `_modelToEntities` copies the same columns from a model onto an existing MySQL
 * entity. Because `InvoiceModel` inherits `mysql_t_ihd_invoice`, a model built from a SQL Server
 * row can be passed anywhere the MySQL entity is expected. Neither method reads or writes the
 * display properties declared here, so they hold only what a caller assigns afterwards.
 */
using System;
using LIB.Library;
using LIB.Database.MySql;

namespace LIB.Model
{
    public partial class InvoiceModel: mysql_t_ihd_invoice, ICloneable
    {
        /// <summary>
        /// The form number, symbol and type of the invoice's form and its place in a list. They
        /// are set by the caller and not stored with the invoice.
        /// </summary>
        public string C_NUMBER_FORM { get; set; }
        /// <summary>
        /// Like the other string properties declared here, this stays null until a caller assigns
        /// it, because neither mapping method touches it.
        /// </summary>
        public string C_SYMBOL { get; set; }
        public string C_INVOICE_TYPE { get; set; }
        /// <summary>
        /// An `int` auto-property, so an invoice whose list position was never set reports 0, not
        /// null.
        /// </summary>
        public int C_ORDER { get; set; }

        /// <summary>
        /// Texts for display and for the XML (QRCode, adjustment_type), set by the caller.
        /// </summary>
        public string CustomerNameDisplay { get; set; }
        /// <summary>
        /// This and the next two strings are never filled by the conversion constructor, so a
        /// freshly converted model carries null here until a caller fills them.
        /// </summary>
        public string ProcessInvoiceStatusName { get; set; }
        public string QRCode { get; set; }
        /// <summary>
        /// `adjustment_type` is a separate property from the inherited `C_ADJUSTED_TYPE`; the
        /// mappings copy only `C_ADJUSTED_TYPE`, so nothing here keeps the two in step.
        /// </summary>
        public string adjustment_type { get; set; }

        /// <summary>
        /// Leaves every inherited column and every added property at its type's default value; no
        /// field is initialised here.
        /// </summary>
        public InvoiceModel()
        {
        }

        /// <summary>
        /// Reads every field from `_item` with no null check, so a null argument throws a
        /// NullReferenceException on the first line below.
        /// </summary>
        public InvoiceModel(LIB.Database.SqlServer.mssql_t_ihd_invoice _item)
        {
            // Fields in this body follow one of two patterns: passed through
            // `vString._getValueToString`, or assigned directly. The helper's result for a null or
            // unusual value is what the model ends up holding. A directly assigned field compiles
            // only because the target property accepts the source type, so changing a column type
            // on one entity breaks the build at that line rather than converting silently.
            PK_INVOICE = vString._getValueToString(_item.PK_INVOICE);
            FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            FK_INVOICE_ID = vString._getValueToString(_item.FK_INVOICE_ID);
            FK_ORIGINAL_INVOICE_ID = vString._getValueToString(_item.FK_ORIGINAL_INVOICE_ID);
            FK_FORM_RELEASE = vString._getValueToString(_item.FK_FORM_RELEASE);
            FK_USER = vString._getValueToString(_item.FK_USER);
            FK_USER_DELETE = vString._getValueToString(_item.FK_USER_DELETE);
            FK_APPROVER = vString._getValueToString(_item.FK_APPROVER);
            FK_CUSTOMER = vString._getValueToString(_item.FK_CUSTOMER);
            C_TAX_CODE = vString._getValueToString(_item.C_TAX_CODE);
            C_USER_DEPARTMENT = vString._getValueToString(_item.C_USER_DEPARTMENT);
            // Copied like its neighbours. Each line is independent of the others, so adding or
            // removing a column touches only its own line here and its mirror in
            // `_modelToEntities`.
            C_DEPARTMENT_MEDICAL_EXAMINATION = vString._getValueToString(_item.C_DEPARTMENT_MEDICAL_EXAMINATION);
            C_CUSTOMER_CODE = vString._getValueToString(_item.C_CUSTOMER_CODE);
            C_CUSTOMER_NAME = vString._getValueToString(_item.C_CUSTOMER_NAME);
            C_CUSTOMER_TYPE = vString._getValueToString(_item.C_CUSTOMER_TYPE);
            C_CUSTOMER_OBJECT = vString._getValueToString(_item.C_CUSTOMER_OBJECT);
            C_FREE_REDUCED = vString._getValueToString(_item.C_FREE_REDUCED);
            C_MONTH = vString._getValueToString(_item.C_MONTH);
            // Dates are copied directly without the helper. A null in the source can only exist if
            // the source type is nullable, and direct assignment then requires a target that
            // accepts null, so a missing date stays missing.
            C_FROM_DATE = _item.C_FROM_DATE;
            C_TO_DATE = _item.C_TO_DATE;
            // `C_YEAR` is set after the two dates here but before them in `_modelToEntities`. The
            // order has no effect because no assignment reads another field of the model.
            C_YEAR = vString._getValueToString(_item.C_YEAR);
            C_CONTACT_NAME = vString._getValueToString(_item.C_CONTACT_NAME);
            C_CONTACT_MOBILE = vString._getValueToString(_item.C_CONTACT_MOBILE);
            C_CONTACT_EMAIL = vString._getValueToString(_item.C_CONTACT_EMAIL);
            C_CONTACT_ADRESS = vString._getValueToString(_item.C_CONTACT_ADRESS);
            C_PLACES_EXPORT_INV_CODE = vString._getValueToString(_item.C_PLACES_EXPORT_INV_CODE);
            C_PLACES_EXPORT_INV_NAME = vString._getValueToString(_item.C_PLACES_EXPORT_INV_NAME);
            C_ACCOUNT_NUMBER = vString._getValueToString(_item.C_ACCOUNT_NUMBER);
            C_BANK_NUMBER = vString._getValueToString(_item.C_BANK_NUMBER);
            C_CLOCK_CODE = vString._getValueToString(_item.C_CLOCK_CODE);
            C_PEOPLE_NUM = vString._getValueToString(_item.C_PEOPLE_NUM);
            C_POINT_NUM = vString._getValueToString(_item.C_POINT_NUM);
            // Invoice, create and delete dates pass through unchanged, so the model keeps the
            // source's values rather than any stamp of its own.
            C_INVOICE_DATE = _item.C_INVOICE_DATE;
            C_CREATE_DATE = _item.C_CREATE_DATE;
            C_DELETE_DATE = _item.C_DELETE_DATE;
            C_LOT_INVOICE = vString._getValueToString(_item.C_LOT_INVOICE);
            // The invoice number and its companion `C_INVOICE_NUMBER_TEMPT` bypass the helper, so
            // their source type and value reach the model as they are.
            C_INVOICE_NUMBER = _item.C_INVOICE_NUMBER;
            C_INVOICE_NUMBER_TEMPT = _item.C_INVOICE_NUMBER_TEMPT;
            C_CERTIFIED_ID = vString._getValueToString(_item.C_CERTIFIED_ID);
            C_VERIFY_INVOICE_CODE = vString._getValueToString(_item.C_VERIFY_INVOICE_CODE);
            C_MONEY_TYPE = vString._getValueToString(_item.C_MONEY_TYPE);
            C_EXCHANG_RATE = vString._getValueToString(_item.C_EXCHANG_RATE);
            C_PAY_TYPE = vString._getValueToString(_item.C_PAY_TYPE);
            C_NOTE_ON_INVOICE = vString._getValueToString(_item.C_NOTE_ON_INVOICE);
            C_PAYMENT_TERM = _item.C_PAYMENT_TERM;
            C_LOCAL_NOTE = vString._getValueToString(_item.C_LOCAL_NOTE);
            C_REASON = vString._getValueToString(_item.C_REASON);
            // All monetary totals from here down to `C_TOTAL_PAYMENT_WORD` are copied directly. No
            // totals are recomputed, so the model's VAT and grand totals are whatever the source
            // row held, even if they do not add up.
            C_TOTAL_FOREIGN_CURRENCY = _item.C_TOTAL_FOREIGN_CURRENCY;
            C_TOTAL = _item.C_TOTAL;
            C_TOTAL_NUMBER = _item.C_TOTAL_NUMBER;
            C_TOTAL_DISCOUNT = _item.C_TOTAL_DISCOUNT;
            C_TOTAL_VAT5 = _item.C_TOTAL_VAT5;
            C_TOTAL_VAT10 = _item.C_TOTAL_VAT10;
            C_TOTAL_VAT_OTHER = _item.C_TOTAL_VAT_OTHER;
            C_TOTAL_VAT = _item.C_TOTAL_VAT;
            C_TOTAL_WITH_VAT = _item.C_TOTAL_WITH_VAT;
            C_TOTAL_OTHER = _item.C_TOTAL_OTHER;
            C_MONEY_TICKET = _item.C_MONEY_TICKET;
            C_MONEY_TICKET_RETURN = _item.C_MONEY_TICKET_RETURN;
            C_VAT_TICKET = _item.C_VAT_TICKET;
            C_TOTAL_VAT_TICKET = _item.C_TOTAL_VAT_TICKET;
            C_TOTAL_TICKET = _item.C_TOTAL_TICKET;
            C_TOTAL_PAYMENT = _item.C_TOTAL_PAYMENT;
            // `C_TOTAL_PAYMENT_WORD` is copied directly like the amounts, not through the helper
            // as most other text columns are.
            C_TOTAL_PAYMENT_WORD = _item.C_TOTAL_PAYMENT_WORD;
            // Status fields go through the helper, so their model values are that helper's output
            // rather than the raw source values.
            C_STATUS = vString._getValueToString(_item.C_STATUS);
            C_PROCESS_INVOICE_STATUS = vString._getValueToString(_item.C_PROCESS_INVOICE_STATUS);
            C_AUTO_VALUE = vString._getValueToString(_item.C_AUTO_VALUE);
            C_ORDER_CODE = vString._getValueToString(_item.C_ORDER_CODE);
            C_AUTO_VALUE_REVERSE = vString._getValueToString(_item.C_AUTO_VALUE_REVERSE);
            C_AUTO_PRINT = vString._getValueToString(_item.C_AUTO_PRINT);
            // The print count is copied directly, while the two print flags above it go through
            // the helper.
            C_NUMBER_PRINT = _item.C_NUMBER_PRINT;
            C_ADJUSTED_FORM = vString._getValueToString(_item.C_ADJUSTED_FORM);
            C_ADJUSTED_TYPE = vString._getValueToString(_item.C_ADJUSTED_TYPE);
            C_ADDITIONAL_REFERENCE_DESC = vString._getValueToString(_item.C_ADDITIONAL_REFERENCE_DESC);
            // The reference and conversion dates follow the direct-copy rule, keeping nulls as
            // nulls.
            C_ADDITIONAL_REFERENCE_DATE = _item.C_ADDITIONAL_REFERENCE_DATE;
            C_DATE_CONVERSION = _item.C_DATE_CONVERSION;
            C_USER_CONVERSION = vString._getValueToString(_item.C_USER_CONVERSION);
            C_STATUS_RECEIVE_INVOICE = vString._getValueToString(_item.C_STATUS_RECEIVE_INVOICE);
            C_STATUS_RECEIVE_INV = vString._getValueToString(_item.C_STATUS_RECEIVE_INV);
            C_IP_RECEIVED = vString._getValueToString(_item.C_IP_RECEIVED);
            // The received date is copied directly, while the received IP and receive statuses
            // around it go through the helper.
            C_RECEIVED_DATE = _item.C_RECEIVED_DATE;
            C_DATA_ERROR_GW = vString._getValueToString(_item.C_DATA_ERROR_GW);
            C_DELIVERY_ORDER_NUMBER = vString._getValueToString(_item.C_DELIVERY_ORDER_NUMBER);
            C_DELIVERY_ORDER_DATE = _item.C_DELIVERY_ORDER_DATE;
            C_DELIVERY_ORDER_BY = vString._getValueToString(_item.C_DELIVERY_ORDER_BY);
            C_DELIVERY_ORDER_CONTENT = vString._getValueToString(_item.C_DELIVERY_ORDER_CONTENT);
            C_DELIVERY_BY = vString._getValueToString(_item.C_DELIVERY_BY);
            C_TRANSPORTATION_CONTRACT = vString._getValueToString(_item.C_TRANSPORTATION_CONTRACT);
            C_TRANSPORTATION_METHOD = vString._getValueToString(_item.C_TRANSPORTATION_METHOD);
            C_FROM_WAREHOUSE = vString._getValueToString(_item.C_FROM_WAREHOUSE);
            C_TO_WAREHOUSE = vString._getValueToString(_item.C_TO_WAREHOUSE);
            C_FROM_WAREHOUSE_NAME = vString._getValueToString(_item.C_FROM_WAREHOUSE_NAME);
            C_TO_WAREHOUSE_NAME = vString._getValueToString(_item.C_TO_WAREHOUSE_NAME);
            // The delivery date follows the direct-copy rule, while the delivery text fields
            // around it use the helper.
            C_DELIVERY_DATE = _item.C_DELIVERY_DATE;
            C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            C_DELIVERY_USER = vString._getValueToString(_item.C_DELIVERY_USER);
            C_INVOICE_ID_CRM = vString._getValueToString(_item.C_INVOICE_ID_CRM);
            C_INVOICE_SOURCE = vString._getValueToString(_item.C_INVOICE_SOURCE);
            C_INVOICE_SOURCE_CRM = vString._getValueToString(_item.C_INVOICE_SOURCE_CRM);
            C_LINK_FILE = vString._getValueToString(_item.C_LINK_FILE);
            C_RECEIPTS_NO = vString._getValueToString(_item.C_RECEIPTS_NO);
            C_BOOK_NO = vString._getValueToString(_item.C_BOOK_NO);
            C_STRUCTURE_DECIMAL = vString._getValueToString(_item.C_STRUCTURE_DECIMAL);
            C_TRANSPORT_NUMBER = vString._getValueToString(_item.C_TRANSPORT_NUMBER);
            C_TRAIN_NAME = vString._getValueToString(_item.C_TRAIN_NAME);
            C_ADDRESS_EXPORT_INV = vString._getValueToString(_item.C_ADDRESS_EXPORT_INV);
            // The buyer-sign flag is copied directly.
            C_IS_BUYER_SIGN = _item.C_IS_BUYER_SIGN;
            // Unlike the other date columns, the buyer's signed date goes through the helper, so
            // it is handled like the text columns here and not like `C_FROM_DATE`.
            C_BUYER_SIGNED_DATE = vString._getValueToString(_item.C_BUYER_SIGNED_DATE);
            C_BUYER_SIGNED_NAME = vString._getValueToString(_item.C_BUYER_SIGNED_NAME);
            C_UNIT_INFO = vString._getValueToString(_item.C_UNIT_INFO);
            C_EXPORT_FORM = vString._getValueToString(_item.C_EXPORT_FORM);
            C_DRIVERS_NAME =vString._getValueToString( _item.C_DRIVERS_NAME);
            C_CAR_REGISTERED_NO = vString._getValueToString(_item.C_CAR_REGISTERED_NO);
            C_XML_DATA = vString._getValueToString(_item.C_XML_DATA);
            C_ID_EXCEL = vString._getValueToString(_item.C_ID_EXCEL);
            // The discount-only flag and the `_ORI` date and number below are copied directly,
            // while the `_ORI` form and symbol go through the helper.
            C_IS_ONLY_DISCOUNT = _item.C_IS_ONLY_DISCOUNT;
            C_INVOICE_DATE_ORI = _item.C_INVOICE_DATE_ORI;
            C_INVOICE_NUMBER_ORI = _item.C_INVOICE_NUMBER_ORI;
            C_INVOICE_FORM_ORI = vString._getValueToString(_item.C_INVOICE_FORM_ORI);
            C_SYMBOL_ORI = vString._getValueToString(_item.C_SYMBOL_ORI);
            C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
            // These two flags and `C_DOB` bypass the helper, so their source type carries straight
            // over.
            C_NOT_VIEW_DETAIL_ORI = _item.C_NOT_VIEW_DETAIL_ORI;
            C_IS_CHANGE_CLOCK_CODE = _item.C_IS_CHANGE_CLOCK_CODE;
            C_DOB = _item.C_DOB;
            // The `ND92`/`NQ43` flags and amounts, the rate percent and `C_TOTAL_VAT8` are all
            // copied directly, with no values derived from one another.
            C_GIAM_THUE_ND92 = _item.C_GIAM_THUE_ND92;
            C_GIAM_THUE_NQ43 = _item.C_GIAM_THUE_NQ43;
            C_TIEN_GIAM_THUE_ND92 = _item.C_TIEN_GIAM_THUE_ND92;
            C_TIEN_GIAM_THUE_NQ43 = _item.C_TIEN_GIAM_THUE_NQ43;
            C_RATE_PERCENT = _item.C_RATE_PERCENT;
            C_TOTAL_VAT8 = _item.C_TOTAL_VAT8;
        }

        /// <summary>
        /// Writes onto the caller's `_in` instead of creating a new entity, and returns that same
        /// instance. Every listed column is overwritten, including `PK_INVOICE`. For example, if
        /// `_in` was loaded with key A and `_item` holds key B, the returned entity carries key B.
        /// A null `_item` or `_in` throws a NullReferenceException at the first assignment. The
        /// display properties declared in this class are not carried over.
        /// </summary>
        public static mysql_t_ihd_invoice _modelToEntities(InvoiceModel _item, mysql_t_ihd_invoice _in)
        {
            // Keys and text columns go through the same helper as in the constructor, so a
            // model-to-entity round trip applies the same treatment on the way back.
            _in.PK_INVOICE = vString._getValueToString(_item.PK_INVOICE);
            _in.FK_ACCOUNT = vString._getValueToString(_item.FK_ACCOUNT);
            _in.FK_INVOICE_ID = vString._getValueToString(_item.FK_INVOICE_ID);
            _in.FK_ORIGINAL_INVOICE_ID = vString._getValueToString(_item.FK_ORIGINAL_INVOICE_ID);
            _in.FK_FORM_RELEASE = vString._getValueToString(_item.FK_FORM_RELEASE);
            _in.FK_USER = vString._getValueToString(_item.FK_USER);
            _in.FK_USER_DELETE = vString._getValueToString(_item.FK_USER_DELETE);
            _in.FK_APPROVER = vString._getValueToString(_item.FK_APPROVER);
            _in.FK_CUSTOMER = vString._getValueToString(_item.FK_CUSTOMER);
            _in.C_TAX_CODE = vString._getValueToString(_item.C_TAX_CODE);
            _in.C_USER_DEPARTMENT = vString._getValueToString(_item.C_USER_DEPARTMENT);
            _in.C_DEPARTMENT_MEDICAL_EXAMINATION = vString._getValueToString(_item.C_DEPARTMENT_MEDICAL_EXAMINATION);
            _in.C_CUSTOMER_CODE = vString._getValueToString(_item.C_CUSTOMER_CODE);
            _in.C_CUSTOMER_NAME = vString._getValueToString(_item.C_CUSTOMER_NAME);
            _in.C_CUSTOMER_TYPE = vString._getValueToString(_item.C_CUSTOMER_TYPE);
            _in.C_CUSTOMER_OBJECT = vString._getValueToString(_item.C_CUSTOMER_OBJECT);
            _in.C_FREE_REDUCED = vString._getValueToString(_item.C_FREE_REDUCED);
            _in.C_MONTH = vString._getValueToString(_item.C_MONTH);
            _in.C_YEAR = vString._getValueToString(_item.C_YEAR);
            // Dates are copied directly, as in the constructor, so a null date on the model
            // overwrites whatever date `_in` held before.
            _in.C_FROM_DATE = _item.C_FROM_DATE;
            _in.C_TO_DATE = _item.C_TO_DATE;
            _in.C_CONTACT_NAME = vString._getValueToString(_item.C_CONTACT_NAME);
            _in.C_CONTACT_MOBILE = vString._getValueToString(_item.C_CONTACT_MOBILE);
            _in.C_CONTACT_EMAIL = vString._getValueToString(_item.C_CONTACT_EMAIL);
            _in.C_CONTACT_ADRESS = vString._getValueToString(_item.C_CONTACT_ADRESS);
            _in.C_PLACES_EXPORT_INV_CODE = vString._getValueToString(_item.C_PLACES_EXPORT_INV_CODE);
            _in.C_ACCOUNT_NUMBER = vString._getValueToString(_item.C_ACCOUNT_NUMBER);
            _in.C_BANK_NUMBER = vString._getValueToString(_item.C_BANK_NUMBER);
            _in.C_CLOCK_CODE = vString._getValueToString(_item.C_CLOCK_CODE);
            _in.C_PEOPLE_NUM = vString._getValueToString(_item.C_PEOPLE_NUM);
            _in.C_POINT_NUM = vString._getValueToString(_item.C_POINT_NUM);
            // The invoice, create and delete dates replace `_in`'s values outright; nothing here
            // keeps an earlier create date.
            _in.C_INVOICE_DATE = _item.C_INVOICE_DATE;
            _in.C_CREATE_DATE = _item.C_CREATE_DATE;
            _in.C_DELETE_DATE = _item.C_DELETE_DATE;
            _in.C_LOT_INVOICE = vString._getValueToString(_item.C_LOT_INVOICE);
            // The invoice numbers are copied directly and overwrite `_in`'s values, so a model
            // with an unset number clears the number on the entity.
            _in.C_INVOICE_NUMBER = _item.C_INVOICE_NUMBER;
            _in.C_INVOICE_NUMBER_TEMPT = _item.C_INVOICE_NUMBER_TEMPT;
            _in.C_CERTIFIED_ID = vString._getValueToString(_item.C_CERTIFIED_ID);
            _in.C_VERIFY_INVOICE_CODE = vString._getValueToString(_item.C_VERIFY_INVOICE_CODE);
            _in.C_MONEY_TYPE = vString._getValueToString(_item.C_MONEY_TYPE);
            _in.C_EXCHANG_RATE = vString._getValueToString(_item.C_EXCHANG_RATE);
            _in.C_PAY_TYPE = vString._getValueToString(_item.C_PAY_TYPE);
            _in.C_NOTE_ON_INVOICE = vString._getValueToString(_item.C_NOTE_ON_INVOICE);
            _in.C_PAYMENT_TERM = _item.C_PAYMENT_TERM;
            _in.C_LOCAL_NOTE = vString._getValueToString(_item.C_LOCAL_NOTE);
            _in.C_REASON = vString._getValueToString(_item.C_REASON);
            // Totals are written in a slightly different order than the constructor reads them
            // (`C_TOTAL_NUMBER` before `C_TOTAL`). The order is irrelevant because each line sets
            // one independent property.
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
            _in.C_STATUS = vString._getValueToString(_item.C_STATUS);
            _in.C_PROCESS_INVOICE_STATUS = vString._getValueToString(_item.C_PROCESS_INVOICE_STATUS);
            _in.C_ORDER_CODE = vString._getValueToString(_item.C_ORDER_CODE);
            _in.C_AUTO_VALUE = vString._getValueToString(_item.C_AUTO_VALUE);
            _in.C_AUTO_VALUE_REVERSE = vString._getValueToString(_item.C_AUTO_VALUE_REVERSE);
            _in.C_AUTO_PRINT = vString._getValueToString(_item.C_AUTO_PRINT);
            // The print count is copied directly.
            _in.C_NUMBER_PRINT = _item.C_NUMBER_PRINT;
            _in.C_ADJUSTED_FORM = vString._getValueToString(_item.C_ADJUSTED_FORM);
            _in.C_ADJUSTED_TYPE = vString._getValueToString(_item.C_ADJUSTED_TYPE);
            _in.C_ADDITIONAL_REFERENCE_DESC = vString._getValueToString(_item.C_ADDITIONAL_REFERENCE_DESC);
            _in.C_ADDITIONAL_REFERENCE_DATE = _item.C_ADDITIONAL_REFERENCE_DATE;
            _in.C_DATE_CONVERSION = _item.C_DATE_CONVERSION;
            _in.C_USER_CONVERSION = vString._getValueToString(_item.C_USER_CONVERSION);
            _in.C_STATUS_RECEIVE_INVOICE = vString._getValueToString(_item.C_STATUS_RECEIVE_INVOICE);
            _in.C_STATUS_RECEIVE_INV = vString._getValueToString(_item.C_STATUS_RECEIVE_INV);
            _in.C_IP_RECEIVED = vString._getValueToString(_item.C_IP_RECEIVED);
            // The received date is copied directly, overwriting `_in`'s value even when the
            // model's is null.
            _in.C_RECEIVED_DATE = _item.C_RECEIVED_DATE;
            _in.C_DATA_ERROR_GW = vString._getValueToString(_item.C_DATA_ERROR_GW);
            _in.C_DELIVERY_ORDER_NUMBER = vString._getValueToString(_item.C_DELIVERY_ORDER_NUMBER);
            _in.C_DELIVERY_ORDER_DATE = _item.C_DELIVERY_ORDER_DATE;
            _in.C_DELIVERY_ORDER_BY = vString._getValueToString(_item.C_DELIVERY_ORDER_BY);
            _in.C_DELIVERY_ORDER_CONTENT = vString._getValueToString(_item.C_DELIVERY_ORDER_CONTENT);
            _in.C_DELIVERY_BY = vString._getValueToString(_item.C_DELIVERY_BY);
            _in.C_TRANSPORTATION_CONTRACT = vString._getValueToString(_item.C_TRANSPORTATION_CONTRACT);
            _in.C_TRANSPORTATION_METHOD = vString._getValueToString(_item.C_TRANSPORTATION_METHOD);
            _in.C_FROM_WAREHOUSE = vString._getValueToString(_item.C_FROM_WAREHOUSE);
            _in.C_TO_WAREHOUSE = vString._getValueToString(_item.C_TO_WAREHOUSE);
            _in.C_FROM_WAREHOUSE_NAME = vString._getValueToString(_item.C_FROM_WAREHOUSE_NAME);
            _in.C_TO_WAREHOUSE_NAME = vString._getValueToString(_item.C_TO_WAREHOUSE_NAME);
            _in.C_DELIVERY_DATE = _item.C_DELIVERY_DATE;
            _in.C_CONTENT = vString._getValueToString(_item.C_CONTENT);
            _in.C_DELIVERY_USER = vString._getValueToString(_item.C_DELIVERY_USER);
            _in.C_INVOICE_ID_CRM = vString._getValueToString(_item.C_INVOICE_ID_CRM);
            _in.C_INVOICE_SOURCE = vString._getValueToString(_item.C_INVOICE_SOURCE);
            _in.C_INVOICE_SOURCE_CRM = vString._getValueToString(_item.C_INVOICE_SOURCE_CRM);
            _in.C_LINK_FILE = vString._getValueToString(_item.C_LINK_FILE);
            _in.C_RECEIPTS_NO = vString._getValueToString(_item.C_RECEIPTS_NO);
            _in.C_BOOK_NO = vString._getValueToString(_item.C_BOOK_NO);
            _in.C_STRUCTURE_DECIMAL = vString._getValueToString(_item.C_STRUCTURE_DECIMAL);
            _in.C_TRANSPORT_NUMBER = vString._getValueToString(_item.C_TRANSPORT_NUMBER);
            _in.C_TRAIN_NAME = vString._getValueToString(_item.C_TRAIN_NAME);
            _in.C_ADDRESS_EXPORT_INV = vString._getValueToString(_item.C_ADDRESS_EXPORT_INV);
            // `C_PLACES_EXPORT_INV_NAME` is written here rather than next to its `_CODE` as in the
            // constructor, so look for both places when editing the column list.
            _in.C_PLACES_EXPORT_INV_NAME = vString._getValueToString(_item.C_PLACES_EXPORT_INV_NAME);
            // The buyer-sign flag is copied directly, while the signed date and name below go
            // through the helper, matching the constructor's treatment.
            _in.C_IS_BUYER_SIGN = _item.C_IS_BUYER_SIGN;
            _in.C_BUYER_SIGNED_DATE = vString._getValueToString(_item.C_BUYER_SIGNED_DATE);
            _in.C_BUYER_SIGNED_NAME = vString._getValueToString(_item.C_BUYER_SIGNED_NAME);
            _in.C_UNIT_INFO = vString._getValueToString(_item.C_UNIT_INFO);
            _in.C_EXPORT_FORM = vString._getValueToString(_item.C_EXPORT_FORM);
            _in.C_DRIVERS_NAME = vString._getValueToString(_item.C_DRIVERS_NAME);
            _in.C_CAR_REGISTERED_NO = vString._getValueToString(_item.C_CAR_REGISTERED_NO);
            _in.C_XML_DATA = vString._getValueToString(_item.C_XML_DATA);
            _in.C_ID_EXCEL = vString._getValueToString(_item.C_ID_EXCEL);
            // The discount-only flag and the `_ORI` date and number are copied directly.
            _in.C_IS_ONLY_DISCOUNT = _item.C_IS_ONLY_DISCOUNT;
            _in.C_INVOICE_DATE_ORI = _item.C_INVOICE_DATE_ORI;
            _in.C_INVOICE_NUMBER_ORI = _item.C_INVOICE_NUMBER_ORI;
            _in.C_INVOICE_FORM_ORI = vString._getValueToString(_item.C_INVOICE_FORM_ORI);
            _in.C_SYMBOL_ORI = vString._getValueToString(_item.C_SYMBOL_ORI);
            _in.C_SWITCH_STATUS = vString._getValueToString(_item.C_SWITCH_STATUS);
            _in.C_NOT_VIEW_DETAIL_ORI = _item.C_NOT_VIEW_DETAIL_ORI;
            _in.C_IS_CHANGE_CLOCK_CODE = _item.C_IS_CHANGE_CLOCK_CODE;
            // `C_DOB`, the `ND92`/`NQ43` fields, the rate and `C_TOTAL_VAT8` are copied directly.
            // No value is derived, so they must already be consistent on the model.
            _in.C_DOB = _item.C_DOB;
            _in.C_GIAM_THUE_ND92 = _item.C_GIAM_THUE_ND92;
            _in.C_GIAM_THUE_NQ43 = _item.C_GIAM_THUE_NQ43;
            _in.C_TIEN_GIAM_THUE_ND92 = _item.C_TIEN_GIAM_THUE_ND92;
            _in.C_TIEN_GIAM_THUE_NQ43 = _item.C_TIEN_GIAM_THUE_NQ43;
            _in.C_RATE_PERCENT = _item.C_RATE_PERCENT;
            _in.C_TOTAL_VAT8 = _item.C_TOTAL_VAT8;
            // Returns the same `_in` reference that was modified, so callers may use either the
            // argument or the return value.
            return _in;
        }
    }
}
