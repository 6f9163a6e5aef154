using cz.belletix.db;
using NORSATIX.ISOR.Application;
using NORSATIX.Isor.Application.Bll;
using System;
using System.Configuration;
using System.Data;
using System.Xml.Serialization;

namespace NORSATIX.Isor.Application.Example
{
    /// <summary>
    /// The ApplicationBll calls that the web service does not make, on the database ESSRCB:
    ///   list LANG PARTNER [TYPE] [PRODUCTTYPE] [STATECODE]   a partner's applications ("" skips a filter)
    ///   show ID                                            one application with its parties, accounts, attachments
    ///   state ID STATEID                                   moves it to another state
    ///   cancel ID                                          marks its request PDF declined in the document store
    ///   codes LANG                                         the application types and states
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["ESSRCB"];
            DBLib db = DBLib.CreateDBLib(cs.ProviderName, string.Empty, cs.ConnectionString);

            switch (args[0])
            {
                case "list":
                    ApplicationType? type = args.Length > 3 && args[3] != "" ? (ApplicationType?)Enum.Parse(typeof(ApplicationType), args[3]) : null;
                    foreach (ISOR.Application.Application a in ApplicationBll.GetList(db, long.Parse(args[2]), type, args.Length > 4 ? args[4] : null, args.Length > 5 ? args[5] : null))
                        Console.WriteLine("{0}\t{1}\t{2}\t{3}", a.ISORApplicationId, a.ApplicationId,
                            ApplicationBll.GetApplicationTypeName(db, a.ApplicationType.ToString(), args[1]), ApplicationBll.GetApplicationStateName(db, a.StateId, args[1]));
                    break;
                case "show":
                    new XmlSerializer(typeof(ISOR.Application.Application)).Serialize(Console.Out, ApplicationBll.GetById(db, long.Parse(args[1])));
                    Console.WriteLine();
                    break;
                case "state":
                    ApplicationBll.SaveApplicationState(db, long.Parse(args[1]), int.Parse(args[2]), "Example");
                    Console.WriteLine(ApplicationBll.GetById(db, long.Parse(args[1])).StateCode);
                    break;
                case "cancel":
                    ApplicationBll.CallSetDocumentCanceled(db, ApplicationBll.GetById(db, long.Parse(args[1])));
                    Console.WriteLine("declined");
                    break;
                case "codes":
                    foreach (DataRow r in ApplicationBll.GetCachedApplicationTypes(db).Rows)
                        Console.WriteLine("type\t{0}\t{1}\t{2}", r["IDAPPLICATIONTYPE"], r["CODE"], r["NAME_" + args[1]]);
                    foreach (DataRow r in ApplicationBll.GetCachedApplicationStates(db).Rows)
                        Console.WriteLine("state\t{0}\t{1}\t{2}", r["IDAPPLICATIONSTATETYPE"], r["CODE"], r["NAME_" + args[1]]);
                    break;
            }
        }
    }
}
