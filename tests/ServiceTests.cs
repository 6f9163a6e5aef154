/*
 * Drives ApplicationService end to end and checks its result codes: "0" is success, "4" is a
 * warning, and "8" is an error, each paired with its error code. CreateApplication is expected to
 * save a batch in order, write the new ids back into the request objects, and mark each stored
 * PDF. It stops at the first failed save. RecieveEvent handles each event on its own, so one
 * failing event does not keep the others from taking effect.
 */
using NORSATIX.ISOR.Application;
using NORSATIX.Isor.Application.Bll;
using NORSATIX.Isor.Application.WebService;
using System.Linq;
using Xunit;

namespace Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// Each test gets a fresh service instance, because xUnit creates a new class instance for
        /// every test.
        /// </summary>
        readonly ApplicationService service = new ApplicationService();

        [Fact]
        public void EmptyBatchesAreRejected()
        {
            CreateApplicationResponse created = service.CreateApplication(new CreateApplicationRequest { Applications = new Application[0] });
            // An empty application array and a request with no events are both rejected, each with
            // its own error code.
            Assert.Equal(new[] { "8", "MSL8010" }, new[] { created.ResultCode, created.ErrorCode });

            RecieveEventResponse received = service.RecieveEvent(new RecieveEventRequest());
            Assert.Equal(new[] { "8", "MSLC001" }, new[] { received.ResultCode, received.ErrorCode });
        }

        [Fact]
        public void CreateApplicationSavesTheBatchAndMarksEachPdf()
        {
            string pdf1 = Apps.Pdf(), pdf2 = Apps.Pdf();
            var req = new CreateApplicationRequest
            {
                Applications = new[] { Apps.Make(ApplicationType.apDrawdownRequest, 6001, pdf1), Apps.Make(ApplicationType.apBankGuaranteeIssuanceRequest, 6001, pdf2) }
            };

            CreateApplicationResponse resp = service.CreateApplication(req);

            Assert.Equal(new[] { "0", "", "" }, new[] { resp.ResultCode, resp.ErrorCode, resp.ErrorDescription });
            // CreateApplication writes the generated ids back into the request's Application
            // objects, so the ids can be read from the request itself.
            long[] ids = req.Applications.Select(a => a.ISORApplicationId.Value).ToArray();
            Assert.Equal(ids, ApplicationBll.GetList(Apps.Db(), 6001, null, null, null).Select(a => a.ISORApplicationId.Value));
            // Each PDF's stored content becomes a semicolon followed by the id of the application
            // it belongs to.
            Assert.Equal(";" + ids[0], Apps.Content(pdf1));
            Assert.Equal(";" + ids[1], Apps.Content(pdf2));
        }

        [Fact]
        public void AFailedSaveStopsTheBatch()
        {
            Application broken = Apps.Make(ApplicationType.apLimitDeterminationRequest, 6002, Apps.Pdf());
            ((apLimitDeterminationRequest_1_0)broken.ApplicationItem).LimitAccount = null;
            var req = new CreateApplicationRequest
            {
                Applications = new[] { Apps.Make(ApplicationType.apDrawdownRequest, 6002, Apps.Pdf()), broken, Apps.Make(ApplicationType.apDrawdownRequest, 6003, Apps.Pdf()) }
            };

            CreateApplicationResponse resp = service.CreateApplication(req);

            Assert.Equal(new[] { "8", "MSL8011" }, new[] { resp.ResultCode, resp.ErrorCode });
            // Partner 6003 belongs only to the third item, and an empty list for it shows the
            // batch stopped before that item was saved.
            Assert.Empty(ApplicationBll.GetList(Apps.Db(), 6003, null, null, null));
        }

        [Fact]
        public void APdfMissingFromTheStoreIsAWarning()
        {
            // The PDF is not placed in the store, which makes the attachment missing at save time.
            var req = new CreateApplicationRequest { Applications = new[] { Apps.Make(ApplicationType.apOfferToAssignAccountReceivables, 6004, Apps.Pdf(stored: false)) } };

            CreateApplicationResponse resp = service.CreateApplication(req);

            Assert.Equal(new[] { "4", "MSL4011" }, new[] { resp.ResultCode, resp.ErrorCode });
            // Even with the warning, the application is saved, and its ApplicationId is built as
            // "MCH-" followed by the attachment id.
            Assert.Equal("MCH-" + ((apOfferToAssignAccountReceivables_1_0)req.Applications[0].ApplicationItem).PdfRequest.AttachmentId,
                ApplicationBll.GetById(Apps.Db(), req.Applications[0].ISORApplicationId.Value).ApplicationId);
        }

        [Fact]
        public void AFailingEventDoesNotStopTheOthers()
        {
            string pdf = Apps.Pdf();
            long id = ApplicationBll.SaveApplication(Apps.Db(), Apps.Make(ApplicationType.apDrawdownRequest, 6005, pdf), "test");
            ApplicationBll.SaveApplicationState(Apps.Db(), id, AppConstants.STATEID_INPROCESS, "test");

            RecieveEventResponse resp = service.RecieveEvent(new RecieveEventRequest
            {
                Events = new[] { new Event { DocumentId = "unknown", SignedAndValidated = true }, new Event { DocumentId = pdf, SignedAndValidated = true } }
            });

            // The unknown document id makes the overall result an error, but the second event is
            // still applied and the application becomes signed.
            Assert.Equal(new[] { "8", "MSL8000" }, new[] { resp.ResultCode, resp.ErrorCode });
            Assert.Equal(AppConstants.STATETYPE_SIGNED, ApplicationBll.GetById(Apps.Db(), id).StateCode);
        }
    }
}
