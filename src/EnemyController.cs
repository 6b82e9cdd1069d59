/*
 * Moves the enemy forward every frame and deactivates it once it is over 100 units behind the
 * player on x or its health reaches zero, then empties both trails and restarts a delay before
 * they draw again.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour {

    #region Declaration
    public float MoveSpeed;
    public Transform player;
    public Transform freeEnemy;
    public Transform freeEnemyLiving;
    public EnemyType type;
    public TrailRenderer Effect1;
    public TrailRenderer Effect2;
    float saveTime;
    float delaytime;
    #endregion

    void Awake()
    {
        // Effect1's trail time is the length both trails return to after the delay.
        saveTime = Effect1.time;
    }

    void Update ()
    {
		if(player.position.x - transform.position.x > 100){
			gameObject.SetActive(false);
            Effect1.time = 0f;
            Effect2.time = 0f;
            delaytime = saveTime;
            return;
        }

        // Trails stay at zero time until delaytime counts down, which only happens while the
        // object is active.
        if (delaytime <= 0)
        {
            Effect1.time = saveTime;
            Effect2.time = saveTime;
        }
        else delaytime -= Time.deltaTime;

        if (type.Health <= 0)
        {
            // Health is reset to 1 so that this check passes the next time the object is active;
            // unlike the distance branch there is no return, so it still moves this frame.
            type.Health = 1;
            gameObject.SetActive(false);
            Effect1.time = 0f;
            Effect2.time = 0f;
            delaytime = saveTime;
            
        }
		transform.Translate(Vector3.forward * Time.deltaTime * MoveSpeed);
	}
}
