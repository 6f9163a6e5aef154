/*
 * Holds the string and integer codes that the business layer compares against lookup rows: party,
 * account and attachment type codes, application state names with their numeric ids, and for each
 * lookup group a group name plus the item codes in that group, ending with the database user group
 * names. Nothing here is computed. Every member is a public const, so the C# compiler copies each
 * value into any assembly that uses it, and a changed value takes effect there only after that
 * assembly is rebuilt. The same item code can occur in more than one group ("standard" does), so a
 * lookup needs both the group name and the code.
 */
using cz.belletix.db;

namespace NORSATIX.Isor.Application.Bll
{
    public static class AppConstants
    {
        #region Database objects names

        // AP_LEGALPARTYTYPE.CODE
        public const string PARTYTYPE_CLIENT = "CLIENT";
        public const string PARTYTYPE_PAYER = "PAYER";
        public const string PARTYTYPE_DEBTOR = "DEBTOR";
        public const string PARTYTYPE_BENEFICIENT = "BENEFICIENT";

        // AP_ACCOUNTTYPE.CODE
        public const string ACCOUNTTYPE_DRAWDOWN = "DRAWDOWN";
        public const string ACCOUNTTYPE_REPAYING = "REPAYING";
        public const string ACCOUNTTYPE_LIMIT = "LIMIT";
        public const string ACCOUNTTYPE_GUARANTEE = "GUARANTEE";

        // AP_ATTACHMENTTYPE.CODE
        public const string ATTACHMENTTYPE_PDF = "PDF";
        public const string ATTACHMENTTYPE_SCAN = "SCAN";
        public const string ATTACHMENTTYPE_OTHER = "OTHER";

        /// <summary>
        /// State names are mixed-case text rather than upper-case codes like the constants above,
        /// so any exact string comparison must use these spellings unchanged, for example
        /// "InProcess" and not "INPROCESS".
        /// </summary>
        public const string STATETYPE_NEW = "New";
        public const string STATETYPE_INPROCESS = "InProcess";
        public const string STATETYPE_CHECKED = "Checked";
        public const string STATETYPE_INDRAWING = "InDrawing";
        public const string STATETYPE_SIGNED = "Signed";
        public const string STATETYPE_APPROVED = "Approved";
        public const string STATETYPE_REJECTED = "Rejected";
        public const string STATETYPE_RETURNED = "Returned";
        public const string STATETYPE_CANCELED = "Canceled";


        /// <summary>
        /// Numeric state ids run 1 to 9 in the same order as the state names above, New = 1 through
        /// Canceled = 9. A state added to one list needs a matching entry in the other, because the
        /// compiler does not link the two lists and nothing here checks that they agree.
        /// </summary>
        public const int STATEID_NEW = 1;
        public const int STATEID_INPROCESS = 2;
        public const int STATEID_CHECKED = 3;
        public const int STATEID_INDRAWING = 4;
        public const int STATEID_SIGNED = 5;
        public const int STATEID_APPROVED = 6;
        public const int STATEID_REJECTED = 7;
        public const int STATEID_RETURNED = 8;
        public const int STATEID_CANCELED = 9;

        #endregion

        /// <summary>
        /// AP_PRODUCTTYPE
        /// </summary>
        public const string LISTGROUP_PRODUCTTYPE = "AP_PRODUCTTYPE";

        /// <summary>
        /// Product type codes are digit strings, not integers, so they are compared as text: a
        /// value read as the number 1 must be turned into "1" before it matches, and "01" would not
        /// match.
        /// </summary>
        public const string LIST_PRODUCTTYPE_OVERDRAFT = "1";     // Přečerpání
        public const string LIST_PRODUCTTYPE_REVOLVING = "2";     // Revolvingový úvěr
        public const string LIST_PRODUCTTYPE_INSTALMENT = "3";     // Spotřebitelský úvěr
        public const string LIST_PRODUCTTYPE_AKREDITIV = "4";     // Dokumentární akreditiv
        public const string LIST_PRODUCTTYPE_GUARANTEE = "5";     // Bankovní Záruka
        public const string LIST_PRODUCTTYPE_RECEIVABLES = "6";     // Úvěr na aktiva

        /// <summary>
        /// AP_INTERESTPERIOD
        /// </summary>
        public const string LISTGROUP_INTERESTPERIOD = "AP_INTERESTPERIOD";

        public const string  LIST_INTERESTPERIOD_ONEDAY = "1";   // Denní
        public const string LIST_INTERESTPERIOD_ONEWEEK = "2";       // Týdenní
        public const string LIST_INTERESTPERIOD_TWOWEEKS = "3";      // Dvoutýdenní
        public const string LIST_INTERESTPERIOD_ONEMONTH = "4";      // Měsíční
        public const string LIST_INTERESTPERIOD_TWOMONTHS = "5";     // Dvouměsíční
        public const string LIST_INTERESTPERIOD_THREEMONTHS = "6";       // Čtvrtletní
        public const string LIST_INTERESTPERIOD_SIXMONTHS = "7";     // Pololetní
        public const string LIST_INTERESTPERIOD_NINEMONTHS = "8";    // Tříčtvrtletní
        public const string LIST_INTERESTPERIOD_ONEYEAR = "9";       // Roční
        /// <summary>
        /// Because these codes are strings, sorting them gives text order, not numeric order. "10"
        /// sorts before "2", so Other would fall between the daily and weekly periods unless the
        /// codes are converted to numbers first.
        /// </summary>
        public const string LIST_INTERESTPERIOD_OTHER = "10";     // Jiné

