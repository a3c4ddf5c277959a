/*
 * Shows a fill bar by setting the first child's width to this object's width times Value, with
 * Value clamped to 0 to 1, each frame and on Reset.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI
{
    public class ProgressBar : MonoBehaviour {

        public float Value;

        public RectTransform frontImage;
        private void Reset()
        {
            // The first child must be a RectTransform.
            frontImage = transform.GetChild(0) as RectTransform;
            if (Value>1)
            {
                Value = 1;
            }
            if (Value<0)
            {
                Value = 0;
            }
            // Example: a 200-wide bar with Value 0.25 gives a fill 50 wide, and the height is
            // kept.
            frontImage.sizeDelta = new Vector2(((RectTransform)transform).sizeDelta.x* Value, frontImage.sizeDelta.y);
        }
        void Start () {
            
        }
	
        void Update () {
            if (Value > 1)
            {
                Value = 1;
            }
            if (Value < 0)
            {
                Value = 0;
            }
            frontImage.sizeDelta = new Vector2(((RectTransform)transform).sizeDelta.x * Value, frontImage.sizeDelta.y);
        }
    }
}
