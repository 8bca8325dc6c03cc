/// <summary>
/// Publishing channels for a build; the first member is the default.
/// </summary>
public enum Publisher
{
    GarriTix,
    Steam
}
