/*
 * Plays clips from a list in shuffled order, either on demand through PlayRandom or, with
 * useRandomTime, from a coroutine. The coroutine waits a random time between minTime and maxTime
 * before each clip. Awake gives every clip its own child AudioSource that copies settings from
 * this component's AudioSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Utils;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayRandom : MonoBehaviour
{

    AudioSource audioSource;
    public bool useRandomTime;
    public List<AudioClip> audioClips = new List<AudioClip>();
    private List<AudioSource> audioSources = new List<AudioSource>();
    public float minTime = 2f;
    public float maxTime = 4f;
    /// <summary>
    /// Index of the next source to play; -1 means no pass through the list has started yet.
    /// </summary>
    private int lastListIndex = -1;
    // Use this for initialization
    void Awake()
    {
        // prepare audio sources for each clip
        audioSource = GetComponent<AudioSource>();
        for (var i = 0; i < audioClips.Count; i++)
        {
            var go = new GameObject("audio - " + audioClips[i].name);
            go.transform.SetParent(transform);
            var aSource = go.AddComponent<AudioSource>();
            // In its Start, this component moves the clip object to the scene root and keeps it
            // across scene loads.
            go.AddComponent<AudioDestroyAfterPlayed>();

            aSource.clip = audioClips[i];
            aSource.playOnAwake = audioSource.playOnAwake;
            aSource.spatialBlend = audioSource.spatialBlend;
            aSource.outputAudioMixerGroup = audioSource.outputAudioMixerGroup;

            audioSources.Add(aSource);
        }

        if (useRandomTime)
        {
            Assets.Scripts.Utils.Utils.Shuffle(audioSources);
            StartCoroutine(RandomCoroutine());
        }
    }

    public void PlayRandom()
    {
        // A new pass starts on first use or after every source has played once. With more than two
        // sources, the list is reshuffled until the last source played is not first, so no clip
        // plays twice in a row between passes. Example: if A, B, C just played, lastListIndex is
        // 3, so C is kept out of position 0. With two or fewer sources the order is not reshuffled
        // after the first pass.
        if (lastListIndex == -1 || lastListIndex >= audioSources.Count)
        {
            if (lastListIndex == -1)
            {
                Utils.Shuffle(audioSources);
            }

            if (audioSources.Count > 2 && lastListIndex != -1)
            {
                var lastPlayedClip = audioSources[lastListIndex - 1];
                while (true)
                {
                    Utils.Shuffle(audioSources);
                    if (lastPlayedClip != audioSources[0])
                    {
                        break;
                    }
                }
            }
            lastListIndex = 0;
        }
        audioSources[lastListIndex++].Play();
    }

    IEnumerator RandomCoroutine()
    {
        while (true)
        {
            var time = Random.Range(minTime, maxTime);
            yield return new WaitForSeconds(time);
            PlayRandom();
        }
    }
}
