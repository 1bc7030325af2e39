// Stand-in for TMPEffects: TMPWriter types the text of the TMP_Text beside it, one character per 0.03 s of
// game time, with rich-text tags stripped, raising OnCharacterShown for each and OnFinishWriter at the end.
using System.Text.RegularExpressions;
using TMPro;
using TMPEffects.CharacterData;
using UnityEngine;
using UnityEngine.Events;

namespace TMPEffects.CharacterData
{
    public class CharData
    {
        public TMP_CharacterInfo info;
    }
}

namespace TMPEffects.TextProcessing
{
    internal static class RichText
    {
        internal static string Strip(string text) => Regex.Replace(text ?? "", "<[^>]*>", "");
    }
}

namespace TMPEffects.Components
{
    public class TMPWriter : MonoBehaviour
    {
        const float SecondsPerChar = 0.03f;
        public UnityEvent<TMPWriter, CharData> OnCharacterShown = new UnityEvent<TMPWriter, CharData>();
        public UnityEvent<TMPWriter> OnFinishWriter = new UnityEvent<TMPWriter>();

        TMP_Text _text;
        string _plain = "";
        int _shown;
        float _time;
        bool _writing;

        void Awake()
        {
            _text = GetComponent<TMP_Text>();
            if (_text != null) _text.TextChanged += TextChanged;
        }

        void OnDestroy() { if (_text != null) _text.TextChanged -= TextChanged; }

        /// <summary>Like TMPEffects' write-on-new-text: new text starts typing by itself while enabled.</summary>
        void TextChanged() { if (isActiveAndEnabled) RestartWriter(); }

        public void RestartWriter()
        {
            _plain = TextProcessing.RichText.Strip(_text.text);
            _shown = 0;
            _time = 0f;
            _writing = true;
        }

        public void SkipWriter(bool skipShowAnimation = true)
        {
            // skipShowAnimation is ignored here, and the remaining characters are only reported;
            // in TMPEffects it decides whether the show animations of skipped characters are
            // skipped too.
            if (!_writing) return;
            while (_shown < _plain.Length) ShowNext();
            Finish();
        }

        void Update()
        {
            if (!_writing) return;
            _time += Time.deltaTime;
            while (_time >= SecondsPerChar && _shown < _plain.Length && _writing)
            {
                _time -= SecondsPerChar;
                ShowNext();
            }
            if (_writing && _shown >= _plain.Length) Finish();
        }

        void ShowNext()
        {
            char c = _plain[_shown++];
            OnCharacterShown.Invoke(this, new CharData { info = new TMP_CharacterInfo { isVisible = !char.IsWhiteSpace(c) } });
        }

        void Finish()
        {
            _writing = false;
            OnFinishWriter.Invoke(this);
        }
    }
}
