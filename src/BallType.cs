/// <summary>
/// Marks a ball as normal or as fired by the Gun skill.
/// </summary>
public enum BallType
{
    Normal,
    Gun
}
