/*
 * Marks one camera stop and links it to the neighbouring stops on each side; Start sets its own
 * object active.
 */
using UnityEngine;

public class CameraPosition : MonoBehaviour
{
    public CameraPosition positionLeft;
    public CameraPosition positionRight;
    public CameraPosition positionTop;
    public CameraPosition positionDown;

    void Start()
    {
        // sets all positions active
        gameObject.SetActive(true);
    }
}
