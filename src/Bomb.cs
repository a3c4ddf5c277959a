/*
 * Breaks an object apart one frame after the bomb starts. The bomb's parent is destroyed at once
 * and its grandparent is detached and destroyed 3.5 seconds later. Every child of the grandparent
 * gets either a radial explosion force or a push along the bomb's forward axis.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public float force = 1000f;
    public float expR = 5f;
    public bool isBomb = true;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Explode());
    }

    private IEnumerator Explode()
    {
        yield return new WaitForSeconds(0);
        // The grandparent is captured before it is unparented. Destroy takes effect only at frame
        // end, so transform.position stays valid for the force loop below.
        Transform parent = transform.parent.parent;

        transform.parent.parent = null;

        Vector3 forcedir = transform.forward.normalized * force;

        Destroy(transform.parent.gameObject);

        Destroy(parent.gameObject, 3.5f);

        for (int i = 0; i < parent.childCount; i++)
        {
            if (isBomb)
            {
                Transform go = parent.GetChild(i);

                // Each child must carry a Rigidbody. expR is the radius beyond which the explosion
                // has no effect.
                go.GetComponent<Rigidbody>().AddExplosionForce(force, transform.position, expR);
            }
            else
            {
                Transform go = parent.GetChild(i);

                go.GetComponent<Rigidbody>().AddForce(forcedir);
            }
        }
    }
}
