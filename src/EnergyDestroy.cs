/*
 * A UI element that starts at the player's screen position and slerps toward a target until it is
 * within 10 pixels. It then plays the bar animation and hides itself. When it is reactivated, End
 * is still set, so its first frame snaps it back to the player.
 */
using UnityEngine;

public class EnergyDestroy : MonoBehaviour
{
    public Animation Baranim;
    public Transform Player;
    public Camera Cam;

    RectTransform Pos;
    public RectTransform target;
    bool End;



    void Start()
    {
        Pos = GetComponent<RectTransform>();
        Pos.position = Cam.WorldToScreenPoint(Player.position);
    }

    // Update is called once per frame
    void Update()
    {
        if (!End)
        {
            if (Vector2.Distance(Pos.position, target.position) > 10f)
            {
                // With t = 10·deltaTime, each frame at 60 fps covers about a sixth of the
                // remaining way.
                Pos.position = Vector3.Slerp(Pos.position, target.position, 10 * Time.deltaTime);
            }
            else
            {
                End = true;
                Baranim.Play();
                gameObject.SetActive(false);
            }
        }
        else
        {
            Pos.position = Cam.WorldToScreenPoint(Player.position);
            End = false;
        }
    }
}
