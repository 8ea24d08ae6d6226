using System.Collections.Generic;

/// <summary>
/// The gift that drops onto the merge board: a dish of the level shown in FallGiftRewardDialog.
/// </summary>
public class FallGift
{
    private static FallGift instance;

    public static FallGift Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FallGift();
            }
            return instance;
        }
    }

    /// <summary>
    /// Level of the dish in the gift (food ids equal levels).
    /// </summary>
    public int level = 1;

    /// <summary>
    /// Puts the gift's dish on a free table; does nothing when the board is full.
    /// </summary>
    public void Receive()
    {
        if (MergeLevel.Instance.FindEmptySlot() == null)
        {
            return;
        }
        Dictionary<string, int> board = new Dictionary<string, int>();
        foreach (KeyValuePair<int, int> item in ArmoryDao.Instance.GetAll())
        {
            board[item.Key.ToString()] = item.Value;
        }
        string key = level.ToString();
        board[key] = (board.ContainsKey(key) ? board[key] : 0) + 1;
        ArmoryDao.Instance.Update(board);
    }
}
