using System.Collections;
using System.Collections.Generic;
using Game.Play;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;
#if UNITY_IOS
using IOSMessageCenter;
#endif

public class Entry : MonoBehaviour
{
	[SerializeField] private Slider _progress;

	private AsyncOperation _operation;

	private const string IS_FIRST = "IsFirst";

	//动画的部分
	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _root;
	[SerializeField] [FoldoutGroup("开始动画")] private Transform _leftMid;
	[SerializeField] [FoldoutGroup("开始动画")] private Transform _leftBot;
	[SerializeField] [FoldoutGroup("开始动画")] private Text _text;

	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _firstText; 
	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _waitress;
	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _board;
	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _card;
	[SerializeField] [FoldoutGroup("开始动画")] private GameObject _bg;
	[SerializeField] [FoldoutGroup("开始动画")] private float _interval = 3f;

	private class Step
	{
		private System.Action _step;

		public Step(System.Action step)
		{
			_step = step;
		}

		public void Start()
		{
			_step?.Invoke();
		}
	}

	private List<Step> _steps = new List<Step>();

	private int _currentIndex;

	private Coroutine _animationCtrl;
	
	void Start () 
	{
		MonoSingleton<External.Advertisement>.Instance.Init();
		EntryGame();
	}

	private void EntryGame()
	{
		MonoSingleton<Logger>.Instance.Info("Game Entry", FilterType.Gameflow);
		_operation = SceneManager.LoadSceneAsync(1);
	}

	// Update is called once per frame
	void Update () {
		if (_operation != null && _progress != null)
			_progress.value = _operation.progress;
	}

	private void EntryAnimation()
	{
		_root.SetActive(true);
		ResetAnimation();
		MonoSingleton<SoundManager>.Instance.PlayMusic(SoundType.BGM, true);
		_steps.Add(new Step(() =>
		{
			ResetAnimation();
			_waitress.SetActive(true);
			_waitress.transform.localPosition = _leftMid.localPosition;
			_firstText.gameObject.SetActive(true);
		}));
		_steps.Add(new Step(() =>
		{
			ResetAnimation();
			_waitress.SetActive(true);
			_waitress.transform.localPosition = _leftBot.localPosition;
			_board.SetActive(true);
			_text.text = "我们的目标是帮助您将分店开往全世界";
		}));
		_steps.Add(new Step(() =>
		{
			ResetAnimation();
			_waitress.SetActive(true);
			_waitress.transform.localPosition = _leftBot.localPosition;
			_card.SetActive(true);
			_text.text = "就让我们从《小镇精品理发店》开始吧";
		}));
		_steps.Add(new Step(() =>
		{
			ResetAnimation();
			_waitress.SetActive(true);
			_waitress.transform.localPosition = _leftBot.localPosition;
			_bg.SetActive(true);
			_text.text = "下面为您讲解经营小技巧";
		}));
		_animationCtrl = StartCoroutine(AnimationContrl());
	}

	private IEnumerator AnimationContrl()
	{
		NextStep();
		while(_currentIndex <= _steps.Count)
		{
			yield return new WaitForSecondsRealtime(_interval);
			NextStep();
		}
	}

	private void NextStep()
	{
		if(_currentIndex < _steps.Count)
			_steps[_currentIndex].Start();
		else if (_currentIndex == _steps.Count)
		{
			EntryGame();
			StopAllCoroutines();
			_steps.Clear();
			PlayerPrefs.SetInt(IS_FIRST, 1);
		}
		_currentIndex++;
	}

	private void ResetAnimation()
	{
		_firstText.gameObject.SetActive(false);
		_text.text = string.Empty;
		_waitress.SetActive(false);
		_board.SetActive(false);
		_card.SetActive(false);
		_bg.SetActive(false);
	}
}
