/*
 * Drives one pooled customer through a salon visit as a state machine that Update advances each
 * frame: walk to the line head, take a free waiting seat, place a hair-style order, wash, get a
 * cut at a barber seat, pay, and walk out. Most states poll a distance or a seat lookup on
 * GameFlowManager and, on success, switch the NavMeshAgent, the animator clip and _clientState
 * together. States with no Update case (Wait, Talk, Washing, Barber, QueueUp) wait for an
 * animation callback, a coroutine or an outside call such as ChangeClientState. Seat references,
 * _selfPos and the angry flag carry over between steps. At the exit, ResetSelf deactivates the
 * object and hands it to ClientsManager.AddGuestsToDic, and the next OnEnable restarts the cycle
 * from QueueUp.
 */
using Game.Main;
using System.Collections;
using System.Collections.Generic;
using Game.Play;
using UnityEngine;
using UnityEngine.AI;
using Utilities;

public class ClientBehaviour : MonoBehaviour
{
    /// <summary>
    /// Current step of the visit; Update switches on it each frame, and outside code may set it
    /// through ChangeClientState.
    /// </summary>
    public ClientState _clientState = ClientState.QueueUp;
    [SerializeField] private ClientType _type;
    [SerializeField] private NavMeshAgent _agent;
    [SerializeField] private AnimatorCtrl _animator;
    /// <summary>
    /// Parent of the head meshes: ResetSelf re-enables all children, and MoveToPay hides the last
    /// child and parents the new hair under it.
    /// </summary>
    [SerializeField] private Transform _head;
    /// <summary>
    /// Children 1 and 2 are the hand props (magazine and phone) turned on by FinishOrderAnim and
    /// off again when the client stands up or is reset.
    /// </summary>
    [SerializeField] private Transform _LeftHand;
    /// <summary>
    /// Style the client ordered, set in PlaceOrder or forced to RichMan for NoTalk clients; it
    /// drives both the cut and the price.
    /// </summary>
    private HairType _awardHairType;
    private HairType _hairType;
    private BarberSeat _barberSeat = null;
    private WaitSeat _waitSeat;
    /// <summary>
    /// Standing position saved before each sit-down offset, so the client can be put back on the
    /// navmesh before the agent is re-enabled.
    /// </summary>
    private Vector3 _selfPos = Vector3.zero;
    public int QueueIndex = -1;
    private WashSeat _washSeat;
    private HairStyleInfo _hairStyleInfo;
    /// <summary>
    /// Four chat lines, one of which MoveToBarber shows in a bubble; the index range 0..3 must
    /// match this array's length.
    /// </summary>
    private string[] _talks = new string[] { "这么多可选的，我有选择困难综合征啊！", "好期待啊！", "发型师，干这行多久了啊！", "这样剪，对对，就是这样的！！", };
    public bool _isTakeOrder;
    /// <summary>
    /// Seconds spent in the Order state without the order being taken; reaching 3 makes the client
    /// angry and 27 makes them leave.
    /// </summary>
    private float _timer;
    private GameObject _order;
    /// <summary>
    /// Screen-space image (leave or happy icon) that Update keeps 150 pixels above the client's
    /// projected screen position.
    /// </summary>
    private GameObject _outImg;
    private ParticleCtrl particleCtrl;
    private GameObject _hair;
    private ICtrl animCtrl;
    public bool IsFirst = false;
    public bool HaveOrder = false;
    /// <summary>
    /// Set once when the wait timer passes 3 seconds, so the angry animation and particle start
    /// only once per visit.
    /// </summary>
    private bool _angry;

    private ParticleCtrl angryParticle;

    public bool _canMove;

    public ClientType Type
    {
        get => _type;
        set => _type = value;
    }

    void Awake()
    {
        // Rotation is steered by hand in Update from the agent's velocity, so the agent must not
        // rotate the transform itself.
        _agent.updateRotation = false;
    }

    void OnEnable()
    {
        // With no agent assigned the client cannot walk, so the pooled object stays idle instead
        // of starting the queue walk.
        if (_agent == null) return;
        MoveToLineHead();
    }

