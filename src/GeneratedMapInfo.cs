/*
 * Defines the five color combos and a serializable pairing of a spawn point with one of them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public enum ColorCombo
{
    Blue,
    Green,
    Pink,
    Orange,
    Red
}
[System.Serializable]
public class BigPoint
{
    public int spawnAtPoint;
    public ColorCombo color;
}
