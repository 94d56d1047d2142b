/*
 * Plays Idle at start, then every 40 to 59 seconds picks the ShouYin or the Hello clip at random;
 * both return to ShouYinIdle when they finish. It also registers its GameObject as
 * GameFlowManager's ShopManager.
 */
using System;
using Animation;
using Sirenix.OdinInspector;
using UnityEngine;
using Utilities;

public class PlayIdleAnim : MonoBehaviour
{
    [SerializeField] private AnimatorCtrl _animation;
    private float timer = 0;

    private ICtrl _animCtrl;

    //播放动画的间隔
    private float _fixedTime;
    void Start ()
    {
        _animation.Play("Idle", 1);
        // The integer overload excludes the max, giving 40 to 59 seconds.
        _fixedTime = UnityEngine.Random.Range(40, 60);
        MonoSingleton<GameFlowManager>.Instance.ShopManager = gameObject;
    }

    
    void Update ()
	{
	    timer += Time.deltaTime;
	    if(timer > _fixedTime)
	    {
	        timer = 0;
	        _fixedTime = UnityEngine.Random.Range(40, 60);
        
	        //动画分为收银动画和打招呼动画 0为收银 1为打招呼
	        var animNum = UnityEngine.Random.Range(0, 2);
	        // Random.Range(0, 2) yields only 0 or 1.
	        if(animNum == 0)
	        {
	            _animCtrl = _animation.Play("ShouYin", 1);
	            // A new handler is attached to the controller returned by each Play call.
	            _animCtrl.OnCompleted += (a) =>
	            {
	                _animation.Play("ShouYinIdle", 1);
	            };
	        }
	        else
	        {
	    
	            _animCtrl =  _animation.Play("Hello", 1);
	            _animCtrl.OnCompleted += (a) =>
	            {
	                _animation.Play("ShouYinIdle",1);
	            };
	        }
	    }
	    
	    
	}
}
