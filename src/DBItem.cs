/*
 * Keeps local app-usage records in the default SQLite database: a per-day launch counter, a
 * per-launch log awaiting report, and a user log. AppLaunch writes both launch tables,
 * GetNotReportedLaunchData summarises the unreported log rows into one string, and
 * ReportLaunchDataSuccess marks them reported, so a report cycle calls those two in that order.
 * The constructor opens dataDefault.bytes through the HSqliteItem base before any method uses
 * dbItem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.SqliteClient;
using UnityEngine;

public class DBItem : HSqliteItem
{
    /// <summary>
    /// Today's launch count as last written by this instance; zero means AppLaunch has not yet
    /// recorded a launch.
    /// </summary>
    int             m_nAppLaunchCountToday =        0;
    
    public DBItem()
    {
        OnInit("dataDefault.bytes");
    }
    
    /// <summary>
    /// Only the first call on an instance touches the database; later calls return the cached
    /// count, so one instance records at most one launch.
    /// </summary>
    public int AppLaunch()
    {
        if(m_nAppLaunchCountToday < 1)
        {
            bool bFirst = false;
            
            // A yyyyMMdd day key for the counter table and a full timestamp for the log table,
            // both taken from local time.
            string strLaunchDate = System.DateTime.Now.ToString("yyyyMMdd");
            string strLaunchDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            
            DataTable dataTable = dbItem.ExecuteQuery("select * from AppLaunch where LaunchDate='"+ strLaunchDate +"' order by AppLaunchNo desc;");
            if(dataTable.Rows.Count > 0)
            {
                // The newest row for today is used; a stored count of 3 becomes 4 and is written
                // back to that row.
                int nAppLaunchNo = HString.ToAtoi(dataTable.Rows[0]["AppLaunchNo"].ToString());
                m_nAppLaunchCountToday = HString.ToAtoi(dataTable.Rows[0]["LaunchCount"].ToString());
                m_nAppLaunchCountToday++;
                
                dbItem.ExecuteNonQuery("update AppLaunch set LaunchCount='" + m_nAppLaunchCountToday + "' where AppLaunchNo='" + nAppLaunchNo + "';");
            }
            else
            {
                // No row for today yet, so the count starts at 1 and this launch is flagged as the
                // day's first.
                m_nAppLaunchCountToday++;
                bFirst = true;
                
                dbItem.ExecuteNonQuery("insert into AppLaunch(LaunchDate, LaunchCount) values('" + strLaunchDate + "', '1');");
            }
            
            // Every recorded launch also gets a log row with Reported set to 0, which
            // GetNotReportedLaunchData picks up later.
            dbItem.ExecuteNonQuery("insert into AppLaunchLog(LaunchDateTime, TodayFirstLaunch, Reported) values('" + strLaunchDateTime + "', '" + (bFirst==true ? "1" : "0") + "', '0');");
        }
        
        return m_nAppLaunchCountToday;
    }
    
    /// <summary>
    /// Returns one entry per day as day`launches`firstFlag, entries joined by commas, or an empty
    /// string when nothing is unreported; three unreported launches on one day, one of them flagged
    /// first, give day`3`1.
    /// </summary>
    public string GetNotReportedLaunchData()
    {
        string strResult = string.Empty;
        
        Dictionary<string, int[]> dicLaunchData = new Dictionary<string, int[]>();
        
        DataTable dataTable = dbItem.ExecuteQuery("select * from AppLaunchLog where Reported='0' order by AppLaunchLogNo desc;");
        for(int i=0; i<dataTable.Rows.Count; i++)
        {
            string strLaunchDateTime = dataTable.Rows[i]["LaunchDateTime"].ToString();
            // The date part of the timestamp loses its dashes so the keys take the same yyyyMMdd
            // form as the counter table.
            string[] dateItems = strLaunchDateTime.Split(' ');
            string strLaunchDate = dateItems[0].Replace("-", string.Empty);
            
            if(dicLaunchData.ContainsKey(strLaunchDate) == false)
            {
                // Slot 0 counts the day's launches and slot 1 becomes 1 if any of them was the
                // day's first launch.
                dicLaunchData.Add(strLaunchDate, new int[2]);
                for(int j=0; j<dicLaunchData[strLaunchDate].Length; j++)
                {
                    dicLaunchData[strLaunchDate][j] = 0;
                }
            }
            
            dicLaunchData[strLaunchDate][0]++;
            if(HString.ToAtoi(dataTable.Rows[i]["TodayFirstLaunch"].ToString()) == 1)
                dicLaunchData[strLaunchDate][1] = 1;
        }
        
        foreach(KeyValuePair<string, int[]> item in dicLaunchData)
        {
            if(strResult.Length < 1)
                strResult = item.Key + "`" + item.Value[0] + "`" + item.Value[1];
            else
                strResult += "," + item.Key + "`" + item.Value[0] + "`" + item.Value[1];
        }
        
        return strResult;
    }
    public void ReportLaunchDataSuccess()
    {
        dbItem.ExecuteNonQuery("update AppLaunchLog set Reported='1' where Reported='0';");
    }
    
    /// <summary>
    /// Returns false only for empty log data; an empty name or category falls back to info or none.
    /// </summary>
    public bool WriteLog(string a_strLogData, string a_strLogName, string a_strLogCategory)
    {
        if(a_strLogData.Length < 1)
            return false;
        
        if(a_strLogName.Length < 1)
            a_strLogName = "info";
        
        if(a_strLogCategory.Length < 1)
            a_strLogCategory = "none";
        
        // Each value is URL-escaped before storage, and single quotes are still doubled below so
        // the values stay inside their SQL literals.
        a_strLogData =                  System.Uri.EscapeDataString(a_strLogData);
        a_strLogName =                  System.Uri.EscapeDataString(a_strLogName);
        a_strLogCategory =              System.Uri.EscapeDataString(a_strLogCategory);

        Debug.Log("WriteLog => " + a_strLogData);

        string strDateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        dbItem.ExecuteNonQuery("insert into UserLog(UserLogName, UserLogCat, UserLogData, UserLogTime) values('"+ a_strLogName.Replace("'", "''") +"', '"+ a_strLogCategory.Replace("'", "''") +"', '" + a_strLogData.Replace("'", "''") + "', '"+ strDateTime +"');");
        return true;
    }
}
