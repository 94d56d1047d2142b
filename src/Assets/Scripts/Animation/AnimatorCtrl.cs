/*
 * Plays Animator states by name, reports when a non-looping state finishes, and runs a queued list
 * of states one after another. Play stores a Ctrl in _currentCtrl along with the hash of the
 * state's name. Update fires that Ctrl's OnCompleted once the matching non-looping state passes
 * 0.99 normalized time. PlaySequence only records the names; Update then calls Play for the next
 * name whenever the current state is at time zero or past 0.99.
 */
using System;
using UnityEngine;

/// <summary>
/// Animator控制器
/// </summary>
[RequireComponent(typeof(Animator))]
[DisallowMultipleComponent]
public class AnimatorCtrl : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    public Animator Animator => _animator;
    private string[] _animationSeq;
    private int _curAnimationIndex;
    
    private void Reset()
    {
    }

    public ICtrl Play(string name, float speed = 1)
    {
        // With no Animator, the caller gets a detached Ctrl whose OnCompleted can never fire.
        if (Animator == null)
            return new Ctrl();

        Animator.speed = speed;
        Animator.Play(name, 0);

        _currentCtrl = new Ctrl();
        _currentCtrl.CurrentHash =  Animator.StringToHash(name);
        return _currentCtrl;
    }

    public void ReversePlay(string name)
    {
        Animator.StartPlayback();
        Animator.speed = -1;
        Animator.Play(name, 0);
    }

    public void PlaySequence(params string[] names)
    {
        Animator.speed = 1;
        _animationSeq = names;
        _curAnimationIndex = 0;
    }

    public Ctrl _currentCtrl;
    public class Ctrl:ICtrl
    {
        public event Action<AnimatorStateInfo> OnCompleted;
        
        public int CurrentHash;
        
        public void Complete(AnimatorStateInfo info)
        {
            OnCompleted?.Invoke(info);
        }
    }
    
    private void Update()
    {
        if (Animator == null)
            return;

        var currentStateInfo = Animator.GetCurrentAnimatorStateInfo(0);
        // States that report zero length are skipped, so neither completion nor sequencing
        // advances on them.
        if(currentStateInfo.length==0)
            return;
        
        if (!currentStateInfo.loop && currentStateInfo.normalizedTime > 0.99f && _currentCtrl != null && _currentCtrl.CurrentHash == currentStateInfo.shortNameHash)
        {
            // _currentCtrl is cleared before Complete runs, so an OnCompleted handler that calls
            // Play keeps its new Ctrl instead of having it wiped.
            var ctrl = _currentCtrl;
            _currentCtrl = null;
            ctrl.Complete(currentStateInfo);
        }

        if (_animationSeq == null || _curAnimationIndex >= _animationSeq.Length)
            return;

        if (Math.Abs(currentStateInfo.normalizedTime) < float.Epsilon || currentStateInfo.normalizedTime > 0.99f)
        {
            Play(_animationSeq[_curAnimationIndex]);
            _curAnimationIndex++;
        }
    }
}
