/*
 * Controls a scene's camera and quest help. It picks the starting camera stop, snaps the camera
 * there and keeps the camera following the active stop. Start chooses cameraIndex from saved help
 * state or the active quest assigner in level scenes, and from the second-map state in the menu.
 * MoveCamera then swaps the camera's single follow target. It depends on CameraPositions,
 * ProCamera2D, UIController, QuestController and SaveManager.data already being set up when Start
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Com.LuisPedroFonseca.ProCamera2D;

public class GameController : MonoBehaviour
{
	public static GameController Instance; 
	public bool testMode;

	/// <summary>
	/// In test mode these inspector values replace the saved level indexes, so they must stay below
	/// each map's level count.
	/// </summary>
	[Range(0, 20)]
	public int testLevelIndex;

    [Range(0, 7)]
    public int testLevelIndexMap2;

    public bool testShowAllHiddenObjects;
    public bool showFpsDisplay;

    public HelpMarker helpMarker;

    public FPSDisplay fpsDisplay;
    public AudioPlayRandom audioCameraMove;

    public GameData gameData {
        get {
            return GameData.Instance;
        }
    }

    public GameDataLevel currentLevel
    {
        get
        {
            if (testMode)
            {
                return gameData.map1.levels[testLevelIndex];
            }
            return gameData.map1.levels[SaveManager.data.currentLevel];
        }
    }

    public GameDataLevel currentLevelMap2
    {
        get
        {
            if (testMode)
            {
                return gameData.map2.levels[testLevelIndexMap2];
            }
            return gameData.map2.levels[SaveManager.data.currentLevelMap2];
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 30;
        Instance = this;
        fpsDisplay.gameObject.SetActive(showFpsDisplay);
    }


    void Start()
    {
        // The assigner is looked up first because the camera choice and the help check at the end
        // both use it.
        var activeQuestAssigner = GetActiveQuestAssigner();

        if (SceneManager.GetActiveScene().name != "menu")
        {
            // A saved activeCameraIndex of -1 means no stop is pending, so the camera goes to the
            // active assigner's stop. A pending index is used once, then reset to -1 and saved.
            // When neither applies, cameraIndex keeps its current value.
            if (activeQuestAssigner != null && 
                SaveManager.data.helpSystem.activeCameraIndex == -1)
            {
                cameraIndex = CameraPositions.Instance.cameraPositions.IndexOf(activeQuestAssigner.cameraPosition);
            }
            else if (SaveManager.data.helpSystem.activeCameraIndex != -1)
            {
                cameraIndex = SaveManager.data.helpSystem.activeCameraIndex;
                SaveManager.data.helpSystem.activeCameraIndex = -1;
                SaveManager.Save();
            }
        }
        else
        {
            // In the menu, the first visit starts at stop 1 and runs ShowSecondMap. Later visits
            // start at stop 1 only when the last animal belongs to map 2, and otherwise at stop 0.
            if (!SaveManager.data.sawSecondMap)
            {
                // only on the first one, move the camera there and back
                cameraIndex = 1;
                StartCoroutine(ShowSecondMap());
            }
            else if (
                SaveManager.data.lastAnimal != null 
                && SaveManager.data.lastAnimal.map == GameData.Instance.map2)
            {
                // set camera from which animal said bye
                cameraIndex = 1;
            }
            else
            {
                cameraIndex = 0;
            }
        }

        // The instant jump frames the stop before MoveCamera makes it the follow target, so the
        // scene opens with no camera travel.
        ProCamera2D.Instance.MoveCameraInstantlyToPosition(CameraPositions.Instance.cameraPositions[cameraIndex].transform.position);
        CameraPositions.Instance.UpdateCameraPositions(cameraIndex);

        MoveCamera();
        UIController.instance.UpdateMoveButtons(true);
        helpMarker.Deactivate();

        // if is quest target ready to unlock
        if (
            SaveManager.data.helpSystem.helpReadyToUnlock 
            && activeQuestAssigner != null 
            && activeQuestAssigner.type == SaveManager.data.helpSystem.activeQuest)
        {
            // flag as done, save it and activate the marker
            QuestController.Instance.Init();
            var quest = QuestController.Instance.GetQuest(SaveManager.data.helpSystem.activeQuest);
            for (int i = 0; i < quest.hiddenObjects.Count; i++)
            {
                if (quest.hiddenObjects[i].GetState() == HiddenObjectState.ACTIVATED)
                {
                    helpMarker.Activate(quest.hiddenObjects[i]);
                    break;
                }
            }

            SaveManager.data.helpSystem.helpReadyToUnlock = false;
            SaveManager.data.helpSystem.activeQuest = null;
            SaveManager.data.helpSystem.activeCameraIndex = -1;

            SaveManager.Save();
        }
    }

    /// <summary>
    /// After 1.5 s, moves the camera left if it is still at stop 1. After 0.5 s more it stores
    /// sawSecondMap, so the menu does this only on the first visit. If the object is destroyed
    /// before then, the flag is not saved.
    /// </summary>
    IEnumerator ShowSecondMap()
    {
        yield return new WaitForSeconds(1.5f);
        if (cameraIndex == 1)
        {
            UIController.instance.MoveCameraLeft();
        }
        yield return new WaitForSeconds(0.5f);
        // only show this once
        SaveManager.data.sawSecondMap = true;
        SaveManager.Save();
    }

    /// <summary>
    /// Returns the first QuestAssigner in the scene whose type matches the current animal of either
    /// map, or null when none matches.
    /// </summary>
    public QuestAssigner GetActiveQuestAssigner()
    {
        var assigners = FindObjectsOfType<QuestAssigner>();
        for (int i = 0; i < assigners.Length; i++)
        {
            if (SaveManager.data.currentAnimal == assigners[i].type 
                || SaveManager.data.currentAnimalMap2 == assigners[i].type)
            {
                return assigners[i];
            }
        }
        return null;
    }

    /// <summary>
    /// goingBack forces a refresh even when index equals the current stop. Otherwise a repeated
    /// call does nothing.
    /// </summary>
    public void MoveCamera(int index, bool goingBack = false)
    {
        if (cameraIndex == index && goingBack == false)
        {
            return;	//skip if already in position
        }

        cameraIndex = index;

        MoveCamera();
    }

    /// <summary>
    /// Clearing the targets first leaves exactly one follow target, the stop at cameraIndex, which
    /// must be a valid index.
    /// </summary>
    void MoveCamera()
    {
        ProCamera2D.Instance.CameraTargets.Clear();
        CameraPositions.Instance.UpdateCameraPositions(cameraIndex);
        ProCamera2D.Instance.AddCameraTarget(CameraPositions.Instance.cameraPositions[cameraIndex].transform);
    }

    [HideInInspector]
    public int cameraIndex;

    bool dragging = false;
    Vector3 mouseDownPos;
    Vector3 mouseDragPos;
    Vector3 cameraOrigin;
}
