/*
 * Shows a quest bubble with an icon and text for one HiddenObjectType. It starts invisible and
 * unclickable. Show fades in the bubble, icon and text one after another, or all at once. Complete
 * reveals the OK button, and a click after that fades everything out and reports the confirmation
 * to QuestController. Clicks before Complete do nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class QuestLabel : MonoBehaviour, IPointerClickHandler
{
    public HiddenObjectType type;
    public SpriteRenderer bubbleRenderer;
    public SpriteRenderer iconRenderer;
    public SpriteRenderer okButtonRenderer;
    public TextMesh textMesh;

    bool complete;
    Collider2D collider;

    void Awake()
    {
        iconRenderer.sprite = type.questLabelIcon;

        // Cached for Show and the coroutines; the collider stays off until Show, so a hidden label
        // cannot be clicked.
        collider = GetComponent<Collider2D>();
        collider.enabled = false;

        // Each part keeps its colour but its alpha is set to zero, so the fade-in only has to
        // raise alpha.
        Color c = bubbleRenderer.color;
        c.a = 0;
        bubbleRenderer.color = c;

        c = iconRenderer.color;
        c.a = 0;
        iconRenderer.color = c;

        c = textMesh.color;
        c.a = 0;
        textMesh.color = c;

        okButtonRenderer.gameObject.SetActive(false);

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // complete is never reset, so only the collider being turned off stops a second
        // confirmation.
        if (complete)
        {
            Hide();

            QuestController.Instance.QuestCompletedAndConfirmed(type);

            GetComponent<Collider2D>().enabled = false;
        }
    }

    public void UpdateLabel(string text)
    {
        textMesh.text = text;
    }

    public void Show(bool forceInstantly = false)
    {
        collider.enabled = true;

        // forceInstantly sets all three alphas to 1 at once; otherwise ShowCoroutine fades them in
        // one after another, about 1.5 seconds in total.
        if (forceInstantly)
        {
            Color c = bubbleRenderer.color;
            c.a = 1;
            bubbleRenderer.color = c;

            c = iconRenderer.color;
            c.a = 1;
            iconRenderer.color = c;

            c = textMesh.color;
            c.a = 1;
            textMesh.color = c;
        }
        else
            StartCoroutine(ShowCoroutine());
    }

    public void Complete()
    {
        complete = true;
        okButtonRenderer.gameObject.SetActive(true);
    }


    void Hide()
    {
        StartCoroutine(HideCoroutine());
    }

    /// <summary>
    /// Runs three fades of 0.5 s each: bubble, then icon, then text. Clamping elapsed to duration
    /// makes the equality check exact, so each loop ends on a frame with alpha exactly 1.
    /// </summary>
    IEnumerator ShowCoroutine()
    {
        collider.enabled = true;

        float elapsed = 0;
        float duration = .5f;

        while (true)
        {
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            Color c = bubbleRenderer.color;
            c.a = Mathf.Lerp(0, 1, elapsed / duration);
            bubbleRenderer.color = c;

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }

        elapsed = 0;

        while (true)
        {
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            Color c = iconRenderer.color;
            c.a = Mathf.Lerp(0, 1, elapsed / duration);
            iconRenderer.color = c;

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }

        elapsed = 0;

        while (true)
        {
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            Color c = textMesh.color;
            c.a = Mathf.Lerp(0, 1, elapsed / duration);
            textMesh.color = c;

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }
    }
    /// <summary>
    /// Fades all four parts together over 0.3 s. The Lerp starts at 1 whatever the current alpha
    /// is, and the collider goes off before the first frame.
    /// </summary>
    IEnumerator HideCoroutine()
    {
        collider.enabled = false;

        float elapsed = 0;
        float duration = .3f;

        while (true)
        {
            elapsed = Mathf.Clamp(elapsed + Time.deltaTime, 0, duration);

            Color c = bubbleRenderer.color;
            c.a = Mathf.Lerp(1, 0, elapsed / duration);
            bubbleRenderer.color = c;

            c = iconRenderer.color;
            c.a = Mathf.Lerp(1, 0, elapsed / duration);
            iconRenderer.color = c;

            c = textMesh.color;
            c.a = Mathf.Lerp(1, 0, elapsed / duration);
            textMesh.color = c;

            c = okButtonRenderer.color;
            c.a = Mathf.Lerp(1, 0, elapsed / duration);
            okButtonRenderer.color = c;

            if (elapsed == duration)
                break;

            yield return new WaitForEndOfFrame();
        }
    }
}
