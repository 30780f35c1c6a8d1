/*
 * Ordered list of levels for one map, each naming the animal it unlocks. GetLevelIndex maps an
 * animal back to its level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu]
public class MapData : ScriptableObject
{
    public List<GameDataLevel> levels;

    /// <summary>
    /// Returns the index of the first level that unlocks this animal, or -1 when no level does.
    /// </summary>
    public int GetLevelIndex(HiddenObjectType hiddenObjectType)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].unlockedAnimal == hiddenObjectType)
            {
                return i;
            }
        }
        return -1;
    }
}

[System.Serializable]
public class GameDataLevel {

    public HiddenObjectType unlockedAnimal;
}
