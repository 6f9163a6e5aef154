/*
 * Defines the serializable model of a client request. Application carries the header fields and
 * one type-specific request object in ApplicationItem, and the remaining classes wrap arrays of
 * applications or events, with result and error fields, for the exchange messages. XmlSerializer
 * drives the shape, so property names become element names.
 */
using System;
using System.Xml.Serialization;

namespace NORSATIX.ISOR.Application
{
    /// <summary>
    /// The kinds of client request; AP_APPLICATIONTYPE.CODE holds these member names.
    /// </summary>
    public enum ApplicationType
    {
        /// <summary>
        /// Each member name equals a request class name without its _1_0 suffix. Program passes
        /// ToString() of the value to GetApplicationTypeName, so renaming a member changes both the
        /// XML text and that lookup.
        /// </summary>
        apDrawdownRequest,
        apLimitDeterminationRequest,
        apOfferToAssignAccountReceivables,
        apOfferToPledgeOfReceivables,
        apBankGuaranteeIssuanceRequest,
        apBankGuaranteeChangeRequest,
        apApplicationOnAmendmentOfABindingPromise
    }

    /// <summary>
    /// One client request: the header and, in ApplicationItem, the request of its ApplicationType.
    /// </summary>
    public class Application
    {
        public string ApplicationId { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public string ApplicationLanguage { get; set; }
        public long? ISORApplicationId { get; set; }
        public long? StateId { get; set; }
        public string StateCode { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedAt { get; set; }
        public string LastlyEditedBy { get; set; }
        public DateTime? LastlyEditedAt { get; set; }

        /// <summary>
        /// XmlSerializer writes the item as an element named after its runtime class and chooses
        /// the class back from that name when reading. An object of a class not listed here makes
        /// serialization throw, and null writes no element.
        /// </summary>
        [XmlElement(typeof(apDrawdownRequest_1_0))]
        [XmlElement(typeof(apLimitDeterminationRequest_1_0))]
        [XmlElement(typeof(apOfferToAssignAccountReceivables_1_0))]
        [XmlElement(typeof(apOfferToPledgeOfReceivables_1_0))]
        [XmlElement(typeof(apBankGuaranteeIssuanceRequest_1_0))]
        [XmlElement(typeof(apBankGuaranteeChangeRequest_1_0))]
        [XmlElement(typeof(apApplicationOnAmendmentOfABindingPromise_1_0))]
        public object ApplicationItem { get; set; }

        /// <summary>
        /// The application id as shown to the client and written to the document store.
        /// </summary>
        [XmlIgnore]
        public string ISORAppIdDisplay
        {
            // Null when no id is set; otherwise the plain digits, e.g. 4711 gives "4711".
            // XmlIgnore keeps it out of the XML, so it is never read back.
            get { return ISORApplicationId.HasValue ? ISORApplicationId.Value.ToString() : null; }
        }
    }

    public class Event
    {
        public string DocumentId { get; set; }
        public bool SignedAndValidated { get; set; }
    }

    public class CreateApplicationRequest
    {
        public Application[] Applications { get; set; }
    }

    public class CreateApplicationResponse
    {
        public string ResultCode { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }

    public class RecieveEventRequest
    {
        public Event[] Events { get; set; }
    }

    public class RecieveEventResponse
    {
        public string ResultCode { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorDescription { get; set; }
    }
}
