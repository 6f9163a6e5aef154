/*
 * Holds the extra data that goes with particular code values of a guarantee. Each class matches
 * the code named in its summary and sits in the item property next to that code in
 * GuaranteeIssuance, GuaranteeChange or GuaranteePromise; the test builder leaves the item null
 * for codes with no class here, such as clientAddress.
 */
namespace NORSATIX.ISOR.Application
{
    /// <summary>GuaranteeType "forRefund".</summary>
    public class guaRefund_1_0
    {
        /// <summary>
        /// The refund and retention classes have the same members but remain separate types,
        /// because XmlSerializer tells the item apart by its class name.
        /// </summary>
        public decimal GuaranteeTypeAmount { get; set; }
        public string GuaranteeTypeCurrency { get; set; }
        public Account GuaranteeTypeAccount { get; set; }
    }

    /// <summary>GuaranteeType "forReturnOfRetention".</summary>
    public class guaReturnOfRetention_1_0
    {
        public decimal GuaranteeTypeAmount { get; set; }
        public string GuaranteeTypeCurrency { get; set; }
        public Account GuaranteeTypeAccount { get; set; }
    }

    /// <summary>GuaranteeType "other".</summary>
    public class guaOther_1_0
    {
        /// <summary>
        /// This is also the only class allowed in GuaranteePromise.GuaranteeTypeItem.
        /// </summary>
        public string GuaranteeTypeOther { get; set; }
    }

    /// <summary>GuaranteeSendingWay "definedPerson".</summary>
    public class guaSendIndicatedPerson_1_0
    {
        public string PersonalDeliveryPersonName { get; set; }
        public string PersonalDeliveryPersonID { get; set; }
        public string PersonalDeliveryPersonPhone { get; set; }
    }

    /// <summary>GuaranteeSendingWay "otherAddress".</summary>
    public class guaSendOtherAddress_1_0
    {
        public string GuaranteedeliveryToOtherAddress { get; set; }
    }

    /// <summary>GuaranteeDeliveryOption "deliveryBySwift".</summary>
    public class guaDelivSwift_1_0
    {
        public string Swift { get; set; }
    }

    /// <summary>GuaranteeDeliveryOption "otherDelivery".</summary>
    public class guaDelivOtherInstruction_1_0
    {
        public string Instructions { get; set; }
    }

    /// <summary>Obligation "standard".</summary>
    public class guaObligBankGuarant_1_0
    {
        public string ByVirtueOfContractId { get; set; }
        public string ByVirtueOfContractName { get; set; }
    }

    /// <summary>Obligation "another".</summary>
    public class guaObligOther_1_0
    {
        public string ByVirtueOfDescription { get; set; }
    }
}
