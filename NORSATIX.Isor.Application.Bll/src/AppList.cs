using System;
using System.Linq;
using System.Web;
using System.Data;

using cz.belletix.db;

namespace NORSATIX.Isor.Application.Bll
{
    /// <summary>
    /// Static methods to handle list values
    /// </summary>
    internal static class AppList
    {
        /// <summary> 
        /// Gets application type from AP_APPLICATIONTYPE
        /// </summary>
        internal static ISOR.Application.ApplicationType GetApplicationType(DBLib db, object id)
        {
            // Enum.Parse matches the CODE column against ApplicationType member names ignoring
            // case, so a row whose code has no matching enum member throws ArgumentException. An
            // id with no row throws IndexOutOfRangeException because the filter result is indexed
            // at [0] without a check.
            return (ISOR.Application.ApplicationType)Enum.Parse(typeof(ISOR.Application.ApplicationType), GetCachedApplicationTypes(db).Select(String.Concat("IDAPPLICATIONTYPE=", id))[0]["CODE"].ToString(), true);
        }

        /// <summary> 
        /// Gets id of application type from AP_APPLICATIONTYPE
        /// </summary>
        internal static long GetIdApplicationType(DBLib db, ISOR.Application.ApplicationType type)
        {
            // The enum value is turned into its member name inside the filter, so lookup relies on
            // CODE text equal to that name under the DataTable's case rules. If several rows
            // match, the first one is taken.
            return Convert.ToInt64(GetCachedApplicationTypes(db).Select(String.Concat("CODE='", type, "'"))[0]["IDAPPLICATIONTYPE"].ToString());
        }

        /// <summary> 
        /// Gets application state code from AP_APPLICATIONSTATETYPE
        /// </summary>
        internal static string GetApplicationStateCode(DBLib db, object id)
        {
            // The id is put straight into the filter expression, so it must format as a plain
            // number. A missing id throws instead of returning null.
            return GetCachedApplicationStates(db).Select(String.Concat("IDAPPLICATIONSTATETYPE=", id))[0]["CODE"].ToString();
        }

        /// <summary> 
        /// Gets application state name from AP_APPLICATIONSTATETYPE
        /// </summary>
        internal static string GetApplicationStateName(DBLib db, object id, string lang)
        {
            // The column name comes from lang, for example "CZ" reads NAME_CZ, so an unknown
            // language throws because the column is missing.
            return GetCachedApplicationStates(db).Select(String.Concat("IDAPPLICATIONSTATETYPE=", id))[0]["NAME_" + lang].ToString();
        }

        /// <summary> 
        /// Gets application type name from AP_APPLICATIONTYPE
        /// </summary>
        internal static string GetApplicationTypeName(DBLib db, string code, string lang)
        {
            // A null code becomes an empty string, and single quotes are doubled so the code stays
            // one literal in the filter expression.
            return GetCachedApplicationTypes(db).Select("CODE='" + (code ?? String.Empty).Replace("'", "''") + "'")[0]["NAME_" + lang].ToString();
        }

        /// <summary> 
        /// Gets cached application types from AP_APPLICATIONTYPE
        /// </summary>
        internal static DataTable GetCachedApplicationTypes(DBLib db)
        {
            // Any failure, including a null HttpContext.Current outside a web request, falls
            // through to an uncached query, so this method always returns a table or lets the
            // database error propagate.
            try
            {
                String cacheName = "Cache_ApplicationType";

                DataTable appTypes = (DataTable)HttpContext.Current.Cache.Get(cacheName);
                if (appTypes == null)
                {
                    // Two requests that miss at the same time may both query the database.
                    // Cache.Add keeps the first entry stored and does not overwrite it.
                    appTypes = db.GetDataTable(Sql.SELECT_APPLICATIONTYPE,null);
                    // The expiry is absolute at thirty minutes, so changes to AP_APPLICATIONTYPE
                    // can stay unseen for up to that long. The same DataTable instance is shared
                    // by all callers, so callers must not modify it.
                    HttpContext.Current.Cache.Add(cacheName, appTypes, null, DateTime.Now.AddMinutes(30), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
                }

                return appTypes;
            }
            catch (Exception)
            {
                // No cached list available (e.x. autonomous method call
                return db.GetDataTable(Sql.SELECT_APPLICATIONTYPE,null);
            }
        }

        /// <summary> 
        /// Gets cached application states from AP_APPLICATIONSTATETYPE
        /// </summary>
        internal static DataTable GetCachedApplicationStates(DBLib db)
        {
            try
            {
                String cacheName = "Cache_ApplicationState";

                // This uses the same cache-or-query pattern as the types, with its own cache key.
                DataTable appStates = (DataTable)HttpContext.Current.Cache.Get(cacheName);
                if (appStates == null)
                {
                    appStates = db.GetDataTable(Sql.SELECT_APPLICATIONSTATETYPE,null);
                    // The expiry is an absolute thirty minutes with no sliding renewal.
                    HttpContext.Current.Cache.Add(cacheName, appStates, null, DateTime.Now.AddMinutes(30), System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.Normal, null);
                }

                return appStates;
            }
            catch (Exception)
            {
                // No cached list available (e.x. autonomous method call
                return db.GetDataTable(Sql.SELECT_APPLICATIONSTATETYPE,null);
            }
        }

    }
}
