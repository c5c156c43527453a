// Stand-in for System.Data.OleDb (the Jet engine of Access), which Mono does not have: the members
// that MainForm calls, handed on to SQLite through Mono.Data.Sqlite.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbException : Exception
	{
		public OleDbException(string message) : base(message)
		{
		}
	}

	public class OleDbConnection : IDisposable
	{
		internal SqliteConnection sqlite;

		/// <summary>
		/// Opens the file named by Data Source, which must exist; the other keys are Jet's own.
		/// </summary>
		public OleDbConnection(string connectionString)
		{
			DbConnectionStringBuilder _jet = new DbConnectionStringBuilder { ConnectionString = connectionString };
			sqlite = new SqliteConnection("Data Source=" + _jet["Data Source"] + ";FailIfMissing=True");
		}

		public void Open()
		{
			OleDbCommand.Run(() => { sqlite.Open(); return 0; });
		}

		public void Close()
		{
			sqlite.Close();
		}

		public void Dispose()
		{
			sqlite.Dispose();
		}

		public OleDbCommand CreateCommand()
		{
			return new OleDbCommand(this);
		}
	}

	/// <summary>
	/// Parameters bind by position, as in OleDb: their names are not used.
	/// </summary>
	public class OleDbParameterCollection : List<object>
	{
		public void AddWithValue(string parameterName, object value)
		{
			Add(value);
		}
	}

	public class OleDbCommand
	{
		private OleDbConnection connection;

		public CommandType CommandType { get; set; }
		public string CommandText { get; set; }
		public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

		internal OleDbCommand(OleDbConnection _connection)
		{
			connection = _connection;
		}

		public int ExecuteNonQuery()
		{
			return Run(() =>
			{
				using (SqliteCommand _cmd = Build())
				{
					return _cmd.ExecuteNonQuery();
				}
			});
		}

		public OleDbDataReader ExecuteReader()
		{
			return Run(() =>
			{
				SqliteCommand _cmd = Build();
				return new OleDbDataReader(_cmd, _cmd.ExecuteReader());
			});
		}

		/// <summary>
		/// A stored procedure runs the SQL saved under its name in the table queries, as Access keeps
		/// its saved queries in the database file. The caller disposes the command: an undisposed
		/// one keeps the database file open after its connection is closed.
		/// </summary>
		internal SqliteCommand Build()
		{
			SqliteCommand _cmd = connection.sqlite.CreateCommand();
			_cmd.CommandText = CommandText;
			if (CommandType == CommandType.StoredProcedure)
			{
				_cmd.CommandText = "SELECT sql FROM queries WHERE name = ?";
				_cmd.Parameters.Add(new SqliteParameter { Value = CommandText });
				_cmd.CommandText = _cmd.ExecuteScalar() as string ?? throw new OleDbException("Query not found: " + CommandText);
				_cmd.Parameters.Clear();
			}
			foreach (object _value in Parameters)
			{
				_cmd.Parameters.Add(new SqliteParameter { Value = _value });
			}
			return _cmd;
		}

		/// <summary>
		/// A database error is thrown as OleDbException, as Jet throws it.
		/// </summary>
		internal static T Run<T>(Func<T> _action)
		{
			try
			{
				return _action();
			}
			catch (SqliteException e)
			{
				throw new OleDbException(e.Message);
			}
		}
	}

	public class OleDbDataReader : IDisposable
	{
		private SqliteCommand command;
		private SqliteDataReader reader;

		internal OleDbDataReader(SqliteCommand _command, SqliteDataReader _reader)
		{
			command = _command;
			reader = _reader;
		}

		public bool HasRows => reader.HasRows;

		public bool Read()
		{
			return reader.Read();
		}

		public string GetString(int ordinal)
		{
			return reader.GetString(ordinal);
		}

		public void Dispose()
		{
			reader.Dispose();
			command.Dispose();
		}
	}

	public class OleDbDataAdapter
	{
		private OleDbCommand command;

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			command = selectCommand;
		}

		public int Fill(DataSet dataSet, string srcTable)
		{
			return OleDbCommand.Run(() =>
			{
				using (SqliteCommand _cmd = command.Build())
				{
					return new SqliteDataAdapter(_cmd).Fill(dataSet, srcTable);
				}
			});
		}
	}
}
