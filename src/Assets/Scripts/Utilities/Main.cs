/*
 * On Awake, adds the client, UI and data managers to this GameObject.
 */
using UnityEngine;

public class Main : MonoBehaviour{

    void Awake()
    {
        gameObject.AddComponent<ClientsManager>();
        gameObject.AddComponent<UImanager>();
        gameObject.AddComponent<DataManager>();
    }
}
