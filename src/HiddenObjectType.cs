/*
 * Asset naming one kind of hidden object, with its scene, map, achievement key, icons and help
 * puzzle asset.
 */
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu]
public class HiddenObjectType : ScriptableObject
{
    public GameScene gameScene;
    public MapData map;

    [AchievementKeyProperty] public string achievementID;

    public Sprite questLabelIcon;
    public Sprite menuIcon;
    public Sprite counterIcon;

    public ShiftPuzzleAsset helpAsset;
}
