/*
 * Makes a scene object findable by click. Found asks the quest controller to count it, and only if
 * the controller accepts does it disable the collider, so the object cannot be counted twice, and
 * play a two-second scale-up and fade before deactivating. Its saved state is looked up by its
 * type and index.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Collider2D))]
[SelectionBase]
public class HiddenObject : UIBehaviour, IPointerClickHandler
{
    public HiddenObjectType type;
    public int index;

    public void OnPointerClick(PointerEventData eventData)
    {
        Found();
    }

    public void Found()
    {
        if (!QuestController.Instance.ObjectFound(this)) return;

        GetComponent<Collider2D>().enabled = false;

        StartCoroutine(FoundCoroutine());
    }

    IEnumerator FoundCoroutine()
    {
        float elapsed = 0;
        float duration = 2f;

        var sprites = GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].sortingLayerName = "UI";
        }

        while (true)
        {
            // Clamping lets elapsed reach duration exactly, so the equality check ends the loop.
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0f, duration);

            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3f, UIController.instance.foundAnimationCurve.Evaluate(elapsed / duration));

            if (elapsed > 1f)
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    Color tempColor = sprites[i].color;
                    // Alpha runs from 1 at one second to 0 at two; at 1.5 seconds it is 0.5.
                    tempColor.a = 1f - ((elapsed - 1f) / (duration - 1f));
                    sprites[i].color = tempColor;
                }
            }

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }

        gameObject.SetActive(false);
    }

    public HiddenObjectState GetState()
    {
        return SaveManager.data.GetHiddenObjectFoundState(type, index);
    }
}
