/// <summary>
/// Saved state of one hidden object; NONE comes first, so a pair never recorded reads as NONE.
/// </summary>
public enum HiddenObjectState
{
    NONE,
    DEACTIVATED,
    ACTIVATED,
    FOUND
}
