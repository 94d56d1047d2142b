/*
 * Serializable record of one hair style: its type, price string, level, unlock flag and full flag,
 * with a Clone for copying.
 */
using System;
using UnityEngine;

[Serializable]
public class HairStyleInfo
{
    [SerializeField]
    private HairType _type;
    [SerializeField]
    private string _lockPrice;
    [SerializeField]
    private int _styleLevel;
    [SerializeField]
    private bool _Unlock;
    [SerializeField]
    private bool isFull;

    public HairType Type { get => _type; set => _type = value; }
    public string LockPrice { get => _lockPrice; set => _lockPrice = value; }
    public int StyleLevel { get => _styleLevel; set => _styleLevel = value; }
    public bool Unlock { get => _Unlock; set => _Unlock = value; }
    public bool IsFull { get => isFull; set => isFull = value; }

    /// <summary>
    /// Copies all five fields into a new instance, so edits to the copy leave this record
    /// unchanged.
    /// </summary>
    public HairStyleInfo Clone()
    {
        var tmp = new HairStyleInfo();
        tmp.IsFull = IsFull;
        tmp._type = Type;
        tmp._lockPrice = LockPrice;
        tmp._styleLevel = StyleLevel;
        tmp._Unlock = Unlock;
        return tmp;

    }
}
