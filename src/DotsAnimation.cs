/*
 * Gives each child a random pulse speed, target size and grow duration. The children stay at zero
 * scale until Activate tweens each one to its size, after which every child's scale pulses on a
 * sine wave. Init fills the per-child arrays once, and Awake and Activate both call it if it has
 * not run.
 */
using UnityEngine;

public class DotsAnimation : MonoBehaviour {

    Transform[] leafs;

    /// <summary>
    /// Parallel arrays with one slot per child, in the child order found when Init ran.
    /// </summary>
    float[] randSpeed, randSize, startOffset, startDuration;

    public float minSpeed = 0.8f, maxSpeed = 1.2f;
    public float minSize = 0.8f, maxSize = 1.2f;
    public float maxStartOffset = 1.5f;
    public float minDuration = 0.5f, maxDuration = 1.2f;

    public bool activated;
    public bool initialized;

	void Awake()
    {
        // If activated is already set before Init, the children keep their current scale and
        // Update starts the pulse at once.
        if(!initialized)
        {
            Init();
        }
    }

    void Init() {
        initialized = true;
        leafs = new Transform[transform.childCount];
        randSpeed = new float[transform.childCount];
        randSize = new float[transform.childCount];
        startOffset = new float[transform.childCount];
        startDuration = new float[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            leafs[i] = transform.GetChild(i);
            randSpeed[i] = Random.Range(minSpeed, maxSpeed);
            randSize[i] = Random.Range(minSize, maxSize);
            startOffset[i] = Random.value * maxStartOffset;
            startDuration[i] = Random.Range(minDuration, maxDuration);
            // start scale:
            if(!activated)
            {

                leafs[i].localScale = Vector3.zero;
            }
        }
    }

    public void Activate()
    {
        if (!initialized)
        {
            Init();
        }
        // create scale animation for every childrens:
        for (int i = 0; i < transform.childCount; i++)
        {
            leafs[i].scaleTo(startDuration[i], randSize[i]);

        }
        // No grow tween lasts longer than maxDuration, so the pulse starts once all are done.
        Invoke("ActivationCompleted", maxDuration);
    }

    /// <summary>
    /// Called by name through Invoke in Activate, so renaming this method breaks activation.
    /// </summary>
    void ActivationCompleted()
    {
        activated = true;
    }

    void Update()
    {
        if (!activated)
        {
            return;

        }
        for (int i = 0; i < transform.childCount; i++)
        {
            // The scale swings 10% either side of the chosen size. Example: randSize 1.0 and
            // randSpeed 1.2 give a scale between 0.9 and 1.1 with a period of about 5.2 seconds.
            leafs[i].localScale = Vector3.one * (randSize[i] + Mathf.Sin(Time.time * randSpeed[i]) * 0.1f * randSize[i]);
        }
    }
}
