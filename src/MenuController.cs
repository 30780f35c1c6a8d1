/*
 * Builds the menu map when the scene loads. It registers itself as the shared instance, keeps one
 * audio source alive across scene loads, deactivates every MenuAnimal, then reactivates the icons
 * for each level reached on both maps and highlights the newest one. The reached level comes from
 * the save data, or from the inspector indices when testMode is set. MenuAnimal calls back through
 * instance and PlayClip, so this Awake must run before any icon is pressed.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;

public class MenuController : MonoBehaviour
{
    public static MenuController instance;
    /// <summary>
    /// Survives scene loads: the first menu's persistentAudioSource becomes this source, and later
    /// copies are destroyed.
    /// </summary>
    public static AudioSource persistentAudio;

    public bool testMode;
    [Range(0, 20)]
    public int testLevelIndex;
    [Range(0, 7)]
    public int testLevelIndexMap2;

    public AnimationCurve animationCurve;
    public RuntimeAnimatorController activeButtonAnimator;

    public GameData gameData
    {
        get { return GameData.Instance; }
    }

    int currentLevel
    {
        get
        {
            if (testMode)
                return testLevelIndex;
            else
                return SaveManager.data.currentLevel;
        }
    }

    int currentLevelMap2
    {
        get
        {
            if (testMode)
                return testLevelIndexMap2;
            else
                return SaveManager.data.currentLevelMap2;
        }
    }

    public UnityEngine.UI.Button closeButton;

    public AudioSource persistentAudioSource;
    public AudioClip audioOpenScene;

    public UnityEngine.UI.Text versionText;

    public Transform logoHnede;

    MenuAnimal[] animals;

    void Awake()
    {
        instance = this;

        closeButton.gameObject.SetActive(false);

        versionText.text = "v1.1.0";
        
        // The x offset is minus 10.8 times aspect times 0.5, so it scales with screen shape;
        // aspect 16/9 gives x = -9.6, while y stays -5.4.
        logoHnede.position = new Vector3(-10.8f * ProCamera2D.Instance.GameCamera.aspect * .5f, -5.4f, 0);

        AudioAtmosphere.Play(gameData.audioMenuAtmo, SaveManager.data.menuAtmoTime, false);

        gameData.audioMixerSnapshotMenu.TransitionTo(1.5f);

        // The first menu load detaches its audio source and keeps it across scenes, and later
        // loads destroy their own copy, so PlayClip always plays through one source.
        if (persistentAudio == null)
        { 
            persistentAudio = persistentAudioSource;
            persistentAudio.transform.SetParent(null);
            DontDestroyOnLoad(persistentAudio.gameObject);
        }
        else
        {
            Destroy(persistentAudioSource.gameObject);
        }

        animals = FindObjectsOfType<MenuAnimal>();

        for (int i = 0; i < animals.Length; i++)
        {
            animals[i].Deactivate();
        }

        // The bound is inclusive, so indices 0 through currentLevel are unlocked; currentLevel 3
        // activates four icons.
        for (int i = 0; i <= currentLevel; i++)
        {
            GetAnimalButton(gameData.map1.levels[i].unlockedAnimal).Activate();

            // The newest level plays its reveal only once, because the flag is saved as true at
            // once; later menu loads take the else branch and only re-enable its animator.
            if (i == currentLevel && !SaveManager.data.mapNewAnimalWasUnlocked && !SaveManager.data.gameCompleted)
            {
                Debug.Log("Unlocking new level", GetAnimalButton(gameData.map1.levels[currentLevel].unlockedAnimal).transform);

                if(GetAnimalButton(gameData.map1.levels[i].unlockedAnimal) != null)
                    GetAnimalButton(gameData.map1.levels[i].unlockedAnimal).SetCompleted(false, activeButtonAnimator);
                 
                // Scales the icon up from zero along animationCurve while its animator is paused.
                StartCoroutine(ShowCoroutine(GetAnimalButton(gameData.map1.levels[currentLevel].unlockedAnimal).transform));

                GetAnimalButton(gameData.map1.levels[i].unlockedAnimal).audioUnlock.Play();

                SaveManager.data.mapNewAnimalWasUnlocked = true;
                SaveManager.Save();
            }
            else if (i == currentLevel && !SaveManager.data.gameCompleted)
            {
                if(GetAnimalButton(gameData.map1.levels[i].unlockedAnimal) != null)
                {
                    // Animator on
                    GetAnimalButton(gameData.map1.levels[i].unlockedAnimal).GetComponent<Animator>().enabled = true;
                
                    GetAnimalButton(gameData.map1.levels[i].unlockedAnimal).SetCompleted(IsAnimalCompleted(gameData.map1.levels[i].unlockedAnimal), activeButtonAnimator);
                }
            }
        }

        // Runs the same unlock pass for map2, with its own level index, reveal flag and completion
        // flag.
        for (int i = 0; i <= currentLevelMap2; i++)
        {
            GetAnimalButton(gameData.map2.levels[i].unlockedAnimal).Activate();

            if (i == currentLevelMap2 && !SaveManager.data.mapNewAnimalWasUnlockedMap2 && !SaveManager.data.gameCompletedMap2)
            {
                Debug.Log("Unlocking new level", GetAnimalButton(gameData.map2.levels[currentLevelMap2].unlockedAnimal).transform);
            
                if (GetAnimalButton(gameData.map2.levels[i].unlockedAnimal) != null)
                    GetAnimalButton(gameData.map2.levels[i].unlockedAnimal).SetCompleted(false, activeButtonAnimator);
                 
                StartCoroutine(ShowCoroutine(GetAnimalButton(gameData.map2.levels[currentLevelMap2].unlockedAnimal).transform));

                GetAnimalButton(gameData.map2.levels[i].unlockedAnimal).audioUnlock.Play();

                SaveManager.data.mapNewAnimalWasUnlockedMap2 = true;
                SaveManager.Save();
            }
            else if (i == currentLevelMap2 && !SaveManager.data.gameCompletedMap2)
            {
                if(GetAnimalButton(gameData.map2.levels[i].unlockedAnimal) != null)
                {
                    // Animator on
                    GetAnimalButton(gameData.map2.levels[i].unlockedAnimal).GetComponent<Animator>().enabled = true;
                
                    GetAnimalButton(gameData.map2.levels[i].unlockedAnimal).SetCompleted(IsAnimalCompleted(gameData.map2.levels[i].unlockedAnimal), activeButtonAnimator);
                }
            }
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Searches linearly through the icons found in Awake and returns null when no icon has this
    /// type.
    /// </summary>
    MenuAnimal GetAnimalButton(HiddenObjectType type)
    {
        for (int i = 0; i < animals.Length; i++)
        {
            if (animals[i].hiddenObjectType == type)
                return animals[i];
        }

        return null;
    }

    /// <summary>
    /// A type counts as completed if it appears in either map's completed list.
    /// </summary>
    bool IsAnimalCompleted(HiddenObjectType type)
    {
        for (int i = 0; i < SaveManager.data.completedAnimals.Count; i++)
        {
            if (SaveManager.data.completedAnimals[i] == type)
            {
                return true;
            }
        }

        for (int i = 0; i < SaveManager.data.completedAnimalsMap2.Count; i++)
        {
            if (SaveManager.data.completedAnimalsMap2[i] == type)
            {
                return true;
            }
        }

        return false;
    }

    public void LoadScene(string sceneName)
    {
        AutoFade.LoadLevel(sceneName, 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// Grows target from zero to full scale over one second, and LerpUnclamped lets curve values
    /// above 1 overshoot. Clamping elapsed to duration makes the equality check exact: at 0.98 s, a
    /// 0.05 s frame gives 1.0, the curve is sampled at 1, and the loop ends.
    /// </summary>
    IEnumerator ShowCoroutine(Transform target)
    {
        float elapsed = 0;
        float duration = 1f;

        Animator animator = target.GetComponent<Animator>();

        target.localScale = Vector3.zero;
        target.gameObject.SetActive(true);

        if(animator != null)
            animator.enabled = false;

        while (true)
        {
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            target.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, animationCurve.Evaluate(elapsed / duration));

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }

        if(animator != null)
            animator.enabled = true;
    }

    public void CloseApp()
    {
        Application.Quit();
    }

    public void OpenReset()
    {
        AutoFade.LoadLevel("reset", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// The defaults are saved before the menu scene is requested, so the rebuilt map reads reset
    /// progress in its Awake.
    /// </summary>
    public void ResetProgress()
    {
        SaveManager.Delete();
        SaveManager.Instance.LoadDefaultData();
        SaveManager.Save();

        // Analytics
        Analytics.CustomEvent("GameReseted");

        AutoFade.LoadLevel("menu", 0.3f, 0.3f, Color.black);
    }

    public void OpenAbout()
    {
        AutoFade.LoadLevel("about", 0.3f, 0.3f, Color.black);
    }

    /// <summary>
    /// Replaces any clip on the shared source and restarts it; a menu Awake must have run first to
    /// set persistentAudio.
    /// </summary>
    public static void PlayClip(AudioClip clip)
    {
        persistentAudio.clip = clip;
        persistentAudio.Play();
    }

    /// <summary>
    /// Stores the ambience playback time, which the next menu Awake passes back to
    /// AudioAtmosphere.Play through menuAtmoTime.
    /// </summary>
    public void OnLevelSelected()
    {
        SaveManager.data.menuAtmoTime = AudioAtmosphere.GetCurrentTime();
    }
}
