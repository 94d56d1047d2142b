using UnityEngine;

public class ImgRotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 1 degree per frame about -Z, so the speed follows the frame rate.
        transform.Rotate(new Vector3(0, 0, -2), 1);
    }
}
