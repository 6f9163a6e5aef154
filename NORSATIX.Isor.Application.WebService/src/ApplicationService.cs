/*
 * Exposes two SOAP web methods that write incoming batches to the database named by the ESSRCB
 * connection string. CreateApplication saves each application through ApplicationBll, then makes
 * two follow-up calls whose failures only downgrade the result to a warning. RecieveEvent passes
 * each event's document id and signed flag to ApplicationBll. Neither method lets an exception
 * escape: each reports its outcome through ResultCode, ErrorCode and ErrorDescription, and builds
 * its own DBLib from configuration on every call.
 */
using cz.belletix.db;
using log4net;
using NORSATIX.Isor.Application.Bll;
using NORSATIX.ISOR.Application;
using System;
using System.Configuration;
using System.Web;
using System.Web.Services;

namespace NORSATIX.Isor.Application.WebService
{
    [WebService(
        Namespace = "http://bank.example/applicationServices/MSL/CreateApplication/1.0"
    )]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class ApplicationService : System.Web.Services.WebService
    {
        /// <summary>
        /// One logger for the class, shared by all requests and named by the type that declares
        /// this field.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [WebMethod]
        public CreateApplicationResponse CreateApplication(CreateApplicationRequest req)
        {
            CreateApplicationResponse resp = new CreateApplicationResponse();
            // A null req also lands here: it throws at the log line, and the outer catch reports a
            // critical general error.
            try
            {
                log.InfoFormat("CreateApplication({0})", req.Applications == null ? 0 : req.Applications.Length);
                if (req.Applications == null || req.Applications.Length == 0)
                {
                    resp.ResultCode = WebConstants.RESULT_ERROR;
                    resp.ErrorCode = WebConstants.ERRORCODE_NOAPPLICATION;
                    resp.ErrorDescription = WebConstants.ERRORDESC_NOAPPLICATION;
                    return resp;
                }
                // If the ESSRCB entry is missing, connectionSettings is null and the next line
                // throws, which the outer catch reports as critical.
                ConnectionStringSettings connectionSettings = ConfigurationManager.ConnectionStrings["ESSRCB"];
                DBLib dblib = DBLib.CreateDBLib(connectionSettings.ProviderName, string.Empty, connectionSettings.ConnectionString);

                // The result starts as OK and the loop can only downgrade it. A warning from an
                // earlier application stays unless a later warning or error overwrites it.
                resp.ResultCode = WebConstants.RESULT_OK;
                resp.ErrorCode = string.Empty;
                resp.ErrorDescription = string.Empty;
                foreach (NORSATIX.ISOR.Application.Application app in req.Applications)
                {
                    log.InfoFormat("CreateApplication {0}/{1}", app.ApplicationId, app.ApplicationType);
                    try
                    {
                        // A failed save ends the whole batch with an error. Applications saved
                        // earlier in the loop stay saved, and later ones are never tried: with
                        // three applications and the second failing, the first stays saved and the
                        // third is skipped.
                        ApplicationBll.SaveApplication(dblib, app, WebConstants.WEBSERVICE_USER);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        resp.ResultCode = WebConstants.RESULT_ERROR;
                        resp.ErrorCode = WebConstants.ERRORCODE_INVALIDAPPLICATION;
                        resp.ErrorDescription = string.Format(WebConstants.ERRORDESC_INVALIDAPPLICATION, ex.Message);
                        return resp;
                    }
                    // Publishing and setting the document id run only after a successful save, and
                    // they are independent. A failure in either sets a warning and the loop goes
                    // on; if both fail, the set-document warning overwrites the publish one.
                    try
                    {
                        ApplicationBll.CallPublishMsl(dblib, app);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        resp.ResultCode = WebConstants.RESULT_WARNING;
                        resp.ErrorCode = WebConstants.ERRORCODE_WARN_PUBLISHMSL;
                        resp.ErrorDescription = string.Format(WebConstants.ERRORDESC_WARN_PUBLISHMSL, ex.Message);
                    }
                    try
                    {
                        ApplicationBll.CallSetDocumentIsorId(dblib, app);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        resp.ResultCode = WebConstants.RESULT_WARNING;
                        resp.ErrorCode = WebConstants.ERRORCODE_WARN_SETDOCUMENT;
                        resp.ErrorDescription = string.Format(WebConstants.ERRORDESC_WARN_SETDOCUMENT, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                resp.ResultCode = WebConstants.RESULT_CRITICAL;
                resp.ErrorCode = WebConstants.ERRORCODE_GENERAL;
                resp.ErrorDescription = WebConstants.ERRORDESC_GENERAL;
            }
            return resp;
        }

        [WebMethod]
        public RecieveEventResponse RecieveEvent(RecieveEventRequest req)
        {
            RecieveEventResponse resp = new RecieveEventResponse();
            try
            {
                log.InfoFormat("RecieveEvent({0})", req.Events == null ? 0 : req.Events.Length);
                // Unlike CreateApplication, an empty batch gets the general error code and
                // description, with RESULT_ERROR rather than RESULT_CRITICAL.
                if (req.Events == null || req.Events.Length == 0)
                {
                    resp.ResultCode = WebConstants.RESULT_ERROR;
                    resp.ErrorCode = WebConstants.ERRORCODE_GENERAL;
                    resp.ErrorDescription = WebConstants.ERRORDESC_GENERAL;
                    return resp;
                }
                ConnectionStringSettings connectionSettings = ConfigurationManager.ConnectionStrings["ESSRCB"];
                DBLib dblib = DBLib.CreateDBLib(connectionSettings.ProviderName, string.Empty, connectionSettings.ConnectionString);
                resp.ResultCode = WebConstants.RESULT_OK;
                resp.ErrorCode = string.Empty;
                resp.ErrorDescription = string.Empty;
                foreach (NORSATIX.ISOR.Application.Event evt in req.Events)
                {
                    log.InfoFormat("RecieveEvent {0}/{1}", evt.DocumentId, evt.SignedAndValidated);
                    // A failing event marks the response as a business error, but the loop goes on
                    // with the next event. The codes are fixed, so the response shows neither
                    // which nor how many events failed, and OK is never restored.
                    try
                    {
                        ApplicationBll.RecieveEvent(dblib, evt.DocumentId, evt.SignedAndValidated);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex);
                        resp.ResultCode = WebConstants.RESULT_ERROR;
                        resp.ErrorCode = WebConstants.ERRORCODE_BUSINESS;
                        resp.ErrorDescription = WebConstants.ERRORDESC_BUSINESS;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-event try, such as a null request or a
                // missing connection string entry.
                log.Error(ex);
                resp.ResultCode = WebConstants.RESULT_CRITICAL;
                resp.ErrorCode = WebConstants.ERRORCODE_GENERAL;
                resp.ErrorDescription = WebConstants.ERRORDESC_GENERAL;
            }
            return resp;
        }
    }
}
