/*
 * Supplies the tests with a database handle, the document store folder and ready-made applications
 * of every ApplicationType. Db and Dms read the ESSRCB connection string and the DmsFolder setting
 * from configuration. Pdf creates a document id with or without its file, and Content reads back
 * what was written to that document's .content file. Make builds one application per call from the
 * small builders Party, Account and Issuance, using the single fixed Day so every date is
 * repeatable, and Xml serializes the result the same way the model is exchanged.
 */
using cz.belletix.db;
using NORSATIX.ISOR.Application;
using System;
using System.Configuration;
using System.IO;
using System.Xml.Serialization;

namespace Tests
{
    /// <summary>
    /// Applications of every type as the multichannel layer sends them, the database and the
    /// document store that the tests share.
    /// </summary>
    static class Apps
    {
        /// <summary>
        /// Every date in the built applications is Day or an offset of it, so repeated builds give
        /// the same dates.
        /// </summary>
        static readonly DateTime Day = new DateTime(2026, 3, 2);

        /// <summary>
        /// Creates a new DBLib on each call, with an empty schema.
        /// </summary>
        public static DBLib Db()
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["ESSRCB"];
            return DBLib.CreateDBLib(cs.ProviderName, string.Empty, cs.ConnectionString);
        }

        public static string Dms
        {
            // Relative to the base folder of the running tests; Path.Combine returns the setting
            // unchanged when it is an absolute path.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DmsFolder"]); }
        }

        /// <summary>A new document id, with its file in the document store when stored.</summary>
        public static string Pdf(bool stored = true)
        {
            // Format N gives 32 hex digits without hyphens, a unique name that works as a file
            // name and as part of ApplicationId.
            string id = Guid.NewGuid().ToString("N");
            // With stored set to false the id has no file, so EntDocument_SetContentApplication
            // throws FileNotFoundException for it.
            if (stored)
            {
                // CreateDirectory does nothing when the folder already exists, so only the first
                // call in a run creates it.
                Directory.CreateDirectory(Dms);
                // EntDocument_SetContentApplication checks only that the file exists, so the
                // content is just a short PDF header text.
                File.WriteAllText(Path.Combine(Dms, id), "%PDF-1.4");
            }
            return id;
        }

        public static string Content(string docId)
        {
            // Trim drops the trailing newline, so a single write reads back as
            // "state;applicationId" and several writes come back as that many lines. A document
            // that was never set has no .content file, and the read throws.
            return File.ReadAllText(Path.Combine(Dms, docId + ".content")).Trim();
        }

        public static string Xml(Application a)
        {
            var w = new StringWriter();
            // Writing to a StringWriter makes the XML declaration name utf-16 as the encoding.
            new XmlSerializer(typeof(Application)).Serialize(w, a);
            return w.ToString();
        }

        static Party Party(long partner, string name, bool address)
        {
            // PartyId and PartyBussinessId both derive from the partner, e.g. 7 gives "P7" and
            // "25697"; with address set to false, PartyAddress stays null.
            return new Party
            {
                IdPartner = partner, PartyId = "P" + partner, PartyName = name, PartyBussinessId = "2569" + partner,
                PartyAddress = address ? new PartyAddress { Street = "Na Příkopě", Number = "28", City = "Praha", PostalCode = "11000", Country = "CZ" } : null
            };
        }

        static Account Account(string number)
        {
            // Only the number varies, and each call site uses a different one (111, 222, 333, 555,
            // 666), so accounts can be told apart in results.
            return new Account { AccountNumberPrefix = "19", AccountNumber = number, AccountNumberBankCode = "0800" };
        }

