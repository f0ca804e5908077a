/*
 * Holds a string key/value table loaded from a CSV TextAsset, where column 1 is the key and column
 * 2 the value. The first access to Instance finds the component in the scene, keeps it across
 * scene loads and loads the table. The typed getters parse the stored text and return 0, null or
 * false for missing keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseParam : MonoBehaviour
{
    [SerializeField]
    private TextAsset baseCsv;

    private static BaseParam _instance;

    [NonSerialized]
    Dictionary<string, string> _dict = new Dictionary<string, string>();

    /// <summary>
    /// Requires a BaseParam to be present in a loaded scene when this is first read. The find,
    /// DontDestroyOnLoad and Load all happen on that first access.
    /// </summary>
    public static BaseParam Instance
    {
        get
        {
            if (_instance == null)
            {
                var type = typeof(BaseParam);
                _instance = (BaseParam)FindObjectOfType(type);
                DontDestroyOnLoad(_instance.gameObject);
                _instance.Load();
            }
            return _instance;
        }
    }

    static bool D = false;

    void Load()
    {
        ArrayList alist = null;
        // Reads the CSV from Instance, which is this object when Load is called from the getter.
        // Comment rows and rows starting with null are removed before the loop.
        CsvReader.NewArray(Instance.baseCsv.text, ref alist);
        CsvReader.DeleteComment(ref alist);
        CsvReader.DeleteHeadNull(ref alist);

        for (int i = 0; i < alist.Count; i++)
        {
            ArrayList a = alist[i] as ArrayList;
            // Every row needs at least three columns, and a repeated key makes Dictionary.Add
            // throw.
            _dict.Add(a[1].ToString(), a[2].ToString());
        }
    }

    /// <summary>
    /// keyに対応する値(int)を取得
    /// </summary>
    public int GetInt(string key)
    {
        if (_dict.ContainsKey(key))
        {
            // int.Parse uses the current culture and throws on text that is not an integer.
            return int.Parse(_dict[key]);
        }
        return 0;
    }

    public float GetFloat(string key)
    {
        if (_dict.ContainsKey(key))
        {
            // The invariant culture makes "1.5" parse the same way under any system locale.
            return float.Parse(_dict[key], System.Globalization.CultureInfo.InvariantCulture);
        }
        return 0;
    }

    public string GetString(string key)
    {
        if (_dict.ContainsKey(key))
        {
            return _dict[key];
        }
        return null;
    }

    public bool GetBoolean(string key)
    {
        if (_dict.ContainsKey(key))
        {
            // The value is parsed as an integer, so "0" gives false and any other integer gives
            // true. Text such as "true" makes int.Parse throw.
            return System.Convert.ToBoolean(GetInt(key));
        }
        return false;
    }

    void Awake()
    {
        // Reading Instance here triggers the find and load if nothing has done so yet. Only extra
        // BaseParam components are removed, not their GameObjects.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
    }
}
