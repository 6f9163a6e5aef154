// Stand-in for the maker's database library cz.belletix.db (DBLib, ParameterCollection), which is
// not available. A thin layer over ADO.NET's DbProviderFactories: the provider is the one named by
// the connection string's providerName, each call opens its own connection.
using System;
using System.Data;
using System.Data.Common;

namespace cz.belletix.db
{
    public class DBLib
    {
        internal DbProviderFactory Factory { get; private set; }
        private string connectionString;

        /// <summary>
        /// schema is not used by this stand-in.
        /// </summary>
        public static DBLib CreateDBLib(string providerName, string schema, string connectionString)
        {
            return new DBLib { Factory = DbProviderFactories.GetFactory(providerName), connectionString = connectionString };
        }

        public DataTable GetDataTable(string sql, ParameterCollection pars)
        {
            DataTable dt = new DataTable();
            Run(sql, pars, cmd =>
            {
                DbDataAdapter da = Factory.CreateDataAdapter();
                da.SelectCommand = cmd;
                da.Fill(dt);
                return null;
            });
            return dt;
        }

        public long GetLongResult(string sql, ParameterCollection pars)
        {
            return Convert.ToInt64(Run(sql, pars, cmd => cmd.ExecuteScalar()));
        }

        public int ExecuteNonQuery(string sql, ParameterCollection pars)
        {
            return (int)Run(sql, pars, cmd => cmd.ExecuteNonQuery());
        }

        private object Run(string sql, ParameterCollection pars, Func<DbCommand, object> action)
        {
            using (DbConnection con = Factory.CreateConnection())
            {
                con.ConnectionString = connectionString;
                con.Open();
                using (DbCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = sql;
                    if (pars != null)
                        foreach (DbParameter p in pars.Parameters)
                            cmd.Parameters.Add(p);
                    return action(cmd);
                }
            }
        }
    }
}
