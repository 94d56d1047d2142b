/*
 * Serializable saved state of one barber seat: its id (-1 until assigned), its unlock price as a
 * string, and whether it is usable, occupied or needs clearing.
 */
using System;
using UnityEngine;

[Serializable]
public class BarberSeatInfo
{
    [SerializeField]
    private int _id=-1;
    [SerializeField]
    private string _unLockPrice;

    [SerializeField]
    private bool _canUse;

    [SerializeField]
    private bool _haveClient;

    [SerializeField]
    private bool _needClear;

    public string UnLockPrice { get => _unLockPrice; set => _unLockPrice = value; }
    public bool CanUse { get => _canUse; set => _canUse = value; }
    public bool HaveClient { get => _haveClient; set => _haveClient = value; }
    public bool NeedClear { get => _needClear; set => _needClear = value; }
    public int Id { get => _id; set => _id = value; }

    /// <summary>
    /// Returns a new instance with all five fields copied. The price string is shared, which is
    /// harmless because strings are immutable.
    /// </summary>
    public BarberSeatInfo Clone()
    {
        var tmp = new BarberSeatInfo();
        tmp._canUse = CanUse;
        tmp._haveClient = HaveClient;
        tmp._needClear = NeedClear;
        tmp._unLockPrice=UnLockPrice;
        tmp.Id = Id;
        return tmp;
    }
}
