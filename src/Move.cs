/*
 * Rolls the object toward a target. A horizontal heading eases toward aim each frame, and the
 * rotation is a turn about the horizontal axis at right angles to that heading, by an angle of
 * twice Time.time radians.
 */
using UnityEngine;

public class Move : MonoBehaviour {
    public Vector3 aim;
    private Vector3 forward;
    public Quaternion rotation;

    private void Start() {
        forward = NomalizeForward(aim - transform.position);
    }

    private void Update() {
        ChangeDirction();
        float sin = Mathf.Sin(Time.time);
        float cos = Mathf.Cos(Time.time);
        // Up crossed with a horizontal unit vector is itself a unit vector, so this quaternion is
        // normalized. Its angle is 2·Time.time, which makes one full turn about every 3.14 s.
        Vector3 axis = Vector3.Cross(Vector3.up, forward) * sin;
        transform.rotation = new Quaternion(axis.x, axis.y, axis.z, cos);
    }

    private void ChangeDirction() {
        // The factor Time.deltaTime * 5 is about 0.083 per frame at 60 frames per second, so the
        // heading turns gradually rather than snapping.
        forward = Vector3.Slerp(forward, NomalizeForward(aim - transform.position), Time.deltaTime * 5f);
        Debug.DrawLine(transform.position, forward * 2f + transform.position, Color.blue);
    }

    private Vector3 NomalizeForward(Vector3 forward) {
        // Drops the height difference before normalizing. A target straight above or below gives a
        // zero vector, which stays zero.
        return new Vector3(forward.x, 0f, forward.z).normalized;
    }
}
