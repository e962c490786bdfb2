// The game layer's enums that its BrataRen.MergeDragons code uses and nothing defines. Analytics
// sends the EnumEcon* members by name.

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Every enum here gives each member an explicit value, so reordering members keeps their
    /// numbers. A new member needs an unused number so that existing members keep theirs.
    /// </summary>
    public enum BundleEnableAction : int
    {
        STATIC_ON_MAP = 0,
        FALL_FROM_SKY = 1,
    }
    public enum BundleEnableRuleType : int
    {
        MANUALLY_TRIGGERED = 0,
        CAMP_STARS = 1,
    }
    public enum BundleItemType : int
    {
        IN_GAME_ITEM = 0,
        MONSTER = 1,
        DRAGON = 2,
        COIN = 3,
        STONE = 4,
        GEM = 5,
    }
    public enum BundlePurchaseType : int
    {
        FREE = 0,
        GEM = 1,
        IAP = 2,
    }
    public enum BundleStatus : int
    {
        READY = 0,
        EXPIRED = 1,
    }
    public enum BundleType : int
    {
        STARTER_BUNDLE = 0,
        ENABLE_BY_RULE = 1,
    }
    /// <summary>
    /// The fog groups (by FogGroupID member name) that are cloud dungeon regions: those opened by a key.
    /// </summary>
    public enum CloudDungeonFogGroupID : int
    {
        /// <summary>
        /// These names must equal the matching FogGroupID member names for the lookup by name to
        /// hold. Key_A through Key_N give fourteen regions, numbered 0 to 13.
        /// </summary>
        Key_A = 0,
        Key_B = 1,
        Key_C = 2,
        Key_D = 3,
        Key_E = 4,
        Key_F = 5,
        Key_G = 6,
        Key_H = 7,
        Key_I = 8,
        Key_J = 9,
        Key_K = 10,
        Key_L = 11,
        Key_M = 12,
        Key_N = 13,
    }
    /// <summary>
    /// The member names are the text that analytics sends, so renaming a member changes the
    /// reported value even though its number stays the same.
    /// </summary>
    public enum EnumEconEarnType : int
    {
        COLLECT = 0,
        SELL = 1,
        TIME_PASS = 2,
        BUY_ENERGY = 3,
        IAP = 4,
        DAILY = 5,
    }
    public enum EnumEconSpendType : int
    {
        BUY_ITEM = 0,
        BUY_ITEM_KALA = 1,
        BUY_ENERGY = 2,
        BUY_TIME = 3,
        BUY_HEART = 4,
        BUY_GACHA = 5,
        SPEEDUP = 6,
        WAKE_UP = 7,
        UNLOCK = 8,
        DUPLICATE = 9,
        DOUBLE_REWARD = 10,
        LEVEL_REWARD = 11,
        EVENT_FINAL_ITEM = 12,
        SPIN = 13,
        RESPIN = 14,
        BONUS_SPINNER_1 = 15,
        BONUS_SPINNER_2 = 16,
        PLAY_SCORE_ATTACK = 17,
        BOOSTER_PURCHASE = 18,
    }
    /// <summary>
    /// SUCCESS is 0, so a default EnumLevelEndStatus reads as SUCCESS; in EnumTimerStatus below,
    /// STARTED is the default in the same way.
    /// </summary>
    public enum EnumLevelEndStatus : int
    {
        SUCCESS = 0,
        LOSE = 1,
        RESTART = 2,
        LEAVE = 3,
        CAMP = 4,
    }
    public enum EnumTimerStatus : int
    {
        STARTED = 0,
        EXPIRED = 1,
    }
}
