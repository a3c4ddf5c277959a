/*
 * Shows or hides its own object; a forced show moves it last among siblings, drawing it above
 * them.
 */
using UnityEngine;

public class FrameBaseViewer : MonoBehaviour
{
    public void ShowView(bool isforce) {
        gameObject.SetActive(true);


        if (isforce) {
            gameObject.transform.SetAsLastSibling();
        }
    }
    public void Close() {
        gameObject.SetActive(false);
    }
}
