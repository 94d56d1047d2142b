/*
 * Pools particle effect objects by ParticleType and controls their playback. ParticleManager hands
 * out a pooled ParticleCtrl or instantiates "Particles/{type name}" and attaches a new
 * ParticleCtrl, then positions it; each controller returns itself to the pool when stopped,
 * guarded by a flag so it is pooled only once per use. ParticleDoTweenScale optionally grows an
 * effect in from zero scale and shrinks it on stop using DOTween. Named groups of controllers are
 * stored in ParticleGroupList; AppendPlay takes a group out and plays it, and AppendStop stops it
 * and puts it back, so the two are used as a pair.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utilities;

public class Hair : MonoBehaviour
{
    [SerializeField]
    HairType _type;
}

/// <summary>
/// Scales a particle system and all its child transforms from zero up to a target scale on play,
/// and back to zero on stop.
/// </summary>
public class ParticleDoTweenScale
{
    /// <summary>
    /// animTime is the duration handed to DOScale; the scale target starts at Vector3.one until
    /// SetScale changes it.
    /// </summary>
    public ParticleDoTweenScale(ParticleSystem particle,float animTime = 500)
    {
        _animTime = animTime;
        _particle = particle;
        _scale = Vector3.one;
    }

    public void SetAnimTime(float animTime)
    {
        _animTime = animTime;
    }

    public void SetScale(Vector3 scale)
    {
        _scale = scale;
    }

    public void ScalePlay()
    {
        if (_particle == null)
        {
            return;
        }

        // GetComponentsInChildren includes the root's own transform, so the root is zeroed and
        // tweened in both loops as well as on the lines after them.
        var objs = _particle.GetComponentsInChildren<Transform>();
        foreach (var obj in objs)
        {
            obj.transform.localScale = Vector3.zero;
        }
        _particle.transform.localScale = Vector3.zero;
        _particle.gameObject.SetActive(true);

        
        // Play starts while everything is still at zero scale, so the effect visibly grows out of
        // nothing as the tweens run.
        _particle.Play();

        foreach (var item in objs)
        {
            item.transform.DOScale(_scale, _animTime);
        }

        _particle.transform.DOScale(_scale, _animTime);
    }

    public void ScaleStop()
    {
        if (_particle == null)
        {
            return;
        }

        var objs = _particle.GetComponentsInChildren<Transform>();
        foreach (var obj in objs)
        {
            obj.transform.DOScale(Vector3.zero, _animTime);
        }
        _particle.transform.DOScale(Vector3.zero, _animTime);

        // The object is deactivated and stopped right after the shrink tweens are started, without
        // waiting for them.
        _particle.gameObject.SetActive(false);
        _particle.Stop();
    }

    Vector3 _scale;
    float _animTime;
    ParticleSystem _particle;
}

public class ParticleCtrl : MonoBehaviour
{
    public ParticleSystem particle;
    public ParticleType type;
    public int uid;
    private ParticleSystem.MainModule _main;
    public ParticleDoTweenScale particleDoTweenScale;
     
    /// <summary>
    /// Returns the same instance, letting callers write chained calls that end on a ParticleCtrl
    /// reference.
    /// </summary>
    public ParticleCtrl particleCtrl => this;

    /// <summary>
    /// Only starts the effect if it is not already playing, so calling it every frame does not
    /// restart it; PlayParticle below always restarts.
    /// </summary>
    public ParticleCtrl PlayParticles()
    {
        if (particle == null)
        {
            return null;
        }

        if (!particle.isPlaying)
        {
            gameObject.SetActive(true);
            particle.Play();
        }
        return this;
    }

    public ParticleCtrl PlayParticle()
    {
        if (particle == null)
        {
            return null;
        }

        gameObject.SetActive(true);
        particle.Play();
        return this;
    }

    /// <summary>
    /// Stopping also deactivates the object and returns it to the manager's pool, so callers should
    /// not keep using it afterwards.
    /// </summary>
    public void StopParticle()
    {
        if (particle == null)
        {
            return;
        }

        particle.Stop();

        gameObject.SetActive(false);

        AddSelfToPool();
    }

    /// <summary>
    /// With no parent the effect goes under the scene controller at a world position; with a parent
    /// the position is read as local to it.
    /// </summary>
    public void SetParticlePosition(Vector3 position,Transform parent)
    {
        _canAddSelf = true; //从池里取出，用完可以再回池
        if (parent == null)
        {
            particle.transform.SetParent(MonoSingleton<GameFlowManager>.Instance.SceneCrl.transform, false);
            particle.transform.position = position;
        }
        else
        {
            particle.transform.SetParent(parent, false);
            particle.transform.localPosition = position;
        }
    }

    public ParticleCtrl SetParticleLoop(bool isLoop = true)
    {
        _main = particle.main;
        _main.loop = isLoop;
        return this;
    }

    /// <summary>
    /// Schedules the stop on the shared Timer; without a scale helper this is a plain StopParticle,
    /// otherwise the shrink is started before deactivating and pooling.
    /// </summary>
    public ParticleCtrl AutoDelayStop(float delay)
    {
        Timer.Instance.Delay(delay, () => {
                                   if (particleDoTweenScale == null)
                                   {
                                       StopParticle();
                                       return;
                                   }
                                   particleDoTweenScale.ScaleStop();
                                   gameObject.SetActive(false);
                                   AddSelfToPool();
                               });

        return this;
    }

    private bool isAutoStop = true;
    /// <summary>
    /// With isAuto false nothing is played and the automatic return is disabled; with true the
    /// system stops looping and the Callback stop action makes Unity call OnParticleSystemStopped
    /// once the effect has finished.
    /// </summary>
    public ParticleCtrl PlayOnce(bool isAuto = true)
    {
        isAutoStop = isAuto;
        if (!isAutoStop)
        {
            return this;
        }

        _main = particle.main;
        _main.loop = false;

        _main.stopAction = ParticleSystemStopAction.Callback;

        if (particleDoTweenScale == null)
        {
            particle.Play();
        }
        else
        {
            particleDoTweenScale.ScalePlay();
        }
        return this;
    }

    public ParticleCtrl SetScale(Vector3 scale)
    {
        if (particleDoTweenScale != null)
        {
            particleDoTweenScale.SetScale(scale);
        }

        return this;
    }

    public void ScaleStopParticle()
    {
        if(particleDoTweenScale != null)
        {
            particleDoTweenScale.ScaleStop();
        }
    }

    bool _canAddSelf = true;
    /// <summary>
    /// The flag makes pooling idempotent per use: if StopParticle and OnParticleSystemStopped both
    /// run, only the first adds the controller, and SetParticlePosition re-arms it on the next
    /// fetch.
    /// </summary>
    protected void AddSelfToPool()
    {
        if (!_canAddSelf)
        {
            return;
        }
        _canAddSelf = false;
        ParticleManager.Instance.AddParticleToDic(type, this);
    }

    /// <summary>
    /// Removes this instance from the pool by uid so the manager never hands out a destroyed
    /// object.
    /// </summary>
    void OnDestroy()
    {
        ParticleManager.Instance.ParticleDestroy(type,uid);
    }

    /// <summary>
    /// Called by Unity only when the main module's stop action is Callback, as set in PlayOnce;
    /// isAutoStop lets PlayOnce(false) opt out.
    /// </summary>
    public void OnParticleSystemStopped()
    {
        if (isAutoStop)
        {
            if (particleDoTweenScale == null)
            {
                StopParticle();
            }
            else
            {
                ScaleStopParticle();
                AddSelfToPool();
            }
        }
    }
}

public class ParticleManager : MonoSingleton<ParticleManager>
{
    /// <summary>
    /// Idle controllers per type; all three fetch methods take the oldest entry at index 0.
    /// </summary>
    Dictionary<ParticleType, List<ParticleCtrl>> _canUse;


    /// <summary>
    /// 特效组
    /// </summary>
    public List<Dictionary<string, List<ParticleCtrl>>> ParticleGroupList;

    ParticleDoTweenScale particleDoTweenScale;

    private void Awake()
    {
        _canUse = new Dictionary<ParticleType, List<ParticleCtrl>>();
        ParticleGroupList = new List<Dictionary<string, List<ParticleCtrl>>>();
    }


    public void AddParticleToDic(ParticleType type, ParticleCtrl particle)
    {
        if (!_canUse.ContainsKey(type))
        {
            List<ParticleCtrl> list = new List<ParticleCtrl>();
            _canUse.Add(type, list);
        }
        _canUse[type].Add(particle);
    }

    /// <summary>
    /// Fetches or creates a controller and positions it without playing, leaving playback to the
    /// caller.
    /// </summary>
    public ParticleCtrl InitParticle(ParticleType type,Vector3 position,Transform parent = null)
    {
        ParticleCtrl ctrl = null;
        if (!_canUse.ContainsKey(type))
        {
            ctrl = CreateParticle(type);
        }
        else if(_canUse[type].Count == 0)
        {
            ctrl = CreateParticle(type);
        }
        else
        {
            ctrl = _canUse[type][0];
            _canUse[type].RemoveAt(0);
        }
        ctrl.SetParticlePosition(position, parent);

        return ctrl;
    }

    public ParticleCtrl PlayParticle(ParticleType type, Vector3 position, Transform parent = null)
    {
        ParticleCtrl ctrl = null;
        if (!_canUse.ContainsKey(type))
        {
            ctrl = CreateParticle(type);
        }
        else if (_canUse[type].Count == 0)
        {
            ctrl = CreateParticle(type);
        }
        else
        {
            ctrl = _canUse[type][0];
            _canUse[type].RemoveAt(0);
        }
        ctrl.SetParticlePosition(position, parent);

        // PlayParticle always restarts playback, even on a controller that was already running.
        ctrl.PlayParticle();

        return ctrl;
    }



    public ParticleCtrl ScaleParticle(ParticleType type, Vector3 position, Transform parent = null,float animTime =10)
    {
        ParticleCtrl ctrl = null;
        if (!_canUse.ContainsKey(type))
        {
            ctrl = CreateParticle(type);
        }
        else if (_canUse[type].Count == 0)
        {
            ctrl = CreateParticle(type);
        }
        else
        {
            ctrl = _canUse[type][0];
            _canUse[type].RemoveAt(0);
        }
        ctrl.SetParticlePosition(position, parent);

        // A new scale helper is attached on each call; it stays on the controller, so later
        // fetches of the same instance through the other methods still carry it.
        particleDoTweenScale = new ParticleDoTweenScale(ctrl.particle, animTime);
        ctrl.particleDoTweenScale = particleDoTweenScale;

        return ctrl;
    }

    

    ParticleCtrl CreateParticle(ParticleType type)
    {

        string path = string.Format("Particles/{0}", type.ToString());

        GameObject particle = Instantiate(Resources.Load(path) as GameObject);
        // The controller is added at creation, so prefabs only need a ParticleSystem on their
        // root.
        ParticleCtrl particleCtrl = particle.AddComponent<ParticleCtrl>();
        particleCtrl.particle = particle.GetComponent<ParticleSystem>();
        particleCtrl.type = type;
        // Pre-increment, so with _uid starting at 10001 the first created effect gets uid 10002.
        particleCtrl.uid = ++_uid;
        return particleCtrl;
    }

    private void ClearDic()
    {
        foreach (var dic in _canUse)
        {
            foreach (var ctrl in dic.Value)
            {
                GameObject.Destroy(ctrl.gameObject);
            }
            dic.Value.Clear();
        }
        _canUse.Clear();
    }

    int _appendID = 101;
    /// <summary>
    /// Replaces the list of an existing group with the new one; an unknown group gets its own
    /// single-entry dictionary appended to the list.
    /// </summary>
    public void AppendParticle(string group, List<ParticleCtrl> list)
    {
        if (ParticleGroupList.Count == 0)
        {
            Dictionary<string, List<ParticleCtrl>> dic = new Dictionary<string, List<ParticleCtrl>>();
            
            dic.Add(group, list);
            ParticleGroupList.Add(dic);
            return;
        }

        for (int i = 0; i < ParticleGroupList.Count; i++)
        {
            if (ParticleGroupList[i].ContainsKey(group))
            {
                ParticleGroupList[i][group] = list;
                return;
            }
        }
        Dictionary<string, List<ParticleCtrl>> newDic = new Dictionary<string, List<ParticleCtrl>>();
        newDic.Add(group, list);
        ParticleGroupList.Add(newDic);
    }

    public Dictionary<string, List<ParticleCtrl>> AppendPlay(string group)
    {
        if (ParticleGroupList.Count == 0)
        {
            return null;
        }

        int index = 0;
        Dictionary<string, List<ParticleCtrl>> tmp = new Dictionary<string, List<ParticleCtrl>>();

        // Only the first dictionary containing the group is used, and tmp stays an empty
        // dictionary when none matches, which the check below turns into null.
        for (int i = 0; i < ParticleGroupList.Count; i++)
        {
            if (ParticleGroupList[i].ContainsKey(group))
            {
                tmp = ParticleGroupList[i];
                index = i;
                break;
            }
        }
        if (!tmp.ContainsKey(group))
        {
            return null;
        }
        tmp[group].ForEach((ParticleCtrl ctrl) =>
        {
            ctrl.PlayParticle();
        });

        // The group is taken out of the list while it plays; AppendStop adds it back, so without
        // that call the group cannot be found again.
        ParticleGroupList.RemoveAt(index);

        return tmp;
    }

    /// <summary>
    /// Expects the dictionary returned by AppendPlay; each StopParticle also returns its controller
    /// to the idle pool.
    /// </summary>
    public void AppendStop(string group, Dictionary<string, List<ParticleCtrl>> dic)
    {
        dic[group].ForEach((ParticleCtrl ctrl) =>
        {
            ctrl.StopParticle();
        });

        ParticleGroupList.Add(dic);
    }

    int _uid = 10001;

    /// <summary>
    /// Idle effects are destroyed first; grouped effects are then stopped, and since StopParticle
    /// pools them they end up in the just-emptied idle pool instead of being destroyed.
    /// </summary>
    public void AllClear()
    {
        ClearDic();
        foreach (var item in ParticleGroupList)
        {
            foreach (var item2 in item.Values)
            {
                foreach (var item3 in item2)
                {
                    item3.StopParticle();
                }
                item2.Clear();
            }
            item.Clear();
        }
        ParticleGroupList.Clear();
    }

    public void ParticleDestroy(ParticleType type,int uid)
    {
        if (!_canUse.ContainsKey(type))
        {
            return;
        }
        // Iterates backwards so removing an entry does not shift the ones still to be checked.
        for (int i = _canUse[type].Count - 1; i >= 0; i--)
        {
            var ctrl = _canUse[type][i];
            if (ctrl.uid == uid)
            {
                _canUse[type].Remove(ctrl);
            }
        }
    }

}
