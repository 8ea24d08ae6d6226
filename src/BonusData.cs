using System.Collections.Generic;
using OPS.Obfuscator.Attribute;

/// <summary>
/// Dividend figures sent by the server: today's and yesterday's reward per dividend crab, the
/// holders and the user's own progress towards a crab (0..1).
/// </summary>
[DoNotObfuscateClass]
public class BonusDataResult
{
    public float day_reward;
    public float y_reward;
    public List<BonusUser> bonus_crab;
    public float personal;
}

/// <summary>
/// One holder of a dividend crab; avatar is a URL, empty when the user has none.
/// </summary>
[DoNotObfuscateClass]
public class BonusUser
{
    public string nickname;
    public string day_reward;
    public string avatar;
}

/// <summary>
/// One line of the dividend news ticker.
/// </summary>
[DoNotObfuscateClass]
public class NotificationResult
{
    public string name;
}

[DoNotObfuscateClass]
public class BonusData : Redpack.NetData
{
    public BonusDataResult result;
}

[DoNotObfuscateClass]
public class NotificationData : Redpack.NetData
{
    public List<NotificationResult> result;
}
