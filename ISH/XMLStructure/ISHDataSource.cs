using System.Data;

namespace ISH.XMLStructure
{
    /// <summary>
    /// A database that a project works on.
    /// </summary>
    public abstract class ISHDataSource
    {
        /// <summary>
        /// Runs <paramref name="sql"/>, whose @p0, @p1, ... are the <paramref name="values"/>, and returns its rows.
        /// </summary>
        public abstract DataTable GetDataTable(string sql, params object[] values);
    }
}
