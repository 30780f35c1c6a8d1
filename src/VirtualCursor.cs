using UnityEngine;

/// <summary>
/// The TV-remote cursor on the menu's canvas; the menu moves it onto a newly unlocked animal.
/// </summary>
public class VirtualCursor : MonoBehaviour
{
    public static VirtualCursor Instance;

    public RectTransform rectTransform
    {
        get { return GetComponent<RectTransform>(); }
    }

    void Awake()
    {
        Instance = this;
    }
}
