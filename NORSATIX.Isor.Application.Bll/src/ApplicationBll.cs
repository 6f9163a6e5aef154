/*
 * Stores and loads credit, receivables and bank-guarantee applications in the AP_APPLICATION
 * tables, together with their parties, accounts, attachments and state history. SaveApplication
 * builds one INSERT for the main row, adding columns according to ApplicationType and the
 * sub-options the item carries, then writes the child rows and an initial state record.
 * FillApplication and the Fill* helpers reverse that column mapping: GetById also attaches the
 * child rows, while GetList returns main-row data only. SaveApplicationState closes the current
 * state record, opens a new one and updates the main row, and RecieveEvent uses it to mark an
 * in-process application signed. The Call* methods send the display id or a declined state to the
 * document store for the application's PDF request attachment.
 */
using cz.belletix.db;
using NORSATIX.ISOR.Application;
using System;
using System.Collections.Generic;
using System.Data;
using cz.belletix.isor.Utils;
using log4net;
using System.Reflection;
using System.Text;
using NORSATIX.Isor.Core.DMS.Services;
using NORSATIX.Isor.Common.Lists;

namespace NORSATIX.Isor.Application.Bll
{
	using Application = NORSATIX.ISOR.Application.Application;

    /// <summary>
    /// Static and holds no data between calls apart from the logger; every operation works through
    /// the DBLib handed in, so the caller decides which connection and transaction scope the
    /// statements run in.
    /// </summary>
    public static class ApplicationBll
    {
		/// <summary>
		/// Logger named after the declaring type; only RecieveEvent writes to it.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		#region Methods

		/// <summary>
		/// Loads one application by its AP_APPLICATION id, including its parties, accounts and
		/// attachments. The main row is mapped by FillApplication, and the three child tables are
		/// loaded in full before the per-type switch takes the rows it needs. This is the read side
		/// of SaveApplication: each type reads back the same party, account and attachment type
		/// codes that SaveApplication wrote for it.
		/// </summary>
		public static Application GetById(DBLib db, long id)
		{
			ParameterCollection pars = new ParameterCollection(db);
			pars.AddLong("ID", id);

			// If no application has this id, Rows[0] throws IndexOutOfRangeException; the method
			// never returns null.
			DataRow dr = db.GetDataTable(Sql.SELECT_APPLICATION, pars).Rows[0];

			// FillApplication creates ApplicationItem as the class that matches ApplicationType,
			// so the 'as' casts in the switch below find the expected class.
			Application ret = FillApplication(db, dr);


			// Each query gets a new ParameterCollection with the same ID value rather than reusing
			// the one above; every collection is built for a single statement.
			pars = new ParameterCollection(db);
			pars.AddLong("ID", id);
			DataTable pt = db.GetDataTable(Sql.SELECT_APPLICATIONPARTY, pars);

			pars = new ParameterCollection(db);
			pars.AddLong("ID", id);
			DataTable at = db.GetDataTable(Sql.SELECT_APPLICATIONACCOUNT, pars);

			pars = new ParameterCollection(db);
			pars.AddLong("ID", id);
			DataTable dt = db.GetDataTable(Sql.SELECT_APPLICATIONATTACHMENT, pars);

			// FillParty and FillAccount take the first row of the requested type and throw if
			// there is none, so every party and account expected here must have been stored.
			// FillAttachment instead returns an empty Attachment when the type is missing.
			switch ( ret.ApplicationType )
			{
				case ApplicationType.apDrawdownRequest:
					apDrawdownRequest_1_0 adrr = ret.ApplicationItem as apDrawdownRequest_1_0;

					adrr.Party = FillParty(pt, AppConstants.PARTYTYPE_CLIENT);
					// Drawdown requests carry two accounts in the same table, told apart only by
					// their account type code.
					adrr.DrawdownAccount = FillAccount(at, AppConstants.ACCOUNTTYPE_DRAWDOWN);
					adrr.RepayingAccount = FillAccount(at, AppConstants.ACCOUNTTYPE_REPAYING);

					adrr.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					adrr.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					adrr.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apLimitDeterminationRequest:
					apLimitDeterminationRequest_1_0 aldr = ret.ApplicationItem as apLimitDeterminationRequest_1_0;

					aldr.Party = FillParty(pt, AppConstants.PARTYTYPE_CLIENT);
					// The limit account is stored and read under ACCOUNTTYPE_REPAYING;
					// SaveApplication inserts it with the same code, so the two must change
					// together.
					aldr.LimitAccount = FillAccount(at, AppConstants.ACCOUNTTYPE_REPAYING);

					aldr.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					aldr.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					aldr.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apOfferToAssignAccountReceivables:
					apOfferToAssignAccountReceivables_1_0 otaar = ret.ApplicationItem as apOfferToAssignAccountReceivables_1_0;

					otaar.Party = FillParty(pt, AppConstants.PARTYTYPE_CLIENT);

					otaar.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					otaar.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					otaar.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apOfferToPledgeOfReceivables:
					apOfferToPledgeOfReceivables_1_0 otpor = ret.ApplicationItem as apOfferToPledgeOfReceivables_1_0;

					otpor.Party = FillParty(pt, AppConstants.PARTYTYPE_CLIENT);

					otpor.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					otpor.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					otpor.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apBankGuaranteeIssuanceRequest:
					apBankGuaranteeIssuanceRequest_1_0 bgir = ret.ApplicationItem as apBankGuaranteeIssuanceRequest_1_0;

					// Guarantee issuance has three parties, each its own AP_APPLICATIONPARTY row
					// with a distinct party type code.
					bgir.PayerParty = FillParty(pt, AppConstants.PARTYTYPE_PAYER);
					bgir.DebtorParty = FillParty(pt, AppConstants.PARTYTYPE_DEBTOR);
					bgir.BeneficiaryParty = FillParty(pt, AppConstants.PARTYTYPE_BENEFICIENT);

					// Only the two guarantee types that carry an account load one; for "other" or
					// any other code no account row is read. The strings must match the codes
					// SaveApplication stores exactly, because the switch compares
					// case-sensitively.
					switch ( bgir.GuaranteeIssuance.GuaranteeType )
					{
						case "forRefund":
							guaRefund_1_0 guaRef = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaRefund_1_0;
							guaRef.GuaranteeTypeAccount = FillAccount(at, AppConstants.ACCOUNTTYPE_GUARANTEE);
							break;

						case "forReturnOfRetention":
							guaReturnOfRetention_1_0 guaRet = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaReturnOfRetention_1_0;
							guaRet.GuaranteeTypeAccount = FillAccount(at, AppConstants.ACCOUNTTYPE_GUARANTEE);
							break;
					}

					bgir.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					bgir.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					bgir.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apBankGuaranteeChangeRequest:
					apBankGuaranteeChangeRequest_1_0 bgcr = ret.ApplicationItem as apBankGuaranteeChangeRequest_1_0;

					// A change request has only the payer party, so FillParty is not asked for a
					// debtor or beneficiary row that SaveApplication never wrote.
					bgcr.PayerParty = FillParty(pt, AppConstants.PARTYTYPE_PAYER);

					bgcr.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					bgcr.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					bgcr.OtherAttachments = FillOtherAttachments(dt);

					break;

				case ApplicationType.apApplicationOnAmendmentOfABindingPromise:
					apApplicationOnAmendmentOfABindingPromise_1_0 aapar = ret.ApplicationItem as apApplicationOnAmendmentOfABindingPromise_1_0;

					aapar.PayerParty = FillParty(pt, AppConstants.PARTYTYPE_PAYER);
					aapar.DebtorParty = FillParty(pt, AppConstants.PARTYTYPE_DEBTOR);
					aapar.BeneficiaryParty = FillParty(pt, AppConstants.PARTYTYPE_BENEFICIENT);

					aapar.PdfRequest = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_PDF);
					aapar.Scan = FillAttachment(dt, AppConstants.ATTACHMENTTYPE_SCAN);

					aapar.OtherAttachments = FillOtherAttachments(dt);

					break;
			}

			// For an ApplicationType outside these cases the application is returned with whatever
			// FillApplication set and no child data.
			return ret;
		}

		public static List<Application> GetList(DBLib db, long idPartner, ApplicationType? type, string productType, string stateType)
		{
			List<Application> ret = new List<Application>();

			ParameterCollection pars = new ParameterCollection(db);
			// IDP is always bound because the partner condition is always part of the query.
			pars.AddLong("IDP", idPartner);

			// The subquery matches an application once even if the partner is several of its
			// parties, so no duplicates come back. SELECT * is required because FillApplication
			// reads many columns by name.
			string q = "SELECT * FROM AP_APPLICATION WHERE IDAPPLICATION IN (SELECT IDAPPLICATION FROM AP_APPLICATIONPARTY WHERE IDPARTNER = @IDP)";

			if ( type.HasValue )
			{
				// The filter compares AP_APPLICATIONTYPE.CODE with the enum member's name, so the
				// enum names and the stored codes must match exactly.
				q += " AND IDAPPLICATIONTYPE = (SELECT IDAPPLICATIONTYPE FROM AP_APPLICATIONTYPE WHERE CODE = @T)";
				pars.AddString("T", type.Value.ToString());
			}
			// Unlike type and state, the product type is compared directly with the PRODUCTTYPE
			// column of the main row.
			if ( !string.IsNullOrEmpty(productType) )
			{
				q += " AND PRODUCTTYPE = @PT";
				pars.AddString("PT", productType);
			}
			if ( !string.IsNullOrEmpty(stateType) )
			{
				// The state filter takes a state code, not an id, and resolves it through
				// AP_APPLICATIONSTATETYPE.
				q += " AND IDAPPLICATIONSTATETYPE = (SELECT IDAPPLICATIONSTATETYPE FROM AP_APPLICATIONSTATETYPE WHERE CODE = @ST)";
				pars.AddString("ST", stateType);
			}

			// Ordering by id returns applications in the order the sequence assigned their ids.
			q += " ORDER BY IDAPPLICATION";

			DataTable dt = db.GetDataTable(q, pars);

			foreach ( DataRow dr in dt.Rows )
			{
				// FillApplication maps only the main row, so Party, accounts and attachments on
				// each item are left as that class initializes them.
				ret.Add(FillApplication(db, dr));
			}

			return ret;
		}

		/// <summary>
		/// Handles a notification for a document id. It finds the application through
		/// GetByDocumentId, logs the event, and moves the application to the signed state only when
		/// it is in process and the event reports signed. In any other state, or when signed is
		/// false, nothing changes beyond the log entry.
		/// </summary>
		public static void RecieveEvent(DBLib db, string documentId, bool signed)
		{
			// Throws IndexOutOfRangeException when no application is linked to the document id, so
			// an unknown document ends the call before anything is logged.
			Application app = GetByDocumentId(db, documentId);

			log.Info(string.Format("RecieveEvent DOCID:{0}, SIGNED:{1}, APPSTATE:{2}", documentId, signed, app.StateCode));

			// The state code comes from the main row's IDAPPLICATIONSTATETYPE via AppList, so this
			// reflects the state SaveApplicationState last wrote through UPDATE_APPLICATION_STATE.
			switch ( app.StateCode )
			{
				case AppConstants.STATETYPE_INPROCESS:
					if ( signed )
					{
						// FillApplication always sets ISORApplicationId from IDAPPLICATION, so
						// .Value does not throw here. The change is recorded under the web service
						// user, not a person.
						SaveApplicationState(db, app.ISORApplicationId.Value, AppConstants.STATEID_SIGNED, WebConstants.WEBSERVICE_USER);
					}

					break;
			}
		}

