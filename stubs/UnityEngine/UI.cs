// Stand-in for the Unity engine (not the engine itself): UnityEngine.UI, .EventSystems and .Events.
// Text and Image keep their values (Image fades its alpha over time), a Button invokes onClick
// when clicked while interactable, and UnityEvent calls its listeners. Pointer events reach the
// handlers through Headless.Click.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour { }

    /// <summary>The mouse and keyboard input module; clicks come from the host here.</summary>
    public class StandaloneInputModule : UIBehaviour { }
}

namespace UnityEngine.UI
{
    public class Text : UIBehaviour
    {
        public string text;
    }

    public class Image : UIBehaviour
    {
        float fromAlpha, toAlpha, fadeTime, fadeDuration;

        public Sprite sprite;

        /// <summary>The alpha that CrossFadeAlpha drives.</summary>
        public float alpha { get; private set; } = 1f;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fromAlpha = this.alpha;
            toAlpha = alpha;
            fadeTime = 0f;
            fadeDuration = duration;
            if (duration <= 0f) this.alpha = alpha;
        }

        void Update()
        {
            if (fadeTime >= fadeDuration) return;
            fadeTime += Time.deltaTime;
            alpha = Mathf.Lerp(fromAlpha, toAlpha, fadeTime / fadeDuration);
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable = true;

        public Animator animator { get { return GetComponent<Animator>(); } }

        public Image image { get { return GetComponent<Image>(); } }

        /// <summary>Unity changes the selection state here; nothing is drawn, so nothing changes.</summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }
}
