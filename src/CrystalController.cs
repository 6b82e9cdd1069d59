using UnityEngine;

public class CrystalController : MonoBehaviour
{
    public Transform player;
    public BeatCubeManager beatScale;
    private float value;
    private Vector3 baseValue;
    // Start is called before the first frame update
    void Start()
    {
        baseValue = transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
            // Moves halfway to instantEnergy each frame. For example, from 0 toward 4 it gives 2,
            // then 3.
            value += (beatScale.instantEnergy - value) / 2f;            
            transform.localScale = new Vector3(baseValue.x, baseValue.y + value, baseValue.z);
        // Hidden once the player is more than 100 units past it on x.
        if ((player.position.x - transform.position.x) > 100)
        {
            gameObject.SetActive(false);
        }
    }
}