        static GuaranteeIssuance Issuance(int variant)
        {
            // The common fields are the same for every variant; only the three coded sections
            // below change.
            var g = new GuaranteeIssuance
            {
                GuaranteeForm = "documentary", GuaranteeAmount = 250000.00m, GuaranteeCurrency = "EUR",
                GuaranteeEffectiveFrom = Day, GuaranteeValidTo = Day.AddYears(1), SecuredDebt = "Supply", SecuredDebtVirtue = "Contract",
                SecuredDebtVirtueFromDate = Day, GuaranteeLanguage = "EN", GuaranteeWording = "standard", GuaranteeAssignability = true,
                GuaranteeComplientLaw = "urgd", GuaranteeComplientLawCountry = "CZ", AdditionalInformation = "None"
            };
            // Variants 0 and 1 cover each code that carries an item class; any other variant takes
            // the default branch.
            switch (variant)
            {
                case 0:
                    g.GuaranteeType = "forRefund";
                    g.GuaranteeTypeItem = new guaRefund_1_0 { GuaranteeTypeAmount = 1200.50m, GuaranteeTypeCurrency = "EUR", GuaranteeTypeAccount = Account("555") };
                    g.GuaranteeSendingWay = "definedPerson";
                    g.GuaranteeSendingWayItem = new guaSendIndicatedPerson_1_0 { PersonalDeliveryPersonName = "Jan Novák", PersonalDeliveryPersonID = "ID1", PersonalDeliveryPersonPhone = "+420 1" };
                    g.GuaranteeDeliveryOption = "deliveryBySwift";
                    g.GuaranteeDeliveryOptionItem = new guaDelivSwift_1_0 { Swift = "GIBACZPX" };
                    break;
                case 1:
                    g.GuaranteeType = "forReturnOfRetention";
                    g.GuaranteeTypeItem = new guaReturnOfRetention_1_0 { GuaranteeTypeAmount = 300.25m, GuaranteeTypeCurrency = "CZK", GuaranteeTypeAccount = Account("666") };
                    g.GuaranteeSendingWay = "otherAddress";
                    g.GuaranteeSendingWayItem = new guaSendOtherAddress_1_0 { GuaranteedeliveryToOtherAddress = "Brno" };
                    g.GuaranteeDeliveryOption = "otherDelivery";
                    g.GuaranteeDeliveryOptionItem = new guaDelivOtherInstruction_1_0 { Instructions = "Call first" };
                    break;
                // Here the sending way and delivery option codes carry no item, so those two items
                // stay null and only GuaranteeTypeItem is set.
                default:
                    g.GuaranteeType = "other";
                    g.GuaranteeTypeItem = new guaOther_1_0 { GuaranteeTypeOther = "Customs" };
                    g.GuaranteeSendingWay = "clientAddress";
                    g.GuaranteeDeliveryOption = "registeredMail";
                    break;
            }
            return g;
        }

