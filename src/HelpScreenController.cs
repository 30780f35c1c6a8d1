/*
 * Runs the help screen, where the player solves a sliding puzzle built from the active quest's
 * help asset. Awake switches to the standalone input module, shuffles the puzzle and shows only
 * the background for the quest's scene. Completed records in the save that help was earned and
 * used, and reports an analytics event. BackToGame, also reached by Escape or the Pause button,
 * plays a clip chosen by that saved flag and fades back to the quest's scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HelpScreenController : MonoBehaviour
{
    public VirtualInputModule virtualInputModule;
    public StandaloneInputModule standaloneInputModule;
    public Button closeButton;
    public Button completedButton;
    public ShiftPuzzle shiftPuzzle;
    public GameObject africaBackground;
    public GameObject arcticBackground;
    public GameObject forestBackground;
    public GameObject seaBackground;
    public GameObject jungleBackground;
    public GameObject nightForestBackground;
    public GameObject swampsBackground;
    public GameObject australiaBackground;
    public List<GameObject> frames;
    public AudioClip audioBackToMenuCompleted;
    public AudioClip audioBackToMenuUncompleted;
    public GameObject appleTVMenuHelp;

    void Awake()
    {
        virtualInputModule.enabled = false;
        standaloneInputModule.enabled = true;
        appleTVMenuHelp.SetActive(false);

        // Init must come before Shuffle; the puzzle is scrambled with 10 moves.
        shiftPuzzle.Init(SaveManager.data.helpSystem.activeQuest.helpAsset);
        shiftPuzzle.Shuffle(10);

        closeButton.gameObject.SetActive(true);
        completedButton.gameObject.SetActive(false);

        // Each background is active only when its scene enum matches, so at most one shows, and a
        // scene with no matching entry shows none.
        africaBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.AFRICA);

        arcticBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.ARCTIC);

        forestBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.FOREST);

        seaBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.SEA);

        jungleBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.JUNGLE);

        nightForestBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.NIGHTFOREST);

        swampsBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.SWAMPS);

        australiaBackground.SetActive(SaveManager.data.helpSystem.activeQuest.gameScene.sceneEnum == GameScene.SceneEnum.AUSTRALIA);
    }

    public void Completed()
    {
        closeButton.gameObject.SetActive(false);
        completedButton.gameObject.SetActive(true);

        // Null entries in frames are skipped rather than failing.
        for (int i = 0; i < frames.Count; i++)
        {
            if (frames[i] == null)
                continue;

            frames[i].SetActive(false);
        }

        // helpReadyToUnlock is the flag BackToGame later reads to pick the completed clip.
        SaveManager.data.helpSystem.helpReadyToUnlock = true;
        SaveManager.data.helpSystem.helpUsed = true;
        SaveManager.Save();

        string eventName = "HelpCompleted";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("level", SaveManager.data.helpSystem.activeQuest.ToString());
        Analytics.CustomEvent(eventName, parameters);
    }

    public void BackToGame()
    {
        // Without a completed puzzle, helpNotCompleted is raised in save data before leaving.
        if (SaveManager.data.helpSystem.helpReadyToUnlock)
        {
            MenuController.PlayClip(audioBackToMenuCompleted);
        }
        else
        {
            SaveManager.data.helpSystem.helpNotCompleted = true;
            MenuController.PlayClip(audioBackToMenuUncompleted);
        }

        // Fade out and fade in take 0.3 seconds each, through black.
        AutoFade.LoadLevel(SaveManager.data.helpSystem.activeQuest.gameScene.sceneName, 0.3f, 0.3f, Color.black);
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Pause"))
        {
            BackToGame();
        }
    }
}
