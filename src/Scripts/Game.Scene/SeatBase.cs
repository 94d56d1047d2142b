/*
 * Holds one seat's occupancy as a _haveClient flag plus the ClientBehaviour sitting there, and
 * lets callers claim, query, message and release the seat.
 */
using UnityEngine;
public class SeatBase : MonoBehaviour
{
    /// <summary>
    /// 客户
    /// </summary>
    public ClientBehaviour _client;
    /// <summary>
    /// 是否有客户
    /// </summary>
    public bool _haveClient;
    /// <summary>
    /// 改变状态
    /// </summary>
    public void ChangeState(bool haveClient)
    {
        _haveClient = haveClient;
        // Clearing occupancy also drops the client reference; setting it leaves _client as it was.
        if (!haveClient)
        {
            _client = null;
        }
    }
    /// <summary>
    /// 改变客户状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeClientState(ClientState state)
    {
        if (_client == null)
        {
            return;
        }
        _client.ChangeClientState(state);
    }
    /// <summary>
    /// 获取状态
    /// </summary>
    /// <returns></returns>
    public virtual bool GetSeatState(ClientBehaviour client)
    {
        if (!_haveClient)
        {
            _haveClient = true;
            _client = client;
            return true;
        }
        return false;
    }
    public ClientBehaviour GetClientBehaviour()
    {
        return _client;
    }
    /// <summary>
    /// 移除客户
    /// </summary>
    public virtual void RemoveClient()
    {
        _haveClient = false;
        _client = null;
    }
}
