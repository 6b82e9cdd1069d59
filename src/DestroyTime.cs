/*
 * Hides its object one second after it becomes active, and the flag stops a second timer from
 * starting in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyTime : MonoBehaviour
{   
    private bool destroy;
    void Update()
    {
        if (!destroy)
        {
            destroy = true;
            StartCoroutine(Destroy());
        }
    }

    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
        destroy = false;
    }
}
