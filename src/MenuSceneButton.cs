/*
 * Provides a menu button that plays its Pressed animation and requests the load of its GameScene
 * on pointer down. SetCompleted toggles the check and exclamation marks and gives unfinished
 * scenes the passed animator controller.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

[SelectionBase]
public class MenuSceneButton : MonoBehaviour, IPointerDownHandler
{
    public GameScene gameScene;

    public Animator _animator;
    public GameObject checkMark;
    public GameObject exclamationMark;

    public void OnPointerDown(PointerEventData eventData)
    {
        _animator.Play("Pressed");

        AutoFade.LoadLevel(gameScene.sceneName, 0.3f, 0.3f, Color.black);

        // Saves only when the first-visit flag actually changes.
        if (SaveManager.data.menuOpenedForFirstTime)
        {
            SaveManager.data.menuOpenedForFirstTime = false;
            SaveManager.Save();
        }
    }

    public void SetCompleted(bool value, RuntimeAnimatorController animatorController = null)
    {
        checkMark.SetActive(value);
        exclamationMark.SetActive(!value);

        if(!value)
            _animator.runtimeAnimatorController = animatorController;
    }
}
