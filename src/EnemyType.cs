/*
 * Serializable enemy health, default 1; other scripts set it to 0.
 */
using UnityEngine;

[System.Serializable]
public class EnemyType
{
    public int Health = 1;
}
