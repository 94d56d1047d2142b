/*
 * Serializable state of one waiting seat: its unlock price string, usable flag and occupied flag.
 */
using System;
using UnityEngine;

[Serializable]
public class WaitSeatInfo
{
    [SerializeField]
    private string _unLockPrice;
    [SerializeField]
    private bool _canUse;
    [SerializeField]
    private bool _haveClient;

    public string UnLockPrice { get => _unLockPrice; set => _unLockPrice = value; }
    public bool CanUse { get => _canUse; set => _canUse = value; }
    public bool HaveClient { get => _haveClient; set => _haveClient = value; }

    /// <summary>
    /// Returns a new record with the same three values, so later changes to either copy stay
    /// separate.
    /// </summary>
    public WaitSeatInfo Clone()
    {
        var tmp= new WaitSeatInfo();
        tmp._unLockPrice= UnLockPrice;
        tmp._canUse = CanUse;
        tmp._haveClient = HaveClient;
        return tmp;
    }
}
