/*
 * Moves its object to the scene root and keeps it across scene loads so that a sound can finish
 * playing. Once a new scene has loaded and the AudioSource has stopped, it destroys the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioDestroyAfterPlayed : MonoBehaviour {

    bool inNextScene;
    AudioSource audioSource;
	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    // Update is called once per frame
    void Update () {
        if (inNextScene && !audioSource.isPlaying)
        {
            Destroy(gameObject);
        }
    }

    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        inNextScene = true;
    }

    void OnDestroy()
    {
        // Unsubscribing here keeps a destroyed object from receiving later sceneLoaded calls.
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
}
