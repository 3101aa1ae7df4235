// Stand-in for TextMesh Pro's text components (TMP_Text, TextMeshProUGUI, TextMeshPro) and TMP_FontAsset:
// plain value holders (text, font; color comes from Graphic). Nothing is rendered.
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.ScriptableObject { }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        [UnityEngine.SerializeField] protected string m_text = string.Empty;
        private TMP_FontAsset m_fontAsset;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
    }

    /// <summary>Canvas (UI) text.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>World-space text (damage numbers, signs).</summary>
    public class TextMeshPro : TMP_Text { }
}
