/*
 * Loads "key=value" string tables from Unity text resources into one hashtable per language, and
 * serves lookups through a lazily created singleton. The constructor reads a stored language
 * number from the save data, then sets the type to English and loads only the English table. W
 * then looks keys up in the table for the current type.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
public class Lang
{
    public enum LanguageType
    {
        English,
        Chinese_Simplified
    }

    private static Lang instance;
    public LanguageType type;
    /// <summary>
    /// There is one slot per enum member, indexed by the enum's int value. A slot stays null until
    /// ReadFile fills it.
    /// </summary>
    private Hashtable[] stringHash = new Hashtable[2];

    public static string W(string key)
    { 
        Lang lang = Lang.Instance;
        // A missing key gives null from the Hashtable indexer, so W logs an error and returns
        // null.
        object ostr = lang.stringHash[(int)(lang.type)][key];
        if (ostr == null)
        {
            Debug.LogError("key=" + key + " not exists!!!");
        }
        return ostr as string;
    }
    public static Lang Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Lang();
            }
            return Lang.instance;
        }
    }
    private Lang()
    {
        BECodeLib.BECode be = GameSave.Instance.be;
        be.FindNode("/lang");
        int inttype;
        be.Read<int>(out inttype);
        type = (LanguageType)inttype;
        
        type = LanguageType.English;
        ReadFile(LanguageType.English);
    }

    void ReadFile(LanguageType type)
    {
        // The resource name is the enum member's name, such as "English".
        TextAsset ta = Resources.Load(type.ToString()) as TextAsset;
        MemoryStream ms = new MemoryStream(ta.bytes);
        StreamReader sr = new StreamReader(ms);
        Hashtable hash = stringHash[(int)type]= new Hashtable();
        string line;
        while (true)
        {
            line = sr.ReadLine();
            if (line == null)
            {
                break;
            }
            // The line is split at the first '=', so "title=A=B" yields key "title" and value
            // "A=B". Lines with no '=' are skipped.
            int index = line.IndexOf('=');
            if (index < 0)
            {
                continue;
            }
            string key = line.Substring(0, index);
            string value = line.Substring(index + 1);

            // A repeated key is logged, and the later line's value replaces the earlier one.
            if (hash[key] != null)
            {
                Debug.LogError("key=" + key + " already exists!!!");
            }
            hash[key] = value;
        }
    }
}
