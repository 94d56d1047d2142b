/*
 * Relays clicks on the attached Button to OnClick, when a handler is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class SeatADBarberUnlock : MonoBehaviour
{
    public System.Action OnClick;
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(() => { OnClick?.Invoke(); });
    }
    void Update()
    {
    }
}
