/*
 * Runs one barber seat that starts either locked or usable, shows a paid unlock overlay and
 * optionally a rewarded-ad overlay while locked, and once usable spawns a client and a hairdresser
 * beside it. Awake registers the seat with GameFlowManager and subscribes to its CreatSeatLock
 * event, and that event drives setup through CreatLock. Both unlock paths drop the seat into place
 * with a tween, set _canUse and save game data. The paid path subtracts the price from money kept
 * as integer strings. The seat also holds client-occupancy and needs-clearing flags that other
 * code reads and sets through the accessor methods.
 */
using System;
using System.Numerics;
using UnityEngine;
using DG.Tweening;
using Utilities;
using Mytools;
using Game.Play;

public class BarberSeat : SeatBase
{

    [SerializeField] private Renderer _renderer;
    /// <summary>
    /// Tint applied while the seat is locked; the ad unlock path restores OriginalColor, while the
    /// paid path sets white instead.
    /// </summary>
    [SerializeField] private Color _color;
    private Color OriginalColor;
    public bool hairdresser;
    private bool _canUse;
    private bool _needClear;
    private bool _clearing;
    private SeatUnlock _seatUnlock;
    private SeatADBarberUnlock _barberSeatUnlock;
    /// <summary>
    /// Copied onto each spawned hairdresser's ID; stays -1 unless assigned from outside this class.
    /// </summary>
    public int Id = -1;
    public string LockPrice
    {
        get { return _lockPrice; }
        set { _lockPrice = value; }
    }
    public bool Clearing
    {
        get { return _clearing; }
        set { _clearing = value; }
    }

    public GameObject Hairs;
    /// <summary>
    /// Built up by CreatADLockUI; each call there adds one more handler, and every handler runs
    /// once a reward ad succeeds.
    /// </summary>
    private event Action _advSuccessFunc;
    /// <summary>
    /// Kept as a string and parsed with BigInteger.Parse when spent, so prices can exceed the range
    /// of long.
    /// </summary>
    private string _lockPrice = "111";

    void Awake()
    {
        // Reads the colour before any tint is set, so the ad unlock path can restore it later.
        OriginalColor = _renderer.material.color;
        MonoSingleton<GameFlowManager>.Instance.AddBarberSeatInfo(this);
        MonoSingleton<GameFlowManager>.Instance.CreatSeatLock += CreatLock;
    }

    void Start()
    {
      
    }

    /// <summary>
    /// Handler for GameFlowManager.CreatSeatLock. It resets hairdresser to false first, so the flag
    /// reflects only this pass. A usable seat gets a client and a hairdresser; a locked one is
    /// tinted and gets the purchase overlay.
    /// </summary>
    private void CreatLock()
    {
        var seatLock = Resources.Load("UI/SeatLock/SeatLock");
        hairdresser = false;
        if (_canUse)
        {
            CreatClient();
            CreatHairdresser();
        }
        if (!_canUse)
        {
            _renderer.material.SetColor("_Color", _color);
            CreatLockUI();
        }
    }

    private void OnDestroy()
    {
        // Removes the handler so the event does not call back into a destroyed seat.
        MonoSingleton<GameFlowManager>.Instance.CreatSeatLock -= CreatLock;
    }