		/// <summary>
		/// Inserts a new application and returns its generated id. The steps run in a fixed order:
		/// take an id from the sequence, build and run the main-row INSERT, insert the child rows
		/// that reference that id, then write the first state record. Each step is a separate
		/// ExecuteNonQuery, so any grouping into one transaction belongs to the caller's DBLib. The
		/// method also writes back into a, setting its id and state and filling any missing list
		/// ids.
		/// </summary>
		public static long SaveApplication(DBLib db, Application a, string user)
		{
			// Only new applications can be saved; an object that already has an id is refused
			// rather than updated.
			if ( a.ISORApplicationId.HasValue )
				throw new NotSupportedException();

			ParameterCollection pars = new ParameterCollection(db);

			// The two builders grow in lockstep: every Colls.Append has a matching Vars.Append, in
			// the same order, with a parameter of the same name. Vars opens with ") VALUES(",
			// which closes the column list when the two are joined. The state column is given
			// directly as 1, while STATEID_NEW is used for the object and the state record below.
			StringBuilder Colls = new StringBuilder("INSERT INTO AP_APPLICATION (IDAPPLICATION, IDAPPLICATIONTYPE, IDAPPLICATIONSTATETYPE, CREATEDBY, CREATEDAT");
			StringBuilder Vars = new StringBuilder(") VALUES(@ID, @IDAPPLICATIONTYPE, 1, @CREATEDBY, @CREATEDAT");

			// The enum is turned into the AP_APPLICATIONTYPE id through AppList, so the type must
			// exist in that table before saving.
			pars.AddLong("IDAPPLICATIONTYPE", AppList.GetIdApplicationType(db, a.ApplicationType));
			pars.AddString("CREATEDBY", user);
			// Creation time is the server's local clock, not UTC.
			pars.AddDateTime("CREATEDAT", DateTime.Now);

			// The id comes from the AP_APPLICATION_SEQ sequence in a separate round trip, so it is
			// known before the INSERT and can be reused for every child row.
			long id = db.GetLongResult("SELECT AP_APPLICATION_SEQ.NEXTVAL FROM DUAL", null);
			// The id is stored on a before the INSERT runs. If a later statement fails, a already
			// has an id, and passing the same object to SaveApplication again throws
			// NotSupportedException.
			a.ISORApplicationId = id;
			a.StateId = AppConstants.STATEID_NEW;
			a.StateCode = AppConstants.STATETYPE_NEW;

			pars.AddLong("ID", id);

			// Both values are optional; an empty string leaves the column out of the INSERT
			// entirely, so the database default or null applies, and FillApplication reads that
			// back as an empty string.
			if ( !string.IsNullOrEmpty(a.ApplicationId) )
			{
				Colls.Append(", MCH_APPID");
				Vars.Append(", @MCH_APPID");
				pars.AddString("MCH_APPID", a.ApplicationId);
			}
			if ( !string.IsNullOrEmpty(a.ApplicationLanguage) )
			{
				Colls.Append(", LANGCODE");
				Vars.Append(", @LANGCODE");
				pars.AddString("LANGCODE", a.ApplicationLanguage);
			}

			switch ( a.ApplicationType )
			{
				case ApplicationType.apDrawdownRequest:
					apDrawdownRequest_1_0 adrr = a.ApplicationItem as apDrawdownRequest_1_0;

					// When the client gave only the code, the numeric list id is looked up from
					// the code within its list group. A value already present is kept as it is, so
					// code and id are not checked against each other. The lookup writes the id
					// into the caller's object.
					if ( !adrr.ProductTypeIdList.HasValue )
					{
						adrr.ProductTypeIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_PRODUCTTYPE, adrr.ProductType);
					}
					if ( !adrr.InterestPeriodIdList.HasValue )
					{
						adrr.InterestPeriodIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_INTERESTPERIOD, adrr.InterestPeriod);
					}

					// With MCH_APPID and LANGCODE present, a drawdown INSERT has 5 base columns, 2
					// optional ones and these 13, giving 20 columns and 20 matching parameters.
					Colls.Append(", PRODUCTTYPE, IDLIST_PRODUCTTYPE, CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, AMOUNT, CURRENCY, INTERESTRATE, INTERESTPERIOD, IDLIST_INTERESTPERIOD, INTERESTPERIOD_OTHER, DRAWDOWNDATE, REPAYMENTDATE");
					Vars.Append(", @PRODUCTTYPE, @IDLIST_PRODUCTTYPE, @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @AMOUNT, @CURRENCY, @INTERESTRATE, @INTERESTPERIOD, @IDLIST_INTERESTPERIOD, @INTERESTPERIOD_OTHER, @DRAWDOWNDATE, @REPAYMENTDATE");

					pars.AddString("PRODUCTTYPE", adrr.ProductType);
					pars.AddLong("IDLIST_PRODUCTTYPE", adrr.ProductTypeIdList);
					pars.AddString("CONTRACTNAME", adrr.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", adrr.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", adrr.Contract.ContractDate);
					pars.AddDecimal("AMOUNT", adrr.Amount);
					pars.AddString("CURRENCY", adrr.Currency);
					// The interest rate is bound as a string, so it is stored as sent and no
					// numeric conversion happens here.
					pars.AddString("INTERESTRATE", adrr.InterestRate);
					pars.AddString("INTERESTPERIOD", adrr.InterestPeriod);
					pars.AddLong("IDLIST_INTERESTPERIOD", adrr.InterestPeriodIdList);
					pars.AddString("INTERESTPERIOD_OTHER", adrr.InterestPeriodOther);
					pars.AddDateTime("DRAWDOWNDATE", adrr.DrawdownDate);
					pars.AddDateTime("REPAYMENTDATE", adrr.RepaymentDate);
					break;

				// Same columns as the drawdown case, except that LIMITDATE takes the place of
				// DRAWDOWNDATE; FillApplication reads them back per type in the same way.
				case ApplicationType.apLimitDeterminationRequest:
					apLimitDeterminationRequest_1_0 alrr = a.ApplicationItem as apLimitDeterminationRequest_1_0;

