/// <summary>
/// Keys of the values that GlobalData keeps in PlayerPrefs.
/// </summary>
public enum VariableKey
{
    TotalScore,
    ShotDamageLevel,
    ShotRateLevel,
}
