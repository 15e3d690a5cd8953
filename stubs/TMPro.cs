// Stand-in for TextMeshPro (TMPro.TextMeshProUGUI): keeps the text and its style, and works out the line
// layout (textInfo) from the text at each canvas rebuild; nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public struct TMP_LineInfo
    {
        public int characterCount;
    }

    public class TMP_TextInfo
    {
        public int lineCount;
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
    }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
        public float fontSize = 36f;
        public float lineSpacing;
        public float characterSpacing;

        // Layout of the text as of the last canvas rebuild (end of each frame, or Canvas.ForceUpdateCanvases).
        [System.NonSerialized] TMP_TextInfo info = new TMP_TextInfo();
        [System.NonSerialized] string laidOut;

        public TMP_TextInfo textInfo { get { return info; } }

        // A rich-text tag: <b>, </color>, <#A1D2A5FF>, <size=20>, <sprite=0> ...
        static readonly Regex Tag = new Regex("<[^<>\n]+>");

        // The text without its tags; a sprite tag is one glyph (kept as the tag itself when keepSprites).
        internal static string StripTags(string s, bool keepSprites)
        {
            return Tag.Replace(s ?? "", m => !m.Value.StartsWith("<sprite") ? "" : keepSprites ? m.Value : "*");
        }

        internal void UpdateTextInfo()
        {
            if (laidOut != null && laidOut == text) return;
            laidOut = text ?? "";
            string[] lines = StripTags(laidOut, false).Split('\n');
            var result = new TMP_TextInfo { lineCount = lines.Length, lineInfo = new TMP_LineInfo[lines.Length] };
            for (int i = 0; i < lines.Length; i++) result.lineInfo[i].characterCount = lines[i].Length;
            info = result;
        }

        // Unity rebuilds the canvas once a frame, after the scripts' LateUpdate.
        void LateUpdate() { UpdateTextInfo(); }
    }
}
