/*
 * Maps a screen pixel to orthographic world units measured from the view centre, without adding
 * the camera's position; mid-screen gives (0,0).
 */
using UnityEngine;

public static class CameraExtend {
    public static Vector2 ScreenPointToUnit2D(this Camera camera, Vector2 screenPosition) {
        float unitY = ((screenPosition.y / Screen.height)-0.5f) * camera.orthographicSize * 2.0f;
        float unitX = ((screenPosition.x / Screen.width)-0.5f) * camera.orthographicSize * 2.0f * Screen.width / Screen.height;
        return new Vector2(unitX, unitY);
    }
}
