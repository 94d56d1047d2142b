/*
 * Wash seat component that registers with GameFlowManager in Awake. When the CreatSeatLock event
 * fires while the seat is not usable, it tints its material and places a price lock over it in the
 * realtime UI. The lock can be bought with money, compared as BigInteger, or removed by watching a
 * rewarded ad through the extra lock built by CreatADLockUI. Both paths restore the colour, drop
 * the seat in from 2 units above, set _canUse and save. Clients claim the seat through
 * GetSeatState(client), and the washer toggles _isWashing through ChangeWashingState.
 */
using Common;
using DG.Tweening;
using External;
using Game.Play;
using System;
using BigInteger = System.Numerics.BigInteger;
using UnityEngine;
using UnityEngine.AI;
using Utilities;

public class WashSeat : SeatBase
{
    /// <summary>
    /// Price as a decimal string, parsed with BigInteger.Parse on purchase, so it can go beyond the
    /// range of long.
    /// </summary>
    [SerializeField]
    private string _lockPrice = "11";

    [SerializeField]
    private bool _canUse;


    [SerializeField]
    private Renderer _renderer;

    /// <summary>
    /// _color is the lock tint. _orifinalColor is captured from the material in Awake, before any
    /// tint, and restored on unlock.
    /// </summary>
    [SerializeField]
    private Color _color;

    private Color _orifinalColor;

    public string LockPrice { get => _lockPrice; set => _lockPrice = value; }

    private bool _isWashing = false;
    private SeatUnlock _seatUnlock;
    private SeatADWashUnlock _washUnlock;
    /// <summary>
    /// Handlers run after a successful ad unlock; each CreatADLockUI call adds one that destroys
    /// both lock widgets.
    /// </summary>
    event Action _advSuccessFunc;

    private void Awake()
    {
        MonoSingleton<GameFlowManager>.Instance.AddWashSeat(this);

        // Paired with the unsubscribe in OnDestroy.
        MonoSingleton<GameFlowManager>.Instance.CreatSeatLock += CreatLock;
        _orifinalColor = _renderer.material.color;
    }

    private void Start()
    {
        // Start runs after Awake and clears both flags, so the seat starts empty.
        _isWashing = false;
        _haveClient = false;
    }

    private void CreatLock()
    {
        if (!_canUse)
        {
            // Sets the shader's _Color property to the lock tint.
            _renderer.material.SetColor("_Color", _color);
            CreatLockUI();
        }
    }

    private void CreatLockUI()
    {
        GameObject tmpCanvas = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U",
                                                        "Realtime_U");
        GameObject lockGameobject = Instantiate(Resources.Load("UI/SeatLock/SeatLock"), tmpCanvas.transform) as GameObject;
        // The lock widget sits 70 UI units above the seat's projected screen position.
        Vector2 pos = transform.position.ToUIPosition((RectTransform)tmpCanvas.transform);
        pos.y += 70;
        lockGameobject.transform.localPosition = pos;
        _seatUnlock = lockGameobject.GetComponent<SeatUnlock>();

        // The display gets the formatted price, while the button state check gets the raw string.
        _seatUnlock.ShowPrice(Mytools.Global.UnitChange(_lockPrice));
        _seatUnlock.JurgeBtnState(_lockPrice);
        _seatUnlock.Onclick = () =>
        {
            // Money and price are decimal strings; for example, a balance of 150 and a price of 11
            // leave 139, stored back as "139".
            BigInteger haveMoney = BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);
            BigInteger needMoney = BigInteger.Parse(_lockPrice);
            //可以解锁，扣钱，隐藏图片，产生特效
            if (haveMoney >= needMoney)
            {
                haveMoney -= needMoney;
                // Buying the seat during the unlock tutorial ends that tutorial step.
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
                // Drop-in effect: the seat is moved 2 units up while inactive, then tweened back
                // over 0.4 s with OutBack easing. The Born effect plays once that time has passed.
                gameObject.SetActive(false);
                Vector3 target = transform.position;
                Vector3 start = target;
                start.y += 2.0f;
                transform.position = start;
                gameObject.SetActive(true);


                _renderer.material.SetColor("_Color", _orifinalColor);
                transform.DOMove(target, 0.4f).SetEase(Ease.OutBack);
                MonoSingleton<Timer>.Instance.Delay(0.4f, () =>
                {
                    MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, gameObject.transform.position, null).PlayOnce(true);
                });


