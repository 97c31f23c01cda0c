// Stand-in for the Jet OLE DB provider, which Linux lacks (Mono's System.Data.OleDb is not
// implemented). The csproj builds it into the exe off Windows only. The file that a connection
// string names as Data Source is an SQLite database, handed to SQLite through Mono.Data.Sqlite; the
// rest of the string is not used. It holds only the members that the tool calls, and rewrites only
// the Access SQL forms that the tool sends and SQLite rejects.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public enum OleDbType
	{
		Integer,
		VarChar
	}

	public static class OleDbSchemaGuid
	{
		public static readonly Guid Columns = Guid.NewGuid();
	}

	public class OleDbConnection
	{
		internal SqliteConnection Sqlite;

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder _builder = new DbConnectionStringBuilder();
			_builder.ConnectionString = connectionString;
			Sqlite = new SqliteConnection("Data Source=" + _builder["Data Source"] + ";FailIfMissing=True");
		}

		public ConnectionState State
		{
			get { return Sqlite.State; }
		}

		public void Open()
		{
			Sqlite.Open();
		}

		public void Close()
		{
			Sqlite.Close();
		}

		// Only the Columns schema is asked for; its rows hold COLUMN_NAME at index 3.
		public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
		{
			return Sqlite.GetSchema("Columns", Array.ConvertAll(restrictions, _r => (string)_r));
		}
	}

	public class OleDbParameter
	{
		public object Value { get; set; }
	}

	// The parameters are bound by position to the '?' marks and their names are ignored, as in OLE DB.
	public class OleDbParameterCollection : List<OleDbParameter>
	{
		public OleDbParameter Add(string name, OleDbType type, int size)
		{
			return AddWithValue(name, null);
		}

		public OleDbParameter AddWithValue(string name, object value)
		{
			OleDbParameter _par = new OleDbParameter();
			_par.Value = value;
			Add(_par);
			return _par;
		}
	}

	public class OleDbCommand
	{
		public OleDbConnection Connection { get; set; }
		public string CommandText { get; set; }
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

		public OleDbCommand()
		{
		}

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			CommandText = commandText;
			Connection = connection;
		}

		public int ExecuteNonQuery()
		{
			using (SqliteCommand _cmd = ToSqlite())
				return _cmd.ExecuteNonQuery();
		}

		public object ExecuteScalar()
		{
			using (SqliteCommand _cmd = ToSqlite())
				return _cmd.ExecuteScalar();
		}

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader(ToSqlite());
		}

		internal SqliteCommand ToSqlite()
		{
			SqliteCommand _cmd = new SqliteCommand(Map(CommandText), Connection.Sqlite);
			foreach (OleDbParameter _par in Parameters)
				_cmd.Parameters.Add(new SqliteParameter { Value = _par.Value });
			return _cmd;
		}

		private static string Map(string sql)
		{
			const RegexOptions _opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			// SQLite keeps no text size, so there is nothing to widen, but the column must exist.
			Match _m = Regex.Match(sql, @"^\s*alter\s+table\s+(\S+)\s+alter\s+column\s+(\S+)", _opt);
			if (_m.Success)
				return "SELECT " + _m.Groups[2].Value + " FROM " + _m.Groups[1].Value + " LIMIT 0";
			// SQLite adds one column per ALTER.
			_m = Regex.Match(sql, @"^\s*(alter\s+table\s+\S+\s+add)\s+(.*)$", _opt);
			if (_m.Success)
				return string.Join(";", Array.ConvertAll(_m.Groups[2].Value.Split(','), _col => _m.Groups[1].Value + " " + _col));
			// SQLite takes no table name before a SET column.
			_m = Regex.Match(sql, @"^\s*update\s+(\S+)\s+set\s", _opt);
			if (_m.Success)
				sql = Regex.Replace(sql, @"(\bset\s+|,\s*)" + Regex.Escape(_m.Groups[1].Value + "."), "$1", _opt);
			// SQLite takes no column list between DELETE and FROM.
			sql = Regex.Replace(sql, @"^\s*delete\s+(?!from\s).+?\s+from\s", "DELETE FROM ", _opt);
			return Regex.Replace(sql, @"\bNow\(\)", "datetime('now', 'localtime')", _opt);
		}
	}

	public class OleDbDataReader
	{
		private SqliteCommand _cmd;
		private SqliteDataReader _reader;

		internal OleDbDataReader(SqliteCommand cmd)
		{
			_cmd = cmd;
			_reader = cmd.ExecuteReader();
		}

		public object this[int index]
		{
			get { return _reader[index]; }
		}

		public object this[string name]
		{
			get { return _reader[name]; }
		}

		public bool Read()
		{
			return _reader.Read();
		}

		public void Close()
		{
			_reader.Close();
			_cmd.Dispose();
		}
	}

	public class OleDbDataAdapter
	{
		private OleDbCommand _select;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			_select = new OleDbCommand(selectCommandText, selectConnection);
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			using (SqliteCommand _cmd = _select.ToSqlite())
				return new SqliteDataAdapter(_cmd).Fill(dataSet, srcTable);
		}
	}
}
