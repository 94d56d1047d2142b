using UnityEngine;

public class TestCamera : MonoBehaviour
{
    float fixedProportion = (float)1080 / 1920 / 25;

    public Camera camera;

    private void Start()
    {
        float t = (float)Screen.width / (float)Screen.height / fixedProportion;
        camera.fieldOfView = 25 + (25 - t);
    }
}
