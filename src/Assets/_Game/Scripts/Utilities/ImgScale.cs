using DG.Tweening;
using UnityEngine;

public class ImgScale : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Sequence sequence = DOTween.Sequence ();
        sequence.Append (transform.transform.DOScale (new Vector3 (1.2f,1.2f), 0.8f));
        sequence.Append (transform.transform.DOScale (new Vector3 (1f,1f), 0.8f));
        // Grows to 1.2 over 0.8 s and shrinks back over 0.8 s, 1.6 s per cycle. A loop count of -1
        // repeats it forever.
        sequence.Play ().SetLoops (-1);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
