// Stand-in for the Unity engine and for TextMeshPro: not the real thing. UnityEvent, the UI InputField and TextMeshPro (text state only).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners are kept as delegates; Instantiate points those on cloned objects at the clones.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        internal UnityEventBase Remapped(Func<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in listeners)
                copy.listeners.Add(d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), map(d.Target), d.Method));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// Only listeners added through AddListener are called. Unity's UnityEvent also calls the
        /// persistent listeners set up in the Inspector, and this stub keeps none.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>While focused, takes the host's typed characters (Input.inputString; '\b' erases) through onValidateInput.</summary>
    public class InputField : Behaviour
    {
        public enum ContentType { Standard }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }

        string value = "";
        [NonSerialized] bool focused;
        public ContentType contentType;
        public OnValidateInput onValidateInput;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int caretPosition;
        public bool isFocused { get { return focused; } }

        public string text
        {
            get { return value; }
            set
            {
                value = value ?? "";
                if (value == this.value) return;
                this.value = value;
                caretPosition = Mathf.Clamp(caretPosition, 0, value.Length);
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Focus is taken at once, so the very next Tick already reads typed characters. Unity's
        /// InputField only activates on its next update.
        /// </summary>
        public void ActivateInputField() { focused = true; }
        public void Select() { focused = true; }
        public void MoveTextEnd(bool shift) { caretPosition = value.Length; }

        internal override void Tick()
        {
            if (!focused) return;
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    if (caretPosition == 0) continue;
                    caretPosition--;
                    text = value.Remove(caretPosition, 1);
                    continue;
                }
                char added = onValidateInput == null ? c : onValidateInput(value, caretPosition, c);
                if (added == '\0') continue;
                string next = value.Insert(caretPosition, added.ToString());
                caretPosition++;
                text = next;
            }
        }
    }
}

namespace TMPro
{
    using UnityEngine;

    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public struct TMP_CharacterInfo
    {
        public Vector3 bottomLeft, bottomRight;
        public float origin;
    }
    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
    }

    /// <summary>Keeps the text and its settings; lays characters out on one line, each fontSize/20 wide, for bounds and caret positions.</summary>
    public class TextMeshPro : Behaviour
    {
        /// <summary>
        /// A plain field with no setter logic, so textInfo.characterInfo changes only when
        /// ForceMeshUpdate is called. TextMeshPro also rebuilds it on its next update after the
        /// text changes.
        /// </summary>
        public string text = "";
        public float fontSize = 36, characterSpacing, lineSpacing;
        public TextAlignmentOptions alignment = TextAlignmentOptions.Center;
        public bool enableWordWrapping = true;
        public Color color = Color.white;
        [NonSerialized] public TMP_TextInfo textInfo = new TMP_TextInfo();

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        internal override void OnAttached() { Transform.MakeRect(gameObject); }

        float CharWidth { get { return fontSize / 20f * (1 + characterSpacing / 100f); } }
        public Bounds bounds
        {
            get
            {
                float w = (text ?? "").Length * CharWidth;
                return new Bounds(Vector3.zero, new Vector3(w, text == "" ? 0 : fontSize / 10f, 0));
            }
        }
        public void ForceMeshUpdate()
        {
            string s = text ?? "";
            float w = CharWidth, left = -s.Length * w / 2, bottom = -fontSize / 20f;
            textInfo.characterInfo = Enumerable.Range(0, s.Length).Select(i => new TMP_CharacterInfo
            {
                bottomLeft = new Vector3(left + i * w, bottom, 0),
                bottomRight = new Vector3(left + (i + 1) * w, bottom, 0),
                origin = left + i * w
            }).ToArray();
        }
    }
}
