/*
 * Base for scene objects tied to a quest type: it plays quest animator triggers and the quest
 * assigned or completed sounds, and hides itself at start when the quest is not unlocked.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Com.LuisPedroFonseca.ProCamera2D.Shakes;
using UnityEngine;
using UnityEngine.Audio;

public class QuestAnimation : MonoBehaviour
{
    public HiddenObjectType type;
    bool unlocked;

    public AudioClip audioQuestAssigned;
    public AudioClip audioQuestCompleted;
    [Range(0, 1)] public float questAssignedVolume = 1f;
    [Range(0, 1)] public float questCompletedVolume = 1f;
    AudioSource audioSource;

    Animator animator;

    protected virtual void Awake()
    {
        // An AudioSource is added only when a clip is set, and it is routed to the first mixer
        // group found for Animations. The Play methods check their clip first, and a non-null clip
        // means this source exists.
        if (audioQuestAssigned != null || audioQuestCompleted != null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = AudioAtmosphere.GetMixer().FindMatchingGroups("Animations")[0];
            audioSource.playOnAwake = false;
        }

        animator = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
        if (!QuestController.Instance.GetQuest(type).unlocked)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    public void SetTrigger(string name)
    {
        // Does nothing when the object has no Animator.
        if (animator == null) return;

        animator.SetTrigger(name);
    }

    public void PlayAudioAssigned()
    {
        if (audioQuestAssigned == null) return;

        audioSource.clip = audioQuestAssigned;
        audioSource.volume = questAssignedVolume;
        audioSource.Play();
    }

    public void PlayAudioCompleted()
    {
        if (audioQuestCompleted == null) return;

        audioSource.clip = audioQuestCompleted;
        audioSource.volume = questCompletedVolume;
        audioSource.Play();
    }
}