                _canUse = true;
                MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Unlock, true);
                MonoSingleton<DataManager>.Instance.SaveData();
                // Also removes the ad lock if one was built, so no leftover widget remains.
                if (_washUnlock != null)
                {
                    Destroy(_washUnlock.gameObject);
                }
                Destroy(_seatUnlock.gameObject);
            }
            //不能解锁，弹出广告界面
            else
            {

                // With too little money, the lucky panel opens instead of unlocking.
                GameObject mainpane = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U",
                                                                        "MainPane_U");
                mainpane.GetComponent<PanelBase>().PanelState("LuckyPanel_U", true);
                mainpane.GetComponent<PanelBase>().PanelScale("LuckyPanel_U", "BackGround_U");
                MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText();
            }
        };

    }

    /// <summary>
    /// Uses _seatUnlock, so CreatLockUI must already have run for this seat.
    /// </summary>
    public void CreatADLockUI()
    {
        GameObject tmpCanvas = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U",
                                                        "Realtime_U");
        var tmplock = Instantiate(Resources.Load("UI/SeatLock/WashSeatADLock"), tmpCanvas.transform) as GameObject;
        _washUnlock = tmplock.GetComponent<SeatADWashUnlock>();

        Vector3 originSeatPos = _seatUnlock.transform.GetChild(0).GetChild(0).localPosition;
        

        Vector2 pos = transform.position.ToUIPosition((RectTransform)tmpCanvas.transform);
        // The ad lock goes 55 units right and 70 up. pos.x -= 110 then places the money lock 55
        // units left, so the two sit side by side above the seat.
        pos.x += 55;
        pos.y += 70;
        tmplock.transform.localPosition = pos;
        pos.x -= 110;
        // The money lock's inner child is pushed 55 units right when its x is below 55; for
        // example, 20 becomes 75, while 60 stays as it is.
        if (originSeatPos.x < 55)
        {
            originSeatPos.x += 55;
        }


        _advSuccessFunc += () =>
        {
            Debug.Log("________WashSeat adv 1" + _seatUnlock.gameObject);
            Destroy(_seatUnlock.gameObject);
            Debug.Log("________WashSeat adv 2" + tmplock.gameObject);
            Destroy(tmplock.gameObject);
        };

        
        _seatUnlock.transform.GetChild(0).GetChild(0).localPosition = originSeatPos;
        _seatUnlock.transform.localPosition = pos;

        // The click is counted, then a rewarded video is requested. Only a Success result unlocks
        // the seat, and this path takes no money.
        tmplock.GetComponent<SeatADWashUnlock>().OnClick = () =>
        {
            MonoSingleton<Umeng>.Instance.AdvClickNum(AdPosition.Game_UnLockSeat_None);
            MonoSingleton<Advertisement>.Instance.AdPlayer.TryPlayRewardVideoAd(AdPosition.Game_UnLockSeat_None, (AdResult result) =>
            {
                if (result.State == AdState.Success)
                {
                    // Unlike the money path, the Born effect plays both before the drop and after
                    // it.
                    MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position, null).PlayOnce(true);
                    gameObject.SetActive(false);
                    Vector3 target = transform.position;
                    Vector3 start = target;
                    start.y += 2.0f;
                    transform.position = start;
                    gameObject.SetActive(true);

                    _renderer.material.SetColor("_Color", _orifinalColor);
                    transform.DOMove(target, 0.4f).SetEase(Ease.OutBack);
                    MonoSingleton<Timer>.Instance.Delay(0.4f, () =>
                    {
                        MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Born, transform.position, null).PlayOnce(true);
                    });

                    _canUse = true;
                    MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Unlock, true);
                    MonoSingleton<DataManager>.Instance.SaveData();

                    // Destroys both lock widgets through the subscribed handlers, then lets
                    // GameFlowManager respond to the ad unlock.
                    _advSuccessFunc?.Invoke();
                    MonoSingleton<GameFlowManager>.Instance.CreatADUnlockWashSeat();

                }
                else if (result.State == AdState.NotReady)
                {
                    // NotReady shows the not-ready notice for 1 second; Interruption records a
                    // failed ad.
                    MonoSingleton<CommonNotice>.Instance.ShowNotice(Mytools.Global.AD_NOT_READY, 1f);
                }
                else if (result.State == AdState.Interruption)
                {
                    MonoSingleton<Umeng>.Instance.AdvFallNum(AdPosition.Game_UnLockSeat_None);

                }
            });
        };
    }




    /// <summary>
    /// When the seat is already marked occupied, this spawns a client of the configured type at the
    /// seat's client spot, binds it as _client and starts its move into the wash.
    /// </summary>
    private void CreatClient()
    {
        if (_haveClient)
        {
            GameObject client = GameFactory.InitClient(MonoSingleton<GameFlowManager>.Instance.Data.ClientInfo.ClientType, transform);
            client.transform.position = MyTools.FindPos.ClientWashPos(transform.position);
            ClientBehaviour tmpClient = client.GetComponent<ClientBehaviour>();
            _client = tmpClient;
            tmpClient.BornMoveToWash(this);
            _isWashing = false;
        }
    }

    public bool GetWashingState()
    {
        return _isWashing;
    }
    public void ChangeWashingState(bool isCan)
    {
        _isWashing = isCan;
    }
    public void ChangeCanUse(bool isCan)
    {
        _canUse = isCan;
    }
    public bool GetCanUseState()
    {
        return _canUse;
    }

    /// <summary>
    /// Claims the seat for client only when it is free and unlocked. Later calls return false until
    /// _haveClient is cleared.
    /// </summary>
    public override bool GetSeatState(ClientBehaviour client)
    {
        if (!_haveClient&& _canUse)
        {
            _haveClient = true;
            _client = client;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only while a client is bound and that client is in the Washing state.
    /// </summary>
    public bool GetSeatState()
    {
        if (_haveClient && _client != null && _client.GetClientState() == ClientState.Washing)
        {
            return true;
        }
        return false;
    }

    private void OnDestroy()
    {
        // Unsubscribes so the CreatSeatLock event does not call into a destroyed seat.
        MonoSingleton<GameFlowManager>.Instance.CreatSeatLock -= CreatLock;
    }
}
