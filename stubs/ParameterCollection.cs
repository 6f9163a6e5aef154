// Stand-in for the maker's cz.belletix.db.ParameterCollection (see DBLib.cs): named parameters made
// by the DBLib's provider; a null value goes to the database as NULL.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace cz.belletix.db
{
    public class ParameterCollection
    {
        private readonly DBLib db;
        internal readonly List<DbParameter> Parameters = new List<DbParameter>();

        public ParameterCollection(DBLib db)
        {
            this.db = db;
        }

        public void AddLong(string name, long? value) { Add(name, DbType.Int64, value); }

        public void AddString(string name, string value) { Add(name, DbType.String, value); }

        public void AddDateTime(string name, DateTime? value) { Add(name, DbType.DateTime, value); }

        public void AddDecimal(string name, decimal? value) { Add(name, DbType.Decimal, value); }

        /// <summary>
        /// Takes a number or its text (a postal code comes as a string).
        /// </summary>
        public void AddInt(string name, object value) { Add(name, DbType.Int32, value == null ? null : (object)Convert.ToInt32(value)); }

        private void Add(string name, DbType type, object value)
        {
            DbParameter p = db.Factory.CreateParameter();
            p.ParameterName = name;
            p.DbType = type;
            p.Value = value ?? DBNull.Value;
            Parameters.Add(p);
        }
    }
}
