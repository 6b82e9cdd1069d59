/*
 * Holds UI references for one level entry; star starts as three empty slots.
 */
using UnityEngine;
using UnityEngine.UI;
public class LevelButton : MonoBehaviour
{
    public Text levelNumber;
    public GameObject[] star = new GameObject[3];
    public GameObject lockIcon;
    public Text nameOfSong;
    public Text credits;
    public Button linkTo;
}
