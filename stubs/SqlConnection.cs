// Stand-in for SQL Server's client (System.Data.SqlClient): SqlConnection and SqlException.
// SQL Server can't be had here, so every call is handed on to MySqlConnector and MariaDB.
// Only the members the code in src/ calls are here.
namespace System.Data.SqlClient
{
	using System.Collections.Generic;
	using System.Data.Common;
	using MySqlConnector;

	public sealed class SqlConnection
	{
		internal readonly MySqlConnection Inner = new MySqlConnection();
		private string connectionString = "";
		private uint maxPoolSize;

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
				MySqlConnectionStringBuilder target = ToMySql(value);
				Inner.ConnectionString = target.ConnectionString;
				maxPoolSize = target.MaximumPoolSize;
				connectionString = value ?? "";
			}
		}

		// Open connections, each with the SqlConnection that holds it, known weakly.
		private static readonly Dictionary<MySqlConnection, WeakReference> opened = new Dictionary<MySqlConnection, WeakReference>();

		// The code leaves some connections open for the garbage collector, as SqlClient's pool allows.
		// MySqlConnector keeps a session in use while a reader is left open on it, so the connections
		// whose SqlConnection has been collected are closed here, after collecting when the pool is full.
		public void Open()
		{
			if (CloseCollected() >= maxPoolSize)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
				CloseCollected();
			}
			try { Inner.Open(); }
			catch (MySqlException e) { throw SqlException.From(e); }
			lock (opened) opened[Inner] = new WeakReference(this);
		}

		// Returns how many stay open.
		private static int CloseCollected()
		{
			lock (opened)
			{
				foreach (KeyValuePair<MySqlConnection, WeakReference> entry in new List<KeyValuePair<MySqlConnection, WeakReference>>(opened))
				{
					if (entry.Key.State != ConnectionState.Closed && !entry.Value.IsAlive) entry.Key.Close();
					if (entry.Key.State == ConnectionState.Closed) opened.Remove(entry.Key);
				}
				return opened.Count;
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
		private static MySqlConnectionStringBuilder ToMySql(string sqlServerForm)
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
			return target;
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
