/// <summary>
/// Game-wide enums and two delegate types declared outside any namespace, so any script can use
/// them without a using directive. Every enum here takes implicit values counting from 0 in
/// declaration order, so inserting or reordering members shifts the number of each later member
/// wherever that number is stored or compared. Here Anim_Customer_Idle is 0 and Anim_Customer_Eat
/// is 4.
/// </summary>
public enum CustomerAnimState
{
    Anim_Customer_Idle,
    Anim_Customer_Move,
    Anim_Customer_Sit,
    Anim_Customer_Angry,
    Anim_Customer_Eat,
}

/// <summary>
/// Each career is listed as a male then a female pair, so even values are male and odd values
/// female; for example, Customer_Career_Type_Student_Female is 5.
/// </summary>
public enum CustomerCareerType
{
    Customer_Career_Type_Office_Workers_Male,
    Customer_Career_Type_Office_Workers_Female,
    Customer_Career_Type_Workers_Male,
    Customer_Career_Type_Workers_Female,
    Customer_Career_Type_Student_Male,
    Customer_Career_Type_Student_Female,
}

public enum CustomerType
{
    Customer_Type_Dine_In,
    Customer_Type_Take_Away,
}

/// <summary>
/// Any method that takes one Notification and returns nothing fits this handler.
/// </summary>
public delegate void DelMessageHandle(Notification notification);

public enum EAwardType
{
    LimitBonus,
    EverBonus,
    ShrimpRedpack,
    Lovers,
    Blessing,
    NormalRedpack,
}

public enum EEffectType
{
    BonusTimer,
    FoodMerge,
    BonusOpen,
    BonusStars,
}

public enum ELevelAwardStatus
{
    Get,
    Open,
    Wait,
}

public enum EMusicType
{
    Normal,
}

public enum ESoundEffectType
{
    Coin_Output,
    Merge_Food,
    Buy_Food,
    Unlock_Food,
    Normal_Click,
    Close_Click,
    Click_Gold,
    Gain_Gold,
    Merge_Bunos,
    Merge_Random,
    Transition,
}

public enum HittedSoundEffect
{
    Normal,
    Metal,
    Wall,
}

/// <summary>
/// Event ids run from UPDATE_COIN as 0 up to RESUME_GAME as 16; add new ids at the end so existing
/// numbers stay the same.
/// </summary>
public enum MyEventType
{
    UPDATE_COIN,
    UPDATE_GOLD,
    MERGE_FOOD,
    FREE_MERGE_FOOD,
    TAKE_AWAY_ORDER_ACTIVE,
    TAKE_AWAY_ORDER_FINISH,
    UNLOCK_NEW_FOOD,
    TRANSITION_SCENE,
    GET_TAKE_AWAY_ORDER_AWARD,
    HIGH_ORDER_FINISH,
    LOGIN_FINISH,
    UPDATE_MONEY,
    UPDATE_NEW_USER_REDPACK,
    UNLOCK_FOOD_GOLD_AWARD,
    GUIDE_CLOSE_NEW_REDPACK,
    WX_SHARE_TEXTURE,
    RESUME_GAME,
}

public enum OrderType
{
    Normal_Order_Type,
    Gold_Order_Type,
    Read_New_Order_Type,
}

public enum PayType
{
    Coin,
    Gold,
}

/// <summary>
/// Receives the sender and the changed property's name as a string.
/// </summary>
public delegate void SROptionsPropertyChanged(object sender, string propertyName);

public enum SeatType
{
    Left,
    Right,
}

public enum SingerAnimState
{
    Anim_Singer_Idle,
    Anim_Singer_Play,
}

public enum ToastIcon
{
    none,
    text,
    output,
}

/// <summary>
/// Panel ids run from Home as 0 to KCLinkUpDialog as 39, forty members in all.
/// </summary>
public enum UIPanelType
{
    Home,
    Knapsack,
    Shop,
    TakeAwayOrderDialog,
    HighOrderDialog,
    Toast,
    Level,
    Monster,
    MonsterClearing,
    WeaponPanel,
    CoinOffline,
    Merge37Panel,
    Merge38Panel,
    DelDialog,
    ConfirmDialog,
    UICashOut,
    FoodStreetPanel,
    FoodStreetInviteRecord,
    FoodStreetIncomeDetail,
    FoodStreetCurrIncomeIntro,
    FoodStreetTotalIncomeIntro,
    FoodStreetHowToPlay,
    BonusPanel,
    WorldRankPanel,
    HowToPlayPanel,
    LevelAwardPanel,
    ItemDialog,
    MoneyDialog,
    SharePanel,
    UI_EnterRedpack,
    BonusDialog,
    LevelAwardDialog,
    BonusDescPanel,
    NewUserDialog,
    CoinShow,
    BonusUserPanel,
    ShareTipsDialog,
    FreeUpgradeDialog,
    FallGiftRewardDialog,
    KCLinkUpDialog,
}

public enum WaiterAnimState
{
    Anim_Waiter_Order,
    Anim_Waiter_Order_Idle,
    Anim_Waiter_Serve_Dishes,
    Anim_Waiter_Serve_Dishes_Idle,
}
