/*
 * Loads per-sound playback settings from a CSV TextAsset into a table keyed by sound name and
 * answers lookups with fallbacks. Each row holds a name followed by up to five integers: limit,
 * limit style, priority, play type and replace order, at the positions given by the PLAY_*
 * constants. Short rows are padded from the defaults, and every getter returns the default value
 * for a name that has no row, including before Init is called. Init replaces the whole table on
 * each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public static class AudioDataBase
{
    private static bool D = false;
    private static string filepath = "Assets/CSV/SE.csv";
    private static string filepath_resource = "CSV/SE";

    /// <summary>
    /// Maps a sound name to a List&lt;int&gt; in PLAY_* index order.
    /// </summary>
    private static Hashtable dict = new Hashtable();
    private const int PLAY_LIMIT = 0;
    private const int PLAY_LIMIT_STYLE = 1;
    private const int PLAY_PRIORITY = 2;
    private const int PLAY_TYPE = 3;
    private const int PLAY_REPLACE_ORDER = 4;

    private static SoundReplaceMode defaultLimitStyle = SoundReplaceMode.OverrideOld;
    private static SoundPlayType defaultPlayType = SoundPlayType.Enviroment;
    private static int defaultPriority = 1000;
    private static int defaultLimit = 4;
    private static SoundReplaceOrder defaultReplaceOrder = SoundReplaceOrder.Old;


    private static bool isBoolInit = false;



    public static void Init(TextAsset csvAsset)
    {
        OnLoad(csvAsset);
        isBoolInit = true;
    }

    public static bool IsInit()
    {
        return isBoolInit;
    }

    private static bool isChanged= false;

    private static void OnDictClear()
    {
        dict.Clear();
    }

    static void OnLoad(TextAsset csvAsset)
    {
        OnDictClear();

        // Empty lines and lines without a comma yield fewer than two parts and are skipped; a
        // later row with the same name overwrites the earlier one.
        string[] lines = csvAsset.text.Split('\n');
        
        foreach (string line in lines) {

            string[] keyAndValues = line.Split(new char[] { ',' }, 2);

            if (keyAndValues.Length < 2)
            {
                continue;
            }

            string key = keyAndValues[0];
            string[] csvArray = keyAndValues[1].Split(',');

            List<int> defaultValues = InitValues();
            int needValues = defaultValues.Count;

            int valueCount = csvArray.Length;
            if (valueCount >= needValues )
            {
                // Rows with more than five values keep them all, but only indices 0 to 4 are read;
                // a field that is not an integer makes int.Parse throw.
                List<int> values = new List<int>(csvArray.Select(int.Parse).ToArray());
                dict[key] = values;
            }
            else if( valueCount < needValues )
            {
                List<int> values = new List<int>(csvArray.Select(int.Parse).ToArray());

                // Fills the missing trailing columns from the defaults; for example, "jump,2,0"
                // stores [2, 0, 1000, default play type, default replace order].
                for (int i= values.Count; i<defaultValues.Count; i++)
                {
                    values.Add(defaultValues[i]);
                }

                dict[key] = values;
            }
        }
        return;
    }





    public static int GetLimit(string name)
    {
        if (!IsExistDict(name))
        {
            return defaultLimit;
        }

        return GetValue(name, PLAY_LIMIT);
    }

    public static SoundReplaceMode GetLimitStyle(string name)
    {
        if (!IsExistDict(name))
        {
            return defaultLimitStyle;
        }

        return (SoundReplaceMode) GetValue(name, PLAY_LIMIT_STYLE);
    }

    public static int GetPriority(string name)
    {
        if (!IsExistDict(name))
        {
            return defaultPriority;
        }
        return GetValue(name, PLAY_PRIORITY);
    }

    public static SoundReplaceOrder GetReplaceOrder(string name)
    {
        if (!IsExistDict(name))
        {
            return defaultReplaceOrder;
        }
        return (SoundReplaceOrder) GetValue(name, PLAY_REPLACE_ORDER);
    }

    public static SoundPlayType GetPlayType(string name)
    {
        if (!IsExistDict(name))
        {
            return defaultPlayType;
        }

        return (SoundPlayType)GetValue(name, PLAY_TYPE);
    }

    private static bool IsExistDict(string name)
    {
        if (dict.ContainsKey(name))
        {
            return true;
        }

        return false;
    }

    private static int GetValue(string name, int id)
    {
        List<int> lists = (List< int >)dict[name];

        return lists[id];
    }

    private static List<int> GetValues(string name)
    {
        return (List<int>)dict[name];
    }

    /// <summary>
    /// The order here must match the PLAY_* indices, because OnLoad pads short rows by position
    /// from this list.
    /// </summary>
    private static List<int> InitValues()
    {
        List<int> vlist = new List<int>();
        vlist.Add(defaultLimit);
        vlist.Add((int)defaultLimitStyle);
        vlist.Add(defaultPriority);
        vlist.Add((int)defaultPlayType);
        vlist.Add((int)defaultReplaceOrder);
        return vlist;
    }



}