        /// <summary>
        /// An application of the type; variant picks the codes that carry extra columns. Every
        /// party is the partner, the first one with an address and the second without.
        /// </summary>
        public static Application Make(ApplicationType type, long partner, string pdf, int variant = 0)
        {
            // The contract number follows the partner, e.g. 7 gives "C-7".
            var contract = new Contract { ContractName = "Framework", ContractNumber = "C-" + partner, ContractDate = Day };
            var contact = new ContactPerson { ContactName = "Eva Malá", Phone = "+420 2", Email = "eva@example.com" };
            // Only the pdf id can have a file in the document store; the scan and other attachment
            // ids add a suffix and have no file.
            var pdfReq = new Attachment { AttachmentId = pdf, AttachmentName = "request.pdf" };
            var scan = new Attachment { AttachmentId = pdf + "-scan", AttachmentName = "scan.png" };
            var others = new[] { new Attachment { AttachmentId = pdf + "-other", AttachmentName = "note.txt" } };
            object item;
            // Each case fills the request class matching the type; the default branch also catches
            // values outside the named members.
            switch (type)
            {
                case ApplicationType.apDrawdownRequest:
                    // InterestPeriodOther is sent together with an InterestPeriod code, and
                    // RepaymentDate falls six months after Day.
                    item = new apDrawdownRequest_1_0
                    {
                        Party = Party(partner, "Client", true), ProductType = "1", Contract = contract, Amount = 1000.50m, Currency = "CZK",
                        InterestRate = "3.5", InterestPeriod = "10", InterestPeriodOther = "Every 5 weeks", DrawdownDate = Day, RepaymentDate = Day.AddMonths(6),
                        DrawdownAccount = Account("111"), RepayingAccount = Account("222"), PdfRequest = pdfReq, Scan = scan, OtherAttachments = others
                    };
                    break;
                case ApplicationType.apLimitDeterminationRequest:
                    // The party here has no address, unlike the one in the drawdown.
                    item = new apLimitDeterminationRequest_1_0
                    {
                        Party = Party(partner, "Client", false), ProductType = "2", Contract = contract, Amount = 5000.00m, Currency = "EUR",
                        InterestRate = "4", InterestPeriod = "4", InterestPeriodOther = "Monthly", LimitDate = Day, RepaymentDate = Day.AddYears(1),
                        LimitAccount = Account("333"), PdfRequest = pdfReq, Scan = scan, OtherAttachments = others
                    };
                    break;
                case ApplicationType.apOfferToAssignAccountReceivables:
                    item = new apOfferToAssignAccountReceivables_1_0
                    {
                        Party = Party(partner, "Client", true), Contract = contract, PartyEqualToAssignor = true, Assignor = "Client",
                        Amount = 10.00m, Currency = "CZK", PdfRequest = pdfReq, Scan = scan, OtherAttachments = others
                    };
                    break;
                case ApplicationType.apOfferToPledgeOfReceivables:
                    // PartyEqualToPledger is false, the case with a separate Pledger name.
                    item = new apOfferToPledgeOfReceivables_1_0
                    {
                        Party = Party(partner, "Client", false), Contract = contract, PartyEqualToPledger = false, Pledger = "Other s.r.o.",
                        Amount = 20.00m, Currency = "CZK", PdfRequest = pdfReq, Scan = scan, OtherAttachments = others
                    };
                    break;
                case ApplicationType.apBankGuaranteeIssuanceRequest:
                    // All three parties share the partner id and differ only by name, and the
                    // debtor has no address; variant reaches only GuaranteeIssuance.
                    item = new apBankGuaranteeIssuanceRequest_1_0
                    {
                        PayerParty = Party(partner, "Payer", true), DebtorParty = Party(partner, "Debtor", false), BeneficiaryParty = Party(partner, "Beneficiary", true),
                        Contract = contract, GuaranteeIssuance = Issuance(variant), ContactPerson = contact, PdfRequest = pdfReq, Scan = scan, OtherAttachments = others
                    };
                    break;
                case ApplicationType.apBankGuaranteeChangeRequest:
                    // The change request takes no variant; its sending way and delivery option
                    // both carry items.
                    item = new apBankGuaranteeChangeRequest_1_0
                    {
                        PayerParty = Party(partner, "Payer", true), Contract = contract, ContactPerson = contact, PdfRequest = pdfReq, Scan = scan, OtherAttachments = others,
                        GuaranteeChange = new GuaranteeChange
                        {
                            GuaranteeContractNumber = "G-1", GuaranteeContractDate = Day, GuaranteeAmount = 100.00m, GuaranteeCurrency = "EUR",
                            ChangeValidto = Day.AddYears(2), ChangedAmount = 150.00m, ChangedCurrency = "EUR", ChangeReason = "Longer works",
                            GuaranteeSendingWay = "otherAddress", GuaranteeSendingWayItem = new guaSendOtherAddress_1_0 { GuaranteedeliveryToOtherAddress = "Ostrava" },
                            GuaranteeDeliveryOption = "deliveryBySwift", GuaranteeDeliveryOptionItem = new guaDelivSwift_1_0 { Swift = "KOMBCZPP" }
                        }
                    };
                    break;
                default:
                    // Variant 0 gives the standard obligation with a contract item, and any other
                    // variant gives the another obligation with a description. GuaranteeTypeItem
                    // is always guaOther_1_0, the only class that section accepts.
                    item = new apApplicationOnAmendmentOfABindingPromise_1_0
                    {
                        PayerParty = Party(partner, "Payer", true), DebtorParty = Party(partner, "Debtor", false), BeneficiaryParty = Party(partner, "Beneficiary", true),
                        Contract = contract, AdditionalInformation = "Amend", ContactPerson = contact, PdfRequest = pdfReq, Scan = scan, OtherAttachments = others,
                        GuaranteePromise = new GuaranteePromise
                        {
                            Obligation = variant == 0 ? "standard" : "another",
                            ObligationItem = variant == 0 ? (object)new guaObligBankGuarant_1_0 { ByVirtueOfContractId = "K-7", ByVirtueOfContractName = "Lease" }
                                                           : new guaObligOther_1_0 { ByVirtueOfDescription = "Customs debt" },
                            GuaranteeType = "other", GuaranteeTypeItem = new guaOther_1_0 { GuaranteeTypeOther = "Tender" },
                            GuaranteeAmount = 700.00m, GuaranteeCurrency = "CZK", GuaranteeValidFrom = Day, GuaranteeValidTo = Day.AddYears(1),
                            GuaranteeSendingWay = "definedPerson", GuaranteeSendingWayItem = new guaSendIndicatedPerson_1_0 { PersonalDeliveryPersonName = "Petr", PersonalDeliveryPersonID = "ID2", PersonalDeliveryPersonPhone = "+420 3" },
                            GuaranteeDeliveryOption = "otherDelivery", GuaranteeDeliveryOptionItem = new guaDelivOtherInstruction_1_0 { Instructions = "Courier" },
                            BindingPromise = new BindingPromise { BindingPromiseEffectiveFrom = Day, BindingPromiseValidTo = Day.AddMonths(3), BindingPromiseForm = "swift", BindingPromiseWording = "ReqByUs" }
                        }
                    };
                    break;
            }
            // ApplicationId is "MCH-" plus the pdf id, while ISORApplicationId, StateId and the
            // created and edited fields stay null.
            return new Application { ApplicationId = "MCH-" + pdf, ApplicationType = type, ApplicationLanguage = "CZ", ApplicationItem = item };
        }
    }
}
