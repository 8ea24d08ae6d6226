using System.Collections.Generic;

/// <summary>
/// The merge board's tables. Each dish on the board (ArmoryDao: food id -> count) takes one
/// table.
/// </summary>
public class MergeLevel
{
    /// <summary>
    /// Tables on the board.
    /// </summary>
    public const int SlotCount = 12;

    private static MergeLevel instance;

    public static MergeLevel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MergeLevel();
            }
            return instance;
        }
    }

    /// <summary>
    /// Index of the first free table, or null when every table holds a dish.
    /// </summary>
    public object FindEmptySlot()
    {
        int used = 0;
        foreach (KeyValuePair<int, int> item in ArmoryDao.Instance.GetAll())
        {
            used += item.Value;
        }
        if (used >= SlotCount)
        {
            return null;
        }
        return used;
    }
}
