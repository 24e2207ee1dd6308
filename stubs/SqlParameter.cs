// Stand-in for SQL Server's client (System.Data.SqlClient): SqlParameter and SqlParameterCollection.
// SQL Server can't be had here, so every call is handed on to MySqlConnector and MariaDB.
// Only the members the code in src/ calls are here.
//
// Names: MySqlConnector matches a parameter to a stored procedure's parameter by name, without the
// '@' and ignoring case, so "@UserID" goes to the procedure parameter UserID (or userid). Every
// parameter of the MariaDB procedure needs one in the command; the command's order doesn't matter.
namespace System.Data.SqlClient
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using MySqlConnector;

	public sealed class SqlParameter
	{
		internal readonly MySqlParameter Inner;
		private readonly SqlDbType sqlDbType;
		private readonly int size;
		private object value;

		public SqlParameter(string parameterName, SqlDbType dbType, int size)
		{
			sqlDbType = dbType;
			this.size = size;
			Inner = new MySqlParameter(parameterName, ToMySqlDbType(dbType), size);
		}

		internal string ParameterName
		{
			get { return Inner.ParameterName; }
		}

		public ParameterDirection Direction
		{
			get { return Inner.Direction; }
			set { Inner.Direction = value; }
		}

		// Input: the value set. Output and InputOutput: what MariaDB handed back (once the reader is
		// closed, or after ExecuteNonQuery), typed as the SqlDbType says.
		public object Value
		{
			get { return Direction == ParameterDirection.Input ? value : FromServer(Inner.Value); }
			set
			{
				this.value = value;
				Inner.Value = ToServer(value);
			}
		}

		private static MySqlDbType ToMySqlDbType(SqlDbType dbType)
		{
			switch (dbType)
			{
				case SqlDbType.Int: return MySqlDbType.Int32;
				case SqlDbType.SmallInt: return MySqlDbType.Int16;
				case SqlDbType.TinyInt: return MySqlDbType.UByte;
				case SqlDbType.Bit: return MySqlDbType.Bool;
				case SqlDbType.DateTime: return MySqlDbType.DateTime;
				case SqlDbType.Char: return MySqlDbType.String;
				case SqlDbType.VarChar:
				case SqlDbType.NVarChar: return MySqlDbType.VarChar;
				case SqlDbType.NText: return MySqlDbType.LongText;
				case SqlDbType.UniqueIdentifier: return MySqlDbType.VarChar; // 32 hex digits, as a string
				default: throw new NotSupportedException("SqlDbType." + dbType + " is not handed on to MariaDB.");
			}
		}

		private bool IsText
		{
			get
			{
				return sqlDbType == SqlDbType.Char || sqlDbType == SqlDbType.VarChar || sqlDbType == SqlDbType.NVarChar
					|| sqlDbType == SqlDbType.NText || sqlDbType == SqlDbType.UniqueIdentifier;
			}
		}

		// As SqlClient does, a string longer than the parameter's size is cut to the size.
		private object ToServer(object v)
		{
			string s = v as string;
			if (s != null && IsText && size > 0 && s.Length > size)
				return s.Substring(0, size);
			return v;
		}

		private object FromServer(object v)
		{
			if (v == null || v == DBNull.Value)
				return DBNull.Value;
			CultureInfo inv = CultureInfo.InvariantCulture;
			switch (sqlDbType)
			{
				case SqlDbType.Int: return Convert.ToInt32(v, inv);
				case SqlDbType.SmallInt: return Convert.ToInt16(v, inv);
				case SqlDbType.TinyInt: return Convert.ToByte(v, inv);
				case SqlDbType.Bit: return Convert.ToBoolean(v, inv);
				case SqlDbType.DateTime: return Convert.ToDateTime(v, inv);
				default:
					byte[] bytes = v as byte[];
					return bytes != null ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v, inv);
			}
		}
	}

	public sealed class SqlParameterCollection
	{
		private readonly MySqlParameterCollection inner;
		private readonly List<SqlParameter> items = new List<SqlParameter>();

		internal SqlParameterCollection(MySqlParameterCollection inner)
		{
			this.inner = inner;
		}

		public SqlParameter Add(SqlParameter value)
		{
			inner.Add(value.Inner);
			items.Add(value);
			return value;
		}

		// Found by name ignoring case, as SqlClient does ("@Desc" finds "@DESC").
		public SqlParameter this[string parameterName]
		{
			get { return items[IndexOf(parameterName)]; }
		}

		public void RemoveAt(string parameterName)
		{
			int index = IndexOf(parameterName);
			inner.Remove(items[index].Inner);
			items.RemoveAt(index);
		}

		private int IndexOf(string parameterName)
		{
			for (int i = 0; i < items.Count; i++)
				if (string.Equals(items[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException("An SqlParameter with ParameterName '" + parameterName
				+ "' is not contained by this SqlParameterCollection.");
		}
	}
}
