/*
 * Wanders an object across the horizontal plane at 5 units per second. It steers toward a
 * direction picked at random every 5 seconds and turns away when its trigger touches an object
 * named wall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ppqtest : MonoBehaviour
{
    /// <summary>
    /// Reset in every Update, so only the first wall contact after it picks a fresh direction.
    /// Further contacts before the next Update blend wall directions, as at a corner.
    /// </summary>
    private bool IsCollider;

    private Vector3 Direction = Vector3.zero;
    private Vector3 TempDirection = Vector3.zero;
    void Start()
    {
        StartCoroutine(CorChangerDirection());
    }

    // Update is called once per frame
    void Update()
    {
        // The Slerp fraction is deltaTime·30, about 0.5 at 60 frames per second, so the object
        // turns roughly halfway toward Direction each frame.
        transform.LookAt(Vector3.Slerp(transform.forward, Direction, Time.deltaTime * 30) + transform.position);
        transform.position += transform.forward * Time.deltaTime * 5;
        IsCollider = false;
        Debug.DrawLine(transform.position, transform.position + transform.forward, Color.blue);
    }

    private void UpdataDirection()
    {
        Direction = UnityEngine.Random.insideUnitSphere;
        Direction = new Vector3(Direction.x,0,Direction.z);
        Direction.Normalize();
    }


    private IEnumerator CorChangerDirection()
    {
        while (true)
        {
            UpdataDirection();
            yield return new WaitForSeconds(5f);
        }

    }

    private void OnTriggerStay(Collider other)
    {
        if (IsCollider == false)
        {
            if (other.name == "wall")
            {
                IsCollider = true;
                // Heads along the wall's forward axis, turned by a random angle within ±π/4. The
                // wall's flattened forward is kept for blending.
                Direction = RotateVector3XZ(other.transform.forward,(UnityEngine.Random.value * 2 - 1)/4 * Mathf.PI);
                Direction = new Vector3(Direction.x, 0, Direction.z);
                Direction.Normalize();
                TempDirection = other.transform.forward;
                TempDirection = new Vector3(TempDirection.x, 0, TempDirection.z);
                TempDirection.Normalize();
            }
        }
        else if (other.name == "wall")
        {
            // A second wall before the next Update averages the first wall's forward with this
            // one.
            Direction = TempDirection + other.transform.forward;
            Direction = new Vector3(Direction.x, 0, Direction.z);
            Direction.Normalize();
        }
    }

    private Vector3 RotateVector3XZ(Vector3 v3,float radAngle)
    {
        // Standard 2D rotation on x and z with y dropped; for example, (1,0,0) rotated by π/2
        // gives (0,0,1).
        return new Vector3(v3.x * Mathf.Cos(radAngle) - v3.z * Mathf.Sin(radAngle), 0,
            v3.x * Mathf.Sin(radAngle) + v3.z * Mathf.Cos(radAngle));
    }
}
