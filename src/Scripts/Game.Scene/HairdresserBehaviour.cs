/*
 * Drives one hairdresser through a per-frame cycle: claim a barber seat from the GameFlowManager
 * queue, walk to it, cut the seated client's hair while a progress bar fills, then send the client
 * to pay and look for the next one. Update dispatches on three flags, _findClient, _startBarber
 * and _barber, in that priority. A Default-type client gets a second timed phase with a perm prop
 * and a hair-smoke particle before release. Progress, animation and walk speed all scale with
 * Data.BarberSpeed, and the claimed seat's Id is kept in ID so the same seat can be recognised
 * later.
 */
using System.Collections.Generic;
using Common;
using Game.Play;
using UnityEngine;
using Utilities;
using UnityEngine.UI;
using UnityEngine.AI;

public class HairdresserBehaviour : MonoBehaviour
{
    [SerializeField] NavMeshAgent _agent;
    [SerializeField] AnimatorCtrl _anim;
    /// <summary>
    /// Update's three state flags; a new hairdresser starts in the client-seeking state.
    /// </summary>
    bool _findClient = true;
    bool _startBarber = false;
    bool _barber = false;
    /// <summary>
    /// Set while the second, perm phase for a Default-type client runs; it routes Update to
    /// RichManBarber instead of Barbering.
    /// </summary>
    bool _richManBarber;
    /// <summary>
    /// Progress in speed-scaled seconds; each phase ends at 10, so with BarberSpeed 2 a phase lasts
    /// 5 seconds.
    /// </summary>
    float _timer = 0;
    Image _barberSlider;
    ParticleCtrl _hairSmog;
    GameObject Perm;
    [SerializeField] Transform _handRight;
    [SerializeField] Transform _handLeft;
    public Transform Body;
    public BarberSeat barberSeat;
    /// <summary>
    /// Particle group returned by AppendPlay in Work and handed back to AppendStop when the haircut
    /// ends.
    /// </summary>
    Dictionary<string, List<ParticleCtrl>> groupList;
    /// <summary>
    /// Id of the last seat claimed, -1 before the first claim; it is kept after the seat is
    /// released so ToFindClient can match that seat again.
    /// </summary>
    public int ID = -1;
    GameObject _workSlider;
    /// <summary>
    /// Pending half-second start delay created in StartBarber; terminated in OnDestroy.
    /// </summary>
    ITimer _delay;
    void Start()
    {
        MonoSingleton<MessageCenter>.Instance.RegisterMessage(MessageType.BarberLevelUp, OnBarberLevelUp, this);
        ResetSelf();
    }
    void OnBarberLevelUp(Message message)
    {
        if (message.Data is BarberLevelUpData)
        {
            MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.BarberUpgrade, Vector3.zero, Body);
        }
    }
    /// <summary>
    /// Returns to the client-seeking state with the collider disabled and both hand tools hidden.
    /// </summary>
    void ResetSelf()
    {
        transform.forward = Vector3.left;
        _agent.enabled = true;
        _startBarber = false;
        _findClient = true;
        GetComponent<BoxCollider>().enabled = false;
        _timer = 0;
        _handRight.GetChild(0).gameObject.SetActive(false);
        _handLeft.GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// Places the progress bar 120 UI units above the hairdresser's own screen position;
    /// MoveSlideOriginal puts it back over the seat. Both do nothing while no bar exists.
    /// </summary>
    public void MoveSlider()
    {
        Transform uiTransform = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U").transform;
        if (_workSlider != null)
        {
            Vector2 pos = transform.position.ToUIPosition((RectTransform)uiTransform.transform);
            pos.y += 120;
            _workSlider.transform.localPosition = pos;
        }
    }
    public void MoveSlideOriginal()
    {
        Transform uiTransform = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U").transform;
        if (_workSlider != null)
        {
            _workSlider.transform.localPosition = barberSeat.transform.position.ToUIPosition((RectTransform)uiTransform.transform);
        }
    }
    /// <summary>
    /// Takes one seat from the GameFlowManager barber queue on each call. A seat already marked
    /// with a hairdresser is kept only if its Id equals ID, otherwise it is put back in the queue;
    /// a seat without one is claimed and the hairdresser walks to it.
    /// </summary>
    void ToFindClient()
    {
        if (_agent == null || _anim == null)
        {
            return;
        }
        // The agent is switched off on every call; on the matched-Id path it stays off, so
        // StartBarber only proceeds if the current position is already within 0.1 of the seat's
        // working spot.
        _agent.enabled = false;
        transform.forward = Vector3.left;
        BarberSeat newBarberSeat = MonoSingleton<GameFlowManager>.Instance.GetBarberQueueClient();
        if (newBarberSeat != null)
        {
            if (newBarberSeat.hairdresser)
            {
                if (newBarberSeat.Id == ID)
                {
                    barberSeat = newBarberSeat;
                    _findClient = false;
                    _startBarber = true;
                }
                else
                {
                    MonoSingleton<GameFlowManager>.Instance.AddToBarberQueue(newBarberSeat);
                }
            }
            else
            {
                // Clears the hairdresser flag on the previously claimed seat, found by the old ID,
                // before the new seat is taken.
                for (int i = 0; i < MonoSingleton<GameFlowManager>.Instance.Data.BarberSeats.Count; i++)
                {
                    if (MonoSingleton<GameFlowManager>.Instance.Data.BarberSeats[i].Id == ID)
                    {
                        MonoSingleton<GameFlowManager>.Instance.Data.BarberSeats[i].hairdresser = false;
                    }
                }
                barberSeat = newBarberSeat;
                barberSeat.hairdresser = true;
                ID = barberSeat.Id;
                _findClient = false;
                _startBarber = true;
                _agent.enabled = true;
                _agent.SetDestination(MyTools.FindPos.HairdresserPos(barberSeat.transform.position));
                _anim.Play("Walk", 1f);
                _agent.speed = 3;
            }
        }
    }
    void StartBarber()
    {
        if (barberSeat == null)
        {
            return;
        }
        // Arrival test against the seat's working spot with a 0.1-unit tolerance; until it passes,
        // this runs every frame and changes nothing.
        if (Vector3.Distance(transform.position, MyTools.FindPos.HairdresserPos(barberSeat.transform.position)) <= .1f)
        {
            _anim.Play("Idle", MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed);
            _startBarber = false;
            // The collider stays enabled only from arrival until Barbering finishes the cut.
            GetComponent<BoxCollider>().enabled = true;
            // The tutorial hint is shown only in the BarberSpeedUp teaching step and only when no
            // finger pointer exists yet, so it is not created twice.
            if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.BarberSpeedUp && MonoSingleton<MaskManager>.Instance.Finger == null)
            {
                GameObject mainPane_U = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "MainPane_U");
                Vector2 pos = barberSeat.transform.position.ToUIPosition((RectTransform)mainPane_U.transform);
                pos.x += 10;
                pos.y += 10;
                Vector2 textPos = Vector2.zero;
                textPos.y -= 400;
                string text = "点击理发师可以加快理发速度";
                MonoSingleton<MaskManager>.Instance.ShowMask(pos, textPos, text, false);
                MonoSingleton<MaskManager>.Instance.CreateFinger(pos, false, true);
                MonoSingleton<Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 2);
            }
            // Creates the progress bar under the Realtime_U panel at the seat's screen position;
            // the Image on its first child is what Barbering fills.
            Transform uiTransform = MonoSingleton<UImanager>.Instance.FindWeiget("MainPane_U", "Realtime_U").transform;
            Object uiObj = Resources.Load("UI/BarberSlider");
            _workSlider = Instantiate(uiObj, uiTransform) as GameObject;
            _barberSlider = _workSlider.transform.GetChild(0).GetComponent<Image>();
            _workSlider.transform.localPosition = barberSeat.transform.position.ToUIPosition((RectTransform)uiTransform.transform);
            transform.forward = Vector3.left;
            _handRight.GetChild(0).gameObject.SetActive(true);
            _handLeft.GetChild(0).gameObject.SetActive(true);
            _agent.enabled = false;
            // During this half second both _startBarber and _barber are false, so Update does
            // nothing until the callback sets _barber and starts the work effects.
            _delay = MonoSingleton<Timer>.Instance.Delay(.5f, () =>
            {
                _barber = true;
                Work();
            });
        }
    }
    /// <summary>
    /// Stops the pending start delay so its callback does not run against this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        _delay?.Terminate();
    }
    /// <summary>
    /// Starts the work animation and two particles, one attached to the right hand and one placed
    /// 1.5 above and 0.8 along x from the client, registered and played together as the group lifa.
    /// </summary>
    void Work()
    {
        _anim.Play("Work", MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed);
        _agent.speed = 3 * MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed;
        List<ParticleCtrl> allParticle = new List<ParticleCtrl>();
        ParticleCtrl particle = MonoSingleton<ParticleManager>.Instance.InitParticle(ParticleType.toufa, new Vector3(0.231f, -0.113f, 0.104f), _handRight.transform);
        allParticle.Add(particle);
        Vector3 vec = barberSeat.GetClientBehaviour().transform.position;
        vec.y += 1.5f;
        vec.x += 0.8f;
        particle = MonoSingleton<ParticleManager>.Instance.InitParticle(ParticleType.paomo, vec);
        allParticle.Add(particle);
        MonoSingleton<ParticleManager>.Instance.AppendParticle("lifa", allParticle);
        groupList = new Dictionary<string, List<ParticleCtrl>>();
        groupList = MonoSingleton<ParticleManager>.Instance.AppendPlay("lifa");
    }
    /// <summary>
    /// Runs each frame of a haircut. The bar is filled before _timer advances, so it shows the
    /// previous frame's progress; at 10 the tutorial mask, collider, bar, hand tools and particles
    /// are all torn down.
    /// </summary>
    void Barbering()
    {
        _anim.Play("Work", MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed);
        _agent.speed = 3 * MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed;
        if (_barberSlider != null)
        {
            _barberSlider.fillAmount = _timer / 10;
        }
        _timer += Time.deltaTime * MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed;
        if (_timer >= 10)
        {
            if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType == TeachType.BarberSpeedUp)
            {
                if (MonoSingleton<MaskManager>.Instance.Finger != null)
                {
                    Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                }
                MonoSingleton<MaskManager>.Instance.HideMask();

            }
            GetComponent<BoxCollider>().enabled = false;
            if (_barberSlider != null)
            {
                _barberSlider.fillAmount = 0;
            }

            Destroy(_workSlider);
            _handRight.GetChild(0).gameObject.SetActive(false);
            _handLeft.GetChild(0).gameObject.SetActive(false);
            MonoSingleton<ParticleManager>.Instance.AppendStop("lifa", groupList);
            _anim.Play("Idle", 1f);
            // On a Default-type client's first completion this spawns the perm prop and hair
            // smoke, resets _timer and returns while still holding the seat; Update then runs
            // RichManBarber for a second 10-unit phase.
            if (barberSeat.GetClientBehaviour().Type == ClientType.Default && !_richManBarber)
            {
                Object obj = Resources.Load("Hairdresser/Perm");
                Perm = Instantiate(obj, MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform) as GameObject;
                Vector3 vector = barberSeat.transform.position;
                Perm.transform.localPosition = vector;
                vector.y += 1.8f;
                _hairSmog = MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.hairSmog, vector);
                _timer = 0;
                _richManBarber = true;
                return;
            }
            else
            {
                // Random.Range(0, 10) yields 0 to 9, so false is passed to BarberHairStyle one
                // time in ten.
                if (UnityEngine.Random.Range(0, 10) == 5)
                {
                    barberSeat.BarberHairStyle(false);
                }
                else
                {
                    barberSeat.BarberHairStyle(true);
                }
            }

            // Sends the client to pay and frees the seat. barberSeat is cleared, but the seat's
            // hairdresser flag and ID stay set, and ToFindClient relies on them to match the seat
            // again.
            _timer = 0;
            barberSeat.ChangeClientState(ClientState.MoveToPay);
            barberSeat.RemoveClient();
            barberSeat.CreatHairs();
            barberSeat = null;
            _findClient = true;
            _barber = false;
        }
    }

    /// <summary>
    /// Second phase for a Default-type client. It uses the same speed-scaled 10-unit timer, then
    /// removes the perm and smoke and releases the client without calling CreatHairs.
    /// </summary>
    void RichManBarber()
    {
        _timer += Time.deltaTime * MonoSingleton<GameFlowManager>.Instance.Data.BarberSpeed;
        if (_timer >= 10)
        {
            Destroy(Perm);
            _hairSmog.StopParticle();
            _timer = 0;
            barberSeat.ChangeClientState(ClientState.MoveToPay);
            barberSeat.RemoveClient();
            barberSeat = null;
            _findClient = true;
            _barber = false;
            _richManBarber = false;
        }
    }
    /// <summary>
    /// Checks the flags in priority order and returns after the first one that is set, so only one
    /// state step runs per frame.
    /// </summary>
    void Update()
    {
        if (_findClient)
        {
            ToFindClient();
            return;
        }

        if (_startBarber)
        {
            StartBarber();
            return;
        }

        if (_barber)
        {
            if (_richManBarber)
            {
                RichManBarber();
                return;
            }
            else
                Barbering();
        }
    }
}