        /// <summary>
        /// AP_GUARANTEETYPE
        /// </summary>
        public const string LISTGROUP_GUARANTEETYPE = "AP_GUARANTEETYPE";

        /// <summary>
        /// Guarantee type codes are words whose casing varies between items ("forOffer" but
        /// "payment" and "other"), so each value must be copied exactly as written.
        /// </summary>
        public const string LIST_GUARANTEETYPE_OFFER = "forOffer";    // Nabídky
        public const string LIST_GUARANTEETYPE_REFUND = "forRefund";       // Vrácení zálohy
        public const string LIST_GUARANTEETYPE_RETURNOFRETENTION = "forReturnOfRetention";      // Vrácení refundace
        public const string LIST_GUARANTEETYPE_PROPEREXECUTION = "forProperExecution";      // Řádné plnění
        public const string LIST_GUARANTEETYPE_OBLIGATION = "forFulfillingObligationsUnderWarrantyPeriod";      // Plnění podle závazku za záruční dobu
        public const string LIST_GUARANTEETYPE_PAYMENT = "payment";      // Platby
        public const string LIST_GUARANTEETYPE_RENT = "forRent";    // Pronájemu
        public const string LIST_GUARANTEETYPE_OTHER = "other";     // Jiné

        /// <summary>
        /// AP_GUARANTEEFORM
        /// </summary>
        public const string LISTGROUP_GUARANTEEFORM = "AP_GUARANTEEFORM";

        public const string LIST_GUARANTEEFORM_DOCUMENTARY = "documentary"; // Dokumentární
        public const string LIST_GUARANTEEFORM_ELECTRONICALLY = "electronically"; // Elektronicky
        public const string LIST_GUARANTEEFORM_SWIFT = "swift"; // SWIFT

        /// <summary>
        /// AP_GUARANTEEWORDING
        /// </summary>
        public const string LISTGROUP_GUARANTEEWORDING = "AP_GUARANTEEWORDING";

        /// <summary>
        /// The value "standard" here is the same string as LIST_OBLIGATION_STANDARD, so a bare code
        /// cannot tell the wording group from the obligation group; keep the group name alongside
        /// it.
        /// </summary>
        public const string LIST_GUARANTEEWORDING_STANDARD = "standard"; // Standardni
        public const string LIST_GUARANTEEWORDING_REQBYUS = "ReqByUs"; // Dle požadavku banky

        /// <summary>
        /// AP_GUARANTEELAW
        /// </summary>
        public const string LISTGROUP_GUARANTEELAW = "AP_GUARANTEELAW";

        public const string LIST_GUARANTEELAW_CZECH = "czech"; // České
        public const string LIST_GUARANTEELAW_URGD = "urgd"; // URGD
        /// <summary>
        /// AP_SENDINGWAY
        /// </summary>

        public const string LISTGROUP_SENDINGWAY = "AP_SENDINGWAY";

        public const string LIST_SENDINGWAY_PERSON = "definedPerson"; // Určená osoba
        public const string LIST_SENDINGWAY_CLIENT = "clientAddress"; // Adresa klienta
        public const string LIST_SENDINGWAY_BENEFICIENT = "beneficaryAddress"; // Adresa příjemce
        public const string LIST_SENDINGWAY_ADDRESS = "otherAddress"; // Jiná adresa

        /// <summary>
        /// AP_DELIVERYOPTION
        /// </summary>
        public const string LISTGROUP_DELIVERYOPTION = "AP_DELIVERYOPTION";

        /// <summary>
        /// Delivery codes are separate from the guarantee form codes even where both concern SWIFT:
        /// this group uses "deliveryBySwift", while the form group uses "swift".
        /// </summary>
        public const string LIST_DELIVERYOPTION_MAIL = "registeredMail"; // doporučená poštou
        public const string LIST_DELIVERYOPTION_COURIER = "courierService"; // kurýrní službou
        public const string LIST_DELIVERYOPTION_SWIFT = "deliveryBySwift"; // Doručení pomocí SWIFTu
        public const string LIST_DELIVERYOPTION_OTHER = "otherDelivery"; // Jiný způsob

        /// <summary>
        /// AP_LANGUAGE
        /// </summary>
        public const string LISTGROUP_LANGUAGE = "AP_LANGUAGE";

        public const string LIST_LANGUAGE_CZ = "CZ"; // Česky
        public const string LIST_LANGUAGE_EN = "EN"; // Anglicky
        public const string LIST_LANGUAGE_DE = "DE"; // Německy

        /// <summary>
        /// AP_OBLIGATION
        /// </summary>
        public const string LISTGROUP_OBLIGATION = "AP_OBLIGATION";

        public const string LIST_OBLIGATION_STANDARD = "standard"; // Standardní závazky ze záruky
        public const string LIST_OBLIGATION_ANOTHER = "another"; // Jiné závazky ze záruky

        /// <summary>
        /// User groups in ISOR database
        /// </summary>
        public const string USER_GROUP_AP_READER = "AP_READER";
        /// <summary>
        /// User group names share the AP_ prefix with the lookup group names above but are separate
        /// strings. Each is its own group name, and nothing in this class orders or ranks them.
        /// </summary>
        public const string USER_GROUP_AP_WORKER = "AP_WORKER";
        public const string USER_GROUP_AP_EDITOR = "AP_EDITOR";
        public const string USER_GROUP_AP_CREATOR = "AP_CREATOR";
        public const string USER_GROUP_AP_STATE = "AP_STATE";
        public const string USER_GROUP_AP_ADMIN = "AP_ADMIN";

    }
}
