/*
 * Drives one hairstyle button in the upgrade list. It shows the unlock or upgrade price, tints the
 * detail button by whether the player can afford it, and spends money to unlock or level up the
 * style held in StyleInfo. HairStyleLvUp_UI creates it and assigns StyleInfo and Parent before
 * Start runs, and Start reads StyleInfo to pick the price text and the progress fill. A click runs
 * OnClick, which changes the shared game data, saves, and raises the manager's BtnState so every
 * subscribed button re-runs JurgeBtnState. When a level reaches an image boundary, the shared
 * new-hair popup opens, and its confirm button or the OpenUnlockMap event calls ClickConfirm to
 * animate and reset the bar.
 */
using System.Collections;
using DG.Tweening;
using External;
using Game.Play;
using Mytools;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

/// <summary>
/// 单个发型
/// </summary>
public class HairStyleInfo_UI : MonoBehaviour
{
    /// <summary>
    /// 发型图片
    /// </summary>
    [SerializeField] private Image _image;
    /// <summary>
    /// 未解锁时的显示
    /// </summary>
    [SerializeField] private Image _lockImage;
    /// <summary>
    /// 解锁时的显示
    /// </summary>
    [SerializeField] private Image _moneyImage;
    /// <summary>
    /// 可以升级
    /// </summary>
    [SerializeField] private Image _LvUpImage;
    /// <summary>
    /// 升级价格
    /// </summary>
    [SerializeField] private Text _lvUpPrice;
    /// <summary>
    /// 解锁/升级的按钮
    /// </summary>
    [SerializeField] private Button _lvUpBtn;
    /// <summary>
    /// 详情面板的按钮
    /// </summary>
    [SerializeField] private Button _showBtn;
    /// <summary>
    /// 头发价钱图片
    /// </summary>
    [SerializeField] private Transform _hairPriceImg;
    /// <summary>
    /// 头发价钱
    /// </summary>
    [SerializeField] private Text _hairPrice;

    /// <summary>
    /// 表示样式
    /// </summary>
    private HairStyleInfo _styleInfo;
    /// <summary>
    /// Every method reads this, so it has to be assigned before Start runs; HairStyleLvUp_UI sets
    /// it right after instantiating the button.
    /// </summary>
    public HairStyleInfo StyleInfo { get => _styleInfo; set => _styleInfo = value; }

    /// <summary>
    /// 表示发型图片
    /// </summary>
    public Image Image { get => _image; set => _image = value; }
    /// <summary>
    /// 可以解锁的图片
    /// </summary>
    private GameObject _hairUnlockImg_U;

    /// <summary>
    /// Starts at 5 so the first Update passes the "&gt;= 5" check and runs CanLvUp at once. After
    /// that, CanLvUp runs once every five frames.
    /// </summary>
    private int _timer = 5;
    /// <summary>
    /// Holds the rising price tween started in OnClick. OnClick kills any earlier one before
    /// starting a new one, and Update hides _hairPriceImg once the tween is no longer active.
    /// </summary>
    private Tweener _tweener;
    /// <summary>
    /// UI父亲
    /// </summary>
    private HairStyleLvUp_UI _parent;
    /// <summary>
    /// Set in Start: 58 on stage 0, 28 on other stages. -1 only until then.
    /// </summary>
    private int _highestLevel = -1; //最高解锁等级
    /// <summary>
    /// Number of levels per hair image step: 12 on stage 0, 6 otherwise. It is a float so the
    /// divisions below give fractions.
    /// </summary>
    private float _remainder = -1; //发型的解锁间隔
                                   /// <summary>
                                   /// 父亲
                                   /// </summary>
    public HairStyleLvUp_UI Parent { get => _parent; set => _parent = value; }

    /// <summary>
    /// 锁定发型页面显示位置
    /// </summary>
    private Vector3 OriginalMoneyPos = Vector3.zero;

