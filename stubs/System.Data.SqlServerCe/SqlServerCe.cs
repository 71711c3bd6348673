// Stand-in for Microsoft SQL Server Compact, which is neither served nor runs here:
// an .sdf file is kept as an SQLite file through Mono.Data.Sqlite. Only the members that ISH calls.
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Sqlite;

        // A uniqueidentifier is kept as its lowercase text, so that a round id can be typed into the file with sqlite3.
        public SqlCeConnection(string connectionString)
        {
            Sqlite = new SqliteConnection(connectionString + ";BinaryGUID=False");
        }

        public void Open()
        {
            Sqlite.Open();
        }

        public void Dispose()
        {
            Sqlite.Dispose();
        }
    }

    public sealed class SqlCeCommand : IDisposable
    {
        private readonly SqliteCommand sqlite;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            sqlite = new SqliteCommand(commandText, connection.Sqlite);
        }

        public SqlCeParameterCollection Parameters
        {
            get { return new SqlCeParameterCollection(sqlite.Parameters); }
        }

        public IDataReader ExecuteReader()
        {
            return sqlite.ExecuteReader();
        }

        public void Dispose()
        {
            sqlite.Dispose();
        }
    }

    public sealed class SqlCeParameterCollection
    {
        private readonly SqliteParameterCollection sqlite;

        internal SqlCeParameterCollection(SqliteParameterCollection sqlite)
        {
            this.sqlite = sqlite;
        }

        public void AddWithValue(string parameterName, object value)
        {
            sqlite.AddWithValue(parameterName, value);
        }
    }
}
