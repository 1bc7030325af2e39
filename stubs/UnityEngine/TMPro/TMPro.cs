// Stand-in for TextMesh Pro (TMPro): text components that hold their text; nothing is rendered.
using System;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
    }

    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] string m_text = "";
        public Color color = Color.white;
        internal event Action TextChanged;

        public string text
        {
            get => m_text;
            set { m_text = value ?? ""; TextChanged?.Invoke(); }
        }

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
