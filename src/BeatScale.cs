/*
 * Each cube stretches vertically by the manager's energy on top of a random base height, and jumps
 * ahead once the player has passed it.
 */
using UnityEngine;

public class BeatScale : MonoBehaviour
{
    private float value;
    private float baseValue;

    public BeatCubeManager beatManager;

    [HideInInspector]
    public Material ChildMar;
    public Transform player;
    public BeatCubeManager beat;

    private void Awake()
    {
        ChildMar = transform.GetChild(0).GetComponent<MeshRenderer>().material;
        baseValue = Random.Range(0.1f, 1f);
    }

    private void Update()
    {
        if (player.position.x - transform.position.x > 200f)
        {
            transform.position += Vector3.right * 500f;
        }
        if (beatManager.playingSource.pitch < 1f && baseValue > 0.1)
        {
            baseValue -= Time.deltaTime;
        }
        // Moves halfway toward twice the energy each frame: with a target of 1 and a value of 0,
        // it goes 0.5, then 0.75.
        value += (beatManager.instantEnergy * 2f - value) / 2f;
        transform.localScale = new Vector3(1f, baseValue + value, 1f);
    }
}
