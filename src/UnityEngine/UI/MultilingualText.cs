/*
 * Text that replaces keys with strings from the language table when text is assigned, when
 * languageKey is set and when Start runs. A key may hold several parts joined by '*'; each part
 * found in the table is replaced and the rest kept as written.
 */
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI
{
    public class MultilingualText : Text
    {
        public string _languagekey;

        /// <summary>
        /// 这里存储的是可以包含*
        /// </summary>
        public string languageKey
        {
            get
            {
                return _languagekey;
            }
            set
            {
                string text = this.text;
                // The translated result passes through the text setter again, so a translated
                // string that is itself a key is translated once more.
                TryParseText(ref text, value);
                this.text = text;
                _languagekey = value;
            }
        }

        public override string text
        {
            get
            {
                return base.text;
            }
            set
            {
                TryParseText(ref value);
                base.text = value;
            }
        }
        protected override void Start()
        {
            base.Start();
            string text = this.text;
            TryParseText(ref text, languageKey);
            this.text = text;
        }

        private void TryParseText(ref string text, string TextKey = null)
        {
            // With no key, the text itself is used as the key; null text is left alone.
            if (string.IsNullOrEmpty(TextKey))
            {
                TextKey = text;
                if (TextKey == null)
                {
                    return;
                }
            }
            string value;
            string[] keys = TextKey.Split('*');
            // Example: with a mapped to Hi, 'a*b' becomes 'Hib', since the separators are dropped.
            if (keys.Length > 1)
            {
                string resultText = string.Empty;
                for (int i = 0; i < keys.Length; i++)
                {
                    if (MultilingualManager.languageData.TryGetValue(keys[i], out value))
                    {
                        resultText += value;
                    }
                    else
                    {
                        resultText += keys[i];
                    }
                }
                text = resultText;
                return;
            }
            // An unknown single key leaves the text unchanged.
            if (MultilingualManager.languageData.TryGetValue(TextKey, out value))
            {
                text = value;
            }
        }
    }

}
