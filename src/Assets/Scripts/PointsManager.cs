/*
 * Holds the scene's customer route points, assigned in the Inspector, and copies them into the
 * GameFlowManager singleton during Awake so other code reads them from there. The properties only
 * wrap the fields, so setting one after Awake does not update GameFlowManager.
 */
using DG.Tweening;
using UnityEngine;

public class PointsManager : MonoBehaviour
{
    [SerializeField]
    private Transform _bornPos;
    [SerializeField]
    private Transform _LineHeadPos;
    [SerializeField]
    private Transform _PayPos;
    [SerializeField]
    private Transform _EndPos;
    [SerializeField]
    private Transform _WasherWaitPos;
    [SerializeField]
    private Transform _hairdresserPos;
    [SerializeField]
    private Transform _orderPos;

    private void Awake()
    {
        // GameFlowManager.Instance must already be reachable when this Awake runs.
        GameFlowManager.Instance.BornPos = BornPos;
        GameFlowManager.Instance.StartPos = LineHeadPos;
        GameFlowManager.Instance.PayPos = PayPos;
        GameFlowManager.Instance.EndPos = EndPos;
        GameFlowManager.Instance.WashWaitPos = WasherWaitPos;
        GameFlowManager.Instance.HairdresserPos = HairdresserPos;
        // Vector3 is a struct, so this stores a snapshot of the position that does not follow
        // later moves of the Transform. An unassigned _WasherWaitPos makes this read throw.
        GameFlowManager.Instance.CurWasherWaitPos = WasherWaitPos.position;
        // _orderPos has no property and is passed straight from the field.
        GameFlowManager.Instance.OrderPos = _orderPos;
    }
    #region Property

    public Transform BornPos
    {
        get { return _bornPos; }
        set { _bornPos = value; }
    }

    public Transform LineHeadPos
    {
        get
        {
            return _LineHeadPos;
        }

        set
        {
            _LineHeadPos = value;
        }
    }
    public Transform PayPos
    {
        get
        {
            return _PayPos;
        }

        set
        {
            _PayPos = value;
        }
    }
    public Transform EndPos
    {
        get
        {
            return _EndPos;
        }

        set
        {
            _EndPos = value;
        }
    }
    public Transform WasherWaitPos
    {
        get
        {
            return _WasherWaitPos;
        }

        set
        {
            _WasherWaitPos = value;
        }
    }
    public Transform HairdresserPos
    {
        get
        {
            return _hairdresserPos;
        }

        set
        {
            _hairdresserPos = value;
        }
    }

    #endregion

}
