/// <summary>
/// Enumerations for faction sides and for the role balance and role selection settings.
/// </summary>
public enum Faction
{
    None,
    Blue,
    Red
}

[System.Serializable]
public enum RoleBalanceSetting
{
    Even,
    RedBias,
    BlueBias
}

[System.Serializable]
public enum RoleSelection
{
    Off,
    Balanced,
    Custom,
    Random
}
