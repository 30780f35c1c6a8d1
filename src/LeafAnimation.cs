/*
 * Sways every child of this object around its z axis, each with its own random speed, amplitude
 * scale and phase picked once in Awake, and stops the swaying while the renderer is off screen by
 * disabling the component.
 */
using UnityEngine;

public class LeafAnimation : MonoBehaviour
{
    public float minSpeed = 0.8f;
    public float maxSpeed = 1.2f;
    public float minSize = 0.8f;
    public float maxSize = 1.2f;

    Transform[] leafs;
    float[] randSpeed, randSize, startRotation, startOffset;
    float time;

    void Awake()
    {
        leafs = new Transform[transform.childCount];
        randSpeed = new float[transform.childCount];
        randSize = new float[transform.childCount];
        startRotation = new float[transform.childCount];
        startOffset = new float[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        { 
            leafs[i] = transform.GetChild(i);        
            randSpeed[i] = Random.Range(minSpeed, maxSpeed);
            randSize[i] = Random.Range(minSize, maxSize);
            startRotation[i] = leafs[i].localRotation.eulerAngles.z;
            // A random phase in radians across one full sine period, so neighbouring leaves do not
            // swing in step.
            startOffset[i] = Random.Range(0f, Mathf.PI * 2);
        }
    }

    void Update()
    {
        time += Time.deltaTime;

        for (int i = 0; i < transform.childCount; i++)
        { 
            // The angle swings around the starting z rotation by up to 10 degrees times randSize;
            // for example, randSize 1.2 gives plus or minus 12 degrees.
            leafs[i].localRotation = Quaternion.Euler(0, 0, startRotation[i] + Mathf.Sin((time * randSpeed[i]) + startOffset[i]) * 10.0f * randSize[i]);
        }
    }

    void OnBecameVisible() {
        this.enabled = true;
    }

    void OnBecameInvisible() {
        this.enabled = false;
    }

}
