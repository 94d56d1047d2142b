/*
 * Holds the player's persistent progress in a plain object that DataManager serialises to JSON.
 * ResetData seeds a fresh save from the level 0 configuration of GameFlowManager, cloning each
 * seat, hair style and staff entry so later edits do not alter that configuration. Two pairs of
 * methods move data to and from the runtime DataLayer: WriteStaticData and GetStaticData copy only
 * scalar progress such as level, money, experience, sound and tutorial step, while WriteData and
 * GetData also copy speeds, staff info and the barber, wash and wait seat lists. Building a
 * GameData always runs ResetData, so GameFlowManager and its level settings must already exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

public class GameData
{
    #region Public

    public int PlayerLevel;
    public int Gems;
    /// <summary>
    /// Money, Exp and CurExp are kept as strings; this class never parses them, it only copies them
    /// between GameData and DataLayer.
    /// </summary>
    public string Money = "0";
    public int PassLevel = 0;
    public int CollectStar;
    public int CollectHeart;

    /// <summary>
    /// The initial value here is overwritten by ResetData, which the constructor always calls and
    /// which sets it to 1.
    /// </summary>
    public double WashSpeed = 0;
    public double BarberSpeed = 1;

    public List<BarberSeatInfo> BarberSeats;
    public double InitSpeed = 1;
    public bool OnceLevel;

    public int HairdresserNum = 1;

    #region NEW

    public List<WashSeatInfo> WashSeats;

    public List<WaitSeatInfo> WaitSeats;

    public HairStyleInfo[] HairStyleInfos;

    public HairdresserInfo HairdresserInfo;


    public int WasherNum = 1;
    #region NEW2

    public WasherInfo WasherInfo;

    public ClientInfo ClientInfo;

    #endregion
    #endregion

    public float Sound = 1;

    public TeachType TeachType = TeachType.Order;


    /// <summary>
    /// Unix time in whole seconds; it is stamped on reset and otherwise only copied to and from
    /// DataLayer.
    /// </summary>
    public long Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();


    public string Exp = "0";

    public string CurExp = "0";
    #endregion

    public GameData()
    {
        // Calling ResetData here means even an object about to be filled from saved JSON first
        // gets valid default lists, which WriteData relies on when it calls Clear on them.
        ResetData();
    }

    public GameData GetGameData()
    {
        return this;
    }

    public void ResetData()
    {
        PlayerLevel = 0;
        Money = "1200";
        Gems = 0;
        PassLevel = 0;
        WashSpeed = 1;
        BarberSpeed = 1;
        InitSpeed = 1;
        CollectStar = 0;
        CollectHeart = 0;
        Sound = 1;
        OnceLevel = false;

        TeachType = TeachType.GameStart;

        // Reads the level-up money for PlayerLevel, which was set to 0 just above, so the entry at
        // index 0 of FixedEarns is used.
        Exp = MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.FixedEarns[PlayerLevel].LvUpMoney;
        CurExp = "0";

        Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();

        // Seats, hair styles and staff all start from level 0, independent of PassLevel or
        // PlayerLevel.
        LevelInfo levelInfo = MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.GetLevelInfo(0);

        BarberSeats = new List<BarberSeatInfo>();
        for (int i = 0; i < levelInfo.BarberSeatInfos.Length; i++)
        {
            // Each seat is cloned so that upgrades written into this save do not alter the
            // configured level data.
            BarberSeatInfo seat = levelInfo.BarberSeatInfos[i].Clone();
            BarberSeats.Add(seat);
        }

        WashSeats = new List<WashSeatInfo>();
        for (int i = 0; i < levelInfo.WashSeatInfos.Length; i++)
        {
            WashSeatInfo seat = levelInfo.WashSeatInfos[i].Clone();
            WashSeats.Add(seat);
        }

        WaitSeats = new List<WaitSeatInfo>();
        for (int i = 0; i < levelInfo.WaitSeatInfos.Length; i++)
        {
            WaitSeatInfo seat = levelInfo.WaitSeatInfos[i].Clone();
            WaitSeats.Add(seat);
        }

        HairStyleInfos = new HairStyleInfo[levelInfo.HairStyleInfos.Length];
        for (int i = 0; i < levelInfo.HairStyleInfos.Length; i++)
        {
            HairStyleInfos[i] = levelInfo.HairStyleInfos[i].Clone();
        }

        HairdresserNum = 1;
        WasherNum = 1;
        HairdresserInfo = levelInfo.HairdresserInfo.Clone();
        WasherInfo = levelInfo.WasherInfo.Clone();
        ClientInfo = levelInfo.ClientInfo.Clone();
    }


    /// <summary>
    /// Copies only scalar progress; seat lists, speeds and staff info stay as they are, which suits
    /// saves where those have not changed.
    /// </summary>
    public void WriteStaticData(DataLayer data)
    {
        PlayerLevel = data.PlayerLevel;
        Money = data.Money;
        Gems = data.Gems;
        CollectStar = data.CollectStar;
        CollectHeart = data.CollectHeart;
        PassLevel = data.PassLevel;
        Timestamp = data.Timestamp;
        Exp = data.Exp;
        CurExp = data.CurExp;

        Sound = data.Sound;
        TeachType = data.TeachType;
        OnceLevel = data.OnceLevel;
    }

    /// <summary>
    /// Snapshots the whole runtime state; the lists must already exist because they are cleared in
    /// place, which the constructor guarantees.
    /// </summary>
    public void WriteData(DataLayer data)
    {
       Debug.Log("=====> BarberSeat WriteData 0");
        PlayerLevel = data.PlayerLevel;
        Money = data.Money;
        Gems = data.Gems;
        CollectStar = data.CollectStar;
        CollectHeart = data.CollectHeart;
        PassLevel = data.PassLevel;
        Timestamp = data.Timestamp;
        Exp = data.Exp;
        CurExp = data.CurExp;
        TeachType = data.TeachType;

        // The seat lists are rebuilt from scratch, so the saved count always matches the runtime
        // count at the moment of saving.
        BarberSeats.Clear();
        for (int i = 0; i < data.BarberSeats.Count; i++)
        {
            // Barber seats save their Id, lock price and three flags; wash seats below save no Id,
            // and wait seats save only their use and occupancy flags.
            BarberSeatInfo seat = new BarberSeatInfo();
            seat.CanUse = data.BarberSeats[i].GetCanUse();
            seat.NeedClear = data.BarberSeats[i].GetNeedClear();
            seat.HaveClient = data.BarberSeats[i].GetSeatState();
            seat.UnLockPrice = data.BarberSeats[i].LockPrice;
            seat.Id = data.BarberSeats[i].Id;
            BarberSeats.Add(seat);
        }

        #region NEW

        WashSeats.Clear();
        for (int i = 0; i < data.WashSeats.Count; i++)
        {
            WashSeatInfo seat = new WashSeatInfo();
            seat.CanUse = data.WashSeats[i].GetCanUseState();
            seat.IsWashing = data.WashSeats[i].GetWashingState();
            seat.HaveClient = data.WashSeats[i].GetSeatState();
            seat.UnLockPrice = data.WashSeats[i].LockPrice;
            WashSeats.Add(seat);
        }

        WaitSeats.Clear();
        for (int i = 0; i < data.WaitSeats.Count; i++)
        {
            WaitSeatInfo seat = new WaitSeatInfo();
            seat.CanUse = data.WaitSeats[i].GetCanUseState();
            seat.HaveClient = data.WaitSeats[i].GetSeatState();
            WaitSeats.Add(seat);
        }

        // Resized to the runtime count, so a list of 5 styles in DataLayer yields an array of 5
        // here.
        HairStyleInfos = new HairStyleInfo[data.HairStyleInfos.Count];
        for (int i = 0; i < data.HairStyleInfos.Count; i++)
        {
            HairStyleInfos[i] = data.HairStyleInfos[i];
        }

        #endregion
        WashSpeed = data.WashSpeed;
        BarberSpeed = data.BarberSpeed;
        InitSpeed = data.InitSpeed;
        HairdresserInfo = data.HairdresserInfo;
        WasherInfo = data.WasherInfo;
        ClientInfo = data.ClientInfo;
        HairdresserNum = data.HairdresserNum;
        WasherNum = data.WasherNum;

        Sound = data.Sound;
        OnceLevel = data.OnceLevel;
        Debug.Log("=====> BarberSeat WriteData 1");
    }

    /// <summary>
    /// Mirror of WriteStaticData in the other direction, with the difference that staff counts are
    /// set rather than copied.
    /// </summary>
    public void GetStaticData(DataLayer data)
    {
        data.PlayerLevel = PlayerLevel;
        data.Money = Money;
        data.Gems = Gems;
        data.CollectStar = CollectStar;
        data.CollectHeart = CollectHeart;
        data.PassLevel = PassLevel;
        data.Timestamp = Timestamp;
        data.Exp = Exp;
        data.CurExp = CurExp;

        // Staff counts are set to 1 here regardless of HairdresserNum and WasherNum, unlike
        // GetData which copies them.
        data.HairdresserNum = 1;
        data.WasherNum = 1;
        data.Sound = Sound;
        data.OnceLevel = OnceLevel;

        data.TeachType = TeachType;

    }

    /// <summary>
    /// Pushes the full save into a DataLayer; speeds are stored as double here and narrowed to
    /// float on the way out.
    /// </summary>
    public void GetData(DataLayer data)
    {
        data.PlayerLevel = PlayerLevel;
        data.Money = Money;
        data.Gems = Gems;
        data.CollectStar = CollectStar;
        data.CollectHeart = CollectHeart;
        data.PassLevel = PassLevel;
        data.WashSpeed = (float)WashSpeed;
        data.BarberSpeed = (float)BarberSpeed;
        data.InitSpeed = (float)InitSpeed;

        data.Timestamp = Timestamp;
        data.TeachType = TeachType;

        data.Exp = Exp;
        data.CurExp = CurExp;

        #region NEW

        // The DataLayer hair style list is emptied and refilled so it ends with exactly this
        // save's entries in the same order.
        data.HairStyleInfos.Clear();
        for (int i = 0; i < HairStyleInfos.Length; i++)
        {
            data.HairStyleInfos.Add(HairStyleInfos[i]);
        }

        for (int i = 0; i < BarberSeats.Count; i++)
        {
            // The count test does not depend on i, so either every saved seat is applied or none:
            // with 3 saved seats and 2 in DataLayer the loop exits at once, while extra DataLayer
            // seats beyond the saved count are left untouched.
            if (data.BarberSeats.Count < BarberSeats.Count)
            {
                break;
            }

            // Barber seats always come back empty and not needing cleaning; only usability, price
            // and an Id equal to the list index are restored.
            data.BarberSeats[i].ChangeState(false);
            data.BarberSeats[i].ChangeClear(false);
            data.BarberSeats[i].ChangeCanUse(BarberSeats[i].CanUse);
            data.BarberSeats[i].LockPrice = BarberSeats[i].UnLockPrice;
            data.BarberSeats[i].Id = i;
        }

        for (int i = 0; i < WashSeats.Count; i++)
        {
            if (data.WashSeats.Count < WashSeats.Count)
            {
                break;
            }

            // Wash seats, unlike barber seats, restore their occupied and washing flags from the
            // save.
            data.WashSeats[i].ChangeState(WashSeats[i].HaveClient);
            data.WashSeats[i].ChangeCanUse(WashSeats[i].CanUse);
            data.WashSeats[i].ChangeWashingState(WashSeats[i].IsWashing);
            data.WashSeats[i].LockPrice = WashSeats[i].UnLockPrice;
        }

        for (int i = 0; i < WaitSeats.Count; i++)
        {
            if (data.WaitSeats.Count < WaitSeats.Count)
            {
                break;
            }

            // Same all-or-nothing count check as the barber seats; wait seats restore occupancy
            // and usability.
            data.WaitSeats[i].ChangeState(WaitSeats[i].HaveClient);
            data.WaitSeats[i].ChangeCanUseState(WaitSeats[i].CanUse);
        }

        data.HairdresserInfo = HairdresserInfo;
        data.WasherInfo = WasherInfo;
        data.ClientInfo = ClientInfo;
        data.HairdresserNum = HairdresserNum;
        data.WasherNum = WasherNum;
        #endregion
        data.Sound = Sound;
        data.OnceLevel = OnceLevel;
    }
}
