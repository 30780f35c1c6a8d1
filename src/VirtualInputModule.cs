using UnityEngine.EventSystems;

/// <summary>
/// Input module for the TV remote; the screens switch it off in favour of the standalone module.
/// </summary>
public class VirtualInputModule : UIBehaviour
{
}
