/*
 * Holds the popup's confirm button and its name and parameter texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour {
	public Button ConfirmButton;
	public Text PopupName;
	public Text PopupParameter;
}
