/*
 * Collects the CameraPosition components under this object in Awake, sets itself as Instance and
 * shows only the stop at a chosen index. In the editor it draws frames of several widths around
 * each child.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraPositions : MonoBehaviour
{
    public static CameraPositions Instance;

    public List<CameraPosition> cameraPositions = new List<CameraPosition>();
	// Use this for initialization
	void Awake ()
    {
        Instance = this;
        // Clearing first means the list holds only what Awake finds, in hierarchy order, whatever
        // was set in the inspector.
        cameraPositions.Clear();
        cameraPositions.AddRange(GetComponentsInChildren<CameraPosition>());
    }

    /// <summary>
    /// An index outside the list deactivates every stop.
    /// </summary>
    public void UpdateCameraPositions(int activeIndex)
    {
        for (var i = 0; i < cameraPositions.Count; i++)
        {
            cameraPositions[i].gameObject.SetActive(i == activeIndex);
        }
    }

    void OnDrawGizmos()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            Gizmos.color = Color.red;
            // Each frame is 10.8 units tall. The widths 13.5, 14.4, 19.2 and 23.4 give
            // width-to-height ratios of 1.25, about 1.33, about 1.78 and about 2.17.
            Gizmos.DrawWireCube(transform.GetChild(i).position, new Vector3(13.5f, 10.8f, 0));
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.GetChild(i).position, new Vector3(14.4f, 10.8f, 0));
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.GetChild(i).position, new Vector3(19.2f, 10.8f, 0));
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(transform.GetChild(i).position, new Vector3(23.4f, 10.8f, 0));

            // This box sits in the top-right corner of the narrowest frame. Its centre is half
            // that frame (6.75, 5.4) minus half its own size (0.75, 1.9), which gives (6.0, 3.5).
            var size = new Vector3(1.5f, 3.8f, 0);
            Gizmos.DrawWireCube(transform.GetChild(i).position + new Vector3((6.75f - size.x * 0.5f), (5.4f - size.y * 0.5f), 0), size);
        }
    }
}