					if ( !alrr.ProductTypeIdList.HasValue )
					{
						alrr.ProductTypeIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_PRODUCTTYPE, alrr.ProductType);
					}
					if ( !alrr.InterestPeriodIdList.HasValue )
					{
						alrr.InterestPeriodIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_INTERESTPERIOD, alrr.InterestPeriod);
					}

					Colls.Append(", PRODUCTTYPE, IDLIST_PRODUCTTYPE, CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, AMOUNT, CURRENCY, INTERESTRATE, INTERESTPERIOD, IDLIST_INTERESTPERIOD, INTERESTPERIOD_OTHER, LIMITDATE, REPAYMENTDATE");
					Vars.Append(", @PRODUCTTYPE, @IDLIST_PRODUCTTYPE, @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @AMOUNT, @CURRENCY, @INTERESTRATE, @INTERESTPERIOD, @IDLIST_INTERESTPERIOD, @INTERESTPERIOD_OTHER, @LIMITDATE, @REPAYMENTDATE");

					pars.AddString("PRODUCTTYPE", alrr.ProductType);
					pars.AddLong("IDLIST_PRODUCTTYPE", alrr.ProductTypeIdList);
					pars.AddString("CONTRACTNAME", alrr.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", alrr.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", alrr.Contract.ContractDate);
					pars.AddDecimal("AMOUNT", alrr.Amount);
					pars.AddString("CURRENCY", alrr.Currency);
					pars.AddString("INTERESTRATE", alrr.InterestRate);
					pars.AddString("INTERESTPERIOD", alrr.InterestPeriod);
					pars.AddLong("IDLIST_INTERESTPERIOD", alrr.InterestPeriodIdList);
					pars.AddString("INTERESTPERIOD_OTHER", alrr.InterestPeriodOther);
					pars.AddDateTime("LIMITDATE", alrr.LimitDate);
					pars.AddDateTime("REPAYMENTDATE", alrr.RepaymentDate);
					break;

				case ApplicationType.apOfferToAssignAccountReceivables:
					apOfferToAssignAccountReceivables_1_0 otaar = a.ApplicationItem as apOfferToAssignAccountReceivables_1_0;

					Colls.Append(", CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, PARTYEQUALTOASSIGNOR, ASSIGNOR, AMOUNT, CURRENCY");
					Vars.Append(", @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @PARTYEQUALTOASSIGNOR, @ASSIGNOR, @AMOUNT, @CURRENCY");

					pars.AddString("CONTRACTNAME", otaar.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", otaar.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", otaar.Contract.ContractDate);
					// Booleans are stored as "Y" or "N"; FillApplication treats only "Y" as true.
					pars.AddString("PARTYEQUALTOASSIGNOR", otaar.PartyEqualToAssignor ? "Y" : "N");
					pars.AddString("ASSIGNOR", otaar.Assignor);
					pars.AddDecimal("AMOUNT", otaar.Amount);
					pars.AddString("CURRENCY", otaar.Currency);
					break;

				case ApplicationType.apOfferToPledgeOfReceivables:
					apOfferToPledgeOfReceivables_1_0 otpor = a.ApplicationItem as apOfferToPledgeOfReceivables_1_0;

					Colls.Append(", CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, PARTYEQUALTOPLEDGER, PLEDGER, AMOUNT, CURRENCY");
					Vars.Append(", @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @PARTYEQUALTOPLEDGER, @PLEDGER, @AMOUNT, @CURRENCY");

					pars.AddString("CONTRACTNAME", otpor.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", otpor.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", otpor.Contract.ContractDate);
					pars.AddString("PARTYEQUALTOPLEDGER", otpor.PartyEqualToPledger ? "Y" : "N");
					pars.AddString("PLEDGER", otpor.Pledger);
					pars.AddDecimal("AMOUNT", otpor.Amount);
					pars.AddString("CURRENCY", otpor.Currency);
					break;

				// Guarantee issuance is built in segments: fixed columns, then columns chosen by
				// guarantee type, by whether a start date exists, by sending way and by delivery
				// option. Each optional segment adds its columns and parameters together, so the
				// column list and parameter set always match.
				case ApplicationType.apBankGuaranteeIssuanceRequest:
					apBankGuaranteeIssuanceRequest_1_0 bgir = a.ApplicationItem as apBankGuaranteeIssuanceRequest_1_0;

					Colls.Append(", CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, GUARANTEETYPE, IDLIST_GUARANTEETYPE");
					Vars.Append(", @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @GUARANTEETYPE, @IDLIST_GUARANTEETYPE");

					pars.AddString("CONTRACTNAME", bgir.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", bgir.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", bgir.Contract.ContractDate);
					// The list id is resolved before binding so that IDLIST_GUARANTEETYPE receives
					// the looked-up value rather than null.
					if ( !bgir.GuaranteeIssuance.GuaranteeTypeIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeTypeIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEETYPE, bgir.GuaranteeIssuance.GuaranteeType);
					}
					pars.AddString("GUARANTEETYPE", bgir.GuaranteeIssuance.GuaranteeType);
					pars.AddLong("IDLIST_GUARANTEETYPE", bgir.GuaranteeIssuance.GuaranteeTypeIdList);

					// "forRefund" and "forReturnOfRetention" both fill GUARANTEETYPEAMOUNT and
					// GUARANTEETYPECURRENCY from their own item class; "other" fills
					// GUARANTEETYPEOTHER; any other code adds no columns. GuaranteeTypeItem must
					// be of the class that matches the code, or the 'as' cast yields null and the
					// property access throws.
					switch ( bgir.GuaranteeIssuance.GuaranteeType )
					{
						case "forRefund":
							guaRefund_1_0 guaRef = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaRefund_1_0;

							Colls.Append(", GUARANTEETYPEAMOUNT, GUARANTEETYPECURRENCY");
							Vars.Append(", @GUARANTEETYPEAMOUNT, @GUARANTEETYPECURRENCY");
							pars.AddDecimal("GUARANTEETYPEAMOUNT", guaRef.GuaranteeTypeAmount);
							pars.AddString("GUARANTEETYPECURRENCY", guaRef.GuaranteeTypeCurrency);

							break;

						case "forReturnOfRetention":
							guaReturnOfRetention_1_0 guaRet = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaReturnOfRetention_1_0;

							Colls.Append(", GUARANTEETYPEAMOUNT, GUARANTEETYPECURRENCY");
							Vars.Append(", @GUARANTEETYPEAMOUNT, @GUARANTEETYPECURRENCY");
							pars.AddDecimal("GUARANTEETYPEAMOUNT", guaRet.GuaranteeTypeAmount);
							pars.AddString("GUARANTEETYPECURRENCY", guaRet.GuaranteeTypeCurrency);

							break;

						case "other":
							guaOther_1_0 guaOth = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaOther_1_0;

							Colls.Append(", GUARANTEETYPEOTHER");
							Vars.Append(", @GUARANTEETYPEOTHER");
							pars.AddString("GUARANTEETYPEOTHER", guaOth.GuaranteeTypeOther);
							break;

					}

					// For issuance, the shared AMOUNT and CURRENCY columns hold the guarantee
					// amount and currency.
					Colls.Append(", GUARANTEEFORM, IDLIST_GUARANTEEFORM, AMOUNT, CURRENCY");
					Vars.Append(", @GUARANTEEFORM, @IDLIST_GUARANTEEFORM, @AMOUNT, @CURRENCY");

					if ( !bgir.GuaranteeIssuance.GuaranteeFormIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeFormIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEEFORM, bgir.GuaranteeIssuance.GuaranteeForm);
					}

					pars.AddString("GUARANTEEFORM", bgir.GuaranteeIssuance.GuaranteeForm);
					pars.AddLong("IDLIST_GUARANTEEFORM", bgir.GuaranteeIssuance.GuaranteeFormIdList);
					pars.AddDecimal("AMOUNT", bgir.GuaranteeIssuance.GuaranteeAmount);
					pars.AddString("CURRENCY", bgir.GuaranteeIssuance.GuaranteeCurrency);

					// The start date is written only when present, so FillApplication reads
					// GUARANTEEVALIDFROM through the nullable date converter, while the end date
					// below is always written and read as a plain DateTime.
					if ( bgir.GuaranteeIssuance.GuaranteeEffectiveFrom.HasValue )
					{
						Colls.Append(", GUARANTEEVALIDFROM");
						Vars.Append(", @GUARANTEEVALIDFROM");

						pars.AddDateTime("GUARANTEEVALIDFROM", bgir.GuaranteeIssuance.GuaranteeEffectiveFrom);
					}

					// These nine columns are always written for issuance, whatever the options
					// chosen above.
					Colls.Append(", GUARANTEEVALIDTO, SECUREDEBT, SECUREDEBTVIRTUE, SECUREDEBTVIRTUEFROM, GUARANTEELANGUAGE, GUARANTEEWORDING, IDLIST_GUARANTEEWORDING, GUARANTEEASSIGNABILITY, GUARANTEEPLEDGEABILITY");
					Vars.Append(", @GUARANTEEVALIDTO, @SECUREDEBT, @SECUREDEBTVIRTUE, @SECUREDEBTVIRTUEFROM, @GUARANTEELANGUAGE, @GUARANTEEWORDING, @IDLIST_GUARANTEEWORDING, @GUARANTEEASSIGNABILITY, @GUARANTEEPLEDGEABILITY");

					pars.AddDateTime("GUARANTEEVALIDTO", bgir.GuaranteeIssuance.GuaranteeValidTo);
					pars.AddString("SECUREDEBT", bgir.GuaranteeIssuance.SecuredDebt);
					pars.AddString("SECUREDEBTVIRTUE", bgir.GuaranteeIssuance.SecuredDebtVirtue);
					pars.AddDateTime("SECUREDEBTVIRTUEFROM", bgir.GuaranteeIssuance.SecuredDebtVirtueFromDate);
					pars.AddString("GUARANTEELANGUAGE", bgir.GuaranteeIssuance.GuaranteeLanguage);
					if ( !bgir.GuaranteeIssuance.GuaranteeWordingIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeWordingIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEEWORDING, bgir.GuaranteeIssuance.GuaranteeWording);
					}
					pars.AddString("GUARANTEEWORDING", bgir.GuaranteeIssuance.GuaranteeWording);
					pars.AddLong("IDLIST_GUARANTEEWORDING", bgir.GuaranteeIssuance.GuaranteeWordingIdList);
					// Assignability and pledgeability use the same "Y"/"N" encoding as the other
					// flags.
					pars.AddString("GUARANTEEASSIGNABILITY", bgir.GuaranteeIssuance.GuaranteeAssignability ? "Y" : "N");
					pars.AddString("GUARANTEEPLEDGEABILITY", bgir.GuaranteeIssuance.GuaranteePledgeability ? "Y" : "N");

					Colls.Append(", GUARANTEELAW, IDLIST_GUARANTEELAW, GUARANTEELAWCOUNTRY, ADDITIONALINFORMATION, SENDINGWAY, IDLIST_SENDINGWAY");
					Vars.Append(", @GUARANTEELAW, @IDLIST_GUARANTEELAW, @GUARANTEELAWCOUNTRY, @ADDITIONALINFORMATION, @SENDINGWAY, @IDLIST_SENDINGWAY");

					// Each coded value follows the same pattern: fill the list id from its group
					// only if missing, then bind both the code and the id.
					if ( !bgir.GuaranteeIssuance.GuaranteeComplientLawIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeComplientLawIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEELAW, bgir.GuaranteeIssuance.GuaranteeComplientLaw);
					}
					pars.AddString("GUARANTEELAW", bgir.GuaranteeIssuance.GuaranteeComplientLaw);
					pars.AddLong("IDLIST_GUARANTEELAW", bgir.GuaranteeIssuance.GuaranteeComplientLawIdList);
					pars.AddString("GUARANTEELAWCOUNTRY", bgir.GuaranteeIssuance.GuaranteeComplientLawCountry);
					pars.AddString("ADDITIONALINFORMATION", bgir.GuaranteeIssuance.AdditionalInformation);
					if ( !bgir.GuaranteeIssuance.GuaranteeSendingWayIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeSendingWayIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_SENDINGWAY, bgir.GuaranteeIssuance.GuaranteeSendingWay);
					}
					pars.AddString("SENDINGWAY", bgir.GuaranteeIssuance.GuaranteeSendingWay);
					pars.AddLong("IDLIST_SENDINGWAY", bgir.GuaranteeIssuance.GuaranteeSendingWayIdList);

					// "definedPerson" adds three person columns, "otherAddress" adds one address
					// column, and any other sending way adds none. The same three-way choice
					// appears in the change request and amendment cases and in FillApplication.
					switch ( bgir.GuaranteeIssuance.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = bgir.GuaranteeIssuance.GuaranteeSendingWayItem as guaSendIndicatedPerson_1_0;
							Colls.Append(", SENDINGWAY_PERSON, SENDINGWAY_PERSONID, SENDINGWAY_PHONE");
							Vars.Append(", @SENDINGWAY_PERSON, @SENDINGWAY_PERSONID, @SENDINGWAY_PHONE");
							pars.AddString("SENDINGWAY_PERSON", guaSIP.PersonalDeliveryPersonName);
							pars.AddString("SENDINGWAY_PERSONID", guaSIP.PersonalDeliveryPersonID);
							pars.AddString("SENDINGWAY_PHONE", guaSIP.PersonalDeliveryPersonPhone);
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = bgir.GuaranteeIssuance.GuaranteeSendingWayItem as guaSendOtherAddress_1_0;
							Colls.Append(", SENDINGWAY_ADDRESS");
							Vars.Append(", @SENDINGWAY_ADDRESS");
							pars.AddString("SENDINGWAY_ADDRESS", guaSOA.GuaranteedeliveryToOtherAddress);
							break;
					}

					// Delivery option columns are always present; only their detail columns depend
					// on the chosen option.
					Colls.Append(", DELIVERYOPTION, IDLIST_DELIVERYOPTION");
					Vars.Append(", @DELIVERYOPTION, @IDLIST_DELIVERYOPTION");
					if ( !bgir.GuaranteeIssuance.GuaranteeDeliveryOptionIdList.HasValue )
					{
						bgir.GuaranteeIssuance.GuaranteeDeliveryOptionIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_DELIVERYOPTION, bgir.GuaranteeIssuance.GuaranteeDeliveryOption);
					}
					pars.AddString("DELIVERYOPTION", bgir.GuaranteeIssuance.GuaranteeDeliveryOption);
					pars.AddLong("IDLIST_DELIVERYOPTION", bgir.GuaranteeIssuance.GuaranteeDeliveryOptionIdList);

					// "deliveryBySwift" stores the SWIFT value and "otherDelivery" stores
					// free-text instructions; other options store no detail.
					switch ( bgir.GuaranteeIssuance.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = bgir.GuaranteeIssuance.GuaranteeDeliveryOptionItem as guaDelivSwift_1_0;
							Colls.Append(", SWIFT");
							Vars.Append(", @SWIFT");
							pars.AddString("SWIFT", guaDS.Swift);
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = bgir.GuaranteeIssuance.GuaranteeDeliveryOptionItem as guaDelivOtherInstruction_1_0;
							Colls.Append(", OTHERINSTRUCTION");
							Vars.Append(", @OTHERINSTRUCTION");
							pars.AddString("OTHERINSTRUCTION", guaDI.Instructions);
							break;
					}

					// The contact person must be set; its three fields are always bound.
					Colls.Append(", CONTACT_NAME, CONTACT_PHONE, CONTACT_EMAIL");
					Vars.Append(", @CONTACT_NAME, @CONTACT_PHONE, @CONTACT_EMAIL");

					pars.AddString("CONTACT_NAME", bgir.ContactPerson.ContactName);
					pars.AddString("CONTACT_PHONE", bgir.ContactPerson.Phone);
					pars.AddString("CONTACT_EMAIL", bgir.ContactPerson.Email);
					break;

				// A change request has no list-coded guarantee type or form; AMOUNT and CURRENCY
				// hold the original guarantee's amount and currency, while the changed values go
				// to the CHANGE* columns.
				case ApplicationType.apBankGuaranteeChangeRequest:
					apBankGuaranteeChangeRequest_1_0 bgcr = a.ApplicationItem as apBankGuaranteeChangeRequest_1_0;

					Colls.Append(", CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, GUARANTEECONTRACTNUMBER, GUARANTEECONTRACTDATE, AMOUNT, CURRENCY");
					Vars.Append(", @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @GUARANTEECONTRACTNUMBER, @GUARANTEECONTRACTDATE, @AMOUNT, @CURRENCY");

					pars.AddString("CONTRACTNAME", bgcr.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", bgcr.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", bgcr.Contract.ContractDate);
					pars.AddString("GUARANTEECONTRACTNUMBER", bgcr.GuaranteeChange.GuaranteeContractNumber);
					pars.AddDateTime("GUARANTEECONTRACTDATE", bgcr.GuaranteeChange.GuaranteeContractDate);
					pars.AddDecimal("AMOUNT", bgcr.GuaranteeChange.GuaranteeAmount);
					pars.AddString("CURRENCY", bgcr.GuaranteeChange.GuaranteeCurrency);

					// New end date and new amount are each optional and added only when present,
					// so a change may affect either one, both or neither.
					if ( bgcr.GuaranteeChange.ChangeValidto.HasValue )
					{
						Colls.Append(", CHANGEVALIDTO");
						Vars.Append(", @CHANGEVALIDTO");

						pars.AddDateTime("CHANGEVALIDTO", bgcr.GuaranteeChange.ChangeValidto);
					}

					// ChangedAmount is nullable; FillApplication reads CHANGEAMOUNT back through
					// the nullable decimal converter, so an omitted column round-trips as null.
					if ( bgcr.GuaranteeChange.ChangedAmount.HasValue )
					{
						Colls.Append(", CHANGEAMOUNT");
						Vars.Append(", @CHANGEAMOUNT");

						pars.AddDecimal("CHANGEAMOUNT", bgcr.GuaranteeChange.ChangedAmount);
					}

					// CHANGEOTHER holds the change reason; the column name differs from the
					// property name.
					Colls.Append(", CHANGECURRENCY, CHANGEOTHER, SENDINGWAY, IDLIST_SENDINGWAY");
					Vars.Append(", @CHANGECURRENCY, @CHANGEOTHER, @SENDINGWAY, @IDLIST_SENDINGWAY");

					pars.AddString("CHANGECURRENCY", bgcr.GuaranteeChange.ChangedCurrency);
					pars.AddString("CHANGEOTHER", bgcr.GuaranteeChange.ChangeReason);
					if ( !bgcr.GuaranteeChange.GuaranteeSendingWayIdList.HasValue )
					{
						bgcr.GuaranteeChange.GuaranteeSendingWayIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_SENDINGWAY, bgcr.GuaranteeChange.GuaranteeSendingWay);
					}
					pars.AddString("SENDINGWAY", bgcr.GuaranteeChange.GuaranteeSendingWay);
					pars.AddLong("IDLIST_SENDINGWAY", bgcr.GuaranteeChange.GuaranteeSendingWayIdList);

					switch ( bgcr.GuaranteeChange.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = bgcr.GuaranteeChange.GuaranteeSendingWayItem as guaSendIndicatedPerson_1_0;
							Colls.Append(", SENDINGWAY_PERSON, SENDINGWAY_PERSONID, SENDINGWAY_PHONE");
							Vars.Append(", @SENDINGWAY_PERSON, @SENDINGWAY_PERSONID, @SENDINGWAY_PHONE");
							pars.AddString("SENDINGWAY_PERSON", guaSIP.PersonalDeliveryPersonName);
							pars.AddString("SENDINGWAY_PERSONID", guaSIP.PersonalDeliveryPersonID);
							pars.AddString("SENDINGWAY_PHONE", guaSIP.PersonalDeliveryPersonPhone);
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = bgcr.GuaranteeChange.GuaranteeSendingWayItem as guaSendOtherAddress_1_0;
							Colls.Append(", SENDINGWAY_ADDRESS");
							Vars.Append(", @SENDINGWAY_ADDRESS");
							pars.AddString("SENDINGWAY_ADDRESS", guaSOA.GuaranteedeliveryToOtherAddress);
							break;
					}

					Colls.Append(", DELIVERYOPTION, IDLIST_DELIVERYOPTION");
					Vars.Append(", @DELIVERYOPTION, @IDLIST_DELIVERYOPTION");
					if ( !bgcr.GuaranteeChange.GuaranteeDeliveryOptionIdList.HasValue )
					{
						bgcr.GuaranteeChange.GuaranteeDeliveryOptionIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_DELIVERYOPTION, bgcr.GuaranteeChange.GuaranteeDeliveryOption);
					}
					pars.AddString("DELIVERYOPTION", bgcr.GuaranteeChange.GuaranteeDeliveryOption);
					pars.AddLong("IDLIST_DELIVERYOPTION", bgcr.GuaranteeChange.GuaranteeDeliveryOptionIdList);

					switch ( bgcr.GuaranteeChange.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = bgcr.GuaranteeChange.GuaranteeDeliveryOptionItem as guaDelivSwift_1_0;
							Colls.Append(", SWIFT");
							Vars.Append(", @SWIFT");
							pars.AddString("SWIFT", guaDS.Swift);
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = bgcr.GuaranteeChange.GuaranteeDeliveryOptionItem as guaDelivOtherInstruction_1_0;
							Colls.Append(", OTHERINSTRUCTION");
							Vars.Append(", @OTHERINSTRUCTION");
							pars.AddString("OTHERINSTRUCTION", guaDI.Instructions);
							break;
					}

					Colls.Append(", CONTACT_NAME, CONTACT_PHONE, CONTACT_EMAIL");
					Vars.Append(", @CONTACT_NAME, @CONTACT_PHONE, @CONTACT_EMAIL");

					pars.AddString("CONTACT_NAME", bgcr.ContactPerson.ContactName);
					pars.AddString("CONTACT_PHONE", bgcr.ContactPerson.Phone);
					pars.AddString("CONTACT_EMAIL", bgcr.ContactPerson.Email);
					break;

				// The amendment stores the obligation, the guarantee and the binding promise in
				// the same main row, so many optional segments are appended one after another
				// below.
				case ApplicationType.apApplicationOnAmendmentOfABindingPromise:
					apApplicationOnAmendmentOfABindingPromise_1_0 aapar = a.ApplicationItem as apApplicationOnAmendmentOfABindingPromise_1_0;

					Colls.Append(", CONTRACTNAME, CONTRACTNUMBER, CONTRACTDATE, OBLIGATION, IDLIST_OBLIGATION");
					Vars.Append(", @CONTRACTNAME, @CONTRACTNUMBER, @CONTRACTDATE, @OBLIGATION, @IDLIST_OBLIGATION");

					pars.AddString("CONTRACTNAME", aapar.Contract.ContractName);
					pars.AddString("CONTRACTNUMBER", aapar.Contract.ContractNumber);
					pars.AddDateTime("CONTRACTDATE", aapar.Contract.ContractDate);
					if ( !aapar.GuaranteePromise.ObligationIdList.HasValue )
					{
						aapar.GuaranteePromise.ObligationIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_OBLIGATION, aapar.GuaranteePromise.Obligation);
					}
					pars.AddString("OBLIGATION", aapar.GuaranteePromise.Obligation);
					pars.AddLong("IDLIST_OBLIGATION", aapar.GuaranteePromise.ObligationIdList);

					// "standard" stores the contract id and name that the obligation arises from;
					// "another" stores a free description; other codes add nothing.
					switch ( aapar.GuaranteePromise.Obligation )
					{
						case "standard":
							guaObligBankGuarant_1_0 guaOBG = aapar.GuaranteePromise.ObligationItem as guaObligBankGuarant_1_0;
							Colls.Append(", OBLIGATIONCONTRACTID, OBLIGATIONCONTRACTNAME");
							Vars.Append(", @OBLIGATIONCONTRACTID, @OBLIGATIONCONTRACTNAME");
							pars.AddString("OBLIGATIONCONTRACTID", guaOBG.ByVirtueOfContractId);
							pars.AddString("OBLIGATIONCONTRACTNAME", guaOBG.ByVirtueOfContractName);
							break;

						case "another":
							guaObligOther_1_0 guaOO = aapar.GuaranteePromise.ObligationItem as guaObligOther_1_0;
							Colls.Append(", OBLIGATIONDESCRIPTION");
							Vars.Append(", @OBLIGATIONDESCRIPTION");
							pars.AddString("OBLIGATIONDESCRIPTION", guaOO.ByVirtueOfDescription);
							break;
					}
					Colls.Append(", GUARANTEETYPE, IDLIST_GUARANTEETYPE");
					Vars.Append(", @GUARANTEETYPE, @IDLIST_GUARANTEETYPE");
					if ( !aapar.GuaranteePromise.GuaranteeTypeIdList.HasValue )
					{
						aapar.GuaranteePromise.GuaranteeTypeIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEETYPE, aapar.GuaranteePromise.GuaranteeType);
					}
					pars.AddString("GUARANTEETYPE", aapar.GuaranteePromise.GuaranteeType);
					pars.AddLong("IDLIST_GUARANTEETYPE", aapar.GuaranteePromise.GuaranteeTypeIdList);

					// Here only "other" adds a detail column. The refund and retention branches
					// used for issuance do not exist for amendments, so those types save no amount
					// or account.
					switch ( aapar.GuaranteePromise.GuaranteeType )
					{
						case "other":
							guaOther_1_0 guaOth = aapar.GuaranteePromise.GuaranteeTypeItem as guaOther_1_0;
							Colls.Append(", GUARANTEETYPEOTHER");
							Vars.Append(", @GUARANTEETYPEOTHER");
							pars.AddString("GUARANTEETYPEOTHER", guaOth.GuaranteeTypeOther);
							break;
					}

					Colls.Append(", AMOUNT, CURRENCY");
					Vars.Append(", @AMOUNT, @CURRENCY");
					pars.AddDecimal("AMOUNT", aapar.GuaranteePromise.GuaranteeAmount);
					pars.AddString("CURRENCY", aapar.GuaranteePromise.GuaranteeCurrency);

					// Same optional start date handling as for issuance; the end date that follows
					// is always written.
					if ( aapar.GuaranteePromise.GuaranteeValidFrom.HasValue )
					{
						Colls.Append(", GUARANTEEVALIDFROM");
						Vars.Append(", @GUARANTEEVALIDFROM");
						pars.AddDateTime("GUARANTEEVALIDFROM", aapar.GuaranteePromise.GuaranteeValidFrom);
					}

					Colls.Append(", GUARANTEEVALIDTO, SENDINGWAY, IDLIST_SENDINGWAY");
					Vars.Append(", @GUARANTEEVALIDTO, @SENDINGWAY, @IDLIST_SENDINGWAY");

					pars.AddDateTime("GUARANTEEVALIDTO", aapar.GuaranteePromise.GuaranteeValidTo);

					if ( !aapar.GuaranteePromise.GuaranteeSendingWayIdList.HasValue )
					{
						aapar.GuaranteePromise.GuaranteeSendingWayIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_SENDINGWAY, aapar.GuaranteePromise.GuaranteeSendingWay);
					}
					pars.AddString("SENDINGWAY", aapar.GuaranteePromise.GuaranteeSendingWay);
					pars.AddLong("IDLIST_SENDINGWAY", aapar.GuaranteePromise.GuaranteeSendingWayIdList);
					switch ( aapar.GuaranteePromise.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = aapar.GuaranteePromise.GuaranteeSendingWayItem as guaSendIndicatedPerson_1_0;
							Colls.Append(", SENDINGWAY_PERSON, SENDINGWAY_PERSONID, SENDINGWAY_PHONE");
							Vars.Append(", @SENDINGWAY_PERSON, @SENDINGWAY_PERSONID, @SENDINGWAY_PHONE");
							pars.AddString("SENDINGWAY_PERSON", guaSIP.PersonalDeliveryPersonName);
							pars.AddString("SENDINGWAY_PERSONID", guaSIP.PersonalDeliveryPersonID);
							pars.AddString("SENDINGWAY_PHONE", guaSIP.PersonalDeliveryPersonPhone);
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = aapar.GuaranteePromise.GuaranteeSendingWayItem as guaSendOtherAddress_1_0;
							Colls.Append(", SENDINGWAY_ADDRESS");
							Vars.Append(", @SENDINGWAY_ADDRESS");
							pars.AddString("SENDINGWAY_ADDRESS", guaSOA.GuaranteedeliveryToOtherAddress);
							break;
					}

					Colls.Append(", DELIVERYOPTION, IDLIST_DELIVERYOPTION");
					Vars.Append(", @DELIVERYOPTION, @IDLIST_DELIVERYOPTION");
					if ( !aapar.GuaranteePromise.GuaranteeDeliveryOptionIdList.HasValue )
					{
						aapar.GuaranteePromise.GuaranteeDeliveryOptionIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_DELIVERYOPTION, aapar.GuaranteePromise.GuaranteeDeliveryOption);
					}
					pars.AddString("DELIVERYOPTION", aapar.GuaranteePromise.GuaranteeDeliveryOption);
					pars.AddLong("IDLIST_DELIVERYOPTION", aapar.GuaranteePromise.GuaranteeDeliveryOptionIdList);

					switch ( aapar.GuaranteePromise.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = aapar.GuaranteePromise.GuaranteeDeliveryOptionItem as guaDelivSwift_1_0;
							Colls.Append(", SWIFT");
							Vars.Append(", @SWIFT");
							pars.AddString("SWIFT", guaDS.Swift);
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = aapar.GuaranteePromise.GuaranteeDeliveryOptionItem as guaDelivOtherInstruction_1_0;
							Colls.Append(", OTHERINSTRUCTION");
							Vars.Append(", @OTHERINSTRUCTION");
							pars.AddString("OTHERINSTRUCTION", guaDI.Instructions);
							break;
					}

					// The promise start date is optional; PROMISEVALIDTO and the form and wording
					// that follow are always written.
					if ( aapar.GuaranteePromise.BindingPromise.BindingPromiseEffectiveFrom.HasValue )
					{
						Colls.Append(", PROMISEVALIDFROM");
						Vars.Append(", @PROMISEVALIDFROM");
						pars.AddDateTime("PROMISEVALIDFROM", aapar.GuaranteePromise.BindingPromise.BindingPromiseEffectiveFrom);
					}

					Colls.Append(", PROMISEVALIDTO, PROMISEFORM, IDLIST_PROMISEFORM, PROMISEWORDING, IDLIST_PROMISEWORDING");
					Vars.Append(", @PROMISEVALIDTO, @PROMISEFORM, @IDLIST_PROMISEFORM, @PROMISEWORDING, @IDLIST_PROMISEWORDING");

					pars.AddDateTime("PROMISEVALIDTO", aapar.GuaranteePromise.BindingPromise.BindingPromiseValidTo);
					// The promise form and wording share the guarantee form and guarantee wording
					// list groups, so their codes resolve against the same lists as an issuance
					// request.
					if ( !aapar.GuaranteePromise.BindingPromise.BindingPromiseFormIdList.HasValue )
					{
						aapar.GuaranteePromise.BindingPromise.BindingPromiseFormIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEEFORM, aapar.GuaranteePromise.BindingPromise.BindingPromiseForm);
					}
					pars.AddString("PROMISEFORM", aapar.GuaranteePromise.BindingPromise.BindingPromiseForm);
					pars.AddLong("IDLIST_PROMISEFORM", aapar.GuaranteePromise.BindingPromise.BindingPromiseFormIdList);

					if ( !aapar.GuaranteePromise.BindingPromise.BindingPromiseWordingIdList.HasValue )
					{
						aapar.GuaranteePromise.BindingPromise.BindingPromiseWordingIdList = GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_GUARANTEEWORDING, aapar.GuaranteePromise.BindingPromise.BindingPromiseWording);
					}
					pars.AddString("PROMISEWORDING", aapar.GuaranteePromise.BindingPromise.BindingPromiseWording);
					pars.AddLong("IDLIST_PROMISEWORDING", aapar.GuaranteePromise.BindingPromise.BindingPromiseWordingIdList);

					Colls.Append(", ADDITIONALINFORMATION, CONTACT_NAME, CONTACT_PHONE, CONTACT_EMAIL");
					Vars.Append(", @ADDITIONALINFORMATION, @CONTACT_NAME, @CONTACT_PHONE, @CONTACT_EMAIL");

					pars.AddString("ADDITIONALINFORMATION", aapar.AdditionalInformation);
					pars.AddString("CONTACT_NAME", aapar.ContactPerson.ContactName);
					pars.AddString("CONTACT_PHONE", aapar.ContactPerson.Phone);
					pars.AddString("CONTACT_EMAIL", aapar.ContactPerson.Email);

					break;
			}

			// Joining gives "INSERT INTO AP_APPLICATION (IDAPPLICATION, ..., CREATEDAT[, ...])
			// VALUES(@ID, ..., @CREATEDAT[, ...])"; the final ")" closes the VALUES list that Vars
			// opened.
			db.ExecuteNonQuery(Colls.ToString() + Vars.ToString() + ")", pars);

			// Child rows are written only after the main row exists and all carry its id. Each
			// type writes the parties, accounts and attachment types that GetById reads back for
			// it.
			switch ( a.ApplicationType )
			{
				case ApplicationType.apDrawdownRequest:
					apDrawdownRequest_1_0 adrr = a.ApplicationItem as apDrawdownRequest_1_0;

					// InsertParty and InsertAccount have no null check, so the party and the
					// accounts must be present; missing attachments are skipped by
					// InsertAttachment.
					InsertParty(db, id, adrr.Party, AppConstants.PARTYTYPE_CLIENT);
					InsertAccount(db, id, adrr.DrawdownAccount, AppConstants.ACCOUNTTYPE_DRAWDOWN);
					InsertAccount(db, id, adrr.RepayingAccount, AppConstants.ACCOUNTTYPE_REPAYING);

					InsertAttachment(db, id, adrr.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, adrr.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in adrr.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apLimitDeterminationRequest:
					apLimitDeterminationRequest_1_0 aldr = a.ApplicationItem as apLimitDeterminationRequest_1_0;

					InsertParty(db, id, aldr.Party, AppConstants.PARTYTYPE_CLIENT);
					// Stored under the repaying account type, matching what GetById reads for
					// LimitAccount.
					InsertAccount(db, id, aldr.LimitAccount, AppConstants.ACCOUNTTYPE_REPAYING);

					InsertAttachment(db, id, aldr.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, aldr.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in aldr.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apOfferToAssignAccountReceivables:
					apOfferToAssignAccountReceivables_1_0 otaar = a.ApplicationItem as apOfferToAssignAccountReceivables_1_0;

					InsertParty(db, id, otaar.Party, AppConstants.PARTYTYPE_CLIENT);

					InsertAttachment(db, id, otaar.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, otaar.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in otaar.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apOfferToPledgeOfReceivables:
					apOfferToPledgeOfReceivables_1_0 otpor = a.ApplicationItem as apOfferToPledgeOfReceivables_1_0;

					InsertParty(db, id, otpor.Party, AppConstants.PARTYTYPE_CLIENT);

					InsertAttachment(db, id, otpor.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, otpor.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in otpor.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apBankGuaranteeIssuanceRequest:
					apBankGuaranteeIssuanceRequest_1_0 bgir = a.ApplicationItem as apBankGuaranteeIssuanceRequest_1_0;

					InsertParty(db, id, bgir.PayerParty, AppConstants.PARTYTYPE_PAYER);
					InsertParty(db, id, bgir.DebtorParty, AppConstants.PARTYTYPE_DEBTOR);
					InsertParty(db, id, bgir.BeneficiaryParty, AppConstants.PARTYTYPE_BENEFICIENT);

					// An account row exists only for the two guarantee types that carry an
					// account; "other" writes none.
					switch ( bgir.GuaranteeIssuance.GuaranteeType )
					{
						case "forRefund":
							guaRefund_1_0 guaRef = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaRefund_1_0;
							InsertAccount(db, id, guaRef.GuaranteeTypeAccount, AppConstants.ACCOUNTTYPE_GUARANTEE);
							break;

						case "forReturnOfRetention":
							guaReturnOfRetention_1_0 guaRet = bgir.GuaranteeIssuance.GuaranteeTypeItem as guaReturnOfRetention_1_0;
							InsertAccount(db, id, guaRet.GuaranteeTypeAccount, AppConstants.ACCOUNTTYPE_GUARANTEE);
							break;
					}

					InsertAttachment(db, id, bgir.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, bgir.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in bgir.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apBankGuaranteeChangeRequest:
					apBankGuaranteeChangeRequest_1_0 bgcr = a.ApplicationItem as apBankGuaranteeChangeRequest_1_0;

					InsertParty(db, id, bgcr.PayerParty, AppConstants.PARTYTYPE_PAYER);

					InsertAttachment(db, id, bgcr.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, bgcr.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in bgcr.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;

				case ApplicationType.apApplicationOnAmendmentOfABindingPromise:
					apApplicationOnAmendmentOfABindingPromise_1_0 aapar = a.ApplicationItem as apApplicationOnAmendmentOfABindingPromise_1_0;

					InsertParty(db, id, aapar.PayerParty, AppConstants.PARTYTYPE_PAYER);
					InsertParty(db, id, aapar.DebtorParty, AppConstants.PARTYTYPE_DEBTOR);
					InsertParty(db, id, aapar.BeneficiaryParty, AppConstants.PARTYTYPE_BENEFICIENT);

					InsertAttachment(db, id, aapar.PdfRequest, AppConstants.ATTACHMENTTYPE_PDF);
					InsertAttachment(db, id, aapar.Scan, AppConstants.ATTACHMENTTYPE_SCAN);
					foreach ( Attachment att in aapar.OtherAttachments )
					{
						InsertAttachment(db, id, att, AppConstants.ATTACHMENTTYPE_OTHER);
					}

					break;
			}

			// The first state record opens with STATEID_NEW from now until Sql.MaxDate, the same
			// shape SaveApplicationState uses for each later state.
			pars = new ParameterCollection(db);
			pars.AddLong("ID", id);
			pars.AddInt("IDS", AppConstants.STATEID_NEW);
			pars.AddDateTime("NOW", DateTime.Now);
			pars.AddDateTime("MAXDATE", Sql.MaxDate);
			pars.AddString("U", user);
			db.ExecuteNonQuery(Sql.INSERT_APPLICATIONSTATE, pars);

			// The returned id equals the ISORApplicationId set on a above.
			return id;
		}

		public static void CallPublishMsl(DBLib db, Application a)
		{
		}

		/// <summary>
		/// Writes the application's display id onto the document store entry of its PDF request,
		/// passing null for the state.
		/// </summary>
		public static void CallSetDocumentIsorId(DBLib db, Application a)
		{
			string docId = GetPdfDocumentId(a);
			// The id comes from GetPdfDocumentId, so for a type it does not handle the call
			// receives an empty document id.
			DmsCommunicator.EntDocument_SetContentApplication(docId, null, a.ISORAppIdDisplay);
		}

		/// <summary>
		/// Marks the PDF request document in the store as declined, passing null for the
		/// application display id.
		/// </summary>
		public static void CallSetDocumentCanceled(DBLib db, Application a)
		{
			string docId = GetPdfDocumentId(a);
			// Only the SMSTATE_DECLINED constant is passed; the application's own state in the
			// database is not changed here.
			DmsCommunicator.EntDocument_SetContentApplication(docId, WebConstants.SMSTATE_DECLINED, null);
		}

		/// <summary>
		/// Moves an application to a new state in three steps: close the open state record, insert
		/// a new one from now until Sql.MaxDate, then set IDAPPLICATIONSTATETYPE on the main row.
		/// The order keeps the history and the main row in step; FillApplication reads the state
		/// from the main row, so the last step is what GetById, GetList and RecieveEvent see.
		/// </summary>
		public static void SaveApplicationState(DBLib db, long id, int state, string user)
		{
			ParameterCollection pars = new ParameterCollection(db);

			pars.AddLong("ID", id);
			pars.AddDateTime("NOW", DateTime.Now);
			// BEF is one second before NOW, and both are handed to END_APPLICATIONSTATE along with
			// the user.
			pars.AddDateTime("BEF", DateTime.Now.AddSeconds(-1));
			pars.AddString("U", user);

			// END_APPLICATIONSTATE gets only the application id, not the state being left, so it
			// acts on that application's records as its SQL defines.
			db.ExecuteNonQuery(Sql.END_APPLICATIONSTATE, pars);

			pars = new ParameterCollection(db);

			pars.AddLong("ID", id);
			pars.AddInt("IDS", state);
			// DateTime.Now is read again, so this NOW can be slightly later than the one passed to
			// END_APPLICATIONSTATE.
			pars.AddDateTime("NOW", DateTime.Now);
			pars.AddDateTime("MAXDATE", Sql.MaxDate);
			pars.AddString("U", user);

			// The new record runs from NOW to Sql.MaxDate.
			db.ExecuteNonQuery(Sql.INSERT_APPLICATIONSTATE, pars);

			pars = new ParameterCollection(db);

			pars.AddLong("ID", id);
			pars.AddInt("IDS", state);

			// Sets the current state on the main row, which is the value FillApplication maps into
			// StateId and StateCode.
			db.ExecuteNonQuery(Sql.UPDATE_APPLICATION_STATE, pars);
		}

		/// <summary>
		/// Delegates to AppList, which resolves a state id to its name in the given language.
		/// </summary>
		public static string GetApplicationStateName(DBLib db, object id, string lang)
		{
			return AppList.GetApplicationStateName(db, id, lang);
		}

		/// <summary>
		/// Returns AppList's application type table unchanged; any caching is done by AppList.
		/// </summary>
		public static DataTable GetCachedApplicationTypes(DBLib db)
		{
			return AppList.GetCachedApplicationTypes(db);
		}

		/// <summary>
		/// Delegates to AppList to turn a type code into a name in the given language.
		/// </summary>
		public static string GetApplicationTypeName(DBLib db, string code, string lang)
		{
			return AppList.GetApplicationTypeName(db, code, lang);
		}

		/// <summary>
		/// Returns AppList's application state table unchanged.
		/// </summary>
		public static DataTable GetCachedApplicationStates(DBLib db)
		{
			return AppList.GetCachedApplicationStates(db);
		}

		#region helpers

		/// <summary>
		/// Maps one AP_APPLICATION row to an Application with a typed ApplicationItem, reading the
		/// columns SaveApplication wrote for that type. Every value is read through ToString, so a
		/// DBNull becomes an empty string. The nullable helpers are used for columns that
		/// SaveApplication writes only when a value exists; the plain Convert calls expect a value.
		/// Child tables are not read here.
		/// </summary>
		private static Application FillApplication(DBLib db, DataRow dr)
		{
			Application ret = new Application();

			// Convert.ToInt64 on the text of the column; IDAPPLICATION and IDAPPLICATIONSTATETYPE
			// are always written by SaveApplication.
			ret.ISORApplicationId = Convert.ToInt64(dr["IDAPPLICATION"].ToString());
			ret.StateId = Convert.ToInt64(dr["IDAPPLICATIONSTATETYPE"].ToString());
			// The state code is looked up by id through AppList; RecieveEvent compares this code
			// with AppConstants values.
			ret.StateCode = AppList.GetApplicationStateCode(db, dr["IDAPPLICATIONSTATETYPE"].ToString());
			ret.CreatedBy = dr["CREATEDBY"].ToString();
			ret.CreatedAt = Util.ConvertObjectToNullableDate(dr["CREATEDAT"].ToString());
			ret.LastlyEditedBy = dr["LASTLYEDITEDBY"].ToString();
			ret.LastlyEditedAt = Util.ConvertObjectToNullableDate(dr["LASTLYEDITEDAT"].ToString());
			ret.ApplicationId = dr["MCH_APPID"].ToString();
			ret.ApplicationLanguage = dr["LANGCODE"].ToString();

			// The type id is resolved back to the enum through AppList; this decides which item
			// class is created below.
			ret.ApplicationType = AppList.GetApplicationType(db, dr["IDAPPLICATIONTYPE"]);
			switch ( ret.ApplicationType )
			{
				case ApplicationType.apDrawdownRequest:
					apDrawdownRequest_1_0 adrr = new apDrawdownRequest_1_0();

					adrr.ProductType = dr["PRODUCTTYPE"].ToString();
					// Convert.ToInt64 of an empty string throws FormatException, so the IDLIST
					// columns of this type must hold a value. SaveApplication fills them through
					// the list lookup before inserting.
					adrr.ProductTypeIdList = Convert.ToInt64(dr["IDLIST_PRODUCTTYPE"].ToString());
					adrr.Contract = new Contract();
					adrr.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					adrr.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					// Dates go through the text form of the column and back with
					// Convert.ToDateTime, both using the current culture, so the round trip relies
					// on the culture in effect when the row is read.
					adrr.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());
					adrr.Amount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					adrr.Currency = dr["CURRENCY"].ToString();
					adrr.InterestRate = dr["INTERESTRATE"].ToString();
					adrr.InterestPeriod = dr["INTERESTPERIOD"].ToString();
					adrr.InterestPeriodIdList = Convert.ToInt64(dr["IDLIST_INTERESTPERIOD"].ToString());
					adrr.InterestPeriodOther = dr["INTERESTPERIOD_OTHER"].ToString();
					adrr.DrawdownDate = Convert.ToDateTime(dr["DRAWDOWNDATE"].ToString());
					adrr.RepaymentDate = Convert.ToDateTime(dr["REPAYMENTDATE"].ToString());

					ret.ApplicationItem = adrr;

					break;

				case ApplicationType.apLimitDeterminationRequest:
					apLimitDeterminationRequest_1_0 aldr = new apLimitDeterminationRequest_1_0();

					aldr.ProductType = dr["PRODUCTTYPE"].ToString();
					aldr.ProductTypeIdList = Convert.ToInt64(dr["IDLIST_PRODUCTTYPE"].ToString());
					aldr.Contract = new Contract();
					aldr.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					aldr.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					aldr.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());
					aldr.Amount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					aldr.Currency = dr["CURRENCY"].ToString();
					aldr.InterestRate = dr["INTERESTRATE"].ToString();
					aldr.InterestPeriod = dr["INTERESTPERIOD"].ToString();
					aldr.InterestPeriodIdList = Convert.ToInt64(dr["IDLIST_INTERESTPERIOD"].ToString());
					aldr.InterestPeriodOther = dr["INTERESTPERIOD_OTHER"].ToString();
					aldr.LimitDate = Convert.ToDateTime(dr["LIMITDATE"].ToString());
					aldr.RepaymentDate = Convert.ToDateTime(dr["REPAYMENTDATE"].ToString());

					ret.ApplicationItem = aldr;

					break;

				case ApplicationType.apOfferToAssignAccountReceivables:
					apOfferToAssignAccountReceivables_1_0 otaar = new apOfferToAssignAccountReceivables_1_0();

					otaar.Contract = new Contract();
					otaar.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					otaar.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					otaar.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());
					// Only "Y" gives true; "N", null (read as "") or any other value gives false.
					otaar.PartyEqualToAssignor = dr["PARTYEQUALTOASSIGNOR"].ToString() == "Y";
					otaar.Assignor = dr["ASSIGNOR"].ToString();
					otaar.Amount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					otaar.Currency = dr["CURRENCY"].ToString();

					ret.ApplicationItem = otaar;

					break;

				case ApplicationType.apOfferToPledgeOfReceivables:
					apOfferToPledgeOfReceivables_1_0 otpor = new apOfferToPledgeOfReceivables_1_0();

					otpor.Contract = new Contract();
					otpor.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					otpor.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					otpor.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());
					otpor.PartyEqualToPledger = dr["PARTYEQUALTOPLEDGER"].ToString() == "Y";
					otpor.Pledger = dr["PLEDGER"].ToString();
					otpor.Amount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					otpor.Currency = dr["CURRENCY"].ToString();

					ret.ApplicationItem = otpor;

					break;

				case ApplicationType.apBankGuaranteeIssuanceRequest:
					apBankGuaranteeIssuanceRequest_1_0 bgir = new apBankGuaranteeIssuanceRequest_1_0();

					bgir.Contract = new Contract();
					bgir.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					bgir.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					bgir.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());

					bgir.GuaranteeIssuance = new GuaranteeIssuance();
					bgir.GuaranteeIssuance.GuaranteeType = dr["GUARANTEETYPE"].ToString();
					bgir.GuaranteeIssuance.GuaranteeTypeIdList = Convert.ToInt64(dr["IDLIST_GUARANTEETYPE"].ToString());

					// Mirrors the guarantee-type choice in SaveApplication: the two amount types
					// read amount and currency, "other" reads the text, and any other code leaves
					// GuaranteeTypeItem unset.
					switch ( bgir.GuaranteeIssuance.GuaranteeType )
					{
						case "forRefund":
							guaRefund_1_0 guaRef = new guaRefund_1_0();
							guaRef.GuaranteeTypeAmount = Convert.ToDecimal(dr["GUARANTEETYPEAMOUNT"].ToString());
							guaRef.GuaranteeTypeCurrency = dr["GUARANTEETYPECURRENCY"].ToString();
							bgir.GuaranteeIssuance.GuaranteeTypeItem = guaRef;
							break;

						case "forReturnOfRetention":
							guaReturnOfRetention_1_0 guaRet = new guaReturnOfRetention_1_0();
							guaRet.GuaranteeTypeAmount = Convert.ToDecimal(dr["GUARANTEETYPEAMOUNT"].ToString());
							guaRet.GuaranteeTypeCurrency = dr["GUARANTEETYPECURRENCY"].ToString();
							bgir.GuaranteeIssuance.GuaranteeTypeItem = guaRet;
							break;

						case "other":
							guaOther_1_0 guaOth = new guaOther_1_0();
							guaOth.GuaranteeTypeOther = dr["GUARANTEETYPEOTHER"].ToString();
							bgir.GuaranteeIssuance.GuaranteeTypeItem = guaOth;
							break;

					}

					bgir.GuaranteeIssuance.GuaranteeForm = dr["GUARANTEEFORM"].ToString();
					bgir.GuaranteeIssuance.GuaranteeFormIdList = Convert.ToInt64(dr["IDLIST_GUARANTEEFORM"].ToString());
					bgir.GuaranteeIssuance.GuaranteeAmount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					bgir.GuaranteeIssuance.GuaranteeCurrency = dr["CURRENCY"].ToString();
					// Read as nullable because SaveApplication adds GUARANTEEVALIDFROM only when
					// GuaranteeEffectiveFrom has a value.
					bgir.GuaranteeIssuance.GuaranteeEffectiveFrom = Util.ConvertObjectToNullableDate(dr["GUARANTEEVALIDFROM"].ToString());
					bgir.GuaranteeIssuance.GuaranteeValidTo = Convert.ToDateTime(dr["GUARANTEEVALIDTO"].ToString());
					bgir.GuaranteeIssuance.SecuredDebt = dr["SECUREDEBT"].ToString();
					bgir.GuaranteeIssuance.SecuredDebtVirtue = dr["SECUREDEBTVIRTUE"].ToString();
					// SECUREDEBTVIRTUEFROM is always written for issuance, so it is read as a
					// plain DateTime.
					bgir.GuaranteeIssuance.SecuredDebtVirtueFromDate = Convert.ToDateTime(dr["SECUREDEBTVIRTUEFROM"].ToString());
					bgir.GuaranteeIssuance.GuaranteeLanguage = dr["GUARANTEELANGUAGE"].ToString();
					bgir.GuaranteeIssuance.GuaranteeWording = dr["GUARANTEEWORDING"].ToString();
					bgir.GuaranteeIssuance.GuaranteeWordingIdList = Convert.ToInt64(dr["IDLIST_GUARANTEEWORDING"].ToString());
					bgir.GuaranteeIssuance.GuaranteeAssignability = dr["GUARANTEEASSIGNABILITY"].ToString() == "Y";
					bgir.GuaranteeIssuance.GuaranteePledgeability = dr["GUARANTEEPLEDGEABILITY"].ToString() == "Y";
					bgir.GuaranteeIssuance.GuaranteeComplientLaw = dr["GUARANTEELAW"].ToString();
					bgir.GuaranteeIssuance.GuaranteeComplientLawIdList = Convert.ToInt64(dr["IDLIST_GUARANTEELAW"].ToString());
					bgir.GuaranteeIssuance.GuaranteeComplientLawCountry = dr["GUARANTEELAWCOUNTRY"].ToString();
					bgir.GuaranteeIssuance.AdditionalInformation = dr["ADDITIONALINFORMATION"].ToString();
					bgir.GuaranteeIssuance.GuaranteeSendingWay = dr["SENDINGWAY"].ToString();
					bgir.GuaranteeIssuance.GuaranteeSendingWayIdList = Convert.ToInt64(dr["IDLIST_SENDINGWAY"].ToString());

					// The same sending-way branches as SaveApplication; a code outside them leaves
					// GuaranteeSendingWayItem unset.
					switch ( bgir.GuaranteeIssuance.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = new guaSendIndicatedPerson_1_0();
							guaSIP.PersonalDeliveryPersonName = dr["SENDINGWAY_PERSON"].ToString();
							guaSIP.PersonalDeliveryPersonID = dr["SENDINGWAY_PERSONID"].ToString();
							guaSIP.PersonalDeliveryPersonPhone = dr["SENDINGWAY_PHONE"].ToString();
							bgir.GuaranteeIssuance.GuaranteeSendingWayItem = guaSIP;
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = new guaSendOtherAddress_1_0();
							guaSOA.GuaranteedeliveryToOtherAddress = dr["SENDINGWAY_ADDRESS"].ToString();
							bgir.GuaranteeIssuance.GuaranteeSendingWayItem = guaSOA;
							break;
					}

					bgir.GuaranteeIssuance.GuaranteeDeliveryOption = dr["DELIVERYOPTION"].ToString();
					bgir.GuaranteeIssuance.GuaranteeDeliveryOptionIdList = Convert.ToInt64(dr["IDLIST_DELIVERYOPTION"].ToString());

					switch ( bgir.GuaranteeIssuance.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = new guaDelivSwift_1_0();
							guaDS.Swift = dr["SWIFT"].ToString();
							bgir.GuaranteeIssuance.GuaranteeDeliveryOptionItem = guaDS;
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = new guaDelivOtherInstruction_1_0();
							guaDI.Instructions = dr["OTHERINSTRUCTION"].ToString();
							bgir.GuaranteeIssuance.GuaranteeDeliveryOptionItem = guaDI;
							break;
					}

					bgir.ContactPerson = new ContactPerson();
					bgir.ContactPerson.ContactName = dr["CONTACT_NAME"].ToString();
					bgir.ContactPerson.Phone = dr["CONTACT_PHONE"].ToString();
					bgir.ContactPerson.Email = dr["CONTACT_EMAIL"].ToString();

					ret.ApplicationItem = bgir;

					break;

				case ApplicationType.apBankGuaranteeChangeRequest:
					apBankGuaranteeChangeRequest_1_0 bgcr = new apBankGuaranteeChangeRequest_1_0();

					bgcr.Contract = new Contract();
					bgcr.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					bgcr.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					bgcr.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());

					bgcr.GuaranteeChange = new GuaranteeChange();
					bgcr.GuaranteeChange.GuaranteeContractNumber = dr["GUARANTEECONTRACTNUMBER"].ToString();
					bgcr.GuaranteeChange.GuaranteeContractDate = Convert.ToDateTime(dr["GUARANTEECONTRACTDATE"].ToString());
					bgcr.GuaranteeChange.GuaranteeAmount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					bgcr.GuaranteeChange.GuaranteeCurrency = dr["CURRENCY"].ToString();
					// Both change values are optional on save, so both are read through nullable
					// converters; an absent column gives null rather than an exception.
					bgcr.GuaranteeChange.ChangeValidto = Util.ConvertObjectToNullableDate(dr["CHANGEVALIDTO"].ToString());
					// CHANGEAMOUNT goes through the nullable decimal converter, unlike AMOUNT,
					// which must hold a value.
					bgcr.GuaranteeChange.ChangedAmount = Util.ConvertObjectToNullableDecimal(dr["CHANGEAMOUNT"].ToString());
					bgcr.GuaranteeChange.ChangedCurrency = dr["CHANGECURRENCY"].ToString();
					bgcr.GuaranteeChange.ChangeReason = dr["CHANGEOTHER"].ToString();
					bgcr.GuaranteeChange.GuaranteeSendingWay = dr["SENDINGWAY"].ToString();
					bgcr.GuaranteeChange.GuaranteeSendingWayIdList = Convert.ToInt64(dr["IDLIST_SENDINGWAY"].ToString());

					switch ( bgcr.GuaranteeChange.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = new guaSendIndicatedPerson_1_0();
							guaSIP.PersonalDeliveryPersonName = dr["SENDINGWAY_PERSON"].ToString();
							guaSIP.PersonalDeliveryPersonID = dr["SENDINGWAY_PERSONID"].ToString();
							guaSIP.PersonalDeliveryPersonPhone = dr["SENDINGWAY_PHONE"].ToString();
							bgcr.GuaranteeChange.GuaranteeSendingWayItem = guaSIP;
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = new guaSendOtherAddress_1_0();
							guaSOA.GuaranteedeliveryToOtherAddress = dr["SENDINGWAY_ADDRESS"].ToString();
							bgcr.GuaranteeChange.GuaranteeSendingWayItem = guaSOA;
							break;
					}

					bgcr.GuaranteeChange.GuaranteeDeliveryOption = dr["DELIVERYOPTION"].ToString();
					bgcr.GuaranteeChange.GuaranteeDeliveryOptionIdList = Convert.ToInt64(dr["IDLIST_DELIVERYOPTION"].ToString());

					switch ( bgcr.GuaranteeChange.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = new guaDelivSwift_1_0();
							guaDS.Swift = dr["SWIFT"].ToString();
							bgcr.GuaranteeChange.GuaranteeDeliveryOptionItem = guaDS;
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = new guaDelivOtherInstruction_1_0();
							guaDI.Instructions = dr["OTHERINSTRUCTION"].ToString();
							bgcr.GuaranteeChange.GuaranteeDeliveryOptionItem = guaDI;
							break;
					}

					bgcr.ContactPerson = new ContactPerson();
					bgcr.ContactPerson.ContactName = dr["CONTACT_NAME"].ToString();
					bgcr.ContactPerson.Phone = dr["CONTACT_PHONE"].ToString();
					bgcr.ContactPerson.Email = dr["CONTACT_EMAIL"].ToString();

					ret.ApplicationItem = bgcr;

					break;

				case ApplicationType.apApplicationOnAmendmentOfABindingPromise:
					apApplicationOnAmendmentOfABindingPromise_1_0 aapar = new apApplicationOnAmendmentOfABindingPromise_1_0();

					aapar.Contract = new Contract();
					aapar.Contract.ContractName = dr["CONTRACTNAME"].ToString();
					aapar.Contract.ContractNumber = dr["CONTRACTNUMBER"].ToString();
					aapar.Contract.ContractDate = Convert.ToDateTime(dr["CONTRACTDATE"].ToString());

					aapar.GuaranteePromise = new GuaranteePromise();
					aapar.GuaranteePromise.Obligation = dr["OBLIGATION"].ToString();
					aapar.GuaranteePromise.ObligationIdList = Convert.ToInt64(dr["IDLIST_OBLIGATION"].ToString());

					// Same obligation codes as on save; a different code leaves ObligationItem
					// unset.
					switch ( aapar.GuaranteePromise.Obligation )
					{
						case "standard":
							guaObligBankGuarant_1_0 guaOBG = new guaObligBankGuarant_1_0();
							guaOBG.ByVirtueOfContractId = dr["OBLIGATIONCONTRACTID"].ToString();
							guaOBG.ByVirtueOfContractName = dr["OBLIGATIONCONTRACTNAME"].ToString();
							aapar.GuaranteePromise.ObligationItem = guaOBG;
							break;

						case "another":
							guaObligOther_1_0 guaOO = new guaObligOther_1_0();
							guaOO.ByVirtueOfDescription = dr["OBLIGATIONDESCRIPTION"].ToString();
							aapar.GuaranteePromise.ObligationItem = guaOO;
							break;
					}

					aapar.GuaranteePromise.GuaranteeType = dr["GUARANTEETYPE"].ToString();
					aapar.GuaranteePromise.GuaranteeTypeIdList = Convert.ToInt64(dr["IDLIST_GUARANTEETYPE"].ToString());

					// Only "other" gets a type item; the refund and retention types do not exist
					// for amendments here.
					switch ( aapar.GuaranteePromise.GuaranteeType )
					{
						case "other":
							guaOther_1_0 guaOth = new guaOther_1_0();
							guaOth.GuaranteeTypeOther = dr["GUARANTEETYPEOTHER"].ToString();
							aapar.GuaranteePromise.GuaranteeTypeItem = guaOth;
							break;
					}

					aapar.GuaranteePromise.GuaranteeAmount = Convert.ToDecimal(dr["AMOUNT"].ToString());
					aapar.GuaranteePromise.GuaranteeCurrency = dr["CURRENCY"].ToString();
					// Optional on save, so read as nullable; the end date below is required.
					aapar.GuaranteePromise.GuaranteeValidFrom = Util.ConvertObjectToNullableDate(dr["GUARANTEEVALIDFROM"].ToString());
					aapar.GuaranteePromise.GuaranteeValidTo = Convert.ToDateTime(dr["GUARANTEEVALIDTO"].ToString());
					aapar.GuaranteePromise.GuaranteeSendingWay = dr["SENDINGWAY"].ToString();
					aapar.GuaranteePromise.GuaranteeSendingWayIdList = Convert.ToInt64(dr["IDLIST_SENDINGWAY"].ToString());
					switch ( aapar.GuaranteePromise.GuaranteeSendingWay )
					{
						case "definedPerson":
							guaSendIndicatedPerson_1_0 guaSIP = new guaSendIndicatedPerson_1_0();
							guaSIP.PersonalDeliveryPersonName = dr["SENDINGWAY_PERSON"].ToString();
							guaSIP.PersonalDeliveryPersonID = dr["SENDINGWAY_PERSONID"].ToString();
							guaSIP.PersonalDeliveryPersonPhone = dr["SENDINGWAY_PHONE"].ToString();
							aapar.GuaranteePromise.GuaranteeSendingWayItem = guaSIP;
							break;

						case "otherAddress":
							guaSendOtherAddress_1_0 guaSOA = new guaSendOtherAddress_1_0();
							guaSOA.GuaranteedeliveryToOtherAddress = dr["SENDINGWAY_ADDRESS"].ToString();
							aapar.GuaranteePromise.GuaranteeSendingWayItem = guaSOA;
							break;
					}

					aapar.GuaranteePromise.GuaranteeDeliveryOption = dr["DELIVERYOPTION"].ToString();
					aapar.GuaranteePromise.GuaranteeDeliveryOptionIdList = Convert.ToInt64(dr["IDLIST_DELIVERYOPTION"].ToString());

					switch ( aapar.GuaranteePromise.GuaranteeDeliveryOption )
					{
						case "deliveryBySwift":
							guaDelivSwift_1_0 guaDS = new guaDelivSwift_1_0();
							guaDS.Swift = dr["SWIFT"].ToString();
							aapar.GuaranteePromise.GuaranteeDeliveryOptionItem = guaDS;
							break;

						case "otherDelivery":
							guaDelivOtherInstruction_1_0 guaDI = new guaDelivOtherInstruction_1_0();
							guaDI.Instructions = dr["OTHERINSTRUCTION"].ToString();
							aapar.GuaranteePromise.GuaranteeDeliveryOptionItem = guaDI;
							break;
					}

					aapar.GuaranteePromise.BindingPromise = new BindingPromise();
					// The promise start date is optional, like the guarantee start date;
					// PROMISEVALIDTO is read as a plain date because it is always stored.
					aapar.GuaranteePromise.BindingPromise.BindingPromiseEffectiveFrom = Util.ConvertObjectToNullableDate(dr["PROMISEVALIDFROM"].ToString());
					aapar.GuaranteePromise.BindingPromise.BindingPromiseValidTo = Convert.ToDateTime(dr["PROMISEVALIDTO"].ToString());
					aapar.GuaranteePromise.BindingPromise.BindingPromiseForm = dr["PROMISEFORM"].ToString();
					aapar.GuaranteePromise.BindingPromise.BindingPromiseFormIdList = Convert.ToInt64(dr["IDLIST_PROMISEFORM"].ToString());
					aapar.GuaranteePromise.BindingPromise.BindingPromiseWording = dr["PROMISEWORDING"].ToString();
					aapar.GuaranteePromise.BindingPromise.BindingPromiseWordingIdList = Convert.ToInt64(dr["IDLIST_PROMISEWORDING"].ToString());

					aapar.AdditionalInformation = dr["ADDITIONALINFORMATION"].ToString();

					aapar.ContactPerson = new ContactPerson();
					aapar.ContactPerson.ContactName = dr["CONTACT_NAME"].ToString();
					aapar.ContactPerson.Phone = dr["CONTACT_PHONE"].ToString();
					aapar.ContactPerson.Email = dr["CONTACT_EMAIL"].ToString();

					ret.ApplicationItem = aapar;

					break;
			}

			return ret;
		}

		/// <summary>
		/// Collects every attachment of the "other" type in table order and returns them as an
		/// array; with none it returns an empty array, not null, so callers can loop over it
		/// directly.
		/// </summary>
		private static Attachment[] FillOtherAttachments(DataTable dt)
		{
			List<Attachment> ret = new List<Attachment>();

			// DataTable.Select runs on the rows already loaded, without another database query;
			// the filter is built from a constant type code.
			DataRow[] drs = dt.Select(string.Format("ATTACHMENTTYPECODE = '{0}'", AppConstants.ATTACHMENTTYPE_OTHER));

			foreach ( DataRow dr in drs )
			{
				Attachment att = new Attachment();
				att.AttachmentId = dr["ATTACHMENTID"].ToString();
				att.AttachmentName = dr["ATTACHMENTNAME"].ToString();

				ret.Add(att);
			}

			return ret.ToArray();
		}

		/// <summary>
		/// Returns the first attachment of the given type. When none exists it still returns a new
		/// Attachment with no id or name. InsertAttachment skips such an attachment, so an
		/// attachment that is missing on load stays missing on the next save.
		/// </summary>
		private static Attachment FillAttachment(DataTable dt, string type)
		{
			Attachment ret = new Attachment();

			DataRow[] drs = dt.Select(string.Format("ATTACHMENTTYPECODE = '{0}'", type));

			// Only the first matching row is used; further rows of the same type are ignored.
			if ( drs.Length > 0 )
			{
				ret.AttachmentId = drs[0]["ATTACHMENTID"].ToString();
				ret.AttachmentName = drs[0]["ATTACHMENTNAME"].ToString();
			}

			return ret;
		}

		/// <summary>
		/// Maps the first account row of the given type. Indexing [0] throws
		/// IndexOutOfRangeException when the application has no account of that type, so GetById
		/// fails rather than return a partial account.
		/// </summary>
		private static Account FillAccount(DataTable dt, string type)
		{
			Account ret = new Account();

			// The filter matches ACCOUNTTYPECODE against the same constant InsertAccount stored in
			// TYPE.
			DataRow dr = dt.Select(string.Format("ACCOUNTTYPECODE = '{0}'", type))[0];

			ret.AccountNumberPrefix = dr["ACCOUNTNUMBERPREFIX"].ToString();
			ret.AccountNumber = dr["ACCOUNTNUMBER"].ToString();
			ret.AccountNumberBankCode = dr["BANKCODE"].ToString();

			return ret;
		}

		/// <summary>
		/// Maps the first party row of the given type and throws IndexOutOfRangeException if there
		/// is none. IdPartner goes through the nullable converter because InsertParty writes
		/// IDPARTNER only when it has a value.
		/// </summary>
		private static Party FillParty(DataTable dt, string type)
		{
			Party ret = new Party();

			DataRow dr = dt.Select(string.Format("PARTYTYPECODE = '{0}'", type))[0];

			ret.IdPartner = Util.ConvertObjectToNullableLong(dr["IDPARTNER"].ToString());
			ret.PartyId = dr["PARTYID"].ToString();
			ret.PartyName = dr["PARTYNAME"].ToString();
			ret.PartyBussinessId = dr["PARTYBUSINESSID"].ToString();
			// An address is created only when POSTALCODE is not null; InsertParty writes all five
			// address columns together or none, so a null postal code means no address was saved
			// and PartyAddress stays null.
			if ( dr["POSTALCODE"] != DBNull.Value )
			{
				ret.PartyAddress = new PartyAddress();
				ret.PartyAddress.Street = dr["STREET"].ToString();
				ret.PartyAddress.Number = dr["NR"].ToString();
				ret.PartyAddress.City = dr["CITY"].ToString();
				ret.PartyAddress.PostalCode = dr["POSTALCODE"].ToString();
				ret.PartyAddress.Country = dr["COUNTRY"].ToString();
			}

			return ret;
		}

		/// <summary>
		/// Inserts one attachment row linked to the application. A null attachment or one without
		/// an AttachmentId is skipped without error; that is how missing PDF, scan or empty
		/// placeholder attachments pass through SaveApplication.
		/// </summary>
		private static void InsertAttachment(DBLib db, long id, Attachment a, string type)
		{
			// An attachment with a name but no id is also skipped, since only the document id
			// identifies it in the document store.
			if ( a != null && !string.IsNullOrEmpty(a.AttachmentId) )
			{
				ParameterCollection pars = new ParameterCollection(db);

				pars.AddLong("ID", id);
				pars.AddString("TYPE", type);
				pars.AddString("NAM", a.AttachmentName);
				pars.AddString("DOCID", a.AttachmentId);

				db.ExecuteNonQuery(Sql.INSERT_APPLICATIONATTACHMENT, pars);
			}
		}

		/// <summary>
		/// Inserts one account row of the given type. There is no null check, so the account must
		/// be set; a null account throws NullReferenceException before anything is written.
		/// </summary>
		private static void InsertAccount(DBLib db, long id, Account a, string type)
		{
			ParameterCollection pars = new ParameterCollection(db);

			pars.AddLong("ID", id);
			pars.AddString("TYPE", type);
			pars.AddString("NUM", a.AccountNumber);
			pars.AddString("BANK", a.AccountNumberBankCode);
			pars.AddString("PREF", a.AccountNumberPrefix);

			db.ExecuteNonQuery(Sql.INSERT_APPLICATIONACCOUNT, pars);
		}

		/// <summary>
		/// Inserts one party row with an id taken inline from AP_APPLICATIONPARTY_SEQ. Partner id
		/// and address are optional segments added to both the column list and VALUES, the same way
		/// SaveApplication builds the main row. The party itself must not be null.
		/// </summary>
		private static void InsertParty(DBLib db, long id, Party p, string type)
		{
			StringBuilder Colls = new StringBuilder("INSERT INTO AP_APPLICATIONPARTY (IDAPPLICATIONPARTY, IDAPPLICATION, PARTYTYPECODE, PARTYNAME, PARTYID, PARTYBUSINESSID");
			// The party row id comes from the sequence inside the INSERT, so it is never returned
			// to the caller.
			StringBuilder Vars = new StringBuilder(") VALUES (AP_APPLICATIONPARTY_SEQ.NEXTVAL, @ID, @TYPE, @NAM, @PID, @IC");

			ParameterCollection pars = new ParameterCollection(db);

			pars.AddLong("ID", id);
			pars.AddString("TYPE", type);
			pars.AddString("NAM", p.PartyName);
			pars.AddString("PID", p.PartyId);
			pars.AddString("IC", p.PartyBussinessId);

			// IDPARTNER is what GetList filters on, so only parties with a partner id make their
			// application visible in that partner's list.
			if ( p.IdPartner.HasValue )
			{
				Colls.Append(", IDPARTNER");
				Vars.Append(", @IDPARTNER");
				pars.AddLong("IDPARTNER", p.IdPartner);
			}
			// All five address columns are written together; FillParty checks POSTALCODE alone to
			// decide whether an address exists.
			if ( p.PartyAddress != null )
			{
				Colls.Append(", STREET, NR, CITY, POSTALCODE, COUNTRY");
				// The parameter names differ from the column names (NUMBER for NR, PSC for
				// POSTALCODE); it is the position in the two lists that pairs them.
				Vars.Append(", @STREET, @NUMBER, @CITY, @PSC, @COUNTRY");
				pars.AddString("STREET", p.PartyAddress.Street);
				pars.AddString("NUMBER", p.PartyAddress.Number);
				pars.AddString("CITY", p.PartyAddress.City);
				pars.AddInt("PSC", p.PartyAddress.PostalCode);
				pars.AddString("COUNTRY", p.PartyAddress.Country);
			}

			db.ExecuteNonQuery(Colls.ToString() + Vars.ToString() + ")", pars);
		}

		/// <summary>
		/// Returns the document id of the application's PDF request attachment for each known type,
		/// or an empty string for any other type. The item must match the type and PdfRequest must
		/// be set, or the property access throws.
		/// </summary>
		private static string GetPdfDocumentId(Application a)
		{
			switch ( a.ApplicationType )
			{
				case ApplicationType.apDrawdownRequest:
					apDrawdownRequest_1_0 adrr = a.ApplicationItem as apDrawdownRequest_1_0;

					return adrr.PdfRequest.AttachmentId;

				case ApplicationType.apLimitDeterminationRequest:
					apLimitDeterminationRequest_1_0 aldr = a.ApplicationItem as apLimitDeterminationRequest_1_0;

					return aldr.PdfRequest.AttachmentId;

				case ApplicationType.apOfferToAssignAccountReceivables:
					apOfferToAssignAccountReceivables_1_0 otaar = a.ApplicationItem as apOfferToAssignAccountReceivables_1_0;

					return otaar.PdfRequest.AttachmentId;

				case ApplicationType.apOfferToPledgeOfReceivables:
					apOfferToPledgeOfReceivables_1_0 otpor = a.ApplicationItem as apOfferToPledgeOfReceivables_1_0;

					return otpor.PdfRequest.AttachmentId;

				case ApplicationType.apBankGuaranteeIssuanceRequest:
					apBankGuaranteeIssuanceRequest_1_0 bgir = a.ApplicationItem as apBankGuaranteeIssuanceRequest_1_0;

					return bgir.PdfRequest.AttachmentId;

				case ApplicationType.apBankGuaranteeChangeRequest:
					apBankGuaranteeChangeRequest_1_0 bgcr = a.ApplicationItem as apBankGuaranteeChangeRequest_1_0;

					return bgcr.PdfRequest.AttachmentId;

				case ApplicationType.apApplicationOnAmendmentOfABindingPromise:
					apApplicationOnAmendmentOfABindingPromise_1_0 aapar = a.ApplicationItem as apApplicationOnAmendmentOfABindingPromise_1_0;

					return aapar.PdfRequest.AttachmentId;
				// Reached only for an ApplicationType outside the seven cases; callers then pass
				// an empty id on to the document store.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Finds the application whose attachment carries the given document id and maps its main
		/// row; parties, accounts and attachments are not loaded.
		/// </summary>
		private static Application GetByDocumentId(DBLib db, string docId)
		{
			ParameterCollection pars = new ParameterCollection(db);
			pars.AddString("DOCID", docId);

			// Only the first row is used if several match, and an unknown document id throws
			// IndexOutOfRangeException.
			DataRow dr = db.GetDataTable(Sql.SELECT_APPBYDOCID, pars).Rows[0];

			return FillApplication(db, dr);
		}

		#endregion

		#endregion

	}
}
