/*
 * Checks the business layer against a live database: applications are saved, read back, listed
 * with filters, moved through states, signed by document events and cancelled, with codebook names
 * looked up along the way. Each test builds its data with the Apps helpers and gives it its own
 * partner number, so rows left by other tests in the shared database do not change its expected
 * lists. State changes go through SaveApplicationState, and the tests check both what GetById
 * returns afterwards and the raw AP_APPLICATIONSTATE history rows.
 */
using cz.belletix.db;
using NORSATIX.ISOR.Application;
using NORSATIX.Isor.Application.Bll;
using NORSATIX.Isor.Common.Lists;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests
{
    public class BllTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own connection
        /// from Apps.Db().
        /// </summary>
        readonly DBLib db = Apps.Db();

        [Theory]
        [InlineData(ApplicationType.apDrawdownRequest, 0)]
        [InlineData(ApplicationType.apLimitDeterminationRequest, 0)]
        [InlineData(ApplicationType.apOfferToAssignAccountReceivables, 0)]
        [InlineData(ApplicationType.apOfferToPledgeOfReceivables, 0)]
        [InlineData(ApplicationType.apBankGuaranteeIssuanceRequest, 0)]
        [InlineData(ApplicationType.apBankGuaranteeIssuanceRequest, 1)]
        [InlineData(ApplicationType.apBankGuaranteeIssuanceRequest, 2)]
        [InlineData(ApplicationType.apBankGuaranteeChangeRequest, 0)]
        [InlineData(ApplicationType.apApplicationOnAmendmentOfABindingPromise, 0)]
        [InlineData(ApplicationType.apApplicationOnAmendmentOfABindingPromise, 1)]
        public void SavedApplicationLoadsBackAsSaved(ApplicationType type, int variant)
        {
            // The partner number is unique for each type and variant pair: a type with enum value
            // 3 and variant 2 gives 1000 + 30 + 2 = 1032.
            Application saved = Apps.Make(type, 1000 + (int)type * 10 + variant, Apps.Pdf(), variant);
            long id = ApplicationBll.SaveApplication(db, saved, "test");

            Application loaded = ApplicationBll.GetById(db, id);

            // The audit fields are filled in by the save, so they are checked here and then
            // cleared so that they do not affect the XML comparison below.
            Assert.Equal("test", loaded.CreatedBy);
            Assert.NotNull(loaded.CreatedAt);
            loaded.CreatedBy = null;
            loaded.CreatedAt = null;
            loaded.LastlyEditedBy = null;
            // Comparing the Apps.Xml forms checks every remaining field at once, so any field that
            // is lost or changed on the round trip fails the test.
            Assert.Equal(Apps.Xml(saved), Apps.Xml(loaded));
        }

        [Fact]
        public void GetListFiltersAPartnersApplications()
        {
            const long partner = 2001;
            long drawdown = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apDrawdownRequest, partner, Apps.Pdf()), "test");
            long limit = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apLimitDeterminationRequest, partner, Apps.Pdf()), "test");
            // The partner is payer, debtor and beneficiary of this one.
            long guarantee = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apBankGuaranteeIssuanceRequest, partner, Apps.Pdf()), "test");
            // Only the limit request leaves its initial state, so the state filter below must
            // return that one application.
            ApplicationBll.SaveApplicationState(db, limit, AppConstants.STATEID_INPROCESS, "test");

            // The expected arrays are in save order, so GetList must return this partner's
            // applications in that order.
            Assert.Equal(new[] { drawdown, limit, guarantee }, Ids(ApplicationBll.GetList(db, partner, null, null, null)));
            Assert.Equal(new[] { guarantee }, Ids(ApplicationBll.GetList(db, partner, ApplicationType.apBankGuaranteeIssuanceRequest, null, null)));
            // Of the three applications, only the limit determination request is expected to match
            // the revolving product type.
            Assert.Equal(new[] { limit }, Ids(ApplicationBll.GetList(db, partner, null, AppConstants.LIST_PRODUCTTYPE_REVOLVING, "")));
            Assert.Equal(new[] { limit }, Ids(ApplicationBll.GetList(db, partner, null, null, AppConstants.STATETYPE_INPROCESS)));
            // Partner 2002 owns no applications, so an unknown partner gives an empty list and not
            // null.
            Assert.Empty(ApplicationBll.GetList(db, partner + 1, null, null, null));
        }

        static long[] Ids(System.Collections.Generic.List<Application> apps)
        {
            // Value throws when an application has no id; every application GetList returns here
            // was saved, so each one has an id.
            return apps.Select(a => a.ISORApplicationId.Value).ToArray();
        }

        [Fact]
        public void SaveApplicationStateKeepsOneOpenHistoryRow()
        {
            long id = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apOfferToPledgeOfReceivables, 3001, Apps.Pdf()), "test");

            // Two changes after the initial state should give three history rows.
            ApplicationBll.SaveApplicationState(db, id, AppConstants.STATEID_INPROCESS, "test");
            ApplicationBll.SaveApplicationState(db, id, AppConstants.STATEID_CHECKED, "test");

            var pars = new ParameterCollection(db);
            pars.AddLong("ID", id);
            DataTable history = db.GetDataTable("SELECT IDAPPLICATIONSTATETYPE, VALIDTO FROM AP_APPLICATIONSTATE WHERE IDAPPLICATION = @ID ORDER BY IDAPPLICATIONSTATE", pars);
            // The rows come back in insertion order, so the state type ids 1, 2, 3 show the
            // initial state followed by the two changes.
            Assert.Equal(new long[] { 1, 2, 3 }, history.Rows.Cast<DataRow>().Select(r => (long)r[0]).ToArray());
            // Only the newest row may still carry the open-ended VALIDTO value; each change must
            // close the row before it.
            Assert.Equal(new[] { 3L }, history.Select("VALIDTO = #2999-01-01#").Select(r => (long)r[0]).ToArray());
            Application app = ApplicationBll.GetById(db, id);
            // GetById reads the current state from the single open history row.
            Assert.Equal(3, app.StateId);
            Assert.Equal(AppConstants.STATETYPE_CHECKED, app.StateCode);
        }

        [Theory]
        [InlineData(AppConstants.STATEID_INPROCESS, true, AppConstants.STATETYPE_SIGNED)]
        [InlineData(AppConstants.STATEID_INPROCESS, false, AppConstants.STATETYPE_INPROCESS)]
        [InlineData(AppConstants.STATEID_NEW, true, AppConstants.STATETYPE_NEW)]
        public void SigningEventSignsOnlyAnApplicationInProcess(int state, bool signed, string expected)
        {
            string pdf = Apps.Pdf();
            long id = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apOfferToAssignAccountReceivables, 4001, pdf), "test");
            // The new-state case skips the change, because a freshly saved application already
            // holds that state.
            if (state != AppConstants.STATEID_NEW)
                ApplicationBll.SaveApplicationState(db, id, state, "test");

            // The scan is an attachment of the application too.
            ApplicationBll.RecieveEvent(db, pdf + "-scan", signed);

            Assert.Equal(expected, ApplicationBll.GetById(db, id).StateCode);
        }

        [Fact]
        public void NamesAndListsComeFromTheCodeTables()
        {
            Assert.Equal("Signed", ApplicationBll.GetApplicationStateName(db, AppConstants.STATEID_SIGNED, "EN"));
            Assert.Equal("Ve zpracování", ApplicationBll.GetApplicationStateName(db, AppConstants.STATEID_INPROCESS, AppConstants.LIST_LANGUAGE_CZ));
            Assert.Equal("Antrag auf Inanspruchnahme", ApplicationBll.GetApplicationTypeName(db, "apDrawdownRequest", "DE"));
            // These counts match the rows in the type and state code tables, so adding a code
            // table row changes them.
            Assert.Equal(7, ApplicationBll.GetCachedApplicationTypes(db).Rows.Count);
            Assert.Equal(9, ApplicationBll.GetCachedApplicationStates(db).Rows.Count);

            Assert.Equal(701L, GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_SENDINGWAY, AppConstants.LIST_SENDINGWAY_PERSON));
            // The lookup is scoped by list group, so a code that exists in one group returns null
            // when it is looked up in another group.
            Assert.Null(GenericList.GetIdListByCode(db, AppConstants.LISTGROUP_DELIVERYOPTION, AppConstants.LIST_SENDINGWAY_PERSON));
        }

        [Fact]
        public void CallSetDocumentCanceledMarksThePdfDeclined()
        {
            string pdf = Apps.Pdf();
            long id = ApplicationBll.SaveApplication(db, Apps.Make(ApplicationType.apBankGuaranteeChangeRequest, 5001, pdf), "test");

            ApplicationBll.CallSetDocumentCanceled(db, ApplicationBll.GetById(db, id));

            // The stored PDF content is expected to be replaced by exactly this marker text.
            Assert.Equal("FOBB_DECLINED;", Apps.Content(pdf));
        }
    }
}
