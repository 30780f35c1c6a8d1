using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the frame rate while its object is active.
/// </summary>
public class FPSDisplay : MonoBehaviour
{
    public Text text;

    void Update()
    {
        text.text = Mathf.RoundToInt(1f / Time.deltaTime) + " FPS";
    }
}
