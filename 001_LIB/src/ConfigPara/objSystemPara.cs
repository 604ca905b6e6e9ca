/*
 * Loads the system parameters from the configuration row named SYSTEM_PARA and maps its XML onto
 * one settings object. The static loader reads the rows through ConfigModel and takes the first
 * match. It parses that row's value with Xml._createListObject and keeps the first object built.
 * Every failure ends in a fresh objSystemPara with default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LIB.Library;
using LIB.Model;

namespace LIB.ConfigPara
{
    /// <summary>
    /// System parameters, kept as root/data_list/row XML in config row SYSTEM_PARA.
    /// </summary>
    public class objSystemPara
    {
        public string AddressPortE { get; set; }
        public int AfterDecimalNumber { get; set; }
        public string ApiCrm { get; set; }
        public string UsernameCrm { get; set; }
        public string PasswordCrm { get; set; }
        public string KeyCrm { get; set; }
        public string TypeIntegratedCrm { get; set; }
        /// <summary>
        /// Settings of the CRM's intermediate database (not stored in the XML).
        /// </summary>
        public objSettings ConnStringDb { get; set; }
        public string TableInvoiceDB { get; set; }
        public string TableInvoiceDetailDB { get; set; }
        public bool DecimalSymbolComma { get; set; }
        public string FormReleaseDefault { get; set; }
        public string HsmType { get; set; }
        public bool IsEstate { get; set; }
        public bool IsHSM { get; set; }
        public bool IsLoginBySeller { get; set; }
        public bool IsNotCustomer { get; set; }
        public bool IsRemoteSigning { get; set; }
        public bool IsRound { get; set; }
        public bool IsSignCenter { get; set; }
        public bool IsTimeClient { get; set; }
        public bool IsViewMoneyTypeInList { get; set; }
        public int MoneyOfMonth { get; set; }
        public int RoundNumber { get; set; }
        public objHsmUtimaco _objHsmUtimaco { get; set; }

        /// <summary>
        /// The parameters of config row SYSTEM_PARA; defaults when the row is missing or unreadable,
        /// never null.
        /// </summary>
        public static objSystemPara _getSystemPara(objSettings _objSettings)
        {
            // Any exception from loading or parsing is swallowed, so a broken row behaves like a
            // missing one.
            try
            {
                ConfigModel config = ConfigModel._loadDataByName(_objSettings, "SYSTEM_PARA").FirstOrDefault();
                // A missing row, or a value that reads as empty, skips parsing.
                if (config != null && vString._getValueToString(config.C_VALUE) != "")
                {
                    objSystemPara para = Xml._createListObject<objSystemPara>(config.C_VALUE, new objSystemPara(), Xml._pathRootXml).FirstOrDefault();
                    // A parse that builds no object falls through to the defaults below.
                    if (para != null) return para;
                }
            }
            catch { }
            // Defaults: bools false, numbers 0, strings and both nested objects null.
            return new objSystemPara();
        }
    }
}
