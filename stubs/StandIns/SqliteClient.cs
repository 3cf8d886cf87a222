// Replacement for Mono.Data.SqliteClient (the SQLite client that Unity games shipped with Mono):
// the same names (SqliteConnection with "URI=file:<path>", SqliteCommand), handing the work to Microsoft.Data.Sqlite.
using System;
using System.Data;

namespace Mono.Data.SqliteClient
{
	/// <summary>
	/// A connection to one SQLite file. Connection string: "URI=file:&lt;path&gt;" (",version=3" and
	/// other settings after a comma are ignored).
	/// </summary>
	public class SqliteConnection : IDisposable
	{
		private Microsoft.Data.Sqlite.SqliteConnection m_connection;

		public SqliteConnection(string a_strConnectionString)
		{
			ConnectionString = a_strConnectionString;
			Microsoft.Data.Sqlite.SqliteConnectionStringBuilder builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
			builder.DataSource = ParsePath(a_strConnectionString);
			// No pooling: a closed connection lets go of the file, so the file may be replaced and reopened.
			builder.Pooling = false;
			m_connection = new Microsoft.Data.Sqlite.SqliteConnection(builder.ToString());
		}

		public string ConnectionString { get; private set; }

		private static string ParsePath(string a_strConnectionString)
		{
			string[] arrParts = (a_strConnectionString ?? string.Empty).Split(',');
			for (int i = 0; i < arrParts.Length; i++)
			{
				string strPart = arrParts[i].Trim();
				int nEq = strPart.IndexOf('=');
				if (nEq < 0)
					continue;
				string strKey = strPart.Substring(0, nEq).Trim();
				string strValue = strPart.Substring(nEq + 1).Trim();
				if (string.Equals(strKey, "URI", StringComparison.OrdinalIgnoreCase))
				{
					if (strValue.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
						return strValue.Substring("file://".Length);
					if (strValue.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
						return strValue.Substring("file:".Length);
					return strValue;
				}
				if (string.Equals(strKey, "Data Source", StringComparison.OrdinalIgnoreCase))
					return strValue;
			}
			throw new ArgumentException("No URI=file:<path> in the connection string: " + a_strConnectionString);
		}

		public void Open()
		{
			m_connection.Open();
		}

		public void Close()
		{
			m_connection.Close();
		}

		public void Dispose()
		{
			m_connection.Dispose();
		}

		public SqliteCommand CreateCommand()
		{
			return new SqliteCommand(this);
		}

		internal Microsoft.Data.Sqlite.SqliteConnection Inner
		{
			get { return m_connection; }
		}
	}

	/// <summary>
	/// One SQL statement run on a SqliteConnection.
	/// </summary>
	public class SqliteCommand : IDisposable
	{
		private Microsoft.Data.Sqlite.SqliteCommand m_command;

		public SqliteCommand(SqliteConnection a_connection)
		{
			m_command = a_connection.Inner.CreateCommand();
		}

		public string CommandText
		{
			get { return m_command.CommandText; }
			set { m_command.CommandText = value; }
		}

		public int ExecuteNonQuery()
		{
			return m_command.ExecuteNonQuery();
		}

		public IDataReader ExecuteReader()
		{
			return m_command.ExecuteReader();
		}

		public void Dispose()
		{
			m_command.Dispose();
		}
	}
}
