/*
 * Plays one looping background clip at a time through a single persistent object and crossfades to
 * a new clip over three seconds. The static instance is created on first use, survives scene loads
 * and sends its sound to the mixer's Atmosphere group. Play starts CrossFade, which turns the
 * current source into the old one and builds a fresh source for the new clip. CrossFade then ramps
 * both volumes in opposite directions and finally destroys the old source.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioAtmosphere : MonoBehaviour
{
    private const float fadeDuration = 3f;
    static AudioAtmosphere _instance;

    AudioMixer mixer;

    AudioSource _currentAudioSource;
    AudioSource oldSource;

    Coroutine crossFadeCoroutine;

    static AudioAtmosphere instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("AudioAtmosphere").AddComponent<AudioAtmosphere>();
                // The mixer loaded here must contain an Atmosphere group, because
                // currentAudioSource takes the first group it finds.
                _instance.mixer = Resources.Load("MasterMixer") as AudioMixer;
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Builds a new source when none exists. It starts silent so that a crossfade can raise its
    /// volume. Setting _currentAudioSource to null makes the next read build a fresh source.
    /// </summary>
    AudioSource currentAudioSource
    {
        get
        {
            if (_currentAudioSource == null)
            {
                var go = new GameObject("AudioAtmosphereSource");
                go.transform.SetParent(transform);
                _currentAudioSource = go.AddComponent<AudioSource>();
                _currentAudioSource.playOnAwake = false;
                _currentAudioSource.loop = true;
                // non spatial
                _currentAudioSource.spatialBlend = 0f;
                _currentAudioSource.volume = 0f;
                // output to default audio mixer group atmosphere
                _currentAudioSource.outputAudioMixerGroup = mixer.FindMatchingGroups("Atmosphere")[0];
            }

            return _currentAudioSource;
        }
    }


    public static void Play(AudioClip clip, float startTime = 0f, bool restartIfPlaying = false)
    {
        // skip if clip is already playing
        if (clip == instance.currentAudioSource.clip && !restartIfPlaying)
        {
            return;
        }

        // A crossfade in progress is cut short. Its fading-out source is destroyed at once, and
        // its half-faded new source becomes the old source for the next fade.
        if (instance.crossFadeCoroutine != null)
        {
            // destroy interrupted crossfade
            if (instance.oldSource != null)
            {
                Destroy(instance.oldSource.gameObject);
            }
            // Stopping the running CrossFade keeps it from later destroying the source it was
            // holding.
            instance.StopAllCoroutines();
        }

        instance.crossFadeCoroutine = instance.StartCoroutine(instance.CrossFade(clip, startTime));
    }

    void OnDestroy()
    {
        _instance = null;
    }

    IEnumerator CrossFade(AudioClip newClip, float startTime = 0f)
    {
        oldSource = currentAudioSource;
        _currentAudioSource = null;

        currentAudioSource.clip = newClip;
        currentAudioSource.time = startTime;
        currentAudioSource.Play();

        var timeElapsed = 0f;
        // Example at 30 fps, where deltaTime is about 0.033: after 45 frames timeElapsed is 1.5
        // and both volumes are 0.5. The clamp makes the last step land exactly on 3, leaving the
        // old source at 0 and the new one at 1.
        while (timeElapsed < fadeDuration)
        {
            yield return new WaitForEndOfFrame();
            timeElapsed = Mathf.Clamp(timeElapsed + Time.deltaTime, 0f, fadeDuration);
            oldSource.volume = 1f - (timeElapsed / fadeDuration);
            currentAudioSource.volume = timeElapsed / fadeDuration;
        }

        Destroy(oldSource.gameObject);
        oldSource = null;
        crossFadeCoroutine = null;
    }

    /// <summary>
    /// Reading this on first use creates the silent source if it does not exist yet.
    /// </summary>
    public static float GetCurrentTime()
    {
        return instance.currentAudioSource.time;
    }

    public static AudioMixer GetMixer()
    {
        return instance.mixer;
    }
}
