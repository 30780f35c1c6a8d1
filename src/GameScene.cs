/*
 * Asset describing one scene: an enum key, the scene name, its atmosphere clip and a mixer
 * snapshot.
 */
using UnityEngine.Audio;
using UnityEngine;

[CreateAssetMenu]
public class GameScene : ScriptableObject
{
    public SceneEnum sceneEnum;
    public string sceneName;
    public AudioClip atmosphereAudio;
    public AudioMixerSnapshot audioMixerSnapshot;

    public enum SceneEnum
    {
        /// <summary>
        /// NO_SCENE is the first value, so a field that was never set reads as NO_SCENE.
        /// </summary>
        NO_SCENE,
        FOREST,
        JUNGLE,
        SEA,
        AFRICA,
        ARCTIC,
        FLAMINGOS,
        NIGHTFOREST,
        SWAMPS,
        AUSTRALIA
    }
}
