/*
 * Points the player at a hidden object. Activate starts the marker at the camera's x/y position
 * and sets a speed so it reaches the target in about movementDuration seconds. Update glides it
 * there and then slowly shrinks its graphics, and the marker switches itself off once the target's
 * saved state is FOUND.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class HelpMarker : MonoBehaviour
{
    HiddenObject targetObject;
    public SpriteRenderer graphics;
    public float movementDuration;
    float movementSpeed;

    void Update()
    {
        if (targetObject == null) return;

        if (targetObject.GetState() == HiddenObjectState.FOUND)
        {
            Deactivate();
            return;
        }

        if (Vector2.Distance(transform.position, targetObject.transform.position) > 0.05f)
        {
            transform.position = Vector2.MoveTowards(transform.position, targetObject.transform.position, Time.deltaTime * movementSpeed);
        }
        else
        {
            if (graphics.transform.localScale.x > 0.3f)
                graphics.transform.localScale = Vector3.one * (graphics.transform.localScale.x - Time.deltaTime * 0.1f);
        }
    }

    public void Activate(HiddenObject targetObject)
    {
        this.targetObject = targetObject;

        transform.position = (Vector2)ProCamera2D.Instance.transform.position;

        // Speed is distance over duration, so a target 10 units away with movementDuration 2 gives
        // 5 units per second.
        movementSpeed = Vector2.Distance(transform.position, targetObject.transform.position) / movementDuration;

        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        targetObject = null;
        gameObject.SetActive(false);
    }
}
