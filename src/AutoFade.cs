using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades out to a colour, loads the level and fades back in. The object is kept across scene
/// loads; while a fade runs, further calls are ignored.
/// </summary>
public class AutoFade : MonoBehaviour
{
    static AutoFade instance;

    public Color color;
    public float alpha;

    bool fading;

    public static bool Fading
    {
        get { return instance != null && instance.fading; }
    }

    public static void LoadLevel(string level, float fadeOutTime, float fadeInTime, Color color)
    {
        if (Fading) return;

        if (instance == null)
        {
            instance = new GameObject("AutoFade").AddComponent<AutoFade>();
            DontDestroyOnLoad(instance.gameObject);
        }

        instance.fading = true;
        instance.color = color;
        instance.StartCoroutine(instance.Fade(level, fadeOutTime, fadeInTime));
    }

    IEnumerator Fade(string level, float fadeOutTime, float fadeInTime)
    {
        float elapsed = 0;
        while (elapsed < fadeOutTime)
        {
            yield return null;
            elapsed += Time.deltaTime;
            alpha = Mathf.Clamp01(elapsed / fadeOutTime);
        }

        SceneManager.LoadScene(level);

        elapsed = 0;
        while (elapsed < fadeInTime)
        {
            yield return null;
            elapsed += Time.deltaTime;
            alpha = 1f - Mathf.Clamp01(elapsed / fadeInTime);
        }

        alpha = 0;
        fading = false;
    }
}
