/// <summary>
/// Pool names; level matches the "level" pool that DiamondBonusText spawns from.
/// </summary>
public enum Pools
{
    level
}
