/*
 * Builds a debug panel whose input fields edit tuning values on the shared GameManager.gameData
 * and save each value to PlayerPrefs as it is typed. The nested UIS struct finds the controls by
 * hierarchy path and wires a button that reloads scene index 0. Awake then binds one listener to
 * each field index.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataTestUI : MonoBehaviour {
    /// <summary>
    /// Static, so the panel's controls can be reached without a reference to this component; Awake
    /// assigns it.
    /// </summary>
    public static UIS uis;
    public struct UIS {
        public InputField[] inputField;
        public Button Restart;
        public UIS(Transform canvas) {
            Transform inputRows = canvas.Find("InputFile").transform;
            // There is one field per child of the rows container, so the indices 0 to 7 used in
            // Awake need at least eight rows in that order.
            inputField = new InputField[inputRows.childCount];
            for (int i = 0; i < inputField.Length; i++) {
                inputField[i] = inputRows.GetChild(i).Find("Text").Find("InputField").GetComponent<InputField>();
            }
            Restart = canvas.Find("Button").GetComponent<Button>();
            Restart.onClick.AddListener(() => {
                Application.LoadLevel(0);
            });
        }
    }

    private void Awake() {
        uis = new UIS(transform);
        uis.inputField[0].onValueChanged.AddListener((s) => {
            // float.Parse uses the current culture and throws FormatException on text that is not
            // a number, such as an empty field; in that case neither of the two lines runs.
            GameManager.gameData.friction = float.Parse(s);
            // Every listener below follows the same pattern: write the parsed value to gameData,
            // then store that value under a key that matches the field's name.
            PlayerPrefs.SetFloat("friction", GameManager.gameData.friction);
        });
        uis.inputField[1].onValueChanged.AddListener((s) => {
            GameManager.gameData.head = float.Parse(s);
            PlayerPrefs.SetFloat("head", GameManager.gameData.head);
        });
        uis.inputField[2].onValueChanged.AddListener((s) => {
            GameManager.gameData.ass = float.Parse(s);
            PlayerPrefs.SetFloat("ass", GameManager.gameData.ass);
        });
        uis.inputField[3].onValueChanged.AddListener((s) => {
            GameManager.gameData.far = float.Parse(s);
            PlayerPrefs.SetFloat("far", GameManager.gameData.far);
        });
        uis.inputField[4].onValueChanged.AddListener((s) => {
            GameManager.gameData.near = float.Parse(s);
            PlayerPrefs.SetFloat("near", GameManager.gameData.near);
        });
        uis.inputField[5].onValueChanged.AddListener((s) => {
            GameManager.gameData.add = float.Parse(s);
            PlayerPrefs.SetFloat("add", GameManager.gameData.add);
        });
        uis.inputField[6].onValueChanged.AddListener((s) => {
            GameManager.gameData.de = float.Parse(s);
            PlayerPrefs.SetFloat("de", GameManager.gameData.de);
        });
        uis.inputField[7].onValueChanged.AddListener((s) => {
            GameManager.gameData.moveSpeed = float.Parse(s);
            PlayerPrefs.SetFloat("moveSpeed", GameManager.gameData.moveSpeed);
        });
    }
}
