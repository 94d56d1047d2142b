/*
 * Holds the running game state in a DataLayer and drives it through play, level loads and
 * upgrades. Barber, wash and wait seats are added to that state as they appear, and the Find
 * methods hand free seats to clients and workers, some of them claiming the seat at once. Money,
 * experience and prices are kept as decimal strings, parsed into BigInteger for each sum or
 * comparison, and written back as strings. Loading a level clears the old scene and seat lists,
 * places the new scene and camera 20 units further left per level index, reloads or resets data,
 * then fires the UI actions so listeners refresh. Update saves every five seconds, tries each
 * frame to seat a rich client while HaveRichMan is set, and pays a fixed earning each minute while
 * an earlier level than the passed one is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Common;
using DG.Tweening;
using Game.Play;
using Mytools;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using BigInteger = System.Numerics.BigInteger;

public class GameFlowManager : MonoSingleton<GameFlowManager>
{
    /// <summary>
    /// Only gates Vibrate; when false, Vibrate does nothing.
    /// </summary>
    public bool IsShark = true;
    private SceneCrl _sceneCrl;
    private Transform _startPos;
    private Transform _payPos;
    private Transform _bornPos;
    private Transform _endPos;
    private Transform _washWaitPos;
    private Transform _hairdresserPos;
    private Transform _orderPos;
    private GameObject _shopManager;
    /// <summary>
    /// Captured in Awake before any level loads, so each load offsets from this fixed point and the
    /// shifts do not add up.
    /// </summary>
    private Vector3 _originalCameraPos;
    /// <summary>
    /// Scene origin; a level with index n is placed at x = -20 * n from here.
    /// </summary>
    private Vector3 _originalScenePos = Vector3.zero;
    /// <summary>
    /// Each spawned washer takes this value as its wait spot, then x drops by one, so washers stand
    /// one unit apart along x.
    /// </summary>
    public Vector3 CurWasherWaitPos = Vector3.zero;
    public int tmpHairdresserNum;
    /// <summary>
    /// First-in first-out line of barber seats; GetBarberQueueClient returns null when it is empty
    /// instead of throwing.
    /// </summary>
    public Queue<BarberSeat> ClientsLine = new Queue<BarberSeat>();
    /// <summary>
    /// Scanned by FindNoOrder for the first client who is ready to order and not yet served.
    /// </summary>
    public List<WaitSeat> ClientsWaitLine = new List<WaitSeat>();

    /// <summary>
    /// While true, ordinary clients get no wait seat from FindEmptyWaitSeat(client), and Update
    /// calls RichManCome every frame.
    /// </summary>
    public bool HaveRichMan = false;

    /// <summary>
    /// Source of upgrade costs, speeds, level-up rewards and hair prices for the current level.
    /// </summary>
    public LevelSetting BasicLevelSetting;
    /// <summary>
    /// Gives the top upgrade levels for each level; used for the pass check and to cap the upgrade
    /// texts at their last step.
    /// </summary>
    public LevelSetting HeigestLevelSetting;
    public DataLayer Data;
    /// <summary>
    /// Kept apart from Data so that reading saved values does not overwrite the live state.
    /// </summary>
    private DataLayer _newestData;
    private float _timer = 0;
    /// <summary>
    /// Accumulates frame time; reset to zero after each five-second save.
    /// </summary>
    private float _saveTimer = 0;
    /// <summary>
    /// Seconds counted toward the next one-minute fixed payout.
    /// </summary>
    private float _fixedEarn;
    /// <summary>
    /// Copy of Data.BarberSpeed, refreshed on each level load and on each barber speed upgrade.
    /// </summary>
    public float OriginalBarberSpeed;

    /// <summary>
    /// Keyed by the resource name without its folder, such as "stage2_05_3".
    /// </summary>
    public Dictionary<string, Sprite> HairSprites = new Dictionary<string, Sprite>();
    public Dictionary<string, Material> HairMaterial = new Dictionary<string, Material>();

    public Transform StartPos
    {
        get => _startPos;
        set => _startPos = value;
    }

    public Transform PayPos
    {
        get => _payPos;
        set => _payPos = value;
    }

    public Transform BornPos
    {
        get => _bornPos;
        set => _bornPos = value;
    }

    public Transform EndPos
    {
        get => _endPos;
        set => _endPos = value;
    }

    public Transform WashWaitPos
    {
        get => _washWaitPos;
        set => _washWaitPos = value;
    }

    public SceneCrl SceneCrl
    {
        get => _sceneCrl;
        set => _sceneCrl = value;
    }

    public Transform HairdresserPos
    {
        get => _hairdresserPos;
        set => _hairdresserPos = value;
    }

    public Transform OrderPos
    {
        get => _orderPos;
        set => _orderPos = value;
    }

    public DataLayer NewestData
    {
        get
        {
            // Rereads storage on every get, so callers see the last saved values rather than what
            // Data holds in memory.
            _newestData.ReadData();
            return _newestData;
        }
    }

    public GameObject ShopManager
    {
        get => _shopManager;
        set => _shopManager = value;
    }

    /// <summary>
    /// Invoked near the end of each level load, after washers are spawned and the hairdresser count
    /// is copied.
    /// </summary>
    public Action InitOneClient;

    public void Vibrate()
    {
        if (IsShark)
        {
            Vibration.Vibrate(100);
        }
    }

    /// <summary>
    /// Counts usable barber seats plus usable wash seats; for example 3 unlocked barber seats and 2
    /// unlocked wash seats give 5.
    /// </summary>
    public int CalculatePos()
    {
        int num = 0;

        foreach (var m in Data.BarberSeats)
        {
            if (m.GetCanUse())
            {
                num++;
            }
        }

        foreach (var m in Data.WashSeats)
        {
            if (m.GetCanUseState())
            {
                num++;
            }
        }

        return num;
    }

    private void Awake()
    {
        // Read here, before Start loads the first level and moves the camera, so the stored
        // position is the unshifted one.
        _originalCameraPos = Camera.main.transform.position;
        Data = new DataLayer();
        _newestData = new DataLayer();
        ClientsLine = new Queue<BarberSeat>();
        ClientsWaitLine = new List<WaitSeat>();
        // Runs after the new DataLayer is created, so it clears that object's barber seat list;
        // wash and wait seat lists are left as they are.
        ResetList();
    }
 
    private void Start()
    {
        // Reading the save first is needed because TestLoadOneLevel below uses the saved
        // PassLevel.
        Data.ReadData();
        MonoSingleton<Logger>.Instance.Info($"读取存档 金币:{Data.Money} 等级:{Data.PlayerLevel + 1}", FilterType.Gameflow);
        // Opens the highest passed level as the current one.
        TestLoadOneLevel(Data.PassLevel, true);
        string Path = "";
        // Tries every name stage{1..3}_0{1..13}_{0..5}; j = 5 gives "stage1_05_0", while j = 10
        // gives "stage1_010_0". Names with no resource are skipped.
        for (int i = 1; i < 4; i++)
        {
            for (int j = 1; j < 14; j++)
            {
                for (int k = 0; k < 6; k++)
                {
                    Path = string.Format("stage{0}_0{1}_{2}", i, j, k);
                    Sprite tmp = Resources.Load<Sprite>("HairSprite/" + Path);
                    if (tmp != null)
                    {
                        // Each path comes up once in the loops, so Add does not meet a duplicate
                        // key here.
                        HairSprites.Add(Path, tmp);
                    }
                }
            }
        }

        Path = "";
        // Loads exactly two materials: "Mat1_Default" when i is 1 and "RichMan" when i is 2.
        for (int i = 1; i < 3; i++)
        {
            if (i == 1)
            {
                Path = "Mat1_Default";
            }
            else
            {
                Path = "RichMan";
            }

            Material tmp = Resources.Load<Material>("HairMaterial/" + Path);
            Debug.Log("HairSprite/" + Path);
            if (tmp != null)
            {
                HairMaterial.Add(Path, tmp);
            }
        }

        MonoSingleton<SoundManager>.Instance.PlayMusic(SoundType.BGM, true);
    }

    /// <summary>
    /// Empties the barber queue and the barber seat list so that seats are only added afresh.
    /// </summary>
    private void ResetList()
    {
        ClientsLine.Clear();
        Data.BarberSeats.Clear();
    }

    public void AddWashSeat(WashSeat washSeat)
    {
        Data.WashSeats.Add(washSeat);
    }

    #region 对列表的处理

    public void AddWaitSeatToList(WaitSeat waitSeat)
    {
        Data.WaitSeats.Add(waitSeat);
    }

    /// <summary>
    /// Returns the first wait seat that accepts this client, or null. It does not reserve the seat,
    /// and it always returns null while a rich client is pending.
    /// </summary>
    public WaitSeat FindEmptyWaitSeat(ClientBehaviour client)
    {
        if (HaveRichMan)
        {
            return null;
        }
        
        foreach (var m in Data.WaitSeats)
        {
            if (m.GetSeatState(client))
            {
                return m;
            }
        }

        return null;
    }

    /// <summary>
    /// Used by RichManCome; picks the first wait seat whose RichManGetState is true, or null.
    /// </summary>
    public WaitSeat FindEmptyWaitSeat()
    {
        foreach (var m in Data.WaitSeats)
        {
            if (m.RichManGetState())
            {
                return m;
            }
        }

        return null;
    }
    

    public WashSeat FindNoWashing()
    {
        foreach (var m in Data.WashSeats)
        {
            // The seat is marked as washing before it is returned, so the next caller skips it and
            // two washers cannot take the same seat.
            if (!m.GetWashingState() && m.GetSeatState())
            {
                m.ChangeWashingState(true);
                return m;
            }
        }

        return null;
    }

    public BarberSeat FindDirtyBarberSeat()
    {
        foreach (var m in Data.BarberSeats)
        {
            // Clearing the flag on return hands each dirty seat to only one caller.
            if (m.GetNeedClear())
            {
                m.ChangeClear(false);
                return m;
            }
        }

        return null;
    }

    public WaitSeat FindNoOrder()
    {
        foreach (var m in ClientsWaitLine)
        {
            // Picks the first waiting client in the Order state that is not yet served and flips
            // its order state to claim it; returns null if none match.
            if (!m.FindNoOrder() && m.GetClientState() == ClientState.Order)
            {
                m.ChangeOrderState();
                return m;
            }
        }

        return null;
    }

    public void AddToBarberQueue(BarberSeat client)
    {

        ClientsLine.ToArray();
        // Seats leave in the order they are added here.
        ClientsLine.Enqueue(client);
    }

    public BarberSeat GetBarberQueueClient()
    {
        if (ClientsLine.Count == 0)
        {
            return null;
        }
        return ClientsLine.Dequeue();
    }

    /// <summary>
    /// Returns the first wash seat that accepts this client, without reserving it; null when none
    /// fits.
    /// </summary>
    public WashSeat FindEmptyWashSeat(ClientBehaviour client)
    {
        foreach (var m in Data.WashSeats)
        {
            if (m.GetSeatState(client))
            {
                return m;
            }
        }

        return null;
    }

    public void AddBarberSeatInfo(BarberSeat info)
    {
        Data.BarberSeats.Add(info);
    }

    public BarberSeat FindEmptyBarberSeat(ClientBehaviour client)
    {
        foreach (var m in Data.BarberSeats)
        {
            // A seat qualifies only if it is unlocked, does not need and is not getting cleaning,
            // and accepts the client. ChangeState(true) claims it before it is returned.
            if (m.GetCanUse() && !m.GetNeedClear() && !m.Clearing && m.GetSeatState(client))
            {
                m.ChangeState(true);
                return m;
            }
        }
        return null;
    }

    /// <summary>
    /// Used by BarberLvUp to place a new hairdresser: the first unlocked seat with no hairdresser,
    /// not claimed, or null.
    /// </summary>
    public BarberSeat FindEmptyBarberSeat()
    {
        foreach (var m in Data.BarberSeats)
        {
            Debug.Log(m.name);
            if (!m.hairdresser && m.GetCanUse())
            {
                Debug.Log(m.hairdresser + "hairdresser ...");
                return m;
            }
        }
        return null;
    }

    #endregion

    private void Update()
    {
        // Stamps the save time every five seconds; JurgeOfftime later measures offline time from
        // this stamp.
        _saveTimer += Time.deltaTime;
        if (_saveTimer >= 5f)
        {
            _saveTimer = 0;
            Data.Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds();
            MonoSingleton<DataManager>.Instance.SaveStaticData();
        }

        #region 大富翁出现

        if (HaveRichMan)
        {
            RichManCome();
        }

        #endregion

        #region 关卡固定收益
        // Passive income runs only while the shown level (CurLevel) is below the passed level, so
        // it applies only when an earlier level is open.
        if (Data.PassLevel > Data.CurLevel)
        {
            _fixedEarn += Time.deltaTime;
            if (_fixedEarn >= 60f)
            {
                _fixedEarn = 0;
                LevelFixedEarn();
            }
        }
        #endregion
    }

    #region 金币

    public void AddMoney(string addMoney)
    {

        // Drops any fraction before parsing: "1234.56" becomes "1234". The integer part must be
        // plain digits, or Parse throws.
        string addmy = addMoney.Split(new char[] { '.' })[0];
        BigInteger Curmoney = BigInteger.Parse(Data.Money);
        BigInteger AddMoneys = BigInteger.Parse(addmy);
        Curmoney = Curmoney + AddMoneys;
        Data.Money = Curmoney.ToString();
        // The stored money changes at once, but the label is refreshed 1.5 seconds later through
        // Timer.
        MonoSingleton<Timer>.Instance.Delay(1.5f, () =>
        {
            ChangeMoneyText();
        });

   
        //curmotyAddToCurExp
        BigInteger CurExps = BigInteger.Parse(Data.CurExp);
        CurExps = CurExps + AddMoneys;
        Data.CurExp = CurExps.ToString();
        // The money and experience changes are written to storage before the UI is touched.
        MonoSingleton<DataManager>.Instance.SaveStaticData();
        
    
        MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U").GetComponent<MainPanel_UI>()._mainPanelLogic.StartSlider = true;
        BtnAndPanelScale.ImgScale(MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MoneyImg_U").GetComponent<Image>());
      

        BtnState?.Invoke();
        // Shows the smaller of CurExp and Exp; with CurExp 1200 and Exp 1000 the label reads Exp.
        if (BigInteger.Parse(Data.CurExp) >= BigInteger.Parse(Data.Exp))
        {
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.Exp);
        }
        else
        {
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.CurExp);
        }
        MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("total").GetComponent<Text>().text = Global.UnitChange(Data.Exp);

    }
    void LevelFixedEarn()
    {
        // Pays what CalculateFixedEarn returns, which is 0 when there is no saved passed-level
        // data.
        AddMoney((CalculateFixedEarn()).ToString());
    }
    public bool EligiblePass()
    {
        //不是通关关卡直接return
        LevelInfo info =  HeigestLevelSetting.GetLevelInfo(Data.PassLevel);
        // Needs PlayerLevel of at least (PassLevel + 1) * 25 - 1; PassLevel 0 needs 24, and
        // PassLevel 1 needs 49.
        if (Data.PlayerLevel < (Data.PassLevel + 1)* 25 -1)
        {
       
            return false;
        }

        // The washer, publicity and hairdresser upgrades must each equal the top level that
        // HeigestLevelSetting gives for the passed level.
        if (Data.WasherInfo.Level != info.WasherInfo.Level)
        {

            return false;
        }
    
        if (Data.ClientInfo.Level != info.ClientInfo.Level)
        {

            return false;
        }

        if (Data.HairdresserInfo.Level != info.HairdresserInfo.Level)
        {
            return false;
        }

        // Every hair style must be full; an empty list passes this check.
        for (int i = 0; i < Data.HairStyleInfos.Count; i++)
        {
            if (!Data.HairStyleInfos[i].IsFull)
            {
                return false;
            }
        }


        return true;
    }
    //升级加钱
    public void UpdataLvUp(bool IsThree)
    {
        // The reward is read at the PlayerLevel before the increment, and IsThree triples it.
        BigInteger CurMonet = BigInteger.Parse(GameFlowManager.Instance.BasicLevelSetting.FixedConfig.FixedEarns[GameFlowManager.Instance.Data.PlayerLevel].LvUpEarning);

        Data.PlayerLevel++;
        UpdateLvUpSlider?.Invoke();
        
        if (IsThree)
        {
            AddMoney((CurMonet * 3).ToString());
        }
        else
        {
           
            // AddMoney also adds the reward to CurExp, but CurExp is set to "0" below, so the new
            // level's progress starts at zero.
            AddMoney(CurMonet.ToString());
        }
       
       
        ChangeFixedEarn?.Invoke(CurMonet.ToString());

        // The next experience target comes from the table entry for the new PlayerLevel.
        Data.Exp = BasicLevelSetting.FixedConfig.FixedEarns[Data.PlayerLevel].LvUpMoney;
        Data.CurExp = "0";
        MonoSingleton<DataManager>.Instance.SaveStaticData();

        // Offers the next level at once if this level-up completes the pass conditions.
        OpenUnlockMapPanel();
    }
    #endregion
    #region  Creat广告解锁按钮
    public void CreatADUnlockBarberSeat()
    {
        BarberSeat barberSeat = null;
        // Starting bound for the search; a seat is picked only if its lock price is below it.
        BigInteger LeastMoney = BigInteger.Parse("1111111111111111111111111111111");
        //找价格解锁最便宜的!
        for (int i = 0; i < Data.BarberSeats.Count; i++)
        {
           
            // Strict less-than keeps the first of equal prices; with locked prices 500, 300, 300,
            // the first 300 seat gets the ad unlock UI. Only one seat gets it.
            if ((!Data.BarberSeats[i].GetCanUse()) && BigInteger.Parse(Data.BarberSeats[i].LockPrice) < LeastMoney)
            {
                barberSeat = Data.BarberSeats[i];
                LeastMoney = BigInteger.Parse(Data.BarberSeats[i].LockPrice);
            }
        }
        if (barberSeat!=null)
        {
            barberSeat.CreatADLockUI();
        }
    }
    public void CreatADUnlockWashSeat()
    {
        WashSeat washSeat = null;
        BigInteger LeastMoney = BigInteger.Parse("1111111111111111111111111");
        for (int i = 0; i < Data.WashSeats.Count; i++)
        {
            // Seats with an empty LockPrice are skipped before parsing; the lowest-priced locked
            // wash seat wins, as with barber seats.
            if ((!Data.WashSeats[i].GetCanUseState())  && !(Data.WashSeats[i].LockPrice == "")&& BigInteger.Parse(Data.WashSeats[i].LockPrice) < LeastMoney)
            {
                washSeat = Data.WashSeats[i];
                LeastMoney = BigInteger.Parse(Data.WashSeats[i].LockPrice);
            }
        }
        if (washSeat != null)
        {
            washSeat.CreatADLockUI();
        }
    }

    #endregion
    //关卡收益
    public BigInteger CalculateFixedEarn()
    {
        //获取关卡收益系数
        int LevelPercent = 0;
        // The rate is based on the saved data of the passed level, not on the level shown now;
        // with no such data the earning is 0.
        DataLayer passLvData = MonoSingleton<DataManager>.Instance.ReadPassData();
        if (passLvData == null)
        {
            return 0;
        }
        // Top multiplier: 6 for pass level 0, 8 for pass level 1 and 10 beyond.
        switch (Data.PassLevel)
        {
            case 0:
                LevelPercent = 6;
                break;
            case 1:
                LevelPercent = 8;
                break;
            default:
                LevelPercent = 10;
                break;
        }

        BigInteger averageValue = 0;
        int unlockNumber = 0;
        for (int i = 0; i < passLvData.HairStyleInfos.Count; i++)
        {
            // Sums the current-level Earn price of each unlocked hair style.
            if (passLvData.HairStyleInfos[i].Unlock)
            {
                averageValue += BigInteger.Parse(BasicLevelSetting.FixedConfig.HairPrices[(int)passLvData.HairStyleInfos[i].Type].LevelPrice[passLvData.HairStyleInfos[i].StyleLevel].Earn);
                unlockNumber++;
            }
        }
        // Integer mean, rounded down; with no unlocked style the average stays 0.
        if (unlockNumber != 0)
        {
            averageValue = averageValue / unlockNumber;
        }

        //图标升级平均值获取
        float percentValue = ((float)(passLvData.ClientInfo.Level + 1 + passLvData.WasherInfo.Level + passLvData.HairdresserInfo.Level) / (BasicLevelSetting.FixedConfig.BarberSpeedsCost[passLvData.PassLevel].MoneyCost.Length + BasicLevelSetting.FixedConfig.WashSpeedsCost[passLvData.PassLevel].MoneyCost.Length + BasicLevelSetting.FixedConfig.PublicitySpeedsCost[passLvData.PassLevel].MoneyCost.Length));

        // percentValue is (publicity level + 1 + washer level + hairdresser level) divided by the
        // total number of cost steps in the three upgrade tables. Here the average is turned into
        // a string.
        string str = averageValue.ToString();
        int scale = 0;
        // Keeps only the top six digits so the float product stays small; the dropped digits come
        // back as a power of ten. For example 123456789 becomes "123456" with scale 3.
        if (str.Length >= 7)
        {
            scale = str.Length - 6;
            str = str.Remove(6);
        }


        // Multiplier is percentValue * (LevelPercent - 1) + 1. With percentValue 0.5 and factor 10
        // it is 5.5, so 123456 * 5.5 = 679008, times 1000 gives 679008000. Invariant culture keeps
        // '.' as the split point.
        return BigInteger.Parse((float.Parse(str) * (percentValue * (LevelPercent - 1) + 1)).ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' })[0]) * BigInteger.Pow(10, scale);
    }
    //离线收益
    public long JurgeOfftime()
    {
        // Seconds since the last timed save; under 30 counts as no offline time, and more than
        // 14400 (four hours) is capped at 14400.
        long time = DateTimeOffset.Now.ToUnixTimeSeconds() - Data.Timestamp;
        if (time >= 30)
        {
            if (time >= 14400)
            {
                time = 14400;
            }
            return time;
        }
        return 0;

    }
    //按照关卡数创建UI
    public void TestLoadOneLevel(int index, bool isCur, MaskType type = MaskType.Fade)
    {
        // Drops every subscriber before the new scene is built; the action is invoked later in the
        // callback, after the scene is instantiated.
        CreatSeatLock = null;
        MonoSingleton<ParticleManager>.Instance.AllClear();

        var realtime = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U");
        // Everything after this runs only when the loader reports the level object s as loaded.
        MonoSingleton<JointLoader>.Instance.Load(index, type).OnLoaded((s) =>
        {
            for (int j = 0; j < realtime.transform.childCount; j++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays fixed and the
                // loop reaches every child.
                Destroy(realtime.transform.GetChild(j).gameObject);
            }

            for (int i = 0; i < MonoSingleton<OrderFactory>.Instance.transform.childCount; i++)
            {
                Destroy(MonoSingleton<OrderFactory>.Instance.transform.GetChild(i).gameObject);
            }

            MonoSingleton<ClientsManager>.Instance.ClearLineQueue();
            MonoSingleton<OrderFactory>.Instance.ClearBooks();
            Vector3 tmpPos = _originalScenePos;
            // Level index 2 puts both the scene and the camera 40 units to the left of their start
            // points.
            tmpPos.x -= index * 20;

            // Seat lists are emptied before Instantiate, so only seats added for the new scene
            // remain in them.
            Data.BarberSeats.Clear();
            Data.WashSeats.Clear();
            Data.WaitSeats.Clear();
            // Null-conditional because the first load has no previous scene.
            SceneCrl?.DestroySelf();
            Instantiate(s).transform.position = tmpPos;
            Vector3 tmpCameraPos = _originalCameraPos;
            tmpCameraPos.x -= index * 20;
            Camera.main.transform.position = tmpCameraPos;

            //刷新人物状态
            Debug.Log("HairStyleInfos : be----------");
            MonoSingleton<GameFlowManager>.Instance.Data.HairStyleInfos.ToArray().ForEach(value => { Debug.Log("HairStyleInfos be Type: ..." + value.Type); });
            Debug.Log("ReadData be Data.CurLevel: " + Data.CurLevel + "_PassLevel: " + Data.PassLevel + "...");
            // For the current level, the save is reread and CurLevel set to PassLevel. For an
            // earlier level, that level's data is loaded by index and only static data is saved.
            if (isCur)
            {
                Data.ReadData();
                Data.CurLevel = Data.PassLevel;
                MonoSingleton<DataManager>.Instance.SaveData();
            }
            else
            {
                Data.LoadPassedLevel(index);

                MonoSingleton<DataManager>.Instance.SaveStaticData();
            }

            UpdateHairData?.Invoke();
            // Sends the start events only once, then sets the flag, which is saved along with the
            // data.
            if (!Data.OnceLevel)
            {
                MonoSingleton<Umeng>.Instance.ChapterStartLevel(0);
                Data.OnceLevel = true;
                MonoSingleton<Umeng>.Instance.UserLevelStartLevel(0);
            }
       
            Debug.Log("HairStyleInfos : end----------");
            MonoSingleton<GameFlowManager>.Instance.Data.HairStyleInfos.ToArray().ForEach(value => { Debug.Log("HairStyleInfos end Type: ..." + value.Type); });
            Debug.Log("ReadData be Data.CurLevel: " + Data.CurLevel + "_PassLevel: " + Data.PassLevel + "...");
          
            Debug.Log("isCur ..." + isCur.ToString());
            // Spawns one washer for each saved washer, each one step further left along x.
            for (int i = 0; i < Data.WasherNum; i++)
            {
                GameFactory.InitWasher(this.SceneCrl.transform).GetComponent<WashBehaviour>().WaitPos = CurWasherWaitPos;
                CurWasherWaitPos.x--;
            }

            tmpHairdresserNum = Data.HairdresserNum;
            OriginalBarberSpeed = Data.BarberSpeed;

            MonoSingleton<ClientsManager>.Instance.ClearGuests();

            #region 升级信息
            // When viewing an earlier level, the texts take their values from HeigestLevelSetting.
            ChangePublicityText(!isCur);
            ChangeWasherText(!isCur);
            ChangeBarberText(!isCur);
            ChangeFixedEarningText();
            #endregion


            UpdateHairStyle?.Invoke();
       
          

            CreatSeatLock?.Invoke();
            CreatADUnlockBarberSeat();
            CreatADUnlockWashSeat();

            //界面信息
            BtnState?.Invoke();
            ChangeMoneyText();
            ChangeGemsText();

            // Positions the order image after waiting one fixed update.
            StartCoroutine(ChangeOrdernumPos());

            tmpHairdresserNum = Data.HairdresserNum;
            InitOneClient?.Invoke();
            if (BigInteger.Parse(Data.CurExp) >= BigInteger.Parse(Data.Exp))
            {
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.Exp);
            }
            else
            {
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.CurExp);
            }
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("total").GetComponent<Text>().text = Global.UnitChange(Data.Exp);
        });

    }

    //异步加载订单栏位置
    IEnumerator ChangeOrdernumPos()
    {
        yield return new WaitForFixedUpdate();
        ChangeOrderImgPos();
    }
    void ChangeOrderImgPos()
    {
        #region 更改订单栏位置
        Transform dotraParent = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U").transform.GetChild(0);
        GameObject dotratarget = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "OrderImg_U");


        // Converts the shop's world position into local coordinates under the main panel's first
        // child, then lifts the image 120 units.
        Vector2 ScreenPos = Extensions.ToUIPosition(ShopManager.transform.position, (RectTransform)dotraParent);

        ScreenPos.y += 120;


        dotratarget.transform.localPosition = ScreenPos;

        #endregion

    }

    //按照关卡数创建UI---满屏情况
    public void TestLoadNewLevel(int index)
    {
        // Like TestLoadOneLevel, but it starts a fresh level: LoadNewLevelData resets the level
        // data, the full save runs, and the upgrade texts always use BasicLevelSetting.
        Debug.Log(index + "TestLoadNewLevel Index ...");
        CreatSeatLock = null;
        MonoSingleton<ParticleManager>.Instance.AllClear();
        var realtime = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U");
        MonoSingleton<JointLoader>.Instance.Load(index, MaskType.Fade).OnLoaded((s) =>
        {
            for (int j = 0; j < realtime.transform.childCount; j++)
            {
                Destroy(realtime.transform.GetChild(j).gameObject);
            }

            for (int i = 0; i < MonoSingleton<OrderFactory>.Instance.transform.childCount; i++)
            {
                Destroy(MonoSingleton<OrderFactory>.Instance.transform.GetChild(i).gameObject);
            }
            //场景
            //场景整体偏移
            Vector3 tmpCameraPos = _originalCameraPos;
            tmpCameraPos.x -= index * 20;
            Camera.main.transform.position = tmpCameraPos;

            MonoSingleton<ClientsManager>.Instance.ClearLineQueue();
            MonoSingleton<OrderFactory>.Instance.ClearBooks();
            Vector3 tmpPos = _originalScenePos;
            tmpPos.x -= index * 20;
            _sceneCrl?.DestroySelf();
            Data.BarberSeats.Clear();
            Data.WashSeats.Clear();
            Data.WaitSeats.Clear();
            Instantiate(s).transform.position = tmpPos;
            //关卡数据
            MonoSingleton<ClientsManager>.Instance.ClearGuests();
            Data.LoadNewLevelData(index);


            // Level index 1 also sets the barber speed-up tutorial.
            if (index == 1)
            {
                Data.TeachType = TeachType.BarberSpeedUp;
            }
            //存储
            MonoSingleton<DataManager>.Instance.SaveData();


            UpdateHairData?.Invoke();
            tmpHairdresserNum = Data.HairdresserNum;
            OriginalBarberSpeed = Data.BarberSpeed;


            #region  升级信息
            ChangePublicityText(false);
            ChangeWasherText(false);
            ChangeBarberText(false);
            ChangeFixedEarningText();
            #endregion

            UpdateHairStyle?.Invoke();
            CreatSeatLock?.Invoke();
            CreatADUnlockBarberSeat();
            CreatADUnlockWashSeat();

            BtnState?.Invoke();

            ChangeMoneyText();
            ChangeGemsText();

            StartCoroutine(ChangeOrdernumPos());

            for (int i = 0; i < Data.WasherNum; i++)
            {
                GameFactory.InitWasher(this.SceneCrl.transform).GetComponent<WashBehaviour>().WaitPos = CurWasherWaitPos;
                CurWasherWaitPos.x--;
            }

            tmpHairdresserNum = Data.HairdresserNum;
            InitOneClient?.Invoke();

            if (BigInteger.Parse(Data.CurExp) >= BigInteger.Parse(Data.Exp))
            {
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.Exp);
            }
            else
            {
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("cur").GetComponent<Text>().text = Global.UnitChange(Data.CurExp);
            }
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Pro_U").transform.Find("total").GetComponent<Text>().text = Global.UnitChange(Data.Exp);
        });

    }

    void RichManCome()
    {
        // Called every frame while HaveRichMan is set; does nothing while no wait seat suits a
        // rich client.
        WaitSeat waitSeat = null;
        waitSeat = FindEmptyWaitSeat();
        if (waitSeat != null)
        {
           
            waitSeat.CreatRichMan();
        }
    }

    public void ChangeFixedEarningText()
    {
       
        // Recomputes the per-minute earning and passes it to the ChangeFixedEarn listeners as a
        // string.
        BigInteger CurMonet = CalculateFixedEarn();
        ChangeFixedEarn?.Invoke(CurMonet.ToString());
    }
    public void ChangeMoneyText()
    {
        ChangeMoney?.Invoke(Data.Money);
    }
    public void ChangeGemsText()
    {
        ChangeGems?.Invoke(Data.Gems.ToString());
    }
    public bool JurgeWashLvUp()
    {
        // Compares money with the cost at the current washer level in the table for CurLevel.
        if (BigInteger.Parse(Data.Money) >= BigInteger.Parse(BasicLevelSetting.FixedConfig.WashSpeedsCost[Data.CurLevel].MoneyCost[Data.WasherInfo.Level]))
        {
           
            return true;
        }
        return false;
    }
    public bool JurgeBarberLvUp()
    {
        if (BigInteger.Parse(Data.Money) >= BigInteger.Parse(BasicLevelSetting.FixedConfig.BarberSpeedsCost[Data.CurLevel].MoneyCost[Data.HairdresserInfo.Level]))
        {
           
            return true;
        }
        return false;
    }
    public bool JurgePublicityLvUp()
    {
        if (BigInteger.Parse(Data.Money) >= BigInteger.Parse(BasicLevelSetting.FixedConfig.PublicitySpeedsCost[Data.CurLevel].MoneyCost[Data.ClientInfo.Level]))
        {
           
            return true;
        }
        return false;
    }
    public void WashLvUp()
    {
        // The cost is taken at the level before the increment further down, which matches the step
        // JurgeWashLvUp compares against.
        BigInteger CurMoney = BigInteger.Parse(Data.Money) - BigInteger.Parse(BasicLevelSetting.FixedConfig.WashSpeedsCost[Data.CurLevel].MoneyCost[Data.WasherInfo.Level]);
        Data.Money = CurMoney.ToString();
        ChangeMoneyText();
        // A ShowSpeed of exactly 1 marks a step that adds one washer; other steps set WashSpeed to
        // 1 plus PracticalSpeed, so 0.2 gives 1.2.
        if (BasicLevelSetting.FixedConfig.WashSpeeds[Data.CurLevel].levelWashSpeeds[Data.WasherInfo.Level].ShowSpeed == 1f)
        {
            GameFactory.InitWasher(this.SceneCrl.transform).GetComponent<WashBehaviour>().WaitPos = CurWasherWaitPos;
            ParticleManager.Instance.PlayParticle(ParticleType.Born, CurWasherWaitPos).PlayOnce(true);
            SoundManager.Instance.PlayEffect(SoundType.Create, true);
            CurWasherWaitPos.x--;
            Data.WasherNum++;
        }
        else
        {
            Data.WashSpeed = (1f + BasicLevelSetting.FixedConfig.WashSpeeds[Data.CurLevel].levelWashSpeeds[Data.WasherInfo.Level].PracticalSpeed);
        }

        // The save, earning text and message run after the level increment, so they see the new
        // level.
        Data.WasherInfo.Level++;
        MonoSingleton<DataManager>.Instance.SaveData();
        ChangeFixedEarningText();
        //清洗师发生改变
        MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.WashLevelUp);
    }
    public void ChangeWasherText(bool isPass = false)
    {
        int tmpLevel = Data.WasherInfo.Level;
        // At the top level, the previous step is shown instead, so the text stays on the last
        // valid entry.
        if (Data.WasherInfo.Level == HeigestLevelSetting.GetLevelInfo(Data.CurLevel).WasherInfo.Level)
        {
            tmpLevel -= 1;
        }
        if (isPass)
        {
            // The passed-level text shows ShowSpeed as a whole percent; 0.25 gives "+25%".
            ChangeWashText.Invoke($"速度：+{(int)(HeigestLevelSetting.FixedConfig.WashSpeeds[Data.CurLevel].levelWashSpeeds[tmpLevel].ShowSpeed * 100)}%");
            return;
        }

        if (BasicLevelSetting.FixedConfig.WashSpeeds[Data.CurLevel].levelWashSpeeds[tmpLevel].ShowSpeed == 1f)
        {
            ChangeWashText.Invoke($"数量：+1人");
        }
        else
        {
            ChangeWashText.Invoke($"速度：+{(int)(BasicLevelSetting.FixedConfig.WashSpeeds[Data.CurLevel].levelWashSpeeds[tmpLevel].ShowSpeed * 100)}%");
        }
    }
    public void BarberLvUp()
    {
        BigInteger CurMoney = BigInteger.Parse(Data.Money) - BigInteger.Parse(BasicLevelSetting.FixedConfig.BarberSpeedsCost[Data.CurLevel].MoneyCost[Data.HairdresserInfo.Level]);
        Data.Money = CurMoney.ToString();
        ChangeMoneyText();
        // As with washers, ShowSpeed 1 adds a hairdresser. It sits at the first free unlocked
        // seat, or it is spawned at HairdresserPos under the scene when no seat is free.
        if (BasicLevelSetting.FixedConfig.BarberSpeeds[Data.CurLevel].levelBarberSpeeds[Data.HairdresserInfo.Level].ShowSpeed == 1f)
        {
            Debug.Log("理发师位置暂定");
            BarberSeat barberSeat = FindEmptyBarberSeat();

            if (barberSeat != null)
            {
                barberSeat.InitHairdresser();

            }
            else
            {
                GameObject hairdresser = GameFactory.InitHairdresser(Data.HairdresserInfo.HairdresserType, HairdresserPos);
                hairdresser.transform.SetParent(this.SceneCrl.transform);
                ParticleManager.Instance.PlayParticle(ParticleType.Born, hairdresser.transform.position).PlayOnce(true);
            }

            Data.HairdresserNum++;
        }
        else
        {
            // Speed steps also refresh OriginalBarberSpeed so it stays equal to the new
            // BarberSpeed.
            Data.BarberSpeed = (1f + BasicLevelSetting.FixedConfig.BarberSpeeds[Data.CurLevel].levelBarberSpeeds[Data.HairdresserInfo.Level].PracticalSpeed);
            OriginalBarberSpeed = Data.BarberSpeed;
        }

        Data.HairdresserInfo.Level++;
        MonoSingleton<DataManager>.Instance.SaveData();
        ChangeFixedEarningText();
        //理发师发生改变
        MonoSingleton<MessageCenter>.Instance.PostMessage(MessageType.BarberLevelUp, new BarberLevelUpData()
        {
            Level = Data.HairdresserInfo.Level
        });
    }
    public void ChangeBarberText(bool isPass = false)
    {
        int tmpLevel = Data.HairdresserInfo.Level;
        // Caps the shown step at the last one when the top level is reached, as in
        // ChangeWasherText.
        if (Data.HairdresserInfo.Level == HeigestLevelSetting.GetLevelInfo(Data.CurLevel).HairdresserInfo.Level)
        {
            tmpLevel -= 1;
        }
        if (isPass)
        {
            ChangeBarberTexts.Invoke($"速度：+{(int)(HeigestLevelSetting.FixedConfig.BarberSpeeds[Data.CurLevel].levelBarberSpeeds[tmpLevel].PracticalSpeed * 100)}%");
            return;
        }

        if (BasicLevelSetting.FixedConfig.BarberSpeeds[Data.CurLevel].levelBarberSpeeds[tmpLevel].ShowSpeed == 1f)
        {
            ChangeBarberTexts.Invoke($"数量：+1人");
        }
        else
        {
            // The count-or-speed choice uses ShowSpeed, but the shown percent uses PracticalSpeed;
            // 0.3 gives "+30%".
            ChangeBarberTexts.Invoke($"速度：+{(int)(BasicLevelSetting.FixedConfig.BarberSpeeds[Data.CurLevel].levelBarberSpeeds[tmpLevel].PracticalSpeed * 100)}%");
        }
    }
    public void PublicityLvUp()
    {
        BigInteger CurMoney = BigInteger.Parse(Data.Money) - BigInteger.Parse(BasicLevelSetting.FixedConfig.PublicitySpeedsCost[Data.CurLevel].MoneyCost[Data.ClientInfo.Level]);
        Data.Money = CurMoney.ToString();
        ChangeMoneyText();
        // A PracticalSpeed of exactly 1 leaves InitSpeed unchanged; other values set it to 1 plus
        // that value. The level rises either way.
        if (BasicLevelSetting.FixedConfig.PublicitySpeeds[Data.CurLevel].levelPublicitySpeeds[Data.ClientInfo.Level].PracticalSpeed != 1f)
        {
            Data.InitSpeed = (1f + BasicLevelSetting.FixedConfig.PublicitySpeeds[Data.CurLevel].levelPublicitySpeeds[Data.ClientInfo.Level].PracticalSpeed);
        }
        Data.ClientInfo.Level++;
        MonoSingleton<DataManager>.Instance.SaveData();
        ChangeFixedEarningText();
    }
    public void ChangePublicityText(bool isPss = false)
    {
        int tmpLevel = Data.ClientInfo.Level;
        // Same top-level cap as the other upgrade texts; publicity has no headcount step, so it
        // always shows a speed percent.
        if (Data.ClientInfo.Level == HeigestLevelSetting.GetLevelInfo(Data.CurLevel).ClientInfo.Level)
        {
            tmpLevel -= 1;
        }
        if (isPss)
        {
            ChangePublicityTexts.Invoke($"速度：+{(int)(HeigestLevelSetting.FixedConfig.PublicitySpeeds[Data.CurLevel].levelPublicitySpeeds[tmpLevel].PracticalSpeed * 100)}%");
            return;
        }

        ChangePublicityTexts.Invoke($"速度：+{(int)(BasicLevelSetting.FixedConfig.PublicitySpeeds[Data.CurLevel].levelPublicitySpeeds[tmpLevel].PracticalSpeed * 100)}%");
    }
    #region 收集星星和心

    public void CollectItems(bool isStar)
    {
        if (isStar)
        {
            // Invoke finds the method by name after two seconds, so renaming these methods breaks
            // the call without a compile error.
            Invoke("CollectStarDataUIChange", 2f);
        }
        else
        {
            Invoke("CollectHeartDataUIChange", 2f);
        }
    }

    void CollectStarDataUIChange()
    {
        // The count rises and is saved before listeners are told, so they read the new total.
        Data.CollectStar += 1;
        MonoSingleton<DataManager>.Instance.SaveStaticData();
        CollectItem?.Invoke(true);
        Debug.Log("收集到了星星");
    }
    void CollectHeartDataUIChange()
    {
        Data.CollectHeart += 1;
        MonoSingleton<DataManager>.Instance.SaveStaticData();
        CollectItem?.Invoke(false);
        Debug.Log("收集到了心");
    }


    #endregion

    public void UpdateLuckMoney()
    {
        UpdateLuckMoneyText?.Invoke();
    }


    #region Action
    /// <summary>
    /// Listeners get true for a star and false for a heart.
    /// </summary>
    public Action<bool> CollectItem;
    public Action UpdateHairStyle;
    public Action<string> ChangeFixedEarn;
    public Action<string> ChangeMoney;
    public Action<string> ChangeGems;
    public Action UpdateMapItemData;
    /// <summary>
    /// Set to null at the start of each level load and invoked once the new scene is in place.
    /// </summary>
    public Action CreatSeatLock;
    public Action<string> ChangeWashText;
    public Action<string> ChangeBarberTexts;
    public Action<string> ChangePublicityTexts;
    /// <summary>
    /// Invoked after money changes and level loads.
    /// </summary>
    public Action BtnState;
    public Action LvUpSlider;
    public Action UpdateLvUpSlider;
    public Action UpdateHairData;
    public Action UpdateLuckMoneyText;
    #endregion
    public void OpenMapPanel()
    {
        ChangeMapImg?.Invoke();
    }
    public Action ChangeMapImg;
    public Action<int> OpenUnlockMap;
    public void OpenUnlockMapPanel()
    {
        if (EligiblePass())
        {
            // Passes the index of the level after the passed one.
            OpenUnlockMap?.Invoke(Data.PassLevel + 1);
        }
    }
}