    /// <summary>
    /// Builds the purchase overlay under the Realtime_U UI layer, placed at the seat's screen point
    /// offset by (+5, +60). CreatADLockUI relies on _seatUnlock, which is set here, so this must
    /// run first.
    /// </summary>
    private void CreatLockUI()
    {
        GameObject realtime = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U");
        GameObject lockFab = Instantiate(Resources.Load("UI/SeatLock/SeatLock"), realtime.transform) as GameObject;
        var pos = this.transform.position.ToUIPosition((RectTransform)realtime.transform);
        pos.y += 60f;
        pos.x += 5f;
        lockFab.transform.localPosition = pos;
        _seatUnlock = lockFab.GetComponent<SeatUnlock>();
        _seatUnlock.ShowPrice(Mytools.Global.UnitChange(LockPrice));
        _seatUnlock.JurgeBtnState(LockPrice);
        _seatUnlock.Onclick = () =>
        {
            // Both amounts are parsed on each click. For example, with Money "500" and the default
            // price "111", Money becomes "389". If funds are short, no money changes and the lucky
            // panel opens instead.
            var haveMoney = BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);
            var needMoney = BigInteger.Parse(LockPrice);
            if (haveMoney >= needMoney)
            {
                haveMoney -= needMoney;
                // While the unlock-seat tutorial step is active, a successful purchase removes the
                // finger pointer and mask and ends the tutorial.
                if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.UnlockSeat)
                {
                    if (MonoSingleton<MaskManager>.Instance.Finger != null)
                    {
                        Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                    }
                    MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.Default;
                    MonoSingleton<MaskManager>.Instance.HideMask();
                }

                MonoSingleton<GameFlowManager>.Instance.Data.Money = haveMoney.ToString();
                MonoSingleton<GameFlowManager>.Instance.ChangeMoneyText();
                MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position).PlayOnce(true);
                MonoSingleton<Game.Play.SoundManager>.Instance.PlayEffect(Game.Play.SoundType.Unlock, true);
                // Deactivates the seat, lifts it 2 units, then reactivates it so it reappears
                // raised. DOMove then brings it back to its old position over 0.4 s. The 0.4 s
                // delay below matches the tween, so the second particle plays on landing.
                this.gameObject.SetActive(false);
                var tmp = this.transform.position;
                var tmpPos = tmp;
                tmp.y += 2f;
                transform.position = tmp;
                this.gameObject.SetActive(true);
                _renderer.material.SetColor("_Color", Color.white);
                transform.DOMove(tmpPos, 0.4f).SetEase(Ease.OutQuart);
                MonoSingleton<Utilities.Timer>.Instance.Delay(0.4f, () =>
                {
                    MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position).PlayOnce(true);
                });
                _canUse = true;
                // Saves after _canUse is set, so the saved state includes the unlock. Both
                // overlays are then destroyed; the ad overlay may not exist.
                MonoSingleton<DataManager>.Instance.SaveData();
                if(_barberSeatUnlock != null)
                {
                    Destroy(_barberSeatUnlock.gameObject);
                }
                Destroy(_seatUnlock.gameObject);
            }
            else
            {
                var mainpane = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U");
                mainpane.GetComponent<PanelBase>().PanelState("LuckyPanel_U", true);
                mainpane.GetComponent<PanelBase>().PanelScale("LuckyPanel_U", "BackGround_U");
                MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText();
                return;
            }
        };
    }

    /// <summary>
    /// Adds a rewarded-ad overlay next to the purchase overlay and moves both overlays apart. The
    /// ad overlay lands at x + 52 and the purchase overlay at x - 58, both at y + 60. Requires
    /// CreatLockUI to have set _seatUnlock already.
    /// </summary>
    public void CreatADLockUI()
    {
        GameObject realtime = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U");
        GameObject tmplock = Instantiate(Resources.Load("UI/SeatLock/BarberSeatADLock"), realtime.transform) as GameObject;
        _barberSeatUnlock = tmplock.GetComponent<SeatADBarberUnlock>();
        var childPos = _seatUnlock.transform.GetChild(0).GetChild(0).localPosition;
        var pos = this.transform.position.ToUIPosition((RectTransform)realtime.transform);
        pos.x += 55f;
        pos.y += 60f;
        pos.x -= 3;
        tmplock.transform.localPosition = pos;
        pos.x -= 110f;
        _seatUnlock.transform.localPosition = pos;
        // Shifts the purchase overlay's inner child right by 55 only when it sits left of 55; for
        // example, 10 becomes 65 and 60 is left as is.
        if(childPos.x < 55)
        {
            childPos.x += 55f;
        }
        _seatUnlock.transform.GetChild(0).GetChild(0).localPosition = childPos;
        _advSuccessFunc += () =>
        {
            Debug.Log("=====> BarberSeat adv 1"+_seatUnlock.gameObject);
            Destroy(_seatUnlock.gameObject);
            Debug.Log("=====> BarberSeat adv 2"+ tmplock.gameObject);
            Destroy(tmplock.gameObject);
        };
        tmplock.GetComponent<SeatADBarberUnlock>().OnClick = () =>
        {
            MonoSingleton<Umeng>.Instance.AdvClickNum(External.AdPosition.Game_UnLockSeat_None);
            // The result callback acts only on Success. NotReady shows a notice and Interruption
            // only records a failed view; both leave the seat locked.
            External.Advertisement.Instance.AdPlayer.TryPlayRewardVideoAd(External.AdPosition.Game_UnLockSeat_None, (External.AdResult result) =>
            {
                if (result.State == External.AdState.Success)
                {
                    // 展示广告结束后，执行逻辑。
                    MonoSingleton<Umeng>.Instance.AdvSuccessNum(External.AdPosition.Game_UnLockSeat_None);
                    MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position).PlayOnce(true);
                    this.gameObject.SetActive(false);
                    var tmppos = this.transform.position;
                    var tmponpos = tmppos;
                    tmppos.y += 2f;
                    transform.position = tmppos;
                    this.gameObject.SetActive(true);
                    // Unlike the paid path, this path returns the seat to the colour read in
                    // Awake.
                    _renderer.material.SetColor("_Color", OriginalColor);
                    transform.DOMove(tmponpos, 0.4f).SetEase(Ease.OutQuart);
                    MonoSingleton<Utilities.Timer>.Instance.Delay(0.4f, () =>
                    {
                        MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position).PlayOnce(true);
                    });
                    _canUse = true;
                    MonoSingleton<Game.Play.SoundManager>.Instance.PlayEffect(Game.Play.SoundType.Unlock, true);
                    Debug.Log("=====> BarberSeat SaveData");
                    MonoSingleton<DataManager>.Instance.SaveData();
                    Debug.Log("=====> BarberSeat Invoke");
                    // Removes both overlays through the handlers queued above, then tells
                    // GameFlowManager an ad unlock happened.
                    _advSuccessFunc?.Invoke();
                    MonoSingleton<GameFlowManager>.Instance.CreatADUnlockBarberSeat();
                }
                else if (result.State == External.AdState.NotReady)
                {
                    // 广告资源未准备好，请検查广告ID是否填写正确。
                    MonoSingleton<Common.CommonNotice>.Instance.ShowNotice(Mytools.Global.AD_NOT_READY, 1f);
                }
                else if (result.State == External.AdState.Interruption)
                {
                    MonoSingleton<Umeng>.Instance.AdvFallNum(External.AdPosition.Game_UnLockSeat_None);
                }
            });
        };
    }

    public void CreatHairs()
    {
        Hairs = GameFactory.InitHairs(transform);
        return;
    }

    /// <summary>
    /// Spawns a client only when the seat is usable and _haveClient is already set. The client is
    /// reparented under SceneCrl so it does not move with the seat, and it is sent walking to the
    /// seat's barber position.
    /// </summary>
    private void CreatClient()
    {
        if (_canUse && _haveClient)
        {
            var clientTmp = GameFactory.InitClient(MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.ClientType, transform);
            clientTmp.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
            var client = clientTmp.GetComponent<ClientBehaviour>();
            _client = client;
            client.BornMoveToBarber(MyTools.FindPos.ClientBarberPos(transform.position), this);
        }
        return;
    }

    /// <summary>
    /// Uses the shared counter tmpHairdresserNum as a pool, taking one per spawn. When the counter
    /// is 0 nothing is spawned and hairdresser stays false.
    /// </summary>
    public void CreatHairdresser()
    {
        if (MonoSingleton<GameFlowManager>.Instance.tmpHairdresserNum > 0)
        {
            MonoSingleton<GameFlowManager>.Instance.tmpHairdresserNum--;
            var hairdresserTmp = GameFactory.InitHairdresser(MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.HairdresserType, transform);
            // The hairdresser stays inactive while it is positioned and reparented, and is shown
            // only once it sits at HairdresserPos under SceneCrl.
            hairdresserTmp.SetActive(false);
            hairdresserTmp.transform.position = MyTools.FindPos.HairdresserPos(transform.position);
            MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, MyTools.FindPos.HairdresserPos(transform.position)).PlayOnce(true);
            MonoSingleton<Game.Play.SoundManager>.Instance.PlayEffect(Game.Play.SoundType.Create, true);
            hairdresserTmp.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
            hairdresserTmp.SetActive(true);
            this.hairdresser = true;
            hairdresserTmp.GetComponent<HairdresserBehaviour>().ID = Id;
        }
        return;
    }

    /// <summary>
    /// Same spawn as CreatHairdresser but ignores tmpHairdresserNum and does not decrement it, so
    /// it always creates one.
    /// </summary>
    public void InitHairdresser()
    {
        var hairdresserTmp = GameFactory.InitHairdresser(MonoSingleton<GameFlowManager>.Instance.Data.HairdresserInfo.HairdresserType, transform);
        hairdresserTmp.SetActive(false);
        hairdresserTmp.transform.position = MyTools.FindPos.HairdresserPos(transform.position);
        MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, MyTools.FindPos.HairdresserPos(transform.position)).PlayOnce(true);
        MonoSingleton<Game.Play.SoundManager>.Instance.PlayEffect(Game.Play.SoundType.Create, true);
        hairdresserTmp.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform);
        hairdresserTmp.SetActive(true);
        this.hairdresser = true;
        hairdresserTmp.GetComponent<HairdresserBehaviour>().ID = Id;
    }

    public void ChangeCanUse(bool isCan)
    {
        _canUse = isCan;
    }

    public bool GetCanUse()
    {
        return _canUse;
    }
    public bool GetNeedClear()
    {
        return _needClear;
    }

    public void ChangeClear(bool isNeed)
    {
        _needClear = isNeed;
    }

    public bool GetSeatState()
    {
        return _haveClient;
    }

    /// <summary>
    /// Claims the seat for the given client if it is free and returns true. If the seat is
    /// occupied, it returns false and keeps the existing client.
    /// </summary>
    public override bool GetSeatState(ClientBehaviour client)
    {
        if (!_haveClient)
        {
            _haveClient = true;
            _client = client;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// After the base class releases the client, the seat is flagged as needing clearing.
    /// </summary>
    public override void RemoveClient()
    {
        base.RemoveClient();
        ChangeClear(true);
    }

    public void BarberHairStyle(bool isTrue)
    {
        // Passes the style flag to the current client; _client must have been set by CreatClient
        // or GetSeatState first.
        _client.BarberHairStyle(isTrue);
    }
}
