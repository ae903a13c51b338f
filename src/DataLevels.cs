/// <summary>
/// Level names in level order, one per level swatch.
/// </summary>
public static class DataLevels {

    /// <summary>
    /// There are 33 names, and GameManager makes one unlock flag per name, so entry i matches flag
    /// LevelUnlocked_i.
    /// </summary>
    public static string[] LevelName = {
        "FIRST SNOW", "ICY ROAD", "FROZEN LAKE", "SNOWDRIFT", "COLD SNAP", "BLIZZARD", "HOARFROST", "DEEP FREEZE", "LAST ICE",
        "THAW", "FIRST BLOOM", "APRIL SHOWERS", "MEADOW", "BLOSSOM", "GREEN HILLS", "NEW LEAVES", "MAY RAIN",
        "SUNRISE", "HEAT WAVE", "DRY FIELDS", "SAND DUNES", "MIDSUMMER", "THUNDER", "HARVEST MOON", "LONG DAYS",
        "FIRST FROST", "FALLING LEAVES", "FOGGY WOODS", "RED MAPLES", "WINDY HILLS", "COLD RAIN", "BARE TREES", "LAST LEAF"
    };
}
