/*
 * Shared settings asset holding the menu audio, the question-mark prefab and the two maps. It is
 * loaded lazily from the Resources asset named GameData and cached in a static field.
 */
using UnityEngine;
using UnityEngine.Audio;

public class GameData : ScriptableObject
{
    static GameData _instance;

    public GameObject questionMarkPrefab;
    public AudioClip audioMenuAtmo;
    public AudioMixerSnapshot audioMixerSnapshotMenu;

    public MapData map1;
    public MapData map2;

    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<GameData>("GameData");
            }

            return _instance;
        }
    }
}
