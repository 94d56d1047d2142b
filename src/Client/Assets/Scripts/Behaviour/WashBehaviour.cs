/*
 * Drives one washer character as a per-frame state machine over WashState. Update calls one
 * handler per state, and each handler polls the distance to its target, then starts an animation,
 * a timer or the next state. FindThings picks work in a fixed priority: first clearing a dirty
 * barber seat, then washing at a wash seat, then taking an order from a waiting client. It stores
 * the chosen seat in _barberSeat, _washSeat or _waitSeat, and each finished job nulls that seat
 * and returns to MoveTowait. Order, Wash and Clear share _timer, and their durations and the walk
 * speed scale with the game data's WashSpeed.
 */
using Common;
using UnityEngine;
using UnityEngine.AI;
using Utilities;

public class WashBehaviour : MonoBehaviour
{
    /// <summary>
    /// Navigation agent. It is disabled on arrival at each target and enabled again before each
    /// SetDestination, and its rotation is set by hand in Update.
    /// </summary>
    [SerializeField]
    private NavMeshAgent _agent;
    [SerializeField]
    private AnimatorCtrl _anim;
    [SerializeField]
    private Transform _handRight;
    /// <summary>
    /// Child 0 of _handLeft is shown only while clearing, and child 1 only while ordering; Start
    /// hides both.
    /// </summary>
    [SerializeField]
    private Transform _handLeft;

    /// <summary>
    /// Seat of the current job. FindThings assigns these inside its conditions, so each failed
    /// earlier check leaves that field null. Each job's finishing step sets its own field back to
    /// null.
    /// </summary>
    private WaitSeat _waitSeat;
    private WashSeat _washSeat;
    private BarberSeat _barberSeat;

    /// <summary>
    /// Seconds counted by whichever of Order, Wash or Clear is running. Each resets it to zero when
    /// it completes, and Order also resets it on abort.
    /// </summary>
    private float _timer = 0.0f;

    /// <summary>
    /// _particleCtrl holds the bubble effect, started on reaching a wash seat and stopped in Wash.
    /// _saodiCtrl holds the clearing effect, started on reaching a dirty barber seat and stopped in
    /// Clear.
    /// </summary>
    private ParticleCtrl _particleCtrl;
    private ParticleCtrl _saodiCtrl;

    /// <summary>
    /// Idle spot: Start teleports the washer here, and MoveToWait walks back to it after each job.
    /// </summary>
    public Vector3 WaitPos = Vector3.zero;

    private WashState _washState = WashState.Wait;

    /// <summary>
    /// Set once the washer reaches a waiting client, so ChangeClientState(Talk) is sent only once
    /// per order. It is cleared when the order finishes or is abandoned.
    /// </summary>
    bool ordering = false;
    private void Awake()
    {
    }

    private void Start()
    {
        // Facing is handled manually: Update turns the washer along its horizontal velocity while
        // the agent is enabled.
        _agent.updateRotation = false;
        gameObject.transform.position = WaitPos;
        WashState = WashState.Wait;
        _anim.Play("Idle");
        _agent.enabled = false;
        _handLeft.GetChild(0).gameObject.SetActive(false);
        _handLeft.GetChild(1).gameObject.SetActive(false);

        MonoSingleton<MessageCenter>.Instance.RegisterMessage(MessageType.WashLevelUp, OnWashLevelUp, this);
    }

