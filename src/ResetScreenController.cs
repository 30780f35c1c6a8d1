/*
 * Runs the reset screen: Escape, the Pause button or Close asks AutoFade for the menu scene, and
 * ResetProgress first deletes the save, restores and saves default data, and logs an analytics
 * event.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class ResetScreenController : MonoBehaviour
{
    void Awake()
    {
    }

    public void Close()
    {
        AutoFade.LoadLevel("menu", 0.3f, 0.3f, Color.black);
    }

    public void ResetProgress()
    {
        SaveManager.Delete();
        SaveManager.Instance.LoadDefaultData();
        SaveManager.Save();

        // Analytics
        Analytics.CustomEvent("GameReseted");

        Close();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Pause"))
        {
            Close();
        }
    }
}
