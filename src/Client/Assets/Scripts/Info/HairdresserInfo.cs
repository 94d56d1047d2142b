/*
 * Serializable record of the hairdresser role: its type, speed, level and full flag.
 */
using System;
using UnityEngine;

[Serializable]
public class HairdresserInfo
{
    [SerializeField]
    private HairdresserType _hairdresserType;
    /// <summary>
    /// Newly constructed records start with a speed of 1.
    /// </summary>
    [SerializeField]
    private double _barberSpeed=1;
    [SerializeField]
    private int _level;
    [SerializeField]
    private bool _isFull;

    public HairdresserType HairdresserType { get => _hairdresserType; set => _hairdresserType = value; }
    public double BarberSpeed { get => _barberSpeed; set => _barberSpeed = value; }
    public int Level { get => _level; set => _level = value; }
    public bool IsFull { get => _isFull; set => _isFull = value; }

    /// <summary>
    /// Copies all four fields into a new instance, so changing the copy's level or speed leaves
    /// this record unchanged.
    /// </summary>
    public HairdresserInfo Clone()
    {
        var tmp = new HairdresserInfo();
        tmp._level = Level;
        tmp._barberSpeed = BarberSpeed;
        tmp._isFull = IsFull;
        tmp._hairdresserType = HairdresserType;
        return tmp;

    }
}
