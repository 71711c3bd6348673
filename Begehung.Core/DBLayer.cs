using ISH.XMLStructure;
using System;
using System.Data;

namespace Begehung.Core
{
    /// <summary>
    /// The queries on the tables of Schema.sql.
    /// </summary>
    public static class DBLayer
    {
        public enum ConfigKeys
        {
            LanguageCulture
        }

        /// <summary>
        /// The data source that Begehung.Core works on.
        /// </summary>
        public static ISHDataSource DataSource;

        public static DataTable SelectRundgang(ISHDataSource ds)
        {
            return ds.GetDataTable("SELECT RG_ID, RG_TYP_ID FROM RUNDGANG");
        }

        public static DataTable SelectRundgang(ISHDataSource ds, Guid rgId)
        {
            return ds.GetDataTable("SELECT RG_ID, RG_TYP_ID FROM RUNDGANG WHERE RG_ID = @p0", rgId);
        }

        /// <summary>
        /// The value of <paramref name="key"/> for the round type <paramref name="rgTypId"/>, string.Empty where there is none.
        /// </summary>
        public static string SelectConfig(ISHDataSource ds, ConfigKeys key, int rgTypId)
        {
            var table = ds.GetDataTable("SELECT CFG_VALUE FROM CONFIG WHERE CFG_KEY = @p0 AND RG_TYP_ID = @p1", key.ToString(), rgTypId);
            return table.Rows.Count > 0 ? (string)table.Rows[0]["CFG_VALUE"] : string.Empty;
        }
    }
}
