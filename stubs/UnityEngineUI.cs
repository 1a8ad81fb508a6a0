/*
 * Stand-in for UnityEngine.UI and UnityEngine.Events: the UI components the game's scripts use, with
 * events that really fire. A click (Click) on a button or toggle that is not interactable or not
 * active does nothing, as in Unity. The event system keeps the control last pressed; a press on
 * the play area clears it.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> calls = new List<Action>();
        public void AddListener(Action a) => calls.Add(a);
        public void Invoke() { foreach (var a in calls.ToArray()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> calls = new List<Action<T>>();
        public void AddListener(Action<T> a) => calls.Add(a);
        public void Invoke(T v) { foreach (var a in calls.ToArray()) a(v); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        void OnEnable() => current = this;
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
                currentSelectedGameObject = null;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour { public Color color = Color.white; }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>What a player's tap does; false when the control can't take it.</summary>
        public bool Click()
        {
            if (!interactable || !enabled || !gameObject.activeInHierarchy) return false;
            EventSystems.EventSystem.current?.SetSelectedGameObject(gameObject);
            OnClick();
            return true;
        }
        protected virtual void OnClick() { }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        protected override void OnClick() => onClick.Invoke();
    }

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        protected override void OnClick() => isOn = !isOn;
    }

    public class Scrollbar : MonoBehaviour { public float value; }
}
