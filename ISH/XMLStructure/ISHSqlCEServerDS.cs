/*
 * Runs queries on one database file, opening a new connection per call and returning all rows as a
 * detached table.
 */
using System.Data;
using System.Data.SqlServerCe;

namespace ISH.XMLStructure
{
    /// <summary>
    /// The data source of one SQL Server Compact file (.sdf).
    /// </summary>
    public class ISHSqlCEServerDS : ISHDataSource
    {
        public ISHSqlCEServerDS(string file)
        {
            File = file;
        }

        public string File { get; }

        public override DataTable GetDataTable(string sql, params object[] values)
        {
            using (var connection = new SqlCeConnection("Data Source=" + File))
            using (var command = new SqlCeCommand(sql, connection))
            {
                // Value i is bound as @p plus i, so the query must number its placeholders from
                // @p0 in argument order.
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }

                connection.Open();
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    // The rows are copied before reader and connection close, so the table
                    // outlives them.
                    table.Load(reader);
                }

                return table;
            }
        }
    }
}
