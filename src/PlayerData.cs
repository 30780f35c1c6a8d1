/*
 * Serializable save record for progress on two maps, help-system flags, started quests and the
 * per-object state of hidden objects. The list and help properties create default values on first
 * read, so callers never get null even when the stored field was empty. Hidden object state is
 * keyed by the pair of type and index: lookups return NONE when no entry matches, updates change
 * the entry in place or append one, and deletion drops every entry of a type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[PreferBinarySerialization]
public class PlayerData
{
    // MAP 1
    public int currentLevel;
    public List<HiddenObjectType> completedAnimals;
    public HiddenObjectType lastCompletedAnimal;
    public HiddenObjectType currentAnimal;
    public bool gameCompleted;
    public bool mapNewAnimalWasUnlocked;

    // MAP 2
    public int currentLevelMap2;
    public List<HiddenObjectType> completedAnimalsMap2;
    public HiddenObjectType lastCompletedAnimalMap2;
    public HiddenObjectType currentAnimalMap2;
    public bool gameCompletedMap2;
    public bool mapNewAnimalWasUnlockedMap2;

    public bool menuOpenedForFirstTime = true;

    // SOCIAL
    public bool appRated;
    public string[] achievements;

    // MENU ATMO
    public float menuAtmoTime;

    // DEMO
    public bool cameraWasNotChanged = true;
    public bool doubleClickHelpUsed;

    public HiddenObjectType lastAnimal;
    public bool sawSecondMap;

    [SerializeField] private HelpSystemValues _helpSystem;
    /// <summary>
    /// The getter creates and keeps a default HelpSystemValues when none is stored, so a fresh
    /// record starts with activeCameraIndex -1 and helpShuffleSteps 20.
    /// </summary>
    public HelpSystemValues helpSystem
    {
        get
        {
            if (_helpSystem == null)
            {
                _helpSystem = new HelpSystemValues();
            }

            return _helpSystem;
        }
        set
        {
            _helpSystem = value;
        }
    }

    [SerializeField] List<HiddenObjectValue> _hiddenObjectsFound;
    List<HiddenObjectValue> hiddenObjectsFound
    {
        get
        {
            if (_hiddenObjectsFound == null)
                _hiddenObjectsFound = new List<HiddenObjectValue>();

            return _hiddenObjectsFound;
        }
        set
        {
            _hiddenObjectsFound = value;
        }
    }

    [SerializeField] List<HiddenObjectType> _questsStarted;
    public List<HiddenObjectType> questsStarted
    {
        get
        {
            if (_questsStarted == null)
                _questsStarted = new List<HiddenObjectType>();

            return _questsStarted;
        }
        set
        {
            _questsStarted = value;
        }
    }

    /// <summary>
    /// True if any entry of the type exists, whatever its state, including DEACTIVATED.
    /// </summary>
    public bool ContainsHiddenObjectFound(HiddenObjectType type)
    {
        for (int i = 0; i < hiddenObjectsFound.Count; i++)
        {
            if (hiddenObjectsFound[i].type == type)
                return true;
        }

        return false;
    }

    public HiddenObjectState GetHiddenObjectFoundState(HiddenObjectType type, int index)
    {
        for (int i = 0; i < hiddenObjectsFound.Count; i++)
        {
            if (hiddenObjectsFound[i].type == type && hiddenObjectsFound[i].index == index)
                return hiddenObjectsFound[i].state;
        }

        return HiddenObjectState.NONE;
    }

    /// <summary>
    /// Matches are gathered first and removed in a second pass, since removing inside the indexed
    /// loop would shift entries and skip some.
    /// </summary>
    public void DeleteHiddenObjectsFoundType(HiddenObjectType type)
    {
        var objectsToRemove = new List<HiddenObjectValue>();

        for (int i = 0; i < hiddenObjectsFound.Count; i++)
        {
            if (hiddenObjectsFound[i].type == type)
                objectsToRemove.Add(hiddenObjectsFound[i]);
        }

        for (int i = 0; i < objectsToRemove.Count; i++)
        {
            hiddenObjectsFound.Remove(objectsToRemove[i]);
        }
    }

    /// <summary>
    /// The parameter order is index then type, unlike GetHiddenObjectFoundState.
    /// </summary>
    public void HiddenObjectsFoundUpdate(int index, HiddenObjectType type, HiddenObjectState state)
    {
        for (int i = 0; i < hiddenObjectsFound.Count; i++)
        {
            if (hiddenObjectsFound[i].type == type && hiddenObjectsFound[i].index == index)
            {
                // HiddenObjectValue is a class, so setting state on the list element changes the
                // stored entry. At most one entry per type and index is kept, because a match
                // returns before anything is appended.
                hiddenObjectsFound[i].state = state;
                return;
            }
        }

        hiddenObjectsFound.Add(new HiddenObjectValue(index, type, state));
    }
}

[Serializable]
public class HelpSystemValues
{
    public HiddenObjectType activeQuest;
    public int activeCameraIndex = -1;
    public bool helpReadyToUnlock;
    public bool helpUsed;
    public bool helpNotCompleted;
    public int helpShuffleSteps = 20;
}

[Serializable]
public class HiddenObjectValue
{
    public int index;
    public HiddenObjectType type;
    public HiddenObjectState state;

    public HiddenObjectValue(int index, HiddenObjectType type, HiddenObjectState state)
    {
        this.index = index;
        this.type = type;
        this.state = state;
    }
}
