/*
 * Runs the about screen: Awake hides appleTVMenuHelp and fills in the version label, and Escape,
 * the Pause button or Close asks AutoFade to load the menu scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

using Com.LuisPedroFonseca.ProCamera2D;

public class AboutScreenController : MonoBehaviour
{
    public Text versionText;

    public GameObject appleTVMenuHelp;

    void Awake()
    {
        appleTVMenuHelp.SetActive(false);
        versionText.text = "v1.1.0";
    }

    public void Close()
    {
        AutoFade.LoadLevel("menu", 0.3f, 0.3f, Color.black);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Pause"))
        {
            Close();
        }
    }
}
