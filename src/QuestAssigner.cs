/*
 * Clickable object that starts its quest: a click asks the quest controller to activate it. On
 * load, a question mark appears over it when its type is the current animal on either map and the
 * quest is not active yet.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[SelectionBase]
public class QuestAssigner : QuestAnimation, IPointerClickHandler
{
    public CameraPosition cameraPosition;
    public Transform questionMarkPosition;
    GameObject _questionMark;

    /// <summary>
    /// The question mark is created from the game data prefab on first access, at
    /// questionMarkPosition and parented here, then reused.
    /// </summary>
    public GameObject questionMark
    {
        get
        {
            if (_questionMark == null)
                _questionMark = Instantiate(GameController.Instance.gameData.questionMarkPrefab, questionMarkPosition.position, Quaternion.identity, transform);

            return _questionMark;
        }
    }

    [System.Serializable]
    public class TriggerEvent : UnityEvent { }
    public TriggerEvent onComplete;

    System.Collections.Generic.List<Animator> animators = new System.Collections.Generic.List<Animator>();

    protected override void Awake()
    {
        base.Awake();

        if (SaveManager.data.currentAnimal == type || SaveManager.data.currentAnimalMap2 == type)
        {
            if (!QuestController.Instance.GetQuest(type).activated)
                questionMark.SetActive(true);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        QuestController.Instance.ActivateQuest(type);
    }

    public void Disable()
    {
        // Turning off the collider stops further clicks.
        GetComponent<Collider2D>().enabled = false;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(questionMarkPosition.position, 0.3f);
    }
}
