// Stand-in for SQL Server's client (System.Data.SqlClient): SqlConnection and SqlException.
// SQL Server can't be had here, so every call is handed on to MySqlConnector and MariaDB.
// Only the members the code in src/ calls are here.
namespace System.Data.SqlClient
{
	using System.Data.Common;
	using MySqlConnector;

	public sealed class SqlConnection
	{
		internal readonly MySqlConnection Inner = new MySqlConnection();
		private string connectionString = "";

		public SqlConnection()
		{
		}

		public SqlConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		// Keeps the SQL Server form the code set; MariaDB gets the translation.
		public string ConnectionString
		{
			get { return connectionString; }
			set
			{
				Inner.ConnectionString = ToMySql(value);
				connectionString = value ?? "";
			}
		}

		// The code leaves some connections open for the garbage collector, as SqlClient's pool allows;
		// when the pool has run out, collect them (MySqlConnector takes back the sessions of collected
		// connections) and try once more.
		public void Open()
		{
			try { Inner.Open(); }
			catch (MySqlException)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
				try { Inner.Open(); }
				catch (MySqlException e) { throw SqlException.From(e); }
			}
		}

		public void Close()
		{
			Inner.Close();
		}

		// "data source=..;initial catalog=..;user id=..;password=..;persist security info=True;packet size=4096"
		// - initial catalog=master (SQL Server's server-level database) connects with no database;
		// - options MySqlConnector doesn't know (packet size) are left out;
		// - user variables are allowed (@name in the installer's scripts is a MariaDB variable, not a
		//   parameter), and no column is read as a Guid (the code reads its 32-digit refs as strings).
		private static string ToMySql(string sqlServerForm)
		{
			DbConnectionStringBuilder source = new DbConnectionStringBuilder();
			source.ConnectionString = sqlServerForm ?? "";
			MySqlConnectionStringBuilder target = new MySqlConnectionStringBuilder();
			foreach (string key in source.Keys)
			{
				string name = key.Trim().ToLowerInvariant();
				string value = Convert.ToString(source[key]);
				if ((name == "initial catalog" || name == "database")
					&& string.Equals(value.Trim(), "master", StringComparison.OrdinalIgnoreCase))
					continue;
				try { target[key] = value; }
				catch (ArgumentException) { /* not a MySqlConnector option, e.g. packet size */ }
			}
			target.AllowUserVariables = true;
			target.GuidFormat = MySqlGuidFormat.None;
			return target.ConnectionString;
		}
	}

	// Carries the server's message. A MariaDB duplicate-key error is worded as SQL Server words a
	// unique-constraint violation ("UNIQUE KEY"), which is what the code looks for.
	public sealed class SqlException : DbException
	{
		public SqlException(string message, Exception inner) : base(message, inner)
		{
		}

		internal static SqlException From(MySqlException e)
		{
			string message = e.Message;
			if (e.ErrorCode == MySqlErrorCode.DuplicateKeyEntry)
				message = "Violation of UNIQUE KEY constraint: " + message;
			return new SqlException(message, e);
		}
	}
}
