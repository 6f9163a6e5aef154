/*
 * Defines the building blocks shared by the request classes: parties with optional addresses, bank
 * accounts, attachments identified by id, contracts, contact persons and the guarantee sections.
 * Each guarantee section pairs a code string with a nullable IdList number and, where the code
 * carries extra data, an object item restricted to the classes in GuaranteeItems.cs. All are plain
 * XmlSerializer properties with no checks, so any combination can be built.
 */
using System;
using System.Xml.Serialization;

namespace NORSATIX.ISOR.Application
{
    public class Party
    {
        /// <summary>
        /// Nullable, unlike the string PartyId; the test builder sets both from the same partner
        /// number, e.g. 7 gives IdPartner 7 and PartyId "P7".
        /// </summary>
        public long? IdPartner { get; set; }
        public string PartyId { get; set; }
        public string PartyName { get; set; }
        public string PartyBussinessId { get; set; }
        /// <summary>
        /// May be null; the test builder sends parties both with and without an address.
        /// </summary>
        public PartyAddress PartyAddress { get; set; }
    }

    public class PartyAddress
    {
        public string Street { get; set; }
        public string Number { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    /// <summary>
    /// All three parts are strings, so leading zeros such as the bank code 0800 used in the tests
    /// are kept.
    /// </summary>
    public class Account
    {
        public string AccountNumberPrefix { get; set; }
        public string AccountNumber { get; set; }
        public string AccountNumberBankCode { get; set; }
    }

    public class Attachment
    {
        /// <summary>
        /// In the tests, the PdfRequest id is the name of a file in the document store folder.
        /// </summary>
        public string AttachmentId { get; set; }
        public string AttachmentName { get; set; }
    }

    public class Contract
    {
        public string ContractName { get; set; }
        public string ContractNumber { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a contract built without a date still serializes
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ContractDate { get; set; }
    }

    public class ContactPerson
    {
        public string ContactName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }

    public class GuaranteeIssuance
    {
        public string GuaranteeType { get; set; }
        /// <summary>
        /// The IdList numbers sit beside their code strings as nullable longs; the test builder
        /// never sets any of them.
        /// </summary>
        public long? GuaranteeTypeIdList { get; set; }
        /// <summary>
        /// Accepts only the refund, retention and other classes; the GuaranteeType code names which
        /// one is expected.
        /// </summary>
        [XmlElement(typeof(guaRefund_1_0))]
        [XmlElement(typeof(guaReturnOfRetention_1_0))]
        [XmlElement(typeof(guaOther_1_0))]
        public object GuaranteeTypeItem { get; set; }
        public string GuaranteeForm { get; set; }
        public long? GuaranteeFormIdList { get; set; }
        public decimal GuaranteeAmount { get; set; }
        public string GuaranteeCurrency { get; set; }
        public DateTime? GuaranteeEffectiveFrom { get; set; }
        /// <summary>
        /// GuaranteeValidTo is required while GuaranteeEffectiveFrom may be null; the same split
        /// holds in GuaranteePromise and BindingPromise.
        /// </summary>
        public DateTime GuaranteeValidTo { get; set; }
        public string SecuredDebt { get; set; }
        public string SecuredDebtVirtue { get; set; }
        public DateTime SecuredDebtVirtueFromDate { get; set; }
        public string GuaranteeLanguage { get; set; }
        public string GuaranteeWording { get; set; }
        public long? GuaranteeWordingIdList { get; set; }
        public bool GuaranteeAssignability { get; set; }
        public bool GuaranteePledgeability { get; set; }
        public string GuaranteeComplientLaw { get; set; }
        public long? GuaranteeComplientLawIdList { get; set; }
        public string GuaranteeComplientLawCountry { get; set; }
        public string AdditionalInformation { get; set; }
        public string GuaranteeSendingWay { get; set; }
        public long? GuaranteeSendingWayIdList { get; set; }
        /// <summary>
        /// Codes such as clientAddress in the tests carry no item, so this stays null for them.
        /// </summary>
        [XmlElement(typeof(guaSendIndicatedPerson_1_0))]
        [XmlElement(typeof(guaSendOtherAddress_1_0))]
        public object GuaranteeSendingWayItem { get; set; }
        public string GuaranteeDeliveryOption { get; set; }
        public long? GuaranteeDeliveryOptionIdList { get; set; }
        [XmlElement(typeof(guaDelivSwift_1_0))]
        [XmlElement(typeof(guaDelivOtherInstruction_1_0))]
        public object GuaranteeDeliveryOptionItem { get; set; }
    }

    /// <summary>
    /// ChangeValidto and ChangedAmount are nullable, unlike the current GuaranteeAmount, so either
    /// may be missing from a change.
    /// </summary>
    public class GuaranteeChange
    {
        public string GuaranteeContractNumber { get; set; }
        public DateTime GuaranteeContractDate { get; set; }
        public decimal GuaranteeAmount { get; set; }
        public string GuaranteeCurrency { get; set; }
        public DateTime? ChangeValidto { get; set; }
        public decimal? ChangedAmount { get; set; }
        public string ChangedCurrency { get; set; }
        public string ChangeReason { get; set; }
        public string GuaranteeSendingWay { get; set; }
        public long? GuaranteeSendingWayIdList { get; set; }
        [XmlElement(typeof(guaSendIndicatedPerson_1_0))]
        [XmlElement(typeof(guaSendOtherAddress_1_0))]
        public object GuaranteeSendingWayItem { get; set; }
        public string GuaranteeDeliveryOption { get; set; }
        public long? GuaranteeDeliveryOptionIdList { get; set; }
        [XmlElement(typeof(guaDelivSwift_1_0))]
        [XmlElement(typeof(guaDelivOtherInstruction_1_0))]
        public object GuaranteeDeliveryOptionItem { get; set; }
    }

    public class GuaranteePromise
    {
        public string Obligation { get; set; }
        public long? ObligationIdList { get; set; }
        [XmlElement(typeof(guaObligBankGuarant_1_0))]
        [XmlElement(typeof(guaObligOther_1_0))]
        public object ObligationItem { get; set; }
        public string GuaranteeType { get; set; }
        public long? GuaranteeTypeIdList { get; set; }
        /// <summary>
        /// Only guaOther_1_0 is allowed here, unlike GuaranteeIssuance, which also takes the refund
        /// and retention classes.
        /// </summary>
        [XmlElement(typeof(guaOther_1_0))]
        public object GuaranteeTypeItem { get; set; }
        public decimal GuaranteeAmount { get; set; }
        public string GuaranteeCurrency { get; set; }
        public DateTime? GuaranteeValidFrom { get; set; }
        public DateTime GuaranteeValidTo { get; set; }
        public string GuaranteeSendingWay { get; set; }
        public long? GuaranteeSendingWayIdList { get; set; }
        [XmlElement(typeof(guaSendIndicatedPerson_1_0))]
        [XmlElement(typeof(guaSendOtherAddress_1_0))]
        public object GuaranteeSendingWayItem { get; set; }
        public string GuaranteeDeliveryOption { get; set; }
        public long? GuaranteeDeliveryOptionIdList { get; set; }
        [XmlElement(typeof(guaDelivSwift_1_0))]
        [XmlElement(typeof(guaDelivOtherInstruction_1_0))]
        public object GuaranteeDeliveryOptionItem { get; set; }
        /// <summary>
        /// A nested section with its own form and wording codes; it appears only in the promise
        /// section.
        /// </summary>
        public BindingPromise BindingPromise { get; set; }
    }

    public class BindingPromise
    {
        public DateTime? BindingPromiseEffectiveFrom { get; set; }
        public DateTime BindingPromiseValidTo { get; set; }
        public string BindingPromiseForm { get; set; }
        public long? BindingPromiseFormIdList { get; set; }
        public string BindingPromiseWording { get; set; }
        public long? BindingPromiseWordingIdList { get; set; }
    }
}
