/*
 * A waiting seat that registers itself with GameFlowManager on Awake and spawns or hosts a waiting
 * client. Occupancy can be reserved first, through GetSeatState or RichManGetState, and filled
 * later by CreatClient, while _canUse closes the seat to new reservations. Each frame it releases
 * the seat once a non-Default client has left the waiting-related states.
 */
using Utilities;
using UnityEngine;
public class WaitSeat : SeatBase
{
    bool _canUse = true;
    void Awake()
    {
        MonoSingleton<GameFlowManager>.Instance.AddWaitSeatToList(this);
    }
    void Start()
    {
        _haveClient = false;
    }

    /// <summary>
    /// Spawns only into a seat that is already reserved and still usable; the client is placed at
    /// the seat's waiting spot under SceneCrl and then told to move to wait.
    /// </summary>
    public void CreatClient(ClientType type)
    {
        if (_haveClient && _canUse)
        {
            GameObject client = GameFactory.InitClient(type, transform);
            client.SetActive(false);
            client.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
            client.transform.position = MyTools.FindPos.ClientWaitPos(transform.position);
            ClientBehaviour clientBehaviour = client.GetComponent<ClientBehaviour>();
            _client = clientBehaviour;
            client.SetActive(true);
            clientBehaviour.BornMoveToWait(this);
        }
    }
    /// <summary>
    /// Spawns a Default-type client with a birth particle and marks the seat taken whatever _canUse
    /// is; the move to wait starts 2 seconds later.
    /// </summary>
    public void CreatRichMan()
    {
        MonoSingleton<GameFlowManager>.Instance.HaveRichMan = false;
        GameObject RichMan = GameFactory.InitClient(ClientType.Default, transform);
        RichMan.SetActive(false);
        RichMan.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
        Vector3 pos = MyTools.FindPos.ClientWaitPos(transform.position);
        MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, pos).PlayOnce(true);
        RichMan.transform.position = pos;
        ClientBehaviour clientBehaviour = RichMan.GetComponent<ClientBehaviour>();
        _client = clientBehaviour;
        RichMan.SetActive(true);

        MonoSingleton<Timer>.Instance.Delay(2f, () =>
        {
            clientBehaviour.BornMoveToWait(this);
        });
        _haveClient = true;
    }
    /// <summary>
    /// Default-type clients are never released here. Other clients keep the seat while in Wait,
    /// Order, Talk, MoveToWait or FindWashSeat, and free it in any other state.
    /// </summary>
    void Update()
    {
        if (_client == null)
        {
            return;
        }
        if (_client.Type == ClientType.Default)
        {
            return;
        }
        else
        {
            if (_client.GetClientState() == ClientState.Wait || _client.GetClientState() == ClientState.Order || _client.GetClientState() == ClientState.Talk || _client.GetClientState() == ClientState.Order || _client.GetClientState() == ClientState.MoveToWait || _client.GetClientState() == ClientState.FindWashSeat)
                return;
        }
        RemoveClient();
    }
    public void ChangeCanUseState(bool canUse)
    {
        _canUse = canUse;
    }
    /// <summary>
    /// 改变客户点单状态
    /// </summary>
    public void ChangeOrderState()
    {
        _client?.ChangeOrderState();
    }
    /// <summary>
    /// 获取客户状态
    /// </summary>
    /// <returns></returns>
    public ClientState GetClientState()
    {
        if (_client != null)
        {
            return _client.GetClientState();
        }
        return ClientState.Default;
    }
    /// <summary>
    /// 获取状态
    /// </summary>
    /// <returns></returns>
    public override bool GetSeatState(ClientBehaviour client)
    {
        if (!_haveClient && _canUse)
        {
            _haveClient = true;
            _client = client;
            return true;
        }
        return false;
    }
    /// <summary>
    /// 添加自己到队列
    /// </summary>
    public void AddSelfToQueue()
    {
        MonoSingleton<GameFlowManager>.Instance.ClientsWaitLine.Add(this);
    }
    public bool GetCanUseState()
    {
        return _canUse;
    }
    public bool GetHaveClientState()
    {
        return _haveClient;
    }
    /// <summary>
    /// 获取状态
    /// </summary>
    /// <returns></returns>
    public bool GetSeatState()
    {
        // True only when a client is present and in Wait or Order.
        if (_haveClient && _client != null)
        {
            if (_client.GetClientState() == ClientState.Wait || _client.GetClientState() == ClientState.Order)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Reserves the seat like GetSeatState, but leaves _client unset.
    /// </summary>
    public bool RichManGetState()
    {
        if (!_haveClient && _canUse)
        {
            _haveClient = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// True when the seat is empty or its client's order state is true.
    /// </summary>
    public bool FindNoOrder()
    {
        if (_client == null)
            return true;
        if (_client.GetOrderState())
            return true;
        return false;
    }
}
