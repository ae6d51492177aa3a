// Stand-in for TextMeshPro: the text components and font assets. Nothing is drawn; the text,
// colour, size, alignment and font are kept. (FastAction in this namespace is the game's own.)
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro
{
    public enum TextAlignmentOptions { Left, Center }

    public class TMP_FontAsset : ScriptableObject
    {
        public List<TMP_FontAsset> fallbackFontAssets = new List<TMP_FontAsset>();
    }

    public class TMP_Text : UIBehaviour
    {
        [SerializeField] string m_text = "";
        [SerializeField] Color m_fontColor = Color.white;
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] TextAlignmentOptions m_textAlignment;
        [SerializeField] TMP_FontAsset m_fontAsset;

        public string text { get { return m_text; } set { m_text = value; } }
        public Color color { get { return m_fontColor; } set { m_fontColor = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
