/*
 * Serializable container for one level's configuration: pass level, hair style, accessory, suit
 * and tool lists, hairdresser and washer settings with their counts, barber, wash and wait seat
 * lists, and client settings. The getters return the stored arrays and objects themselves, so
 * callers change the held data through them. Only WaitSeatInfos can be replaced as a whole.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelInfo
{
    [SerializeField]
    private uint _passLevel;
    [SerializeField]
    private HairStyleInfo[] _hairStyleInfos;
    /// <summary>
    /// A new record starts with 9 accessory slots and 3 each for suits and tools. The other arrays
    /// are left unset until data is assigned.
    /// </summary>
    [SerializeField]
    private AccessoryInfo[] _accessoryInfos=new AccessoryInfo[9];
    [SerializeField]
    private SuitInfo[] _suitInfos=new SuitInfo[3];
    [SerializeField]
    private ToolsInfo[] _toolsInfos=new ToolsInfo[3];
    [SerializeField]
    private HairdresserInfo _hairdresserInfo;
    /// <summary>
    /// Hairdresser and washer counts both start at 1.
    /// </summary>
    [SerializeField]
    private uint _hairdresserNum=1;
    [SerializeField]
    private BarberSeatInfo[] _barberSeatInfos;
    [SerializeField]
    private WasherInfo _washerInfo;
    [SerializeField]
    private uint _washerNum=1;
    [SerializeField]
    private WashSeatInfo[] _washSeatInfos;

    [SerializeField]
    private WaitSeatInfo[] _waitSeatInfos;

    [SerializeField]
    private ClientInfo _clientInfo;

    public HairStyleInfo[] HairStyleInfos { get => _hairStyleInfos; }
    public HairdresserInfo HairdresserInfo { get => _hairdresserInfo; }
    public BarberSeatInfo[] BarberSeatInfos { get => _barberSeatInfos; }
    public WasherInfo WasherInfo { get => _washerInfo; }
    public WashSeatInfo[] WashSeatInfos { get => _washSeatInfos; }
    public ClientInfo ClientInfo { get => _clientInfo;}
    public AccessoryInfo[] AccessroyInfos { get => _accessoryInfos; }
    public SuitInfo[] SuitInfos { get => _suitInfos; }
    public ToolsInfo[] ToolsInfos { get => _toolsInfos; }
    public uint PassLevel { get => _passLevel; }
    public uint HairdresserNum { get => _hairdresserNum; }
    public uint WasherNum { get => _washerNum; }
    public WaitSeatInfo[] WaitSeatInfos { get => _waitSeatInfos; set => _waitSeatInfos = value; }
}
