// Stand-in for TextMesh Pro: texts that keep their state (nothing is drawn).
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Empty in this stub, whereas TextMesh Pro's colour gradient preset holds a colour mode and
    /// four corner colours.
    /// </summary>
    public class TMP_ColorGradient : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        float m_fontSize = 36;
        float m_fontSizeMin;
        int m_maxVisibleCharacters = 99999;
        bool m_useMaxVisibleDescender = true;
        TMP_ColorGradient m_fontColorGradientPreset;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float fontSizeMin
        {
            get { return m_fontSizeMin; }
            set { m_fontSizeMin = value; }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }

        public bool useMaxVisibleDescender
        {
            get { return m_useMaxVisibleDescender; }
            set { m_useMaxVisibleDescender = value; }
        }

        public TMP_ColorGradient colorGradientPreset
        {
            get { return m_fontColorGradientPreset; }
            set { m_fontColorGradientPreset = value; }
        }

        public void SetText(string sourceText, float arg0)
        {
            text = Format(sourceText, arg0);
        }

        public void SetText(string sourceText, float arg0, float arg1)
        {
            text = Format(sourceText, arg0, arg1);
        }

        // {n} is the n-th number; {n:d} the same with d decimals.
        static string Format(string sourceText, params float[] args)
        {
            return Regex.Replace(sourceText, @"\{(\d)(?::(\d+))?\}", m =>
            {
                int index = m.Groups[1].Value[0] - '0';
                if (index >= args.Length)
                {
                    return m.Value;
                }
                return m.Groups[2].Success
                    ? args[index].ToString("F" + m.Groups[2].Value, CultureInfo.InvariantCulture)
                    : args[index].ToString(CultureInfo.InvariantCulture);
            });
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
