/*
 * Turns the object toward the assigned camera each frame, then rebuilds the rotation with its w
 * component set to zero.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
    public Transform camera;

    private void Update() {
        if (camera != null) {
            transform.LookAt(camera);
            transform.rotation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, 0f);
        }
    }
}
