/*
 * Keeps the player's progress in one PlayerData object, stored as JSON in saveData.json under
 * Application.persistentDataPath. The instance is created on first access, kept across scenes and
 * loads the file at once, so the static data property reads loaded or default values unless it is
 * replaced through its setter. Gameplay code changes data and then calls Save, which rewrites the
 * whole file. AnimalCompleted records a finished animal, advances the level or ends a map, and
 * reports analytics. The achievement helpers keep unlocked IDs in a string array inside the same
 * data.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class SaveManager : MonoBehaviour
{

    const string SAVE_DATA = "SAVE_DATA";
    static SaveManager _instance;
    /// <summary>
    /// The first read of Instance builds the object and runs Init, which loads the save, so any
    /// static call here can trigger a file read.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("SaveManager");
                _instance = go.AddComponent<SaveManager>();
                _instance.Init();
            }

            return _instance;
        }
    }

    public PlayerData _data;
    public static PlayerData data
    {
        get
        {
            return Instance._data;
        }
        set
        {
            Instance._data = value;
        }
    }

    void Init()
    {
        DontDestroyOnLoad(gameObject);
        Load();
    }

    void Check()
    {
    }

    /// <summary>
    /// Serializes all of _data and overwrites the file. Every change made to data since the last
    /// call is written together.
    /// </summary>
    public static void Save()
    {
        Instance.Check();

        string dataAsJson = JsonUtility.ToJson(Instance._data);

        StreamWriter file = File.CreateText(Application.persistentDataPath + "/saveData.json");
        file.Write(dataAsJson);
        file.Close();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/saveData.json"))
        {
            string loaded_data = File.ReadAllText(Application.persistentDataPath + "/saveData.json");
            try
            {
                // JsonUtility throws ArgumentException for text that is not valid JSON; the catch
                // below turns that into defaults.
                _data = JsonUtility.FromJson(loaded_data, typeof(PlayerData)) as PlayerData;
            }
            catch (System.ArgumentException)
            {
                _data = null;
            }

            // An empty or unreadable file gets the defaults, as a missing one does.
            if (_data == null)
            {
                LoadDefaultData();
            }
        }
        else
        {
            LoadDefaultData();
        }
    }

    /// <summary>
    /// Removes only the file. The data in memory stays as it is, and a later Save writes it back.
    /// </summary>
    public static void Delete()
    {
        if (File.Exists(Application.persistentDataPath + "/saveData.json"))
        {
            File.Delete(Application.persistentDataPath + "/saveData.json");
            Debug.Log("Save data deleted");
        }
        else
        {
            Debug.Log("Save data does not exist");
        }
    }



    /// <summary>
    /// Does nothing for an animal already in its map's completed list, so completing it again never
    /// advances or reports twice. Any type whose map is not map 1 goes to the map-2 lists. The file
    /// is saved before analytics and progression, and the progression steps save again.
    /// </summary>
    public static void AnimalCompleted(GameData gameData, HiddenObjectType type) {

        Debug.Log("Animal completed");

        if (GameData.Instance.map1 == type.map)
        {
            // can only unlock one scene
            if (data.completedAnimals.Contains(type))
            {
                return;
            }
            // mark this one as done
            data.completedAnimals.Add(type);
            data.lastCompletedAnimal = type;
        }
        else
        {
            // can only unlock one scene
            if (data.completedAnimalsMap2.Contains(type))
            {
                return;
            }
            // mark this one as done
            data.completedAnimalsMap2.Add(type);
            data.lastCompletedAnimalMap2 = type;
        }

        Save();

        Debug.Log("Level completed");
        if (gameData.map1 == type.map)
        {
            Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object> {
                { "level", gameData.map1.GetLevelIndex(type)}});
        }
        else if (gameData.map2 == type.map)
        {
            Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object> {
                { "level-map2", gameData.map2.GetLevelIndex(type)}});
        }

        // unlocks next level
        if (gameData.map1 == type.map)
        {
            if (gameData.map1.GetLevelIndex(type) == data.currentLevel)
            {
                if (data.currentLevel == gameData.map1.levels.Count - 1)
                {
                    // this level will also trigger the game completed achievement
                    GameCompleted(gameData.map2 == type.map);
                }
                else
                {
                    UnlockNextLevel(gameData.map2 == type.map);
                }
            }
        }
        else if(gameData.map2 == type.map)
        {
            // skip if this animal does not unlock a new level
            if (gameData.map2.GetLevelIndex(type) == data.currentLevelMap2)
            {
                if (data.currentLevelMap2 == gameData.map2.levels.Count - 1)
                {
                    // this level will also trigger the game completed achievement
                    GameCompleted(gameData.map2 == type.map);
                }
                else
                {
                    UnlockNextLevel(gameData.map2 == type.map);
                }
            }
        }
    }

    /// <summary>
    /// Clears the map's last completed animal, sets its completed flag and saves. On map 1 it
    /// reports UNDER_LEAVES only if help was never used, and that report goes through
    /// AchievementManager, which also starts a platform sign-in.
    /// </summary>
    static void GameCompleted(bool map2)
    {
        Debug.Log("Game completed");
        if (!map2)
        {
            Analytics.CustomEvent("GameCompleted");
        }
        else
        {
            Analytics.CustomEvent("GameCompletedMap2");
        }

        if (!map2)
        {
            data.lastCompletedAnimal = null;
            data.gameCompleted = true;
        }
        else
        {
            data.lastCompletedAnimalMap2 = null;
            data.gameCompletedMap2 = true;
        }
        Save();
        if (!data.helpSystem.helpUsed && !map2)
        {
            AchievementManager.ReportAchievement("UNDER_LEAVES");
        }
    }

    /// <summary>
    /// Resets the map's new-animal-unlocked flag together with the level increment and saves both.
    /// </summary>
    static void UnlockNextLevel(bool map2)
    {
        if (map2)
        {
            data.mapNewAnimalWasUnlockedMap2 = false;
            data.currentLevelMap2++;
        }
        else
        {
            data.mapNewAnimalWasUnlocked = false;
            data.currentLevel++;
        }
        Save();
    }

    /// <summary>
    /// In the WebGL demo nothing is recorded. Otherwise the object's state becomes FOUND and the
    /// file is rewritten.
    /// </summary>
    public static void SaveObjectFound(HiddenObjectType type, int index) {
        if (QuestController.Instance.webGlDemo)
        {
            return;
        }
        // mark this one as done
        data.HiddenObjectsFoundUpdate(index, type, HiddenObjectState.FOUND);
        Save();
    }

    /***** Achievements *****/

    protected static bool HasGUID(string[] array, string guid) {
		// Linear exact match. A null or empty array, or a null or empty ID, counts as absent.
		if (array == null || array.Length == 0 || string.IsNullOrEmpty(guid)) {
			return false;
		}
        for (int i=0, l=array.Length; i < l; i++) {
            if (array[i] == guid) {
                return true;
            }
        }
		return false;
	}

	/// <summary>
	/// Appends a non-empty ID that is not already stored and returns true; it returns false for an
	/// empty or duplicate ID. Example: ["A","B"] plus "C" is resized to length 3 with "C" at index
	/// 2. Because the array is passed by ref, the resized array replaces the one in data. Only
	/// memory changes, so a caller must call Save to keep the result.
	/// </summary>
	protected static bool SaveGUID (ref string[] array, string guid) {
		if (string.IsNullOrEmpty (guid)) {
			return false;
		}
		if(array == null) {
			array = new string[]{guid};
			return true;
		}

		// check if it exists
		var length = array.Length;
		for(int i =0; i < length; i++) {
			if (array [i] == guid) {
				return false;	//this achievement already exists
			}
		}

		// push new entry
		System.Array.Resize (ref array, length+1);
		array [length] = guid;

		return true;
	}

    /// <summary>
    /// Stores the achievement's own ID, not its platform IDs.
    /// </summary>
    public static bool SaveAchievement (Achievement achievement) {
        return SaveGUID ( ref data.achievements, achievement.ID );
    }

	public static bool SaveAchievement (string GUID) {
		return SaveGUID ( ref data.achievements, GUID);
	}

	public static bool HasAchievement (Achievement achievement) {
        return HasAchievement ( achievement.ID );
    }

	public static bool HasAchievement (string guid) {
		return HasGUID (data.achievements, guid);
	}

    /// <summary>
    /// Returns the array held in data, not a copy, so changing its elements changes the save data.
    /// </summary>
    public static string[] GetAchievements()
    {
        return data.achievements;
    }

    /***** Achievements - END *****/

    public void LoadDefaultData()
    {
        // Builds fresh progress with empty lists, level 0 on both maps and null last-animal
        // fields. The achievements array is not set here and keeps PlayerData's own default. Only
        // memory changes until Save is called.
        _data = new PlayerData();
        _data.currentLevel = 0;
        _data.completedAnimals = new List<HiddenObjectType>();
        _data.menuOpenedForFirstTime = true;
        _data.cameraWasNotChanged = true;
        _data.mapNewAnimalWasUnlocked = false;
        _data.lastCompletedAnimal = null;
        _data.currentAnimal = null;
        _data.gameCompleted = false;
        _data.appRated = false;
        _data.menuAtmoTime = 0;
        _data.doubleClickHelpUsed = false;
        _data.questsStarted = new List<HiddenObjectType>();
        _data.helpSystem = new HelpSystemValues();
        _data.lastAnimal = null;
        _data.sawSecondMap = false;
        _data.currentLevelMap2 = 0;
        _data.completedAnimalsMap2 = new List<HiddenObjectType>();
        _data.lastCompletedAnimalMap2 = null;
        _data.currentAnimalMap2 = null;
        _data.gameCompletedMap2 = false;
        _data.mapNewAnimalWasUnlockedMap2 = false;
    }
}
