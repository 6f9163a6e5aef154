// Stand-in for the document store server (DMS). The store is the folder named by the appSetting
// DmsFolder (relative to the application's base folder); a document is a file named by its id.
// Setting a document's content appends one line "state;applicationId" to <id>.content beside it.
using System;
using System.Configuration;
using System.IO;

namespace NORSATIX.Isor.Core.DMS.Services
{
    public static class DmsCommunicator
    {
        public static void EntDocument_SetContentApplication(string documentId, string state, string applicationId)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DmsFolder"], documentId);
            if (!File.Exists(path))
                throw new FileNotFoundException("No document " + documentId + " in the document store", path);
            File.AppendAllText(path + ".content", state + ";" + applicationId + Environment.NewLine);
        }
    }
}
