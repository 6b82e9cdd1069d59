/*
 * Moves the bullet forward at 300 units per second. It zeroes enemy Health on trigger contact or
 * through a 10-unit raycast ahead on the given layer. After lifeTime seconds it deactivates itself
 * for reuse.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    public float lifeTime;
    /// <summary>
    /// Counts down from lifeTime and is reset when the bullet deactivates.
    /// </summary>
    private float lifeCount;
    private TrailRenderer trail;
    public LayerMask layer;
    private void Awake()
    {
        lifeCount = lifeTime;
        trail = GetComponent<TrailRenderer>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            if (other.GetComponent<EnemyController>() != null)
            {
                other.GetComponent<EnemyController>().type.Health = 0;
            }
        }
    }

    private void Update()
    {
        lifeCount -= Time.deltaTime;
        transform.Translate(Vector3.forward * Time.deltaTime * 300);

        RaycastHit hit;

        if (Physics.Raycast(transform.position,transform.forward,out hit, 10f, layer))
        {
            hit.collider.GetComponent<EnemyController>().type.Health =0;
        }
        
        if (lifeCount <= 0)
        {
            // Zeroing the trail time clears the trail, and FixedUpdate sets it back to 0.1.
            trail.time = 0;
            this.gameObject.SetActive(false);
            // Resetting the count gives a reactivated bullet its full lifetime.
            lifeCount = lifeTime;
        }
    }

    private void FixedUpdate()
    {
        trail.time = 0.1f;
    }
}
