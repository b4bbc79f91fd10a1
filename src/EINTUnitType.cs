/// <summary>
/// INT's units, a step of 1000 each.
/// </summary>
public enum EINTUnitType
{
    None,
    K,
    M,
    B,
    T,
}
