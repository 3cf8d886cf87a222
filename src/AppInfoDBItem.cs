/*
 * Wraps a SQLite database of sliced-image placement data, opened through the HSqliteItem base
 * either from a named file or from supplied bytes. GetPosInfo and GetPosDataItemCount both query
 * the SlicedInfo table inside a lock on one shared object, so calls from different threads run
 * their queries one at a time. Init must run before either query, since both go through the base's
 * dbItem.
 */
using System;
using System.Data;
using Mono.Data.SqliteClient;
using UnityEngine;

public class AppInfoDBItem : HSqliteItem
{
    object                  m_objLock =                 new object();
    
    public void Init(string a_strDBName)
    {
        OnInit(a_strDBName);
    }
    
    public void Init(string a_strDBName, byte[] a_bytes)
    {
        OnInit(a_strDBName, a_bytes, true);
    }
    
    public void Close()
    {
        if(m_dbItem != null)
            m_dbItem.Close();
    }
    
    public class PosInfo
    {
        public int          nResNo =            0;
        public string       strResName =        string.Empty;
        public string       strResPath =        string.Empty;
        public float        fPosX =             0.0f;
        public float        fPosY =             0.0f;
        public float        fWidth =            0.0f;
        public float        fHeight =           0.0f;
        public int          nLayerOrder =       0;
    }
    /// <summary>
    /// Returns the first SlicedInfo row whose ResName matches, or null when no row matches.
    /// </summary>
    public PosInfo GetPosInfo(string a_strResName)
    {
        PosInfo posInfo = null;
        
        lock(m_objLock)
        {
            // A null name becomes empty, and each single quote is doubled so the name stays inside
            // the SQL string literal; a'b is sent as a''b.
            string strResName = (a_strResName ?? string.Empty).Replace("'", "''");
            DataTable dataTable = dbItem.ExecuteQuery("select * from SlicedInfo where ResName='" + strResName + "';");
            if(dataTable.Rows.Count > 0)
            {
                DataRow dataRow =           dataTable.Rows[0];
                
                posInfo =                   new PosInfo();
                posInfo.nResNo =            HString.ToAtoi(dataRow["ResNo"].ToString());
                posInfo.strResName =        dataRow["ResName"].ToString();
                posInfo.strResPath =        dataRow["ResPath"].ToString();
                posInfo.fPosX =             HString.ToAtof(dataRow["PosX"].ToString());
                posInfo.fPosY =             HString.ToAtof(dataRow["PosY"].ToString());
                posInfo.fWidth =            HString.ToAtof(dataRow["Width"].ToString());
                posInfo.fHeight =           HString.ToAtof(dataRow["Height"].ToString());
            }
        }
        
        return posInfo;
    }
    
    /// <summary>
    /// Returns the SlicedInfo row count, or -1 if the count query yields no row.
    /// </summary>
    public int GetPosDataItemCount()
    {
        int nResult = -1;
        
        lock(m_objLock)
        {
            DataTable dataTable = dbItem.ExecuteQuery("select count(*) as row_count from SlicedInfo;");
            if(dataTable.Rows.Count > 0)
            {
                DataRow dataRow =           dataTable.Rows[0];
                
                nResult =                   HString.ToAtoi(dataRow["row_count"].ToString());
            }
        }
        
        return nResult;
    }
}
