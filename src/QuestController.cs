/*
 * Keeps one Quest record per hidden object type and drives each quest from lock state to
 * completion. Awake registers the scene's labels, quest animations and assigners. Init, run once
 * from Start, attaches the hidden objects, works out which quests are unlocked, and either
 * restores each quest from saved object states or picks a fresh random half to show. A click on an
 * assigner reaches ActivateQuest and a click on a hidden object reaches ObjectFound; when the
 * count reaches the total, QuestCompleted marks the label, while QuestCompletedAndConfirmed does
 * the saving, animation and scene completion.
 */
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UnityEngine;

public class QuestController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; other classes reach the controller through it.
    /// </summary>
    public static QuestController Instance;

    public bool webGlDemo;

    public AudioPlayRandom foundAudio;
    public AudioSource foundAudioAll;
    public AudioSource audioQuestCompleted;
    public AudioSource audioQuestActivated;

    /// <summary>
    /// Filled on demand by GetQuest, so any type asked about gets a record, even before Init.
    /// </summary>
    List<Quest> quests = new List<Quest>();

    QuestAssigner[] questAssigners;

    bool initialized;

    void Awake()
    {
        // A second instance destroys its object and leaves Instance to the first.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // Labels and animations are registered here so the Quest records already hold them when
        // Init runs from Start.
        QuestLabel[] questLabels = FindObjectsOfType<QuestLabel>();
        for (int i = 0; i < questLabels.Length; i++)
        {
            AssignLabel(questLabels[i]);
        }

        QuestAnimation[] questAnimations = FindObjectsOfType<QuestAnimation>();
        for (int i = 0; i < questAnimations.Length; i++)
        {
            if (questAnimations[i] != null)
                AssignAnimator(questAnimations[i], questAnimations[i].type);

        }

        questAssigners = FindObjectsOfType<QuestAssigner>();
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Init is public and also runs from Start, so the flag keeps a second call from attaching
        // objects twice.
        if (initialized) return;

        initialized = true;

        // FindObjectsOfType returns only active objects, so this single scan must come before the
        // loop below deactivates every matched one.
        var allHiddenObjects = FindObjectsOfType<HiddenObject>();

        for (int i = 0; i < quests.Count; i++)
        {
            for (int e = 0; e < allHiddenObjects.Length; e++)
            {
                if (allHiddenObjects[e].type == quests[i].type)
                {
                    quests[i].hiddenObjects.Add(allHiddenObjects[e]);
                    allHiddenObjects[e].gameObject.SetActive(false);
                }
            }

            // A quest is unlocked when some level, walked in order up to and including the current
            // one, unlocks its type. With levels A, B, C and current B, the animals of A and B
            // count and C's does not. Because the unlock check comes before the break, the current
            // level's own animal counts.
            quests[i].unlocked = false;

            for (int e = 0; e < GameController.Instance.gameData.map1.levels.Count; e++)
            {
                if (GameController.Instance.gameData.map1.levels[e].unlockedAnimal == quests[i].type)
                {
                    quests[i].unlocked = true;
                    break;
                }

                if (GameController.Instance.gameData.map1.levels[e] == GameController.Instance.currentLevel)
                {
                    break;
                }
            }

            // The second map is walked the same way, so unlocking on either map is enough.
            for (int e = 0; e < GameController.Instance.gameData.map2.levels.Count; e++)
            {
                if (GameController.Instance.gameData.map2.levels[e].unlockedAnimal == quests[i].type)
                {
                    quests[i].unlocked = true;
                    break;
                }

                if (GameController.Instance.gameData.map2.levels[e] == GameController.Instance.currentLevelMap2)
                {
                    break;
                }

            }
        }

        for (int i = 0; i < quests.Count; i++)
        {
            // Locked quests are skipped unless test mode is on.
            if (!quests[i].unlocked && !GameController.Instance.testMode) continue;

            // Any saved entry for the type means the quest was set up on an earlier load, so its
            // objects are restored; the web demo always builds a fresh set.
            if (SaveManager.data.ContainsHiddenObjectFound(quests[i].type) && !webGlDemo)
            {
                // Only a started quest for a current animal is reactivated, using the forced,
                // silent animation triggers.
                if (SaveManager.data.questsStarted.Contains(quests[i].type))
                {
                    if (quests[i].type == SaveManager.data.currentAnimal || quests[i].type == SaveManager.data.currentAnimalMap2)
                        ActivateQuest(quests[i].type, true);
                }

                // just little security
                if (quests[i].type != SaveManager.data.currentAnimal && quests[i].type != SaveManager.data.currentAnimalMap2)
                {
                    // A non-current quest's assigner stops taking clicks. A completed one is put
                    // straight into its final animation state and its onComplete is fired.
                    DisableQuest(quests[i].type);
                    if (SaveManager.data.completedAnimals.Contains(quests[i].type) || SaveManager.data.completedAnimalsMap2.Contains(quests[i].type))
                    {
                        for (int e = 0; e < quests[i].questAnimations.Count; e++)
                        {
                            quests[i].questAnimations[e].SetTrigger("questCompletedForce");
                        }
                        GetQuestAssigner(quests[i].type).onComplete.Invoke();
                    }
                }


                // Removals are collected first so the list is not changed while it is being
                // walked.
                List<HiddenObject> objectsToRemove = new List<HiddenObject>();
                List<HiddenObject> foundObjects = new List<HiddenObject>();

                for (int e = 0; e < quests[i].hiddenObjects.Count; e++)
                {
                    // DEACTIVATED objects leave the list, which lowers totalCount; ACTIVATED ones
                    // are shown again; FOUND ones stay hidden but remain in the list. An object
                    // with no entry gets NONE, stays in the list and stays hidden.
                    switch (SaveManager.data.GetHiddenObjectFoundState(quests[i].type, quests[i].hiddenObjects[e].index))
                    {
                        case HiddenObjectState.DEACTIVATED:
                            objectsToRemove.Add(quests[i].hiddenObjects[e]);
                            break;
                        case HiddenObjectState.ACTIVATED:
                            quests[i].hiddenObjects[e].gameObject.SetActive(true);
                            break;
                        case HiddenObjectState.FOUND:
                            foundObjects.Add(quests[i].hiddenObjects[e]);
                            break;
                    }
                }

                for (int e = 0; e < objectsToRemove.Count; e++)
                {
                    quests[i].hiddenObjects.Remove(objectsToRemove[e]);
                }

                for (int e = 0; e < foundObjects.Count; e++)
                {
                    // Replaying found objects rebuilds foundCount, but ObjectFound counts them
                    // only when the quest is already activated, as the reactivation above does for
                    // a started current quest.
                    ObjectFound(foundObjects[e], true);
                }
            }
            else
            {
                //for animals that have not been completed
                if (quests[i].type != SaveManager.data.currentAnimal && quests[i].type != SaveManager.data.currentAnimalMap2)
                {
                    DisableQuest(quests[i].type);
                    if (SaveManager.data.completedAnimals.Contains(quests[i].type) || SaveManager.data.completedAnimalsMap2.Contains(quests[i].type))
                    {
                        for (int e = 0; e < quests[i].questAnimations.Count; e++)
                        {
                            quests[i].questAnimations[e].SetTrigger("questCompletedForce");
                        }
                        GetQuestAssigner(quests[i].type).onComplete.Invoke();
                    }
                }

                //SAVE ALL OBJECTS AS DEACTIVATED
                if (!webGlDemo)
                {
                    // Every object is first saved as DEACTIVATED. The kept ones are overwritten
                    // with ACTIVATED below, so the dropped ones are removed on the next load.
                    for (int e = 0; e < quests[i].hiddenObjects.Count; e++)
                    {
                        SaveManager.data.HiddenObjectsFoundUpdate(quests[i].hiddenObjects[e].index, quests[i].type, HiddenObjectState.DEACTIVATED);
                    }
                }

                quests[i].hiddenObjects.Shuffle();

                // Objects are dropped unless test mode and testShowAllHiddenObjects are both on.
                // The first floor(n/2) entries go, so 7 objects leave 4 and a total of 4.
                if (!GameController.Instance.testShowAllHiddenObjects || !GameController.Instance.testMode)
                {
                    // FIND HALF AND REMOVE
                    if (!webGlDemo)
                        quests[i].hiddenObjects.RemoveRange(0, Mathf.FloorToInt(quests[i].hiddenObjects.Count * 0.5f));
                }

                for (int e = 0; e < quests[i].hiddenObjects.Count; e++)
                {
                    quests[i].hiddenObjects[e].gameObject.SetActive(true);

                    // UPDATE SAVE WITH ACTIVATED
                    if (!webGlDemo)
                        SaveManager.data.HiddenObjectsFoundUpdate(quests[i].hiddenObjects[e].index, quests[i].type, HiddenObjectState.ACTIVATED);
                }
            }

            // The label is refreshed for every processed quest, whether restored or new.
            UpdateLabel(quests[i]);
        }

        // One save covers every state change made above.
        SaveManager.Save();
    }

    public Quest GetQuest(HiddenObjectType type)
    {
        // A null type logs a warning and returns null instead of creating a record.
        if (type == null)
        {
            Debug.LogWarning("Trying to get null quest");
            return null;
        }

        for (int i = 0; i < quests.Count; i++)
        {
            if (quests[i].type != type) continue;

            return quests[i];
        }

        Quest newQuest = new Quest(type);
        quests.Add(newQuest);
        return newQuest;
    }

    public QuestAssigner GetQuestAssigner(HiddenObjectType type)
    {
        for (int i = 0; i < questAssigners.Length; i++)
        {
            if (questAssigners[i].type != type) continue;

            return questAssigners[i];
        }

        // Returns null when no assigner in the scene has the type.
        return null;
    }

    public void DisableQuest(HiddenObjectType type)
    {
        var questAssigner = GetQuestAssigner(type);
        questAssigner.Disable();
    }

    public void ActivateQuest(HiddenObjectType type, bool forceInstantly = false)
    {
        var quest = GetQuest(type);

        // An already active quest returns at once, so repeat clicks do nothing.
        if (quest.activated) return;

        var questAssigner = GetQuestAssigner(type);

        questAssigner.questionMark.gameObject.SetActive(false);

        quest.activated = true;
        quest.questLabel.Show(forceInstantly);
        UpdateLabel(quest);

        // The on-screen counter and help appear only for the current animal of either map.
        if (SaveManager.data.currentAnimal == type || SaveManager.data.currentAnimalMap2 == type)
        {
            UIController.instance.ShowCounterAndHelp();
        }

        // Only the first activation plays the activation sound, records the type in questsStarted
        // and saves; restores find the type there and stay silent.
        if (!SaveManager.data.questsStarted.Contains(type))
        {
            audioQuestActivated.Play();
            SaveManager.data.questsStarted.Add(type);
            SaveManager.Save();
        }

        for (int i = 0; i < quest.questAnimations.Count; i++)
        {
            if (!forceInstantly)
            {
                quest.questAnimations[i].PlayAudioAssigned();
                quest.questAnimations[i].SetTrigger("questAssigned");
            }
            else
            {
                quest.questAnimations[i].SetTrigger("questAssignedForce");
            }
        }
    }

    public bool ObjectFound(HiddenObject hiddenObject, bool forceInstantly = false)
    {
        Quest quest = GetQuest(hiddenObject.type);

        // A find for an inactive quest is rejected, and HiddenObject then keeps its collider and
        // skips the animation.
        if (!quest.activated) return false;

        quest.foundCount++;

        UpdateLabel(quest);

        SaveManager.SaveObjectFound(hiddenObject.type, hiddenObject.index);

        // With 4 objects in the list, the fourth accepted find reaches totalCount and completes
        // the quest instead of playing a find sound.
        if (quest.foundCount >= quest.totalCount)
        {
            QuestCompleted(quest);
        }
        else
        {
            if (!forceInstantly)
                foundAudio.PlayRandom();
        }

        return true;
    }

    /// <summary>
    /// Only marks the label, plays the all-found sound and hides help; the saved progress changes
    /// wait for QuestCompletedAndConfirmed.
    /// </summary>
    void QuestCompleted(Quest quest)
    {
        quest.questLabel.Complete();

        foundAudioAll.Play();

        UIController.instance.HideHelp();
    }

    public void QuestCompletedAndConfirmed(HiddenObjectType type)
    {
        Quest quest = GetQuest(type);

        for (int i = 0; i < quest.questAnimations.Count; i++)
        {
            quest.questAnimations[i].SetTrigger("questCompleted");
            quest.questAnimations[i].PlayAudioCompleted();
        }

        quest.completed = true;

        GetQuestAssigner(quest.type).onComplete.Invoke();

        UIController.instance.HideCounterAndHelp();

        audioQuestCompleted.Play(); // general quest completed sound

        // Clearing the saved object states and the started entry means a later load sees no
        // entries and takes the fresh-setup path. For a completed animal that is not current, that
        // path disables the quest and forces its final animation.
        SaveManager.data.DeleteHiddenObjectsFoundType(type);
        SaveManager.data.questsStarted.Remove(type);
        SaveManager.AnimalCompleted(GameController.Instance.gameData, type);
        SaveManager.Save();

        SceneCompleted();
    }

    public void SceneCompleted()
    {
        UIController.instance.SceneCompleted(true);
    }

    public void AssignAnimator(QuestAnimation animatorToAssign, HiddenObjectType type)
    {
        Quest quest = GetQuest(type);

        // The same animation is never added twice to a quest.
        if (quest.questAnimations.Contains(animatorToAssign)) return;

        quest.questAnimations.Add(animatorToAssign);
    }

    public void AssignLabel(QuestLabel label)
    {
        Quest quest = GetQuest(label.type);
        // A later label for the same type replaces the earlier one.
        quest.questLabel = label;
    }

    void UpdateLabel(Quest quest)
    {
        // Shows found over total, such as 3/4.
        quest.questLabel.UpdateLabel(quest.foundCount + "/" + quest.totalCount);

        if (SaveManager.data.currentAnimal == quest.type || SaveManager.data.currentAnimalMap2 == quest.type)
        {
            UIController.instance.UpdateCounter(quest.foundCount + "/" + quest.totalCount, quest.type.counterIcon);
        }
    }
}

[System.Serializable]
public class Quest
{
    public HiddenObjectType type;
    public bool unlocked;

    public int totalCount
    {
        get
        {
            return hiddenObjects.Count;
        }
    }
    [HideInInspector] public int foundCount;
    [HideInInspector] public bool completed;
    [HideInInspector] public bool activated;

    [HideInInspector] public QuestLabel questLabel;
    public List<HiddenObject> hiddenObjects = new List<HiddenObject>();
    [HideInInspector] public List<QuestAnimation> questAnimations = new List<QuestAnimation>();

    public Quest(HiddenObjectType type)
    {
        this.type = type;
    }
}
