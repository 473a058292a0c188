/// <summary>
/// Pages of the main scene; the item table's use_result_value names them by these numbers.
/// </summary>
public enum GameSceneUI
{
    BagListUI = 1,
    PlayerUpUI = 2,
}

/// <summary>
/// Page the main scene opens again when it is loaded (StandardDataScript.AutoToShowUI).
/// </summary>
public enum MainSceneUI
{
    NULL_UI = 0,
    WinterGoldenCupUI = 1,
}

/// <summary>
/// What PlayerChooseListUI is opened for.
/// </summary>
public enum PrepareHeroTag
{
    ownerHero = 2,      //出战球员
    updateHero = 4,     //升级球员
}
