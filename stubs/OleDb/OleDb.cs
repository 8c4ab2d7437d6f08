// Stand-in for the Jet OLE DB provider, which does not exist off Windows: only the members that the
// program calls, handing the work on to Mono.Data.Sqlite. "Data Source=x.mdb" opens the SQLite file x.mdb.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection connection;
		internal List<SqliteCommand> commands = new List<SqliteCommand>();

		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			this.connection = new SqliteConnection("Data Source=" + builder["Data Source"] + ";FailIfMissing=True");
		}

		public void Open()
		{
			this.connection.Open();
		}

		// Jet releases the file on Close; SQLite keeps it open while a command's statement is left.
		public void Close()
		{
			foreach (SqliteCommand command in this.commands)
			{
				command.Dispose();
			}
			this.commands.Clear();
			this.connection.Close();
		}

		public void Dispose()
		{
			this.Close();
		}
	}

	public class OleDbParameterCollection
	{
		internal SqliteCommand command;

		// Jet binds by position: a parameter with no name goes to the next '?'.
		public void AddWithValue(string parameterName, object value)
		{
			this.command.Parameters.Add(new SqliteParameter { Value = value });
		}
	}

	public class OleDbCommand
	{
		private SqliteCommand command;

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			this.command = new SqliteCommand(cmdText, connection.connection);
			connection.commands.Add(this.command);
			this.Parameters = new OleDbParameterCollection { command = this.command };
		}

		public OleDbParameterCollection Parameters { get; private set; }

		public OleDbDataReader ExecuteReader()
		{
			return new OleDbDataReader { reader = this.command.ExecuteReader() };
		}

		// Jet gives COUNT as Int32 where SQLite gives Int64.
		public object ExecuteScalar()
		{
			object value = this.command.ExecuteScalar();
			if (value is long)
			{
				return (int)(long)value;
			}
			return value;
		}
	}

	public class OleDbDataReader : IDisposable
	{
		internal SqliteDataReader reader;

		public bool Read()
		{
			return this.reader.Read();
		}

		public object this[int index]
		{
			get
			{
				return this.reader[index];
			}
		}

		public void Close()
		{
			this.reader.Close();
		}

		public void Dispose()
		{
			this.reader.Dispose();
		}
	}
}