    /// <summary>
    /// Subscribed only while enabled and removed in OnDisable, so a disabled button ignores
    /// OpenUnlockMap.
    /// </summary>
    private void OnEnable()
    {
        MonoSingleton<GameFlowManager>.Instance.OpenUnlockMap += ClickConfirm;
    }
    private void OnDisable()
    {
        MonoSingleton<GameFlowManager>.Instance.OpenUnlockMap -= ClickConfirm;
    }
    private void Start()
    {
        // Same stage-based cap and interval as HairStyleLvUp_UI.UpdateData. Sprite keys built here
        // and there depend on both values matching.
        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 0)
        {
            _highestLevel = 58;
            _remainder = 12f;
        }
        else
        {
            _highestLevel = 28;
            _remainder = 6f;
        }
        // The popup and its Confirm_U button are shared by all buttons on MainPane_U. Each
        // instance looks them up, hides the popup and adds its own listener, so one confirm click
        // reaches every button's ClickConfirm.
        if (_hairUnlockImg_U == null)
        {
            _hairUnlockImg_U = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "HairUnlockImg_U");
            _hairUnlockImg_U.SetActive(false);
            MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Confirm_U").GetComponent<Button>().onClick.AddListener(() =>
            {
                ClickConfirm(1);
            });
        }
        if (StyleInfo.StyleLevel == _highestLevel)
        {
            _lvUpPrice.text = "满级啦";
        }
        JurgeBtnState();
        // The last MoneyCost index counts as full level. Only below it does the button get a price
        // and a click listener, so a full style never has OnClick attached.
        if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost.Length - 1 != StyleInfo.StyleLevel)
        {
            if (_styleInfo.Unlock)
            {
                _lvUpPrice.text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);
                float tempValue = 0f;
                // Shows progress within the current image step. Level 0 uses level+1 so a fresh
                // style shows a sliver, e.g. 1/12 ≈ 0.083 with _remainder 12. Level 5 gives 5/12 ≈
                // 0.417.
                if (StyleInfo.StyleLevel == 0)
                {
                    tempValue = (StyleInfo.StyleLevel + 1) % _remainder / _remainder;

                }
                else
                {
                    tempValue = (StyleInfo.StyleLevel) % _remainder / _remainder;
                }
                ChangeHairStyleBtnFrontFillAmount(tempValue, 0.5f);
                _lockImage.gameObject.SetActive(false);
            }
            else
            {
                // A locked style shows its unlock price instead of an upgrade cost.
                _lvUpPrice.text = Global.UnitChange(StyleInfo.LockPrice);
                _moneyImage.gameObject.SetActive(true);
            }

            _lvUpBtn.onClick.AddListener(OnClick);
        }
        else
        {
            // A full style shows a complete bar, which ChangeHairStyleBtnFrontFillAmount maps to
            // 0.85.
            ChangeHairStyleBtnFrontFillAmount(1f, 1.5f);
            _lockImage.gameObject.SetActive(false);
        }

        // Removed in OnDestroy, not in OnDisable, so inactive buttons still refresh on BtnState.
        MonoSingleton<GameFlowManager>.Instance.BtnState += JurgeBtnState;
        // Waits for the end of the frame so layout has placed _hairPriceImg before its position is
        // stored as the starting point of the rising price.
        StartCoroutine(RecordOriginalPos());
    }

    /// <summary>
    /// 设置不同满级时的进度条显示
    /// </summary>
    /// <param name="fillAmount"></param>
    private bool isDone;
    /// <summary>
    /// Maps 0..1 progress onto 0.15..0.85 of the HairStyleBtnFront image: finalValue = fillAmount *
    /// 0.7 + 0.15, so 0.5 stays 0.5 and 1 becomes 0.85. If the result equals 0.85 below the cap,
    /// isDone is set so the next ClickConfirm advances the image and resets the bar. The fill is
    /// tweened over delayTime seconds.
    /// </summary>
    private void ChangeHairStyleBtnFrontFillAmount(float fillAmount, float delayTime = 1f)
    {

        float multiple = 1f / 0.7f;
        float finalValue = fillAmount / multiple + 0.15f;
        if (finalValue == 0.85f && StyleInfo.StyleLevel < _highestLevel)
        {
            isDone = true;
        }
        DOTween.To(() => { return transform.Find("HairStyleBtnFront").GetComponent<Image>().fillAmount; },
        value =>
        {
            transform.Find("HairStyleBtnFront").GetComponent<Image>().fillAmount = value;
        }, finalValue, delayTime)
        .OnComplete(() =>
        {

        });

    }

    /// <summary>
    /// 确认新发型后刷新显示
    /// </summary>
    private void ClickConfirm(int state)
    {
        // The popup is hidden first in every case. After an unlock, isUnlock makes this call only
        // play the animation and clear the flag.
        _hairUnlockImg_U.SetActive(false);
        if (isUnlock)
        {
            HairUpgradeAnim();
            isUnlock = false;
            return;
        }
        if (StyleInfo.StyleLevel < _highestLevel)
        {
            // Only a button whose bar reached the top, or was flagged by isDone, advances its
            // image here. Other buttons that get the same confirm or OpenUnlockMap call skip this
            // block.
            if (transform.Find("HairStyleBtnFront").GetComponent<Image>().fillAmount == 0.85f || isDone)
            {
                if (StyleInfo.StyleLevel + 1 <= _highestLevel)
                {
                    _lvUpPrice.text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);
                }
                HairUpgradeAnim();
                if (StyleInfo.StyleLevel < _highestLevel)
                {
                    // Restarts the bar at its empty position, 0.15, for the next image step.
                    transform.Find("HairStyleBtnFront").GetComponent<Image>().fillAmount = 0.15f;
                }
                isDone = false;
            }
        }
        // At the cap the animation plays once. The label check stops it from repeating on later
        // confirm calls.
        if (StyleInfo.StyleLevel == _highestLevel)
        {
            if (_lvUpPrice.text != "满级啦")
            {
                HairUpgradeAnim();
            }
            _lvUpPrice.text = "满级啦";
        }
    }

    /// <summary>
    /// 判断按钮状态
    /// </summary>
    private void JurgeBtnState()
    {
        // At the last cost index the style is marked full, the manager's OpenUnlockMapPanel is
        // called, and the detail button gets color state 2. Otherwise money, stored as a decimal
        // string and parsed as BigInteger, is compared with the next cost: state 1 if affordable,
        // 0 if not.
        if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost.Length - 1 == StyleInfo.StyleLevel)
        {
            StyleInfo.IsFull = true;
            MonoSingleton<GameFlowManager>.Instance.OpenUnlockMapPanel();
            MyTools.ChangeColor.ChangeWidgetColor(_showBtn, 2);
        }
        else
        {
            System.Numerics.BigInteger ownMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);
            System.Numerics.BigInteger BuyMoney = 0l;
            if (_styleInfo.Unlock)
            {
                // MoneyCost[StyleLevel] is the price of going from the current level to the next
                // one.
                BuyMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);
                if (StyleInfo.StyleLevel + 1 <= _highestLevel)
                {
                    _lvUpPrice.text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);
                }
            }
            else
            {
                BuyMoney = System.Numerics.BigInteger.Parse(StyleInfo.LockPrice);
            }

            if (ownMoney >= BuyMoney)
            {
                //弹教学手指提示指定步骤的教学
                if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.HairstyleUp && MonoSingleton<MaskManager>.Instance.Finger == null)
                {
                    // The tutorial mask and finger appear only during the HairstyleUp step and
                    // only when no finger exists yet, so repeated BtnState or Update calls don't
                    // stack them.
                    Vector2 tempVec = Vector2.zero;
                    string tempStr = "升级发型可以提升价格，解锁可以给客人更多选择哦";
                    MonoSingleton<MaskManager>.Instance.ShowMask(transform.position, tempVec, tempStr);
                    MonoSingleton<MaskManager>.Instance.CreateFinger(transform.localPosition);
                    MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 6);
                }
                MyTools.ChangeColor.ChangeWidgetColor(_showBtn, 1);
            }
            else
            {
                MyTools.ChangeColor.ChangeWidgetColor(_showBtn, 0);
            }
        }



    }

    /// <summary>
    /// 设置需要的图片
    /// </summary>
    private void ChangeHairImg()
    {
        string temp = "";
        // The sprite key is stage{CurLevel+1}_0{Type+1}_{floor((StyleLevel+2)/_remainder)}. For
        // example, stage 0, type 0, level 10 with _remainder 12 gives "stage1_01_1". At the cap
        // the suffix is fixed at 5.
        temp = string.Format("stage{0}_0{1}_{2}", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)StyleInfo.Type + 1, Mathf.Floor((StyleInfo.StyleLevel + 2) / _remainder));

        if (StyleInfo.StyleLevel == _highestLevel)
        {
            temp = string.Format("stage{0}_0{1}_5", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)StyleInfo.Type + 1);
        }
        // The key is looked up directly, without the default fallback that HairStyleLvUp_UI
        // applies.
        transform.Find("HairStyleImg").GetComponent<Image>().sprite = MonoSingleton<GameFlowManager>.Instance.HairSprites[temp];
    }

    /// <summary>
    /// 升级发型时的动画
    /// </summary>
    private void HairUpgradeAnim()
    {
        // The image is refreshed first so the HairUpgrade "head" copy shows the new sprite. The
        // overlay is shown, scaled, and hidden again by the scale callback.
        ChangeHairImg();
        transform.Find("HairUpgrade").Find("head").GetComponent<Image>().sprite = transform.Find("HairStyleImg").GetComponent<Image>().sprite;
        transform.Find("HairUpgrade").gameObject.SetActive(true);
        BtnAndPanelScale.HairImgScale(transform.Find("HairUpgrade"), () =>
         {
             transform.Find("HairUpgrade").gameObject.SetActive(false);
         });
    }
    /// <summary>
    /// Looks the shared popup up again instead of using _hairUnlockImg_U.
    /// </summary>
    public void ShowNewHair(bool isActive)
    {

        MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "HairUnlockImg_U").gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Set when OnClick unlocks the style, so the following ClickConfirm only plays the animation.
    /// </summary>
    bool isUnlock;
    /// <summary>
    /// 点击升级对象
    /// </summary>
    private void OnClick()
    {
        // An unlocked style below its last cost index pays MoneyCost[StyleLevel], gains a level,
        // and shows its new earning price floating up. A locked style pays LockPrice and becomes
        // unlocked. In either case, too little money opens LuckyPanel_U instead. All paths except
        // the full-level return then refresh, save and raise BtnState.
        System.Numerics.BigInteger ownMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);

        if (_styleInfo.Unlock)
        {
            isUnlock = false;
            if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost.Length - 1 == StyleInfo.StyleLevel)
            {
                // Clicks on a full style are ignored, and because this returns early, nothing is
                // saved or broadcast.
                return;
            }
            System.Numerics.BigInteger BuyMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);
            if (ownMoney >= BuyMoney)
            {
                MonoSingleton<Umeng>.Instance.HairStyle(SystemInfo.deviceUniqueIdentifier, StyleInfo.Type, StyleInfo.StyleLevel);
                //弹教学手指提示指定步骤的教学
                if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.HairstyleUp)
                {
                    if (MonoSingleton<MaskManager>.Instance.Finger != null)
                    {
                        Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                    }
                    // The first affordable upgrade in the HairstyleUp step removes the finger and
                    // mask and moves the tutorial on to BarberSpeedUp.
                    MonoSingleton<MaskManager>.Instance.HideMask();
                    //改变教学步数
                    MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.BarberSpeedUp;
                }
                MonoSingleton<GameFlowManager>.Instance.Vibrate();
                MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Upgrade);
                ownMoney -= BuyMoney;
                Sequence sequence = DOTween.Sequence();
                sequence.Append(transform.DOScale(new Vector3(1.2f, 1.2f), 0.1f))
                .Append(transform.DOScale(new Vector3(1, 1), 0.1f));
                sequence.Play();
                MonoSingleton<GameFlowManager>.Instance.Data.Money = ownMoney.ToString();
                MonoSingleton<GameFlowManager>.Instance.ChangeMoneyText();
                // The level goes up before the earning lookup, so LevelPrice is read at the new
                // level.
                StyleInfo.StyleLevel++;

                _hairPrice.text = "价格：" + Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairPrices[(int)StyleInfo.Type].LevelPrice[StyleInfo.StyleLevel].Earn);
                //价钱图片显示
                _hairPriceImg.gameObject.SetActive(true);
                // Killing the last tween and snapping back to OriginalMoneyPos lets rapid clicks
                // restart the float instead of stacking moves. The price then rises 200 units over
                // 2 seconds.
                if (_tweener != null)
                {
                    _tweener.Kill();
                }
                _hairPriceImg.transform.position = OriginalMoneyPos;
                Vector3 cVector3 = OriginalMoneyPos;
                cVector3.y += 200;
                _tweener = _hairPriceImg.DOMoveY(cVector3.y, 2).SetEase(Ease.OutSine).SetAutoKill();
                float tempValue = 0;
                // Progress uses the new level + 2. With _remainder 12, new level 10 gives 12 % 12
                // == 0, so the bar fills (1) and the next image is announced. New level 5 gives
                // 7/12 ≈ 0.58.
                if ((StyleInfo.StyleLevel + 2) % _remainder == 0)
                {
                    tempValue = 1;
                }
                else
                {
                    tempValue = (StyleInfo.StyleLevel + 2) % _remainder / _remainder; ;
                }

                if ((StyleInfo.StyleLevel + 2) % _remainder == 0)
                {
                    string tempStr = "";
                    // Uses the same key format as ChangeHairImg. The popup's Head_U gets the next
                    // sprite and Price_U the new earning, then the popup opens, and its confirm
                    // later reaches ClickConfirm.
                    tempStr = string.Format("stage{0}_0{1}_{2}", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)StyleInfo.Type + 1, Mathf.Floor((StyleInfo.StyleLevel + 2) / _remainder));

                    if (StyleInfo.StyleLevel == _highestLevel)
                    {
                        tempStr = string.Format("stage{0}_0{1}_5", MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1, (int)StyleInfo.Type + 1);
                    }
                    MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Head_U").GetComponent<Image>().sprite = MonoSingleton<GameFlowManager>.Instance.HairSprites[tempStr];
                    if (StyleInfo.StyleLevel + 1 <= _highestLevel)
                    {
                        MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Price_U").GetComponent<Text>().text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairPrices[(int)StyleInfo.Type].LevelPrice[StyleInfo.StyleLevel].Earn);

                    }
                    _hairUnlockImg_U.SetActive(true);
                }
                ChangeHairStyleBtnFrontFillAmount(tempValue, 0.5f);
            }
            else
            {
                // Nothing is spent here. The lucky panel opens and its reward text is refreshed
                // through the manager's callback.
                GameObject mainpane = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U");
                mainpane.GetComponent<PanelBase>().PanelState("LuckyPanel_U", true);
                mainpane.GetComponent<PanelBase>().PanelScale("LuckyPanel_U", "BackGround_U");
                MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText();
            }
        }
        else
        {
            System.Numerics.BigInteger unLockPrice = System.Numerics.BigInteger.Parse(StyleInfo.LockPrice);

            if (ownMoney >= unLockPrice)
            {
                MonoSingleton<GameFlowManager>.Instance.Vibrate();
                ownMoney -= unLockPrice;
                MonoSingleton<GameFlowManager>.Instance.Data.Money = ownMoney.ToString();
                MonoSingleton<SoundManager>.Instance.PlayEffect(SoundType.Unlock);
                MonoSingleton<Umeng>.Instance.HairStyle(SystemInfo.deviceUniqueIdentifier, StyleInfo.Type, StyleInfo.StyleLevel);

                // Unlocking keeps StyleLevel. The popup shows the current sprite and earning, and
                // isUnlock tells the next ClickConfirm to only animate.
                StyleInfo.Unlock = true;
                MonoSingleton<GameFlowManager>.Instance.ChangeMoneyText();
                _lockImage.gameObject.SetActive(false);
                _moneyImage.gameObject.SetActive(true);
                isUnlock = true;
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Price_U").GetComponent<Text>().text = Global.UnitChange(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairPrices[(int)StyleInfo.Type].LevelPrice[StyleInfo.StyleLevel].Earn);
                MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Head_U").GetComponent<Image>().sprite = transform.Find("HairStyleImg").GetComponent<Image>().sprite;
                _hairUnlockImg_U.SetActive(true);
                float tempValue = 0;
                if (StyleInfo.StyleLevel == 0)
                {
                    tempValue = (StyleInfo.StyleLevel + 1) % _remainder / _remainder;

                }
                else
                {
                    tempValue = (StyleInfo.StyleLevel) % _remainder / _remainder;
                }
                ChangeHairStyleBtnFrontFillAmount(tempValue, 0.5f);

            }
            else
            {
                GameObject mainpane = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U");
                mainpane.GetComponent<PanelBase>().PanelState("LuckyPanel_U", true);
                mainpane.GetComponent<PanelBase>().PanelScale("LuckyPanel_U", "BackGround_U");
                MonoSingleton<GameFlowManager>.Instance.UpdateLuckMoneyText();
            }
        }
        // Runs after every non-returning branch, including the not-enough-money ones. BtnState
        // makes every subscribed button recheck its state.
        JurgeBtnState();
        MonoSingleton<DataManager>.Instance.SaveData();
        MonoSingleton<GameFlowManager>.Instance.ChangeFixedEarningText();
        MonoSingleton<GameFlowManager>.Instance.BtnState();
    }
    IEnumerator RecordOriginalPos()
    {
        yield return new WaitForEndOfFrame();
        OriginalMoneyPos = _hairPriceImg.position;
    }



    /// <summary>
    /// 判断当前是否可以升级
    /// </summary>
    private void CanLvUp()
    {
        // Shows _LvUpImage only for an unlocked style the player can afford. Locked or
        // unaffordable styles always hide it. It shows the tutorial finger under the same
        // conditions as JurgeBtnState.
        System.Numerics.BigInteger ownMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.Data.Money);
        if (_styleInfo.Unlock)
        {
            System.Numerics.BigInteger BuyMoney = System.Numerics.BigInteger.Parse(MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost[StyleInfo.StyleLevel]);

            if (ownMoney >= BuyMoney)
            {
                //弹教学手指提示指定步骤的教学
                if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.HairstyleUp && MonoSingleton<MaskManager>.Instance.Finger == null)
                {
                    Vector2 tempVec = Vector2.zero;
                    string tempStr = "升级发型可以提升价格，解锁可以给客人更多选择哦";
                    MonoSingleton<MaskManager>.Instance.ShowMask(transform.position, tempVec, tempStr);
                    MonoSingleton<MaskManager>.Instance.CreateFinger(transform.localPosition);
                    MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 6);
                }
                if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost.Length == StyleInfo.StyleLevel)
                {
                    _LvUpImage.gameObject.SetActive(false);
                }
                else
                {
                    _LvUpImage.gameObject.SetActive(true);
                }
            }
            else
            {
                _LvUpImage.gameObject.SetActive(false);
            }
        }
        else
        {
            _LvUpImage.gameObject.SetActive(false);
        }


    }

    private void Update()
    {
        // Below the last cost index, CanLvUp is polled every fifth frame through _timer. At full
        // level the marker is kept hidden.
        if (MonoSingleton<GameFlowManager>.Instance.BasicLevelSetting.FixedConfig.HairStyleCosts[(int)StyleInfo.Type].MoneyCost.Length - 1 != StyleInfo.StyleLevel)
        {
            _timer++;
            if (_timer >= 5)
            {
                _timer = 0;
                CanLvUp();
            }
        }
        else
        {
            _LvUpImage.gameObject.SetActive(false);
        }
        // The floating price is hidden once its tween has completed, since SetAutoKill kills it,
        // or once it has been killed.
        if (_tweener != null && !_tweener.active)
        {

            _hairPriceImg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unsubscribes so the manager no longer calls this destroyed button.
    /// </summary>
    private void OnDestroy()
    {
        MonoSingleton<GameFlowManager>.Instance.BtnState -= JurgeBtnState;
    }
}
