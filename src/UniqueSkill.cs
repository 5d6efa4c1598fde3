/// <summary>
/// The player's unique skill; Role.Fire shoots balls for Gun.
/// </summary>
public enum UniqueSkill
{
    Gun
}
