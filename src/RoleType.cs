/// <summary>
/// Kinds of role, on which Role's Init and FixedUpdate branch.
/// </summary>
public enum RoleType
{
    Player,
    Opponent,
    Teammate,
    Model
}
