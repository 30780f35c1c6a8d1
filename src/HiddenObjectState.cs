/// <summary>
/// Saved state of one hidden object; PlayerData reads a pair never recorded as NONE.
/// </summary>
public enum HiddenObjectState
{
    NONE,
    DEACTIVATED,
    ACTIVATED,
    FOUND
}
