/*
 * Moves a meteor straight down each frame; on reaching y 0 it hides its parent, resets its trail,
 * and activates one free crystal and one explosion from pools.
 */
using UnityEngine;

public class MeteorController : MonoBehaviour
{
    public Transform freeCrystals;
    public Transform freeExplose;
    public float Speed;
    public PlayerController player;
    TrailRenderer myTrail;
    float saveTimeTrail;
    float delayTime;
    void Start()
    {
        myTrail = GetComponent<TrailRenderer>();
        // The inspector trail time is saved so it can be restored after being zeroed.
        saveTimeTrail = myTrail.time;
        delayTime = saveTimeTrail;
    }

    void Update()
    {

        transform.position += Vector3.down * Time.deltaTime * (Speed);

        if (transform.position.y <= 0)
        {
            transform.parent.gameObject.SetActive(false);
            // Zeroing the trail time clears it, so a reused meteor starts without a streak; the
            // trail returns once delayTime counts down again.
            myTrail.time = 0;
            delayTime = saveTimeTrail;
            spawnCrystal();
            spawnExplose();
        }
        else
        {
            delayTime -= Time.deltaTime;
            if (delayTime <= 0)
            {
                myTrail.time = saveTimeTrail;
            }
        }
    }

    void spawnCrystal()
    {
        foreach (Transform child in freeCrystals)
        {
            if (child.gameObject.activeSelf == false)
            {
                child.gameObject.SetActive(true);
                // The crystal keeps its own height and takes only the meteor's x and z.
                child.position = new Vector3(transform.position.x, child.position.y, transform.position.z);
                return;
            }
        }
    }
    void spawnExplose()
    {
        foreach (Transform child in freeExplose)
        {
            if (child.gameObject.activeSelf == false)
            {
                child.gameObject.SetActive(true);
                child.position = transform.position;
                return;
            }
        }
    }
}
