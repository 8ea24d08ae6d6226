using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Base row of a config table; every row has an int id, its key in the table.
/// </summary>
public class TableData
{
    public int id;
}

/// <summary>
/// Static config tables, each loaded from a JSON text resource holding an array of rows.
/// </summary>
public class BaseLocalData
{
    private Dictionary<string, Dictionary<int, TableData>> tables = new Dictionary<string, Dictionary<int, TableData>>();
    private Dictionary<string, ArrayList> lists = new Dictionary<string, ArrayList>();

    /// <summary>
    /// Loads the rows of the resource folder + "/" + table as the table `table`, replacing an
    /// earlier load. A missing resource gives an empty table.
    /// </summary>
    public void LoadTable<T>(string folder, string table) where T : TableData
    {
        Dictionary<int, TableData> rows = new Dictionary<int, TableData>();
        ArrayList list = new ArrayList();
        TextAsset asset = Resources.Load<TextAsset>(folder + "/" + table);
        if (asset == null)
        {
            Debug.LogError("No config table " + folder + "/" + table);
        }
        else
        {
            foreach (T row in JsonConvert.DeserializeObject<List<T>>(asset.text))
            {
                rows[row.id] = row;
                list.Add(row);
            }
        }
        tables[table] = rows;
        lists[table] = list;
    }

    /// <summary>
    /// The row with id key, or null when the table has no such row.
    /// </summary>
    public T GetData<T>(string table, int key) where T : TableData
    {
        TableData row;
        if (tables.ContainsKey(table) && tables[table].TryGetValue(key, out row))
        {
            return row as T;
        }
        return null;
    }

    /// <summary>
    /// All rows of the table in file order (empty for a table never loaded).
    /// </summary>
    public ArrayList GetList(string table)
    {
        ArrayList list;
        if (lists.TryGetValue(table, out list))
        {
            return list;
        }
        return new ArrayList();
    }
}
