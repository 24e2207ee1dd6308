// Stand-in for SQL Server's client (System.Data.SqlClient): SqlDataReader.
// SQL Server can't be had here, so every call is handed on to MySqlConnector and MariaDB.
// Only the members the code in src/ calls are here, plus enumeration, so that a reader can be a
// Repeater's, DataGrid's or DropDownList's DataSource and DataBinder.Eval(item, "DataItem.Col") works.
namespace System.Data.SqlClient
{
	using System.Collections;
	using System.Data.Common;
	using System.Data.SqlTypes;
	using MySqlConnector;

	public sealed class SqlDataReader : IEnumerable
	{
		private readonly MySqlDataReader inner;
		private readonly CommandBehavior behavior;
		// As SqlClient's reader does, it holds its connection, which stays open while the reader is in use.
		private readonly SqlConnection connection;

		internal SqlDataReader(MySqlDataReader inner, CommandBehavior behavior, SqlConnection connection)
		{
			this.inner = inner;
			this.behavior = behavior;
			this.connection = connection;
		}

		public bool Read()
		{
			try { return inner.Read(); }
			catch (MySqlException e) { throw SqlException.From(e); }
		}

		public bool IsDBNull(int i) { return inner.IsDBNull(i); }
		public string GetString(int i) { return inner.GetString(i); }
		public int GetInt32(int i) { return inner.GetInt32(i); }
		public bool GetBoolean(int i) { return inner.GetBoolean(i); }
		public byte GetByte(int i) { return inner.GetByte(i); }
		public DateTime GetDateTime(int i) { return inner.GetDateTime(i); }

		public SqlInt16 GetSqlInt16(int i)
		{
			return inner.IsDBNull(i) ? SqlInt16.Null : new SqlInt16(inner.GetInt16(i));
		}

		// Closing reads what is left, which sets the procedure's output parameters; with
		// CommandBehavior.CloseConnection it also closes the connection.
		public void Close()
		{
			try { inner.Close(); }
			catch (MySqlException e) { throw SqlException.From(e); }
		}

		// Hands out the records (DbDataRecord) as SqlClient does, closing the reader at the end when
		// it was opened with CommandBehavior.CloseConnection.
		public IEnumerator GetEnumerator()
		{
			return new DbEnumerator(inner, (behavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection);
		}
	}
}
