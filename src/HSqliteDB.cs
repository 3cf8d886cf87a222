using System;
using System.Data;
using Mono.Data.SqliteClient;

/// <summary>
/// An open SQLite file: queries come back as a DataTable (every column as object, by name).
/// </summary>
public class HSqliteDB
{
	private SqliteConnection	m_connection =		null;

	public HSqliteDB(string a_strFilePath)
	{
		m_connection = new SqliteConnection("URI=file:" + a_strFilePath);
		m_connection.Open();
	}

	public DataTable ExecuteQuery(string a_strQuery)
	{
		DataTable dataTable = new DataTable();
		using(SqliteCommand command = m_connection.CreateCommand())
		{
			command.CommandText = a_strQuery;
			using(IDataReader reader = command.ExecuteReader())
			{
				for(int i = 0; i < reader.FieldCount; i++)
				{
					string strName = reader.GetName(i);
					// A repeated column name gets a suffix so that every column is kept.
					while(dataTable.Columns.Contains(strName))
						strName += "_" + i;
					dataTable.Columns.Add(strName, typeof(object));
				}
				while(reader.Read())
				{
					object[] arrValues = new object[reader.FieldCount];
					reader.GetValues(arrValues);
					dataTable.Rows.Add(arrValues);
				}
			}
		}
		return dataTable;
	}

	public void ExecuteNonQuery(string a_strQuery)
	{
		using(SqliteCommand command = m_connection.CreateCommand())
		{
			command.CommandText = a_strQuery;
			command.ExecuteNonQuery();
		}
	}

	public void Close()
	{
		if(m_connection != null)
		{
			m_connection.Close();
			m_connection.Dispose();
			m_connection = null;
		}
	}
}
