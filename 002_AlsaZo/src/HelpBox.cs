/*
 * Serializable settings for a hint note carried by a HintObject component, including a derived
 * inverted text colour.
 */
using System;
using UnityEngine;

namespace AlsaZo
{
    [Serializable]
    public class TextSettings
    {
    }

    [Serializable]
    public class Hint
    {
        public string content = "Comment Here.";
        public float height = 40;
        public HelpBoxType type = HelpBoxType.Info;
        public int fontSize = 11;
        public Color fontColor = Color.red;
        public bool Visible = true;
        public bool InverseColorOnPro = true;
        public bool hintOnHierarchy = false;

        /// <summary>
        /// Subtracts the colour from white, then restores the original alpha. For example, red
        /// (1,0,0,1) gives (0,1,1,0), and with alpha set back to 1 the result is cyan.
        /// </summary>
        public Color InverseFontColor
        {
            get
            {
                var alpha = fontColor.a;
                var c = (Color.white - fontColor);
                c.a = alpha;
                return c;
            }
        }
    }

    public class HintObject : MonoBehaviour
    {
        public Hint hint;
    }
}
