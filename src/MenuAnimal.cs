/*
 * Makes a clickable animal icon on the menu map that starts the level tied to its
 * HiddenObjectType. MenuController switches each icon on or off through Activate and Deactivate
 * and marks the newest one with SetCompleted. A pointer press on an active icon records the menu
 * atmosphere time, moves the audio to the level's snapshot and ambience, reports an analytics
 * event, requests the scene load, and saves which animal was chosen.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;

using Com.LuisPedroFonseca.ProCamera2D;

[RequireComponent(typeof(Collider2D))]
[SelectionBase]
public class MenuAnimal : Selectable, IPointerDownHandler
{
    public HiddenObjectType hiddenObjectType;

    public Animator _animator;
    public GameObject questionMark;
    public SpriteRenderer _spriteRenderer;

    public AudioSource audioUnlock;

    bool activated;

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        OnClick();
    }

    void OnClick()
    {
        // Presses do nothing on a deactivated icon or while AutoFade.Fading is set.
        if (!activated || AutoFade.Fading)
            return;

        MenuController.instance.OnLevelSelected();

        MenuController.PlayClip(MenuController.instance.audioOpenScene);

        hiddenObjectType.gameScene.audioMixerSnapshot.TransitionTo(1.5f);

        AudioAtmosphere.Play(hiddenObjectType.gameScene.atmosphereAudio, 0, false);

        // Analytics
        if (hiddenObjectType.map != GameData.Instance.map2)
            Analytics.CustomEvent("LevelStarted", new Dictionary<string, object>
            {
                {"level", GameData.Instance.map1.GetLevelIndex(hiddenObjectType)}
            });
        else
            Analytics.CustomEvent("LevelStarted", new Dictionary<string, object>
            {
                {"level-map2", GameData.Instance.map2.GetLevelIndex(hiddenObjectType)}
            });
        
        AutoFade.LoadLevel(hiddenObjectType.gameScene.sceneName, 0.3f, 0.3f, Color.black);

        SaveManager.data.lastAnimal = hiddenObjectType;

        // Save last level
        SaveManager.data.currentAnimal = null;
        // Both map slots are cleared first, so only the map this animal belongs to keeps a current
        // animal.
        SaveManager.data.currentAnimalMap2 = null;

        if (hiddenObjectType.map == GameData.Instance.map1)
            SaveManager.data.currentAnimal = hiddenObjectType;
        else
            SaveManager.data.currentAnimalMap2 = hiddenObjectType;
    
        // Disable menu help
        if(SaveManager.data.menuOpenedForFirstTime)
            SaveManager.data.menuOpenedForFirstTime = false;

        SaveManager.Save();
    }

    public void SetCompleted(bool value, RuntimeAnimatorController animatorController = null)
    {
        if (questionMark != null)
            questionMark.SetActive(!value);

        // An unfinished icon gets the given animator controller and the virtual cursor is moved
        // onto it: the icon's screen point minus half the screen size gives a position relative to
        // the centre, so point (960,540) on a 1920x1080 screen becomes (0,0).
        if(!value)
        {
            VirtualCursor.Instance.rectTransform.localPosition = RectTransformUtility.WorldToScreenPoint(ProCamera2D.Instance.GameCamera, transform.position) - new Vector2(Screen.width, Screen.height) * .5f;
            _animator.runtimeAnimatorController = animatorController;
        }
    }

    public void Deactivate()
    {
        GetComponent<Collider2D>().enabled = false;
        activated = false;
        questionMark.SetActive(false);
        interactable = false;
    }

    public void Activate()
    {
        GetComponent<Collider2D>().enabled = true;
        activated = true;
        interactable = true;
        _spriteRenderer.sprite = hiddenObjectType.menuIcon;
    }
}
