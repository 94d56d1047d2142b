/*
 * Holds one player's progress and salon state: currencies, levels, staff counts, speed
 * multipliers, seat lists and hair styles. The load methods share one order of steps. They clear
 * the hair styles, reload stored data through DataManager into this object, and then overwrite the
 * level-specific fields with cloned values from a level config. The seat loops index the seat
 * lists by config position, so those lists must already hold at least as many entries as the
 * config describes. LoadNewLevelData ends by calling SaveData, which writes only when CurLevel
 * equals PassLevel.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataLayer
{
    public int PlayerLevel; //员工的等级
    public string Money = "0"; //货币1
    public int Gems; //货币2
    /// <summary>
    /// Only written through CurLevel, so it never holds a value above 2.
    /// </summary>
    private int _curLevel; //正在挑战的关卡
    public int PassLevel; //已经通关的关卡
    public long Timestamp; //收益结算时间
    public string Exp; //历史总经验
    public string CurExp; //当前拥有经验
    public int CollectStar; //扫码收藏获得的星星
    public int CollectHeart; //扫码收藏获得的爱心 
    public float WashSpeed = 1;
    public float BarberSpeed = 1;
    public float InitSpeed = 1;
    private float sound;
    public bool OnceLevel;

    public int HairdresserNum = 1; //理发师数量
    public int WasherNum = 1; //洗头师数量

    public TeachType TeachType;

    public List<BarberSeat> BarberSeats = new List<BarberSeat>(6); //理发位座位管理类

    public List<WashSeat> WashSeats; //洗发位座位管理类

    public List<WaitSeat> WaitSeats; //排队位座位管理类

    public List<HairStyleInfo> HairStyleInfos; //pass关卡发型

    public HairdresserInfo HairdresserInfo;//理发师升级信息

    public WasherInfo WasherInfo;//洗发师升级信息

    public ClientInfo ClientInfo;//顾客位置升级信息


    /// <summary>
    /// All four lists start empty here, so the seat lists must be filled before any load method
    /// indexes into them.
    /// </summary>
    public DataLayer()
    {
        BarberSeats = new List<BarberSeat>();
        WaitSeats = new List<WaitSeat>();
        WashSeats = new List<WashSeat>();
        HairStyleInfos = new List<HairStyleInfo>();
    }


    /// <summary>
    /// Values above 2 are capped, so setting 5 stores 2, while 0, 1 and negative values are stored
    /// unchanged. The load methods assign this before reading it back, so they see the capped
    /// value.
    /// </summary>
    public int CurLevel
    {
        get => _curLevel;
        set
        {
            if (value <= 2)
            {
                _curLevel = value;
            }
            else
            {
                _curLevel = 2;
            }
        }
    }

    public float Sound
    {
        get => sound;
        set => sound = value;
    }

    /*
         * 重置玩家数据的方法
         */
    public void ResetData(int index = 0)
    {
        // PassLevel, Exp, CurExp, Timestamp, ClientInfo and the wait seats are not touched by the
        // reset.
        PlayerLevel = 0;
        Money = "0";
        Gems = 0;
        CurLevel = 0;
        WashSpeed = 1;
        BarberSpeed = 1;
        InitSpeed = 1;
        WasherNum = 1;
        HairdresserNum = 1;
        // The index chooses the level from the basic settings, and by default level 0 is used.
        LevelInfo levelInfo = GameFlowManager.Instance.BasicLevelSetting.GetLevelInfo(index);
        HairStyleInfos = new List<HairStyleInfo>();
        for (int i = 0; i < levelInfo.HairStyleInfos.Length; i++)
        {
            HairStyleInfos.Add(levelInfo.HairStyleInfos[i].Clone()); //发型界面初始化
        }
        HairdresserInfo = levelInfo.HairdresserInfo.Clone(); //理发师信息初始化
        WasherInfo = levelInfo.WasherInfo.Clone();           //洗发师信息初始化
        // Walks the seats that already exist and reads the config at the same position, so the
        // config needs at least as many barber entries as BarberSeats holds. Lock prices and Ids
        // are left unchanged here.
        int j = 0;
        foreach (var barberSeat in BarberSeats)
        {
            barberSeat.ChangeCanUse(levelInfo.BarberSeatInfos[j].CanUse);
            barberSeat.ChangeState(levelInfo.BarberSeatInfos[j].HaveClient);
            barberSeat.ChangeClear(levelInfo.BarberSeatInfos[j].NeedClear);
            j++;
        }

        int k = 0;
        foreach (var washSeat in WashSeats)
        {
            washSeat.ChangeState(levelInfo.WashSeatInfos[k].HaveClient);
            washSeat.ChangeCanUse(levelInfo.WashSeatInfos[k].CanUse);
            washSeat.ChangeWashingState(levelInfo.WashSeatInfos[k].IsWashing);
            k++;
        }
    }


    /// <summary>
    /// 当前游戏发型数据
    /// </summary>
    /// <param name="level"></param>
    public void LoadHairStyleInfos(int level)
    {
        // Clearing first makes the loop below replace the styles instead of appending to the old
        // ones.
        HairStyleInfos.Clear();
        // Stored data is reloaded into this object before any level config is applied.
        DataManager.Instance.ReadData();
        DataManager.Instance.Data.GetStaticData(this);
        LevelInfo levelInfo = null;
        levelInfo = GameFlowManager.Instance.BasicLevelSetting.GetLevelInfo(level);
        for (int i = 0; i < levelInfo.HairStyleInfos.Length; i++)
        {
            HairStyleInfos.Add(levelInfo.HairStyleInfos[i].Clone());
        }
    }

    public void LoadNewLevelData(int level)
    {
        HairStyleInfos.Clear();
        DataManager.Instance.ReadData();
        DataManager.Instance.Data.GetStaticData(this);
        LevelInfo levelInfo = null;
        // Set through the capped property, and SaveData at the end compares this value with
        // PassLevel.
        CurLevel = level;
        levelInfo = GameFlowManager.Instance.BasicLevelSetting.GetLevelInfo(level);
        HairdresserInfo = levelInfo.HairdresserInfo.Clone(); //接收关卡信息 理发师信息
        WasherInfo = levelInfo.WasherInfo.Clone(); //洗发师信息
        ClientInfo = levelInfo.ClientInfo.Clone(); //顾客位置信息
        // All three speeds go back to 1 here, whereas LoadPassedLevel derives them from upgrade
        // levels.
        WashSpeed = 1f; //洗发师速度信息
        InitSpeed = 1f; //顾客位置速度信息
        BarberSpeed = 1f; //理发师速度信息
        HairdresserNum = (int) levelInfo.HairdresserNum;
        WasherNum = (int) levelInfo.WasherNum;
        //接收理发师位并存入序列化数据
        for (int i = 0; i < levelInfo.BarberSeatInfos.Length; i++)
        {
            // The loop runs over the config's length, so a config with more barber entries than
            // BarberSeats holds throws. Id is set to the seat's list position.
            BarberSeats[i].ChangeCanUse(levelInfo.BarberSeatInfos[i].CanUse);
            BarberSeats[i].ChangeState(levelInfo.BarberSeatInfos[i].HaveClient);
            BarberSeats[i].ChangeClear(levelInfo.BarberSeatInfos[i].NeedClear);
            BarberSeats[i].LockPrice = levelInfo.BarberSeatInfos[i].UnLockPrice;
            BarberSeats[i].Id = i;
        }
        //接收洗头位并存入序列化数据
        for (int i = 0; i < levelInfo.WashSeatInfos.Length; i++)
        {
            WashSeats[i].ChangeCanUse(levelInfo.WashSeatInfos[i].CanUse);
            WashSeats[i].ChangeState(levelInfo.WashSeatInfos[i].HaveClient);
            WashSeats[i].ChangeWashingState(levelInfo.WashSeatInfos[i].IsWashing);
            WashSeats[i].LockPrice = levelInfo.WashSeatInfos[i].UnLockPrice;
        }
        //接收排队位并存入序列化数据
        for (int i = 0; i < levelInfo.WaitSeatInfos.Length; i++)
        {
            WaitSeats[i].ChangeCanUseState(levelInfo.WaitSeatInfos[i].CanUse);
            WaitSeats[i].ChangeState(levelInfo.WaitSeatInfos[i].HaveClient);
        }
        //接收发型信息并存入序列化数据
        for (int i = 0; i < levelInfo.HairStyleInfos.Length; i++)
        {
            HairStyleInfos.Add(levelInfo.HairStyleInfos[i].Clone());
        }

        // This only writes when the just-set CurLevel equals PassLevel, so loading a level other
        // than the passed one is not saved.
        SaveData(); //保存数据
    }

    /// <summary>
    /// 通关关卡方法
    /// </summary>
    /// <param name="index">关卡编号</param>
    public void LoadPassedLevel(int index)
    {
        HairStyleInfos.Clear();
        
        DataManager.Instance.ReadData();
        DataManager.Instance.Data.GetStaticData(this);
        //创建关卡判断
        LevelInfo levelInfo = null;
        // The raw index chooses the level config below, but the speed tables are read at CurLevel,
        // which is capped. For example, index 4 uses GetLevelInfo(4) with speed row 2.
        CurLevel = index;
        //读取关卡信息
        levelInfo = GameFlowManager.Instance.HeigestLevelSetting.GetLevelInfo(index);
        //接收理发师信息
        HairdresserInfo = levelInfo.HairdresserInfo.Clone();
        //接收洗发师信息
        WasherInfo = levelInfo.WasherInfo.Clone();
        //接收顾客位置信息
        ClientInfo = levelInfo.ClientInfo.Clone();
        
        //获取本关卡理发师，洗发师数量
        HairdresserNum = (int) levelInfo.HairdresserNum;
        // Each speed that follows is 1 plus a table value chosen by CurLevel and the upgrade level
        // minus one. For example, washer level 3 with a PracticalSpeed of 0.25 gives a WashSpeed
        // of 1.25. Each Level must be at least 1, or the index becomes -1.
        WasherNum = (int) levelInfo.WasherNum;
        //接收顾客进入速度
        InitSpeed = 1 + GameFlowManager.Instance.HeigestLevelSetting.FixedConfig.PublicitySpeeds[CurLevel]
            .levelPublicitySpeeds[ClientInfo.Level - 1].PracticalSpeed;
        //接收洗发师流失速度
        WashSpeed = 1 + GameFlowManager.Instance.HeigestLevelSetting.FixedConfig.WashSpeeds[CurLevel]
            .levelWashSpeeds[WasherInfo.Level - 1].PracticalSpeed;
        //接收理发师流失速度
        BarberSpeed = 1 + GameFlowManager.Instance.HeigestLevelSetting.FixedConfig.BarberSpeeds[CurLevel]
            .levelBarberSpeeds[HairdresserInfo.Level - 1].PracticalSpeed;
        
        //接收理发师位并存入序列化数据
        for (int i = 0; i < levelInfo.BarberSeatInfos.Length; i++)
        {
            // The same rule applies as in LoadNewLevelData: BarberSeats needs at least as many
            // entries as the config. Unlike that method, this one never calls SaveData.
            BarberSeats[i].ChangeCanUse(levelInfo.BarberSeatInfos[i].CanUse);
            BarberSeats[i].ChangeState(levelInfo.BarberSeatInfos[i].HaveClient);
            BarberSeats[i].ChangeClear(levelInfo.BarberSeatInfos[i].NeedClear);
            BarberSeats[i].LockPrice = levelInfo.BarberSeatInfos[i].UnLockPrice;
            BarberSeats[i].Id = i;
        }
        //接收洗头位并存入序列化数据
        for (int i = 0; i < levelInfo.WashSeatInfos.Length; i++)
        {
            WashSeats[i].ChangeCanUse(levelInfo.WashSeatInfos[i].CanUse);
            WashSeats[i].ChangeState(levelInfo.WashSeatInfos[i].HaveClient);
            WashSeats[i].ChangeWashingState(levelInfo.WashSeatInfos[i].IsWashing);
            WashSeats[i].LockPrice = levelInfo.WashSeatInfos[i].UnLockPrice;
        }
        //接收排队位并存入序列化数据
        for (int i = 0; i < levelInfo.WaitSeatInfos.Length; i++)
        {
            WaitSeats[i].ChangeCanUseState(levelInfo.WaitSeatInfos[i].CanUse);
            WaitSeats[i].ChangeState(levelInfo.WaitSeatInfos[i].HaveClient);
        }
        //接收发型信息并存入序列化数据
        for (int i = 0; i < levelInfo.HairStyleInfos.Length; i++)
        {
            HairStyleInfos.Add(levelInfo.HairStyleInfos[i].Clone());
        }
    }

    //读取数据方法
    public void ReadData()
    {
        // This uses GetData rather than the GetStaticData call that the load methods use.
        DataManager.Instance.ReadData();
        DataManager.Instance.Data.GetData(this);
    }

    public void SaveData()
    {
        // Saving is skipped whenever the level being played is not the passed level. For example,
        // with CurLevel 1 and PassLevel 2 nothing is written.
        if (CurLevel != PassLevel)
        {
            return;
        }
        // What is written, and where, is decided inside DataManager.
        DataManager.Instance.SaveStaticData();
    }
}
