// Stand-in for SQL Server's client (System.Data.SqlClient): SqlCommand and SqlDataAdapter.
// SQL Server can't be had here, so every call is handed on to MySqlConnector and MariaDB.
// Only the members the code in src/ calls are here.
namespace System.Data.SqlClient
{
	using System.Text.RegularExpressions;
	using MySqlConnector;

	public sealed class SqlCommand
	{
		internal readonly MySqlCommand Inner = new MySqlCommand();
		private readonly SqlParameterCollection parameters;
		private SqlConnection connection;
		private string commandText = "";

		// T-SQL's SELECT USER (the installer's way to learn the database user's name) and what
		// MariaDB answers it with: the user name without the host.
		private static readonly Regex SelectUser = new Regex(@"^\s*SELECT\s+USER\s*;?\s*$", RegexOptions.IgnoreCase);
		private const string SelectUserForMariaDb = "SELECT SUBSTRING_INDEX(CURRENT_USER(), '@', 1)";

		public SqlCommand()
		{
			parameters = new SqlParameterCollection(Inner.Parameters);
		}

		public SqlCommand(string commandText) : this()
		{
			CommandText = commandText;
		}

		public SqlCommand(string commandText, SqlConnection connection) : this(commandText)
		{
			Connection = connection;
		}

		public SqlConnection Connection
		{
			get { return connection; }
			set
			{
				connection = value;
				Inner.Connection = value == null ? null : value.Inner;
			}
		}

		public string CommandText
		{
			get { return commandText; }
			set { commandText = value ?? ""; }
		}

		public CommandType CommandType
		{
			get { return Inner.CommandType; }
			set { Inner.CommandType = value; }
		}

		public SqlParameterCollection Parameters
		{
			get { return parameters; }
		}

		public int ExecuteNonQuery()
		{
			PrepareInner();
			try { return Inner.ExecuteNonQuery(); }
			catch (MySqlException e) { throw SqlException.From(e); }
		}

		public SqlDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		// CommandBehavior.CloseConnection is handed on: closing the reader closes the connection.
		public SqlDataReader ExecuteReader(CommandBehavior behavior)
		{
			PrepareInner();
			try { return new SqlDataReader(Inner.ExecuteReader(behavior), behavior, connection); }
			catch (MySqlException e) { throw SqlException.From(e); }
		}

		// Text goes to MariaDB as it is (a batch of several statements, or one CREATE PROCEDURE with
		// BEGIN..END, is sent as one text), except SELECT USER.
		internal void PrepareInner()
		{
			if (CommandType == CommandType.Text && SelectUser.IsMatch(commandText))
				Inner.CommandText = SelectUserForMariaDb;
			else
				Inner.CommandText = commandText;
		}
	}

	public sealed class SqlDataAdapter
	{
		private readonly SqlCommand command;
		private readonly MySqlDataAdapter inner;

		public SqlDataAdapter(SqlCommand selectCommand)
		{
			command = selectCommand;
			inner = new MySqlDataAdapter(selectCommand.Inner);
		}

		// As with SqlClient, Fill opens and closes a connection that starts closed.
		public int Fill(DataSet dataSet, string srcTable)
		{
			command.PrepareInner();
			try { return inner.Fill(dataSet, srcTable); }
			catch (MySqlException e) { throw SqlException.From(e); }
		}
	}
}
