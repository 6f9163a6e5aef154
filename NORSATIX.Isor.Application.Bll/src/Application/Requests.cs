/*
 * Defines the seven request classes, one for each ApplicationType member with the same name plus
 * _1_0; an Application carries one of them in ApplicationItem. The drawdown and limit requests
 * name a single Party with product, interest and account data, and the receivable offers add an
 * assignor or pledger. The guarantee requests name a payer with a contact person and a guarantee
 * section, and issuance and amendment also name a debtor and a beneficiary. Every class ends with
 * the same three attachment members, of which PdfRequest names the request document.
 */
using System;

namespace NORSATIX.ISOR.Application
{
    public class apDrawdownRequest_1_0
    {
        public Party Party { get; set; }
        public string ProductType { get; set; }
        /// <summary>
        /// A nullable id that sits beside the ProductType code; the tests send only the code, e.g.
        /// "1".
        /// </summary>
        public long? ProductTypeIdList { get; set; }
        public Contract Contract { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string InterestRate { get; set; }
        public string InterestPeriod { get; set; }
        public long? InterestPeriodIdList { get; set; }
        /// <summary>
        /// Free text next to the InterestPeriod code; the test drawdown sends both at once.
        /// </summary>
        public string InterestPeriodOther { get; set; }
        /// <summary>
        /// Non-nullable dates, so a request built without them serializes DateTime.MinValue.
        /// </summary>
        public DateTime DrawdownDate { get; set; }
        public DateTime RepaymentDate { get; set; }
        public Account DrawdownAccount { get; set; }
        public Account RepayingAccount { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    /// <summary>
    /// Has the same members as the drawdown request, except that LimitDate and a single
    /// LimitAccount replace the drawdown date and the two accounts.
    /// </summary>
    public class apLimitDeterminationRequest_1_0
    {
        public Party Party { get; set; }
        public string ProductType { get; set; }
        public long? ProductTypeIdList { get; set; }
        public Contract Contract { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string InterestRate { get; set; }
        public string InterestPeriod { get; set; }
        public long? InterestPeriodIdList { get; set; }
        public string InterestPeriodOther { get; set; }
        public DateTime LimitDate { get; set; }
        public DateTime RepaymentDate { get; set; }
        public Account LimitAccount { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    public class apOfferToAssignAccountReceivables_1_0
    {
        public Party Party { get; set; }
        public Contract Contract { get; set; }
        /// <summary>
        /// When true, the party itself is the assignor; the tests still fill Assignor with the
        /// party name.
        /// </summary>
        public bool PartyEqualToAssignor { get; set; }
        public string Assignor { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    public class apOfferToPledgeOfReceivables_1_0
    {
        public Party Party { get; set; }
        public Contract Contract { get; set; }
        /// <summary>
        /// The pledge offer mirrors the assignment offer; the tests send false here with a
        /// different Pledger name.
        /// </summary>
        public bool PartyEqualToPledger { get; set; }
        public string Pledger { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    public class apBankGuaranteeIssuanceRequest_1_0
    {
        public Party PayerParty { get; set; }
        public Party DebtorParty { get; set; }
        public Party BeneficiaryParty { get; set; }
        public Contract Contract { get; set; }
        public GuaranteeIssuance GuaranteeIssuance { get; set; }
        public ContactPerson ContactPerson { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    public class apBankGuaranteeChangeRequest_1_0
    {
        public Party PayerParty { get; set; }
        public Contract Contract { get; set; }
        /// <summary>
        /// Names only the payer, with no debtor or beneficiary, unlike the issuance and amendment
        /// requests.
        /// </summary>
        public GuaranteeChange GuaranteeChange { get; set; }
        public ContactPerson ContactPerson { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }

    public class apApplicationOnAmendmentOfABindingPromise_1_0
    {
        public Party PayerParty { get; set; }
        public Party DebtorParty { get; set; }
        public Party BeneficiaryParty { get; set; }
        public Contract Contract { get; set; }
        public GuaranteePromise GuaranteePromise { get; set; }
        /// <summary>
        /// AdditionalInformation sits on the request here, while the issuance request keeps it
        /// inside GuaranteeIssuance.
        /// </summary>
        public string AdditionalInformation { get; set; }
        public ContactPerson ContactPerson { get; set; }
        public Attachment PdfRequest { get; set; }
        public Attachment Scan { get; set; }
        public Attachment[] OtherAttachments { get; set; }
    }
}
