/*
 * Sets the field of view from the screen aspect at start: 1080x1920 gives t = 25 and a view of 25.
 */
using UnityEngine;

public class TestCamera : MonoBehaviour
{
    float fixedProportion = 1080f / 1920 / 25;

    public Camera camera;

    private void Start()
    {
        float t = (float)Screen.width / Screen.height / fixedProportion;
        camera.fieldOfView = 25 + (25 - t);
    }
}