    /// <summary>
    /// Puts a finished client back to its pooled start: deactivated, agent off, state QueueUp,
    /// collider on, seats, flags and timer cleared, head meshes restored, spawned hair and props
    /// removed. Deactivating first means the next SetActive(true) fires OnEnable, which calls
    /// MoveToLineHead.
    /// </summary>
    private void ResetSelf()
    {
        if(_outImg!=null) Destroy(_outImg);
        angryParticle = null;
        _agent.speed = 3f;
        gameObject.SetActive(false);
        _agent.enabled = false;
        _awardHairType = HairType.One;
        _clientState = ClientState.QueueUp;
        GetComponent<BoxCollider>().enabled = true;
        _timer = 0;
        _barberSeat = null;
        _waitSeat = null;
        IsFirst = false;
        _washSeat = null;
        _isTakeOrder = false;
        HaveOrder = false;
        _angry = false;
        for (int i = 0; i < _head.childCount; i++)
        {
            _head.GetChild(i).gameObject.SetActive(true);
        }

        particleCtrl?.StopParticle();
        particleCtrl = null;
        Destroy(_hair);

        _LeftHand.GetChild(1).gameObject.SetActive(false);
        _LeftHand.GetChild(2).gameObject.SetActive(false);
    }



    /// <summary>
    /// Starts the walk to the line-head point only from QueueUp, so repeated calls from OnEnable
    /// and OnTriggerEnter do nothing once the client is already moving.
    /// </summary>
    public void MoveToLineHead()
    {
        if (_clientState == ClientState.QueueUp)
        {
            if (_agent != null)
            {
                _agent.enabled = true;
                _agent.SetDestination(GameFlowManager.Instance.StartPos.position);
                _animator.Play("Walk", 1f);
                _agent.speed = 2.5f;
                _clientState = ClientState.MoveToLineHead;
            }
        }
    }

    private void ArriveLineHead()
    {
        // A 0.2 unit tolerance counts as arrival; the destination is reset to the current spot
        // before the agent is turned off so it does not keep drifting.
        if (Vector3.Distance(transform.position, GameFlowManager.Instance.StartPos.position) <= 0.2f)
        {
            _agent.SetDestination(transform.position);
            _agent.enabled = false;
            _animator.Play("Idle", 1f);
            _clientState = ClientState.FindWaitSeat;
        }
    }

    /// <summary>
    /// Polled every frame in FindWaitSeat until GameFlowManager returns a free seat; a null result
    /// keeps the client standing at the line head.
    /// </summary>
    private void FindEmptyWaitSeat()
    {
        _waitSeat = GameFlowManager.Instance.FindEmptyWaitSeat(this);
        if (_waitSeat != null)
        {
            _waitSeat.AddSelfToQueue();
            // Leaving the line removes this client from the line and moves the others up, and the
            // collider is turned off below so the trigger logic for queued clients no longer fires
            // against it.
            ClientsManager.Instance.RemoveClient();
            ClientsManager.Instance.UpdateAllQueuePos();
            _clientState = ClientState.MoveToWait;
            _agent.enabled = true;
            _agent.SetDestination(MyTools.FindPos.ClientWaitPos(_waitSeat.transform.position));
            _animator.Play("Walk", 1f);
            _agent.speed = 3f;
            GetComponent<BoxCollider>().enabled = false;
        }
    }

    /// <summary>
    /// Entry point for a client spawned straight to a given waiting seat, skipping the line-head
    /// walk; arrival is then handled by ArriveWaitSeat as usual.
    /// </summary>
    public void  BornMoveToWait(WaitSeat waitSeat)
    {
        _waitSeat = waitSeat;
        _agent.enabled = true;
        _agent.SetDestination(MyTools.FindPos.ClientWaitPos(_waitSeat.transform.position));
        _animator.Play("Walk", 1f);
        _agent.speed = 3f;
        _clientState = ClientState.MoveToWait;
    }

    private void ArriveWaitSeat()
    {
        // Arrival tolerance is 0.15 units from the wait position worked out by
        // MyTools.FindPos.ClientWaitPos for this seat.
        if (_clientState == ClientState.MoveToWait && Vector3.Distance(transform.position, MyTools.FindPos.ClientWaitPos(_waitSeat.transform.position)) <= 0.15f)
        {
            _agent.enabled = false;
            // The standing spot is stored before the seat offset (+0.25 x, +0.14 y) is added, so
            // later steps can restore it.
            _selfPos = transform.position;
            transform.forward = Vector3.left;
            var v = transform.position;
            v.x += 0.25f;
            v.y += 0.14f;
            transform.position = v;
            _clientState = ClientState.Wait;
            animCtrl = _animator.Play("SeatDown", 2f);
            // Guards against the completion handler placing a second order if the seat-down
            // callback fires more than once.
            var isOrder = false;
            animCtrl.OnCompleted += s =>
            {
                _animator.Play("Breath", 1f);
                // NoTalk clients skip ordering entirely: they get the RichMan style and go
                // straight to looking for a wash seat.
                if (Type == ClientType.NoTalk)
                {
                    _awardHairType = HairType.RichMan;
                    _clientState = ClientState.FindWashSeat;
                }else if (!isOrder)
                {
                    isOrder = true;
                    PlaceOrder();
                }
            };
        }
    }

