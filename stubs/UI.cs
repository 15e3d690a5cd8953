// Stand-in for Unity UI (UnityEngine.UI and Canvas): the controls the game's scripts and the player use,
// holding their state and firing their events; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : MonoBehaviour
    {
        // A canvas rebuild: every active text works out its layout (TextMeshProUGUI.textInfo) from its text now.
        public static void ForceUpdateCanvases()
        {
            foreach (GameObject root in new List<GameObject>(Engine.Roots)) Rebuild(root.transform);
        }

        static void Rebuild(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) return;
            TMPro.TextMeshProUGUI tmp = t.GetComponent<TMPro.TextMeshProUGUI>();
            if (tmp != null) tmp.UpdateTextInfo();
            for (int i = 0; i < t.childCount; i++) Rebuild(t.GetChild(i));
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        [SerializeField] bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public void SetIsOnWithoutNotify(bool value) { m_IsOn = value; }
    }

    public class Slider : Selectable
    {
        public float minValue = 0f, maxValue = 1f;
        [SerializeField] float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = System.Math.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float value) { m_Value = System.Math.Clamp(value, minValue, maxValue); }
    }

    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = System.Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>
        /// With no options this stub sets the value to 0, whereas Unity's SetValueWithoutNotify
        /// returns early and leaves the value unchanged.
        /// </summary>
        public void SetValueWithoutNotify(int value) { m_Value = System.Math.Clamp(value, 0, System.Math.Max(0, options.Count - 1)); }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Size = 0.2f;
        public float size { get { return m_Size; } set { m_Size = System.Math.Clamp(value, 0f, 1f); } }
    }
}
