/*
 * Looks up localized strings by name in an XML resource chosen by LANGUAGE_TYPE. The file is
 * parsed on the first GetString call and again whenever LANGUAGE_TYPE differs from the type last
 * loaded, so changing that static field is enough to switch languages.
 */
using System;
using System.Xml;

using UnityEngine;


public class Language
{
	public static int LANGUAGE_TYPE = 1; // 언어 타입(한글0,영어1,중국어2,일본어3)
    /// <summary>
    /// -1 matches no language, which forces a load on the first call.
    /// </summary>
    private static int m_nSelectedLanguageType = -1;

    public static bool DEBUG_MODE = false;

    private static string[] m_arrLanguageName;
    private static string[] m_arrLanguageValue;

    public static string GetString(string a_strName)
    {
        if (m_nSelectedLanguageType != LANGUAGE_TYPE)
        {
            XmlDocument doc = null;
            
            // Indexed by LANGUAGE_TYPE, so only values 0 to 3 select a file.
            string[] languageResourceFiles = new string[4] {"ko_strings", "en_strings", "tw_strings", "jp_strings" };
            TextAsset xmlAssetFile = (TextAsset)Resources.Load("String/" + languageResourceFiles[Language.LANGUAGE_TYPE] , typeof(TextAsset));
             
            if (DEBUG_MODE)
            {
                Debug.Log("Init String Xml");
                Debug.Log("string.xml file size = " + xmlAssetFile.text.Length);
            }

            doc = new XmlDocument();
            doc.LoadXml(xmlAssetFile.text);
            
            XmlNode xnRoot = doc.FirstChild;

            // Only the document's first node is checked, and it must be named resources; otherwise
            // the arrays are not rebuilt, yet the type is still marked as loaded.
            if (xnRoot.LocalName.CompareTo("resources") == 0)
            {
                if (DEBUG_MODE)
                {
                    Debug.Log("string node count = " + xnRoot.ChildNodes.Count);
                }

                int nLoadCount = 0;

                if (xnRoot.ChildNodes.Count > 0)
                {
                    // Sized by all child nodes, including comments or text, so slots past
                    // nLoadCount stay null and the lookup skips them.
                    m_arrLanguageName = new string[xnRoot.ChildNodes.Count];
                    m_arrLanguageValue = new string[xnRoot.ChildNodes.Count];
                    
                    foreach (XmlNode item in xnRoot.ChildNodes)
                    {
                        // Attributes is null for non-element nodes, which filters out comments and
                        // text.
                        if (item.Attributes != null)
                        {
                            m_arrLanguageName[nLoadCount] = item.Attributes["name"].Value;
                            m_arrLanguageValue[nLoadCount] = item.InnerText;
                            // Turns the two-character sequence backslash n from the file into a
                            // real newline.
                            m_arrLanguageValue[nLoadCount] = m_arrLanguageValue[nLoadCount].Replace("\\n","\n");
                            
                            nLoadCount++;
                        }
                    }
                }

                if (DEBUG_MODE)
                {
                    Debug.Log("string node loaded = " + nLoadCount);
                }
            }
            else
            {
                Debug.Log("string.xml file error");

            }
            
            m_nSelectedLanguageType = LANGUAGE_TYPE;
        }

        if (a_strName != null && a_strName.Length > 0)
        {
            // Linear scan: with duplicate names the first entry wins, and an unknown name returns
            // an empty string.
            for (int i = 0; i < m_arrLanguageName.Length; i++)
            {
                if (m_arrLanguageName[i] == null) continue;
                if (m_arrLanguageName[i].CompareTo(a_strName) == 0)
                {
                    return m_arrLanguageValue[i];
                }
            }
        }
        else
        {
            return string.Empty;
        }

        return string.Empty;
    }
}