    /// <summary>
    /// 下单
    /// </summary>
    private void PlaceOrder()
    {
        // Entering Order makes Update run AngryGoOut each frame, which starts the patience timer.
        _clientState = ClientState.Order;
        _isTakeOrder = false;
        if (transform == null) return;
        var count = 0;
        // Counts unlocked styles, then picks a random index below that count from the start of the
        // list, so the pick lands on an unlocked style only when unlocked entries lead the list;
        // with count 0 the index is 0.
        for (int i = 0; i < GameFlowManager.Instance.Data.HairStyleInfos.Count; i++)
        {
            if (GameFlowManager.Instance.Data.HairStyleInfos[i].Unlock)
            {
                count++;
            }
        }

        var index = Random.Range(0, count);
        _hairStyleInfo = GameFlowManager.Instance.Data.HairStyleInfos[index];
        _awardHairType = _hairStyleInfo.Type;
        if (Random.Range(0, 5) == 7)
        {
            _order = OrderFactory.Instance.CreatRandomEvent(transform.position);
            return;
        }
        // The order bubble is spawned at the client and keyed by the numeric value of the chosen
        // HairType.
        _order = OrderFactory.Instance.CreatOrder(transform.position, (int)_awardHairType);
        if (_order == null)
        {
            return;
        }

        // During the order tutorial step, and only if no finger hint is already showing, saves
        // data, shows a mask with a hint 500 pixels below the order, adds a pointing finger and
        // reports tutorial step 1 with the device id.
        if (GameFlowManager.Instance.Data.TeachType == TeachType.Order && MaskManager.Instance.Finger == null)
        {
            DataManager.Instance.SaveData();
            var v2 = Vector2.zero;
            v2.y -= 500;
            var content = "点击订单可以手动接单哦";
            MaskManager.Instance.ShowMask(_order.transform.position, v2, content);
            MaskManager.Instance.CreateFinger(_order.transform.localPosition);
            Umeng.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 1);
        }


        // Clicking the order bubble accepts it; this handler is the only place in the class that
        // moves an ordering client on to FindWashSeat.
        _order.GetComponent<OrderBtn>().Onclick = () =>
        {
            if (angryParticle != null)
            {
                angryParticle?.StopParticle();
                angryParticle = null;
            }

            // Accepting an order during the tutorial advances it to the speed-up step and, half a
            // second later, points at the client speed button if that step is still current and no
            // finger is showing.
            if (GameFlowManager.Instance.Data.TeachType == TeachType.Order)
            {
                MaskManager.Instance.HideMask();
                GameFlowManager.Instance.Data.TeachType = TeachType.PublicitySpeedUp;
                if (MaskManager.Instance.Finger != null)
                {
                    Destroy(MaskManager.Instance.Finger);
                    Timer.Instance.Delay(0.5f, () =>
                    {
                        if (GameFlowManager.Instance.Data.TeachType == TeachType.PublicitySpeedUp &&
                            MaskManager.Instance.Finger == null)
                        {
                            var b = UImanager.Instance.FindWeiget("MainPane_U", "ClientSpeedBtn_U");
                            var v2 = Vector2.zero;
                            var content = "升级加快客流量，让更多的客人爱上我们的店！";
                            MaskManager.Instance.ShowMask(b.transform.position, v2, content);
                            MaskManager.Instance.CreateFinger(Vector3.zero);
                            Umeng.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 4);
                        }
                    });
                }
            }

            // Removes this client's waiting seat from the shared wait line; only the first match
            // is removed.
            var vs = GameFlowManager.Instance.ClientsWaitLine;
            for (int i = 0; i < vs.Count; i++)
            {
                if (vs[i] == _waitSeat)
                {
                    vs.RemoveAt(i);
                    break;
                }
            }

