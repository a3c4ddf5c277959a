/*
 * Image that takes its sprite from the image path table by key, both in Start and whenever
 * languageKey is set.
 */
using UnityEngine.UI;
using UnityEngine;

namespace UnityEngine.UI
{
    public class MultilingualImage : Image
    {
        public string _languageKey;

        public string languageKey
        {
            get
            {
                return _languageKey;
            }
            set
            {
                // Every assignment is echoed to the console.
                print(value);
                _languageKey = value;
                Sprite sprite;
                // An unknown key leaves the current sprite unchanged.
                if (TryGetImage(out sprite))
                {
                    this.sprite = sprite;
                }
            }
        }


        bool TryGetImage(out Sprite sp)
        {
            sp = null;
            if (languageKey == null)
            {
                return false;
            }
            string path;
            if (MultilingualManager.languageImageData.TryGetValue(languageKey, out path))
            {
                // A known key returns true even if the resource fails to load, so the sprite may
                // become null.
                sp = Resources.Load<Sprite>(path);
                return true;
            }
            return false;
        }
        protected override void Start()
        {
            base.Start();
            Sprite sprite;
            if (TryGetImage(out sprite))
            {
                this.sprite = sprite;
            }
        }
    }
}
