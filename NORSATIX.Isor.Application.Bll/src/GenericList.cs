using cz.belletix.db;
using System;
using System.Data;

namespace NORSATIX.Isor.Common.Lists
{
    /// <summary>
    /// Values of the generic lists in GENERICLIST, grouped by LISTGROUP (the AppConstants
    /// LISTGROUP_* names).
    /// </summary>
    public static class GenericList
    {
        /// <summary>
        /// Returns the id of the value with this code in the list group, or null when it has none.
        /// </summary>
        public static long? GetIdListByCode(DBLib db, string listGroup, string code)
        {
            ParameterCollection pars = new ParameterCollection(db);
            pars.AddString("GRP", listGroup);
            pars.AddString("CODE", code);

            DataTable dt = db.GetDataTable("SELECT IDLIST FROM GENERICLIST WHERE LISTGROUP = @GRP AND CODE = @CODE", pars);

            return dt.Rows.Count == 0 ? (long?)null : Convert.ToInt64(dt.Rows[0]["IDLIST"]);
        }
    }
}