            ChangeOrderState();
            HaveOrder = true;
            OrderFactory.Instance.CreatBook(transform.position);
            _clientState = ClientState.FindWashSeat;
            
        };
    }

    public void ChangeOrderState()
    {
        _isTakeOrder = true;
    }
    
    /// <summary>
    /// Runs each frame in Order for every client type but NoTalk. After 3 seconds the client plays
    /// the angry stand and then the angry idle with a particle 0.4 units right of the head; at 27
    /// seconds they give up, free the waiting seat, destroy the order and walk to EndPos with a
    /// leave icon.
    /// </summary>
    private void AngryGoOut()
    {
        if (Type != ClientType.NoTalk)
        {
            _timer += Time.deltaTime;

            if (_isTakeOrder && _clientState==ClientState.FindWashSeat)
            {
                if (_angry)
                {
                    animCtrl = _animator.Play("AngrySeat", 1f);
                }
            }
            else
            {
                if (_timer >= 3f && !_angry)
                {
                    _angry = true;
                    animCtrl = _animator.Play("AngryStand", 1f);
                    animCtrl.OnCompleted += s =>
                    {
                        _animator.Play("Angry", 1f);
                        var pos = _head.transform.position;
                        pos.x += 0.4f;
                        angryParticle = ParticleManager.Instance.PlayParticle(ParticleType.Angry, pos);
                        Debug.Log("生气特效");
                    };
                }
                if (_timer >= 27f)
                {
                    // The saved standing spot is restored first because the seated position was
                    // offset and may not sit on the navmesh.
                    transform.position = _selfPos;
                    _agent.enabled = true;
                    _waitSeat.ChangeState(false);
                    _clientState = ClientState.MoveToOut;
                    _agent.SetDestination(GameFlowManager.Instance.EndPos.position);
                    _animator.Play("Walk", 1f);
                    _agent.speed = 3f;
                    if (_order != null)
                    {
                        Destroy(_order);
                    }

                    if (angryParticle != null)
                    {
                        angryParticle?.StopParticle();
                        angryParticle = null;
                    }

                    _outImg = OrderFactory.Instance.CreatOutImg(transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Sets the state from outside; FindBarberSeat also plays the wash-finished clip, and Talk
    /// clears the anger, starts a phone or magazine idle and schedules the move to a wash seat 4
    /// seconds later.
    /// </summary>
    public void ChangeClientState(ClientState state)
    {
        _clientState = state;
        if (state == ClientState.FindBarberSeat)
        {
            _animator.Play("WashFinish", 1f);
        }

        if (state == ClientState.Talk)
        {
            if (angryParticle != null)
            {
                angryParticle?.StopParticle();
                angryParticle = null;
            }

            // An angry client first plays the angry sit so FinishOrderAnim can chain the prop
            // animation onto that clip's completion; the flag is then cleared.
            if (_angry)
            {
                animCtrl = _animator.Play("AngrySeat", 1f);
                FinishOrderAnim();
                _angry = false;
            }
            else
            {
                FinishOrderAnim();
            }

            _selfPos = transform.position;
            transform.forward = Vector3.left;
            StartCoroutine(changStateToWash());
        }
    }

    /// <summary>
    /// Chains a random prop idle onto the current animation: num 0 picks the phone (hand child 2),
    /// num 1 the magazine (hand child 1). It needs animCtrl to point at the clip just started, and
    /// does nothing when it is null.
    /// </summary>
    private void FinishOrderAnim()
    {
        if (animCtrl == null) return;

        var num = Random.Range(0, 2);
        // In the angry case the prop choice waits until the angry sit clip finishes.
        if (_angry)
        {
            animCtrl.OnCompleted += x =>
            {
                if (num == 0)
                {
                    animCtrl = _animator.Play("TakePhone", 1f);
                    _LeftHand.GetChild(2).gameObject.SetActive(true);
                    animCtrl.OnCompleted += y =>
                    {
                        _animator.Play("PlayPhone", 1f);

                    };
                    
                }
                else
                {
                    animCtrl.OnCompleted += _ =>
                    {
                        animCtrl = _animator.Play("TakeZaZhi", 1f);
                        _LeftHand.GetChild(1).gameObject.SetActive(true);
                        animCtrl.OnCompleted += m =>
                        {
                            _animator.Play("WatchZaZhi", 1f);
                        };
                    };

                }
            };
        }
        else
        {
            // Calm case: the phone starts at once, while the magazine waits for the current clip
            // to complete before being picked up.
            if (num == 0)
            {
                animCtrl = _animator.Play("TakePhone", 1f);
                _LeftHand.GetChild(2).gameObject.SetActive(true);
                animCtrl.OnCompleted += y =>
                {
                    _animator.Play("PlayPhone", 1f);
                };
            }
            else
            {
                animCtrl.OnCompleted +=_ =>
                {
                    animCtrl = _animator.Play("TakeZaZhi", 1f);
                    _LeftHand.GetChild(1).gameObject.SetActive(true);
                    animCtrl.OnCompleted += m =>
                    {
                        _animator.Play("WatchZaZhi", 1f);
                    };
                };
            }
        }
    }

    /// <summary>
    /// Gives the client 4 seconds in Talk before the order bubble is removed; the move to washing
    /// happens only if nothing changed the state meanwhile.
    /// </summary>
    IEnumerator changStateToWash()
    {
        yield return new WaitForSeconds(4f);
        if (_order != null)
        {
            Destroy(_order);
        }

        if (_clientState == ClientState.Talk)
        {
            _clientState = ClientState.FindWashSeat;
            FindEmptyWashSeat();
        }
    }

    /// <summary>
    /// Polled every frame in FindWashSeat until a wash seat is free. Meanwhile it clears the angry
    /// particle, seats a client still in the Walk clip, ends the angry pose once, and destroys the
    /// order bubble.
    /// </summary>
    private void FindEmptyWashSeat()
    {
        if (angryParticle != null)
        {
            angryParticle?.StopParticle();
            angryParticle = null;
        }

        // Clip 0 of layer 0 is read directly, so the animator must have a clip playing on that
        // layer or the index throws.
        if (_animator.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Walk")
        {
            _selfPos = transform.position;
            transform.forward = Vector3.left;
            var v = transform.position;
            v.x += 0.25f;
            v.y += 0.14f;
            transform.position = v;
            _animator.Play("SeatDown", 2f);
        }

        if (_angry)
        {
            transform.forward = Vector3.left;
            var v = transform.position;
            v.y += 0.14f;
            transform.position = v;
            animCtrl = _animator.Play("AngrySeat", 1f);
            FinishOrderAnim();
            _angry = false;
        }


        if (_order != null)
        {
            Destroy(_order);
        }
        if (_agent == null || _animator == null) return;
        _washSeat = GameFlowManager.Instance.FindEmptyWashSeat(this);
        // On success the client is restored to the standing spot, props are hidden, the walk clip
        // runs faster with game speed (InitSpeed 5 gives 5*0.1+1 = 1.5) and the waiting seat is
        // marked free.
        if (_washSeat != null)
        {
            transform.position = _selfPos;
            _agent.enabled = true;
            _LeftHand.GetChild(1).gameObject.SetActive(false);
            _LeftHand.GetChild(2).gameObject.SetActive(false);
            animCtrl = _animator.Play("Walk", GameFlowManager.Instance.Data.InitSpeed * 0.1f + 1);
            _agent.SetDestination(MyTools.FindPos.ClientWashPos(_washSeat.transform.position));
            _waitSeat.ChangeState(false);
            _agent.speed = 3f;
            _clientState = ClientState.MoveToWash;
        }
    }

    /// <summary>
    /// Arrival within 0.1 units puts the client lying on the seat, 0.6 forward and 0.3 up from its
    /// origin, and marks the wash seat occupied. Washing has no Update case, so the client stays
    /// there until outside code changes the state.
    /// </summary>
    public void MoveToWash()
    {
        if (Vector3.Distance(transform.position, MyTools.FindPos.ClientWashPos(_washSeat.transform.position)) <= 0.1f)
        {
            _agent.enabled = false;
            _selfPos = transform.position;
            transform.forward = Vector3.forward;
            var v = _washSeat.transform.position;
            v.z += 0.6f;
            v.y += 0.3f;
            transform.position = v;
            _animator.Play("LieDown", 3f);
            _clientState = ClientState.Washing;
            _washSeat.ChangeState(true);
            _washSeat.ChangeWashingState(false);
        }
    }

    /// <summary>
    /// Entry point for a client spawned straight to a wash seat; arrival is then handled by
    /// MoveToWash.
    /// </summary>
    public void BornMoveToWash(WashSeat washSeat)
    {
        _washSeat = washSeat;
        _agent.enabled = true;
        _agent.SetDestination(MyTools.FindPos.ClientWashPos(_washSeat.transform.position));
        _animator.Play("Walk", 1f);
        _agent.speed = 3f;
        _clientState = ClientState.MoveToWash;
    }

    private void ArriveWashSeat()
    {
        if (_agent == null || _animator == null) return;
        _agent.enabled = false;
    }


    /// <summary>
    /// Polled each frame in FindBarberSeat; returns whether a barber seat was found. On success it
    /// releases the wash seat, restores the standing spot and walks to the barber position.
    /// </summary>
    public bool FindEmptyBarberSeat()
    {
        if (_agent == null || _animator == null) return false;
        _barberSeat = GameFlowManager.Instance.FindEmptyBarberSeat(this);
        if (_barberSeat == null) return false;
        _washSeat.RemoveClient();
        transform.position = _selfPos;
        _agent.enabled = true;
        _agent.SetDestination(MyTools.FindPos.ClientBarberPos(_barberSeat.transform.position));
        animCtrl = _animator.Play("Walk", 1f);
        _agent.speed = 3f;
        _clientState = ClientState.MoveToBarber;
        return true;
    }

    /// <summary>
    /// Spawn shortcut to a barber seat with an explicit destination v; arrival is still measured
    /// against ClientBarberPos for the seat in MoveToBarber.
    /// </summary>
    public void BornMoveToBarber(Vector3 v, BarberSeat barberSeat)
    {
        if (_agent == null || _animator == null) return;
        _barberSeat = barberSeat;
        _agent.enabled = true;
        _agent.SetDestination(v);
        _clientState = ClientState.MoveToBarber;
        _animator.Play("Walk", 1f);
        _agent.speed = 3f;
    }

    private void MoveToBarber()
    {
        // The distance check needs a seat, so nothing happens until one is assigned.
        if (_barberSeat == null) return;
        if (Vector3.Distance(MyTools.FindPos.ClientBarberPos(_barberSeat.transform.position), transform.position) <=
            0.1f)
        {
            var IsTalk = false;
            _selfPos = transform.position;
            _agent.enabled = false;
            var v = transform.position;
            v.x -= 0.1f;
            v.y += 0.14f;
            transform.forward = Vector3.right;
            transform.position = v;
            // After the sit-down clip finishes, the client shows one random chat line in a bubble
            // destroyed after 4 seconds; IsTalk keeps it to one bubble per arrival.
            animCtrl = _animator.Play("SeatDown", 3f);
            animCtrl.OnCompleted += s =>
            {
                animCtrl = null;
                if (Random.Range(0, 1) == 0 && !IsTalk)
                {
                    IsTalk = true;
                    var num = Random.Range(0, 4);
                    Destroy(OrderFactory.Instance.CreatRandomTalk(this.transform.position, _talks[num]), 4f);
                }
            };
            // Runs right away, without waiting for the sit-down clip, so the seat joins the barber
            // queue on arrival.
            Barber();
        }
    }

    /// <summary>
    /// Enqueues the seat with GameFlowManager and parks the client in Barber, which has no Update
    /// case.
    /// </summary>
    private void Barber()
    {
        GameFlowManager.Instance.AddToBarberQueue(_barberSeat);
        _clientState = ClientState.Barber;
    }

    /// <summary>
    /// Copies the ordered style into the style that MoveToPay will build, whatever the flag.
    /// </summary>
    public void BarberHairStyle(bool t)
    {
        if (t)
        {
            _hairType = _awardHairType;
        }
        else
        {
            _hairType = _awardHairType;
        }
    }

    /// <summary>
    /// Called once the cut is done: restores the standing spot, may show a happy icon, swaps the
    /// head's last child for the new hair mesh with finishing particles, and walks to PayPos.
    /// </summary>
    public void MoveToPay()
    {
        
        if (_agent == null || _animator == null) return;
        _barberSeat = null;
        transform.position = _selfPos;
        _agent.enabled = true;
        RandomGiveLike();
        _clientState = ClientState.Pay;
        if (GameFlowManager.Instance.Data.TeachType == TeachType.Order)
        {
            MaskManager.Instance.HideMask();
            if (MaskManager.Instance.Finger != null)
            {
                Destroy(MaskManager.Instance.Finger);
            }
        }

        // Style level is the style's StyleLevel plus 2, integer-divided by 6, or by 12 when
        // CurLevel is 0; for example 28 gives 30/6 = 5 and picks the RichMan material, while 27
        // gives 29/6 = 4 and the default one.
        var styleLevel = 0;
        for (var i = 0; i < GameFlowManager.Instance.Data.HairStyleInfos.Count; i++)
        {
            if (GameFlowManager.Instance.Data.HairStyleInfos[i].Type == _hairType)
            {
                if (GameFlowManager.Instance.Data.CurLevel != 0)
                {
                    styleLevel = (GameFlowManager.Instance.Data.HairStyleInfos[i].StyleLevel + 2) / 6;
                }
                else
                {
                    styleLevel = (GameFlowManager.Instance.Data.HairStyleInfos[i].StyleLevel + 2) / 12;
                }

                break;
            }
        }


        Material mat2 = null;
        var str = "";
        if (styleLevel == 5)
        {
            str = "RichMan";
        }
        else
        {
            str = "Mat1_Default";
        }

        // The lookup key must exist in HairMaterial, otherwise the dictionary access throws.
        mat2 = GameFlowManager.Instance.HairMaterial[str];
        var num = _head.childCount;
        _head.GetChild(num - 1).gameObject.SetActive(false);
        _hair = GameFactory.InitHairStyle(_hairType, styleLevel, _head, mat2);
        _agent.SetDestination(GameFlowManager.Instance.PayPos.position);
        ParticleManager.Instance.PlayParticle(ParticleType.finishTX, new Vector3(-0.03f, -0.05f, 0.02f), _hair.transform).PlayOnce();
        _animator.Play("Walk", GameFlowManager.Instance.Data.InitSpeed * 0.1f + 1);
        _agent.speed = 3f;
        particleCtrl = ParticleManager.Instance.PlayParticle(ParticleType.Faguang, new Vector3(0, -0.38f, 0), _hair.transform).SetParticleLoop(false);
    }

    /// <summary>
    /// Always plays the happy particle half a unit above the head; with v in 0..4, values 0 to 2
    /// also show a happy icon for 4 seconds, so about three in five clients do.
    /// </summary>
    private void RandomGiveLike()
    {
        var v = Random.Range(0, 5);
        var v1 = _head.transform.position;
        v1.y+=0.5f;
        ParticleManager.Instance.PlayParticle(ParticleType.Happy, v1).PlayOnce();
        if (v <= 2)
        {
            _outImg = OrderFactory.Instance.CreatHappyImg(transform.position);
            Destroy(_outImg, 4f);
        }
    }

    private void ArrivePayPos()
    {
        // A 1 unit tolerance counts as reaching the pay point; the state check keeps it from
        // running again once the client has moved on.
        if (Vector3.Distance(transform.position, GameFlowManager.Instance.PayPos.position) <= 1
            && _clientState == ClientState.Pay)
        {
            _clientState = ClientState.MoveToOut;
            _animator.Play("Idle", 1f);
            _agent.enabled = false;
            RandomEvent();
        }
    }

    public void SelectHairStyle()
    {
    }

    /// <summary>
    /// Stops a queued client where it stands: the agent is enabled just long enough to reset its
    /// destination to the current position, then turned off.
    /// </summary>
    public void UpdateQueuePos()
    {
        if (_agent != null)
        {
            _agent.enabled = true;
            _agent.SetDestination(transform.position);
            _animator.Play("Idle", 1f);
            _agent.enabled = false;
        }
    }

    /// <summary>
    /// Chooses between paying after a 5 second delay and paying at once, then walking out.
    /// </summary>
    private void RandomEvent()
    {
        if (URandom.Next(0,2) == 3)
        {
            StartCoroutine(RandomEvents());
            return;
        }

        PayToMoveOut();
    }

    IEnumerator RandomEvents()
    {
        yield return new WaitForSeconds(5);
        Debug.Log("----------------------");
        PayToMoveOut();
    }


    /// <summary>
    /// Runs only for clients still walking to the line head and not marked first. Touching another
    /// client sends this one back to QueueUp if it is more than 0.2 units from the start; if
    /// another client heads the line it stops in place, otherwise it restarts the walk.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out ClientBehaviour clientBehaviour) )
        {
            if (_clientState == ClientState.MoveToLineHead&&!IsFirst)
            {
                if (Vector3.Distance(transform.position, GameFlowManager.Instance.StartPos.position) > 0.2f)
                {
                    ChangeClientState(ClientState.QueueUp);
                }

                var vs = ClientsManager.Instance.LineQueue.ToArray();
                if (vs.Length != 0 && vs[0] != this)
                {
                    UpdateQueuePos();
                    return;
                }
                MoveToLineHead();
            }
        }
    }

    public void ChangeColliderState(bool IsOpen)
    {
        GetComponent<BoxCollider>().enabled = IsOpen;
    }
    void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// Pays for the ordered style unless the client is NoTalk. The price table is indexed by the
    /// raw HairType value, while the style-info index is shifted down by 3 on level 1 and 7 on
    /// level 2 (value 9 on level 2 gives 2) and falls back to 0 when out of range. The client then
    /// walks to EndPos.
    /// </summary>
    private void PayToMoveOut()
    {
        if (Type != ClientType.NoTalk)
        {
            var hairIndex = (int) _awardHairType;
            if (GameFlowManager.Instance.Data.CurLevel == 1)
            {
                hairIndex -= 3;
            }
            else if (GameFlowManager.Instance.Data.CurLevel == 2)
            {
                hairIndex -= 7;
            }

            if (hairIndex > GameFlowManager.Instance.Data.HairStyleInfos.Count - 1 || hairIndex < 0)
            {
                Debug.Log("________ DEBUG");
            }

            if (hairIndex > GameFlowManager.Instance.Data.HairStyleInfos.Count - 1 || hairIndex < 0)
            {
                hairIndex = 0;
            }

            var pair = GameFlowManager.Instance.BasicLevelSetting.FixedConfig
                .HairPrices[(int) _awardHairType].LevelPrice[GameFlowManager.Instance.Data.HairStyleInfos[hairIndex].StyleLevel];
            var nums = pair.Earn;
            MoneyFactory.Instance.CreatMoney(nums, transform);
            GameFlowManager.Instance.AddMoney(nums);
            OrderFactory.Instance.RemoveBook();
        }
        _agent.enabled = true;
        _animator.Play("Walk", GameFlowManager.Instance.Data.InitSpeed * 0.1f + 1);
        _agent.SetDestination(GameFlowManager.Instance.EndPos.position);
        _agent.speed = 3f;
    }
    

    /// <summary>
    /// Also keeps the leave icon 120 pixels above the client's projected screen position; within 1
    /// unit of EndPos the client resets and goes back to the pool.
    /// </summary>
    private void ArriveOutPos()
    {
        if (_outImg != null)
        {
            var m = Camera.main.WorldToScreenPoint(transform.position);
            m.y += 120f;
            _outImg.transform.position = m;
        }


        if (Vector3.Distance(transform.position, GameFlowManager.Instance.EndPos.position) <= 1)
        {
            ResetSelf();
            ClientsManager.Instance.AddGuestsToDic(Type, this);
        }
    }

    public ClientState GetClientState()
    {
        return _clientState;
    }

    public bool GetOrderState()
    {
        return _isTakeOrder;
    }


    /// <summary>
    /// Dispatches the per-frame step for the current state, then turns the client to face along the
    /// agent's horizontal velocity and keeps any icon over the client.
    /// </summary>
    void  Update()
    {
        switch (_clientState)
        {
            case ClientState.FindWaitSeat:
                FindEmptyWaitSeat();
                break;
            case ClientState.MoveToLineHead:
                ArriveLineHead();
                break;
            case ClientState.FindBarberSeat:
                FindEmptyBarberSeat();
                break;
            case ClientState.MoveToBarber:
                MoveToBarber();
                break;
            case ClientState.MoveToWash:
                MoveToWash();
                break;
            case ClientState.FindWashSeat:
                FindEmptyWashSeat();
                break;
            case ClientState.MoveToPay:
                MoveToPay();
                break;
            case ClientState.Pay:
                ArrivePayPos();
                break;
            case ClientState.MoveToOut:
                ArriveOutPos();
                break;
            case ClientState.MoveToWait:
                ArriveWaitSeat();
                break;
            case ClientState.Order:
                AngryGoOut();
                break;
        }

        if (_agent.enabled)
        {
            // Any non-zero agent velocity forces the Walk clip, so a moving client always walks
            // whatever clip a state set.
            if (_agent.velocity != Vector3.zero)
            {
                _animator.Play("Walk", 1f);
                var forward = _agent.velocity.normalized;
                forward.y = 0;
                transform.forward = forward;
            }
        }

        if (_outImg != null)
        {
            var p = Camera.main.WorldToScreenPoint(transform.position);
            p.y += 150f;
            _outImg.transform.position = p;
        }
    }
}
