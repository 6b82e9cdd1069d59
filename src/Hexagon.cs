/*
 * Hides its own object once the player has moved more than 100 units beyond it along x.
 */
using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;

public class Hexagon : MonoBehaviour
{
    public Transform[] myHexagons;
    public Tween scale;
    void LateUpdate()
    {
        if (PlayerController.Instance.transform.position.x - transform.position.x > 100)
        {
            gameObject.SetActive(false);
        }
    }
}
