/*
 * Spawns guests at the birth position on a timer whose rate scales with Data.InitSpeed, as long as
 * the ClientsManager line queue holds fewer than Count clients. Each guest's ClientType is derived
 * from the current level: usually one above it, sometimes shifted by one or two. Awake also
 * installs the GameFlowManager InitOneClient callback. That callback pushes the timer past the
 * threshold and, during the GameStart teaching step, advances the step to Order, saves, and shows
 * a message.
 */
using System;
using Game.Play;
using UnityEngine;
using Utilities;

public class PopularityToClient : MonoBehaviour
{
    /// <summary>
    /// Starts above time, so the first guest spawns on the first frame the other conditions hold.
    /// </summary>
    float _timer = 30;
    /// <summary>
    /// 客流Time
    /// </summary>
    public int time = 10;
    /// <summary>
    /// 客流数量
    /// </summary>
    public int Count = 30;
    private void Awake()
    {

        MonoSingleton<GameFlowManager>.Instance.InitOneClient = () =>
        {
            // 50 exceeds time, so the next ToInitGuests call spawns a guest at once if the queue
            // and birth position allow it.
            _timer = 50;
            if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.GameStart && MonoSingleton<MaskManager>.Instance.Finger == null)
            {
                MonoSingleton<GameFlowManager>.Instance.Data.TeachType = TeachType.Order;
                MonoSingleton<DataManager>.Instance.SaveData();
                Vector2 FingerPos = Vector2.zero;
                FingerPos.y += 10000;
                string text = "理发店开始营业啦，让我们做大做强，创造辉煌吧，把我们的店开满全世界!";
                MonoSingleton<MaskManager>.Instance.ShowMask(FingerPos, Vector2.zero, text, false);
                MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 0);
            }
        };

    }
    /// <summary>
    /// With InitSpeed 1 the timer gains 0.7 per second, so time 10 gives a guest about every 14.3
    /// seconds. The timer resets only when a guest is actually spawned, so it keeps growing while
    /// the queue is full.
    /// </summary>
    void ToInitGuests()
    {
        //产生间隔时间
        _timer += Time.deltaTime * MonoSingleton<GameFlowManager>.Instance.Data.InitSpeed * 0.7f;
        //制造客户
        if (_timer >= time && MonoSingleton<ClientsManager>.Instance.LineQueue.Count < Count && MonoSingleton<GameFlowManager>.Instance.BornPos != null)
        {
            _timer = 0;
            // Yields 0 to 4; the values 1 to 3, three chances in five, give CurLevel + 1, while 0
            // and 4 shift that value.
            int randomNum = UnityEngine.Random.Range(0, 5);
            //对应不同的客户
            if (randomNum > 0 && randomNum < 4)
            {
                randomNum = MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1;
            }
            else
            {
                randomNum = MonoSingleton<GameFlowManager>.Instance.Data.CurLevel + 1;
                // Worked cases: CurLevel 1 gives 2, shifted to 1 or 3; CurLevel 2 gives 3, lowered
                // to 1 or 2; CurLevel 0 gives 1, raised to 3 or 2. Each shift is chosen with even
                // odds.
                if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel != 0 && MonoSingleton<GameFlowManager>.Instance.Data.CurLevel != 2)
                {
                    if (UnityEngine.Random.Range(0, 2) == 0)
                    {
                        randomNum -= 1;
                    }
                    else
                    {
                        randomNum += 1;
                    }
                }
                else
                {
                    if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 2)
                    {
                        if (UnityEngine.Random.Range(0, 2) == 0)
                        {
                            randomNum -= 2;
                        }
                        else
                        {
                            randomNum -= 1;
                        }
                    }
                    else
                    {
                        if (MonoSingleton<GameFlowManager>.Instance.Data.CurLevel == 0)
                        {
                            if (UnityEngine.Random.Range(0, 2) == 0)
                            {
                                randomNum += 2;
                            }
                            else
                            {
                                randomNum += 1;
                            }
                        }
                    }
                }
            }
            MonoSingleton<ClientsManager>.Instance.InitGuest((ClientType)randomNum, MonoSingleton<GameFlowManager>.Instance.BornPos.position);
        }
    }
    // Update is called once per frame
    void Update()
    {
        ToInitGuests();
    }
}
