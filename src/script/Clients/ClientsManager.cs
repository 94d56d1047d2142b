/*
 * Keeps the line of waiting clients for the shop as a FIFO queue and spawns clients into it,
 * either by reusing a parked instance from a per-type pool or by loading a prefab from Resources.
 * Every add and remove reports the new line length through ChangeQuqueText so a UI can show it.
 * Removing the head promotes the next client at once, while UpdateAllQueuePos staggers the rest
 * forward with timers kept in a list, so that repeated calls or ClearLineQueue cancel what is
 * still pending. Awake builds both collections, so no other method works before it has run.
 */
using System;
using System.Collections.Generic;
using Client;
using Const;
using UnityEngine;
using Utilities;
using Random = UnityEngine.Random;

public class ClientsManager : MonoSingleton<ClientsManager>
{
    #region Fight
    /// <summary>
    /// Head of the queue is the client being served or about to be; only the head gets IsFirst set
    /// by this class.
    /// </summary>
    private Queue<ClientBehaviour> lineQueue;

    public Queue<ClientBehaviour> LineQueue
    {
        get => lineQueue;
        set => lineQueue = value;
    }

    public Vector3[] QueuePos;

    /// <summary>
    /// Receives the queue length as a decimal string after every AddClient and RemoveClient, for
    /// example "3" once a third client is enqueued.
    /// </summary>
    public Action<string> ChangeQuqueText;

    /// <summary>
    /// Running counter used to name spawned or reused clients "1", "2", "3" and so on; it only
    /// increases and is never reset here.
    /// </summary>
    private int index = 1;

    #region FPS

    /// <summary>
    /// Pending delayed moves started by UpdateAllQueuePos, kept so they can be terminated before
    /// new ones are scheduled or when the line is cleared.
    /// </summary>
    List<ITimer> _delay = new List<ITimer>();

    #endregion
    private void Awake()
    {
        LineQueue = new Queue<ClientBehaviour>();
        _guests = new Dictionary<ClientType, List<ClientBehaviour>>();
    }

    public void RemoveClient()
    {
        if (LineQueue.Count == 0)
        {
            return;
        }
        // Dequeue only drops the reference; the removed client's GameObject is left alone and its
        // caller decides what happens to it.
        LineQueue.Dequeue();
        // Promotes the new head immediately, with no delay, unlike the staggered moves for the
        // clients behind it.
        UpdateQueuePos();
        ChangeQuqueText?.Invoke(LineQueue.Count.ToString());
    }

    private void UpdateQueuePos()
    {
        if (LineQueue.Count == 0)
        {
            return;
        }
        var array = LineQueue.ToArray();
        array[0].IsFirst = true;
        array[0].MoveToLineHead();
    }

    public void UpdateAllQueuePos()
    {
        // Cancel any moves still waiting from an earlier call so a client does not receive two
        // MoveToLineHead calls.
        _delay.ForEach(t => t.Terminate());
        _delay.Clear();

        var array = LineQueue.ToArray();
        // Starts at 1 because the head is moved by UpdateQueuePos; clients not in
        // ClientState.QueueUp (for example already walking or seated) are skipped.
        for (int i = 1; i < array.Length; i++)
        {
            if(array[i].GetClientState() is ClientState.QueueUp)
            {
                // Each client waits half a second per place in line, e.g. position 1 moves after
                // 0.5 s and position 3 after 1.5 s, so the line shuffles forward in a ripple.
                ITimer timer = MonoSingleton<Timer>.Instance.Delay(i * 0.5f, array[i].MoveToLineHead);
                _delay.Add(timer);

            }
        }
    }

    public void AddClient(ClientBehaviour clientBehaviour)
    {
        LineQueue.Enqueue(clientBehaviour);
        // Computed after enqueuing, so the first client into an empty line gets QueueIndex 2 and
        // the third gets 4.
        clientBehaviour.QueueIndex = LineQueue.Count + 1;
        ChangeQuqueText?.Invoke(LineQueue.Count.ToString());
    }

    /// <summary>
    /// Parked client instances per ClientType that InitGuest reuses before instantiating new ones;
    /// ClearGuests only forgets them without destroying their objects.
    /// </summary>
    Dictionary<ClientType, List<ClientBehaviour>> _guests;
    
    public void ClearGuests()
    {
        _guests.Clear();
    }

    public void AddGuestsToDic(ClientType type,ClientBehaviour guests)
    {
        if (_guests.ContainsKey(type))
        {
            _guests[type].Add(guests);
        }
        else
        {
            List<ClientBehaviour> list = new List<ClientBehaviour>();
            _guests.Add(type, list);
            _guests[type].Add(guests);
        }
    }

    /// <summary>
    /// Takes the oldest parked client of this type, reactivates it and enqueues it; with no pool
    /// entry for the type, or an empty list, it falls back to loading a new prefab.
    /// </summary>
    public void InitGuest(ClientType type)
    {
        if (_guests.ContainsKey(type))
        {
            if (_guests[type].Count > 0)
            {
                _guests[type][0].gameObject.SetActive(true);
                AddClient(_guests[type][0]);
                _guests[type].RemoveAt(0);
            }
            else
            {
                CreateClient(type);
            }
        }
        else
        {
            CreateClient(type);
        }
    }

    public void InitGuest(ClientType type,Vector3 v)
    {
        if (_guests.ContainsKey(type))
        {
            if (_guests[type].Count > 0)
            {
                // Position is set before activation so the reused client appears at the spawn
                // point rather than where it was parked.
                _guests[type][0].transform.position = v;
                _guests[type][0].gameObject.SetActive(true);
                _guests[type][0].name = index.ToString();
                index++;
                AddClient(_guests[type][0]);
                _guests[type].RemoveAt(0);
            }
            else
            {
                CreateClient(type, v);
            }
        }
        else
        {
            CreateClient(type, v);
        }
    }

    public void CreateClient(ClientType type, Vector3 v)
    {
        int nameInt=-1;
        {
            // Integer Random.Range excludes the upper bound, so the variant is 1 to 4, giving
            // paths like "Clients/Client2_3" for type value 2.
            nameInt = Random.Range(1, 5);
        }
        var client = Instantiate(Resources.Load(string.Format("Clients/Client{0}_{1}", (int)type, nameInt)) as
            GameObject,v, Quaternion.identity);

        // Parents new clients under the scene controller of GameFlowManager so they live with the
        // rest of the scene content.
        client.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
        client.transform.position = v;
        client.name = index.ToString();
        index++;

        AddClient(client.GetComponent<ClientBehaviour>());
    }

    public void CreateClient(ClientType type)
    {
        // This overload loads a prefab without a variant suffix, e.g. "Clients/Client2", and
        // neither parents, positions nor renames the instance.
        GameObject client = Resources.Load(string.Format("Clients/Client{0}",(int)type)) as
            GameObject;
        client = Instantiate(client);
        AddClient(client.GetComponent<ClientBehaviour>());
    }

    public void ClearLineQueue()
    {
        // Timers are terminated first so no delayed MoveToLineHead fires on a client that is about
        // to be destroyed.
        for (int i = 0; i < _delay.Count; i++)
        {
            _delay[i].Terminate();
        }
        _delay.Clear();


        // Destroys every queued client object; clients parked in _guests are not touched.
        foreach (var client in lineQueue)
        {
            Destroy(client.gameObject);
        }
        lineQueue.Clear();
    }


    #endregion
}
