/// <summary>
/// Numbers index Buffs.json's buffList, the buff sprites and the stages' buff pools.
/// </summary>
public enum BuffType
{
    Normal,
    BigBall,
    ShootSpeed,
    MoveSpeed,
    Power
}