    private void OnWashLevelUp(Message message)
    {
        MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.BarberUpgrade, Vector3.zero, transform).PlayOnce(true);
    }

    private void MoveToWait()
    {
        // The destination is issued again every frame on the way back. Arriving within 0.1 units
        // turns the washer left and puts it in Wait.
        _agent.enabled = true;
        _anim.Play("Walk");
        _agent.SetDestination(WaitPos);
        if (Vector3.Distance(transform.position, WaitPos) <= 0.1f)
        {
            transform.forward = Vector3.left;
            _agent.enabled = false;
            _anim.Play("Idle");
            WashState = WashState.Wait;
        }
        // Runs even while the washer is still walking, so a job that appears during the return
        // trip overrides MoveTowait, or the Wait state just set, in the same frame.
        FindThings();
    }

    private void Wait()
    {
        // Moves straight on to FindThings, so Wait lasts one frame. The FindThings state then
        // polls every frame until a job is found.
        _agent.enabled = false;
        _anim.Play("Idle");
        WashState = WashState.FindThings;
    }

    private void MoveToOrder(Vector3 v)
    {
        // Abandons the trip if the seat or its client is gone, or if the client already has an
        // order, and sends the washer back toward WaitPos.
        if (_waitSeat == null || _waitSeat.GetClientBehaviour() == null || _waitSeat.GetClientBehaviour().HaveOrder)
        {
            ordering = false;
            _handLeft.GetChild(1).gameObject.SetActive(false);
            WashState = WashState.MoveTowait;
            _waitSeat = null;
        }
        else
        {
            // The destination was already set by FindThings; this only polls for arrival within
            // 0.1 units of v.
            if (Vector3.Distance(transform.position, v) <= 0.1f)
            {
                _agent.enabled = false;
                _anim.Play("Idle");
                _handLeft.GetChild(1).gameObject.SetActive(true);
                _anim.Play("Order", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                // Walk speed is 3 times WashSpeed; for example, WashSpeed 2 gives an agent speed
                // of 6.
                _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
                transform.forward = Vector3.left;
                WashState = WashState.Order;
                if (!ordering)
                {
                    ordering = true;
                    _waitSeat?.ChangeClientState(ClientState.Talk);
                }
            }
        }
    }


    public void ChangeWasherState()
    {
        // Only sets the state. The seat fields, _timer and any running effects are left as they
        // are.
        WashState = WashState.MoveTowait;
    }

    public WashState WashState { get => _washState; set => _washState = value; }

    /// <summary>
    /// Repeats the abort check from MoveToOrder every frame while the order timer runs, so a client
    /// that leaves or gets an order elsewhere cancels this one.
    /// </summary>
    private void Order(float time)
    {
        if (_waitSeat == null || _waitSeat.GetClientBehaviour() == null || _waitSeat.GetClientBehaviour().HaveOrder)
        {
            ordering = false;
            _timer = 0.0f;
            _handLeft.GetChild(1).gameObject.SetActive(false);
            WashState = WashState.MoveTowait;
            _waitSeat = null;
        }
        else
        {
            _timer += Time.deltaTime;
            if (_timer >= time)
            {
                ordering = false;
                // During the order tutorial step, finishing an order hides the tutorial mask and
                // removes its pointing finger.
                if (MonoSingleton<GameFlowManager>.Instance.Data.TeachType==TeachType.Order)
                {
                    MonoSingleton<MaskManager>.Instance.HideMask();
                    if (MonoSingleton<MaskManager>.Instance.Finger != null)
                    {
                        Destroy(MonoSingleton<MaskManager>.Instance.Finger);
                    }
                }
                // Spawns the order book at the client's position, then sends that client off to
                // look for a wash seat.
                MonoSingleton<OrderFactory>.Instance.CreatBook(_waitSeat.GetClientBehaviour().transform.position);
                _handLeft.GetChild(1).gameObject.SetActive(false);
                _timer = 0.0f;
                WashState = WashState.MoveTowait;
                _waitSeat.ChangeClientState(ClientState.FindWashSeat);
                _waitSeat = null;
            }
        }
    }


    private void MoveToWash()
    {
        if (Vector3.Distance(transform.position, _washSeat.transform.position) <= 0.1f)
        {
            _agent.enabled = false;
            WashState = WashState.wash;
        }
    }

    /// <summary>
    /// Handler for the MoveToWash state. Once within 0.2 units of the washer spot beside _washSeat,
    /// it faces forward, starts the scaled Wash animation and the bubble effect, and enters wash.
    /// </summary>
    private void ArriveWashPos()
    {
        if (Vector3.Distance(transform.position, MyTools.FindPos.WasherWashPos(_washSeat.transform.position)) <= 0.2f)
        {
            _agent.enabled = false;
            transform.forward = Vector3.forward;
            _anim.Play("Wash", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
            _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
            // The bubble effect sits at a fixed world-space offset from the right hand: x -0.3, y
            // +0.4, z +0.7.
            Vector3 pos = _handRight.position;
            pos.x -= 0.3f;
            pos.y += 0.4f;
            pos.z += 0.7f;
            _particleCtrl = MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.PaoPao, pos, null);
            WashState = WashState.wash;
        }
    }
    /// <summary>
    /// Runs for time seconds (5 / WashSpeed from Update, so 5 s at WashSpeed 1). It then stops the
    /// bubbles, clears the seat's washing flag and sends the client to find a barber seat.
    /// </summary>
    private void Wash(float time)
    {
        _timer += Time.deltaTime;
        if (_timer >= time)
        {
            _timer = 0.0f;
            _particleCtrl.StopParticle();
            WashState = WashState.MoveTowait;
            _washSeat.ChangeWashingState(false);
            _washSeat.ChangeClientState(ClientState.FindBarberSeat);
            _washSeat = null;
        }
    }
    private void MoveToClear()
    {
        if (Vector3.Distance(transform.position, _barberSeat.transform.position) <= 0.1f)
        {
            _saodiCtrl = MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Clear, new Vector3(0, -0.36f, 0), _barberSeat.transform);
            _agent.enabled = false;
            WashState = WashState.Clear;
        }
    }
    /// <summary>
    /// After time seconds (4 / WashSpeed from Update), it clears the barber seat's Clearing flag,
    /// destroys its hair object, hides the tool and stops the sweeping effect before heading back.
    /// </summary>
    private void Clear(float time)
    {
        _timer += Time.deltaTime;
        if (_timer >= time)
        {
            _barberSeat.Clearing = false;
            Destroy(_barberSeat.Hairs);
            _barberSeat.Hairs = null;
            _timer = 0.0f;
            _handLeft.GetChild(0).gameObject.SetActive(false);
            _saodiCtrl.StopParticle();
            _agent.enabled = true;
            WashState = WashState.MoveTowait;
            _barberSeat = null;
        }
    }

    /// <summary>
    /// Arrival check used for MoveToClear. Within 0.1 units of v, the agent stops and the state
    /// becomes state; only the Order and Clear cases do set-up work, and the others just switch
    /// state.
    /// </summary>
    private void Move(Vector3 v, WashState state)
    {
        if (Vector3.Distance(transform.position, v) <= 0.1f)
        {
            _agent.enabled = false;
            WashState = state;
            switch (state)
            {
                case WashState.MoveTowait:
                    break;
                case WashState.Wait:
                    break;
                case WashState.MoveToOrder:
                    break;
                case WashState.Order:
                    _handLeft.GetChild(1).gameObject.SetActive(true);
                    _anim.Play("Order", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                    _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
                    transform.forward = Vector3.left;
                    break;
                case WashState.MoveToWash:
                    break;
                case WashState.wash:
                    break;
                case WashState.MoveToClear:
                    break;
                case WashState.Clear:
                    // Starts the sweeping effect 0.36 units below the barber seat's transform,
                    // then shows left-hand child 0.
                    _saodiCtrl = MonoSingleton<ParticleManager>.Instance.PlayParticle(ParticleType.Clear, new Vector3(0, -0.36f, 0), _barberSeat.transform);
                    _anim.Play("Clear", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                    _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
                    transform.forward = Vector3.right;
                    _agent.enabled = false;
                    _handLeft.GetChild(0).gameObject.SetActive(true);
                    break;
                case WashState.FindThings:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Each condition assigns its field before testing it, so by the time a later branch is
    /// reached, the earlier fields are already null.
    /// </summary>
    private void FindThings()
    {
        //在理发店坐下并且要清扫
        if ((_barberSeat = MonoSingleton<GameFlowManager>.Instance.FindDirtyBarberSeat()) != null)
        {
            // The seat is flagged Clearing as soon as it is picked; Clear resets the flag when the
            // sweep ends.
            _barberSeat.Clearing = true;
            _agent.enabled = true;
            _agent.SetDestination(MyTools.FindPos.ClientBarberPos(_barberSeat.transform.position));
            _anim.Play("Walk", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
            _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
            WashState = WashState.MoveToClear;
        }
        //洗护理中的头发
        else if ((_washSeat = MonoSingleton<GameFlowManager>.Instance.FindNoWashing()) != null)
        {
            _agent.enabled = true;
            _agent.SetDestination(MyTools.FindPos.WasherWashPos(_washSeat.transform.position));
            _anim.Play("Walk", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
            _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
            WashState = WashState.MoveToWash;
        }
        //去给下饭中的玩家
        else if ((_waitSeat = MonoSingleton<GameFlowManager>.Instance.FindNoOrder()) != null)
        {
            WashState = WashState.MoveToOrder;
            // The chosen waiting seat is removed from the shared ClientsWaitLine before the washer
            // walks there; only the first matching entry is removed.
            var list = MonoSingleton<GameFlowManager>.Instance.ClientsWaitLine;
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] == _waitSeat)
                {
                    list.RemoveAt(i);
                    break;
                }
            }
            _agent.enabled = true;
            Vector3 pos = MyTools.FindPos.ClientWaitPos(_waitSeat.transform.position);
            // The washer stands 0.5 units along +x from the client's wait spot. Update recomputes
            // the same offset every frame for the arrival check.
            pos.x += 0.5f;
            _agent.SetDestination(pos);

            _anim.Play("Walk", MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
            _agent.speed = 3.0f * MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed;
        }
    }

    private void Update()
    {

        switch (WashState)
        {
            case WashState.MoveTowait:
                MoveToWait();
                break;
            case WashState.Wait:
                Wait();
                break;
            case WashState.FindThings:
                FindThings();
                break;
            case WashState.MoveToOrder:
                // Needs _waitSeat to be set; the target is recomputed every frame from it.
                Vector3 pos = MyTools.FindPos.ClientWaitPos(_waitSeat.transform.position);
                pos.x += 0.5f;
                MoveToOrder(pos);
                break;
            case WashState.Order:
                // Each duration is a base time in seconds divided by WashSpeed: 3 for an order, 5
                // for a wash and 4 for a clear, which gives 3, 5 and 4 seconds at WashSpeed 1.
                Order(3 / MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                break;
            case WashState.MoveToWash:
                ArriveWashPos();
                break;
            case WashState.wash:
                Wash(5 / MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                break;
            case WashState.MoveToClear:
                Move(MyTools.FindPos.ClientBarberPos(_barberSeat.transform.position), WashState.Clear);
                break;
            case WashState.Clear:
                Clear(4 / MonoSingleton<GameFlowManager>.Instance.Data.WashSpeed);
                break;
            default:
                break;

        }

        if (_agent.enabled)
        {
            // Because updateRotation is off, the washer faces along its horizontal velocity. A
            // zero direction, when standing still, is skipped so the last facing is kept.
            Vector3 _dir = _agent.velocity.normalized;
            _dir.y = 0;
            if (_dir != Vector3.zero)
            {
                transform.forward = (_dir);
            }
        }
    }
}
