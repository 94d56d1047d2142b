/*
 * Plays a one-time intro on first launch, remembered through a PlayerPrefs key. The intro queues
 * four Step actions, and each one resets the shared UI objects and then shows its own page. A
 * coroutine starts the steps one at a time, _interval seconds apart. One interval after the last
 * page the intro hides its root and writes the key, so later launches skip straight to hiding it.
 */
using Game.Play;
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class StartAnim : MonoBehaviour
{
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _root;
    [SerializeField, FoldoutGroup("开始动画")] private Transform _leftMid;
    [SerializeField, FoldoutGroup("开始动画")] private Transform _leftBot;
    [SerializeField, FoldoutGroup("开始动画")] private Text _text;

    [SerializeField, FoldoutGroup("开始动画")] private GameObject _firstText;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _firstMap;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _waitress;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _board;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _card;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _bg;
    [SerializeField, FoldoutGroup("开始动画")] private float _interval = 3f;
    [SerializeField, FoldoutGroup("开始动画")] private GameObject _mapOne;

    private const string IS_FIRST = "IsFirst";
    private List<Step> _steps = new List<Step>();
    private int _currentIndex = 0;
    private Coroutine _animationCtrl;

    void Start()
    {
        // Only the presence of the key is checked, not its value.
        if (PlayerPrefs.HasKey(IS_FIRST))
        {
            _root.SetActive(false);
        }
        else
        {
            EntryAnimation();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void EntryAnimation()
    {
        _root.SetActive(true);
        // Hides every page object before the steps are queued, so nothing shows until the first
        // step runs.
        ResetAnimation();
        MonoSingleton<SoundManager>.Instance.PlayMusic(SoundType.BGM, true);
        _steps.Add(new Step(() =>
        {
            ResetAnimation();
            // Unlike the other steps, the first hides the shared text and shows _firstText with
            // the card instead.
            _text.gameObject.SetActive(false);
            _waitress.SetActive(true);
            _card.SetActive(true);
            _waitress.transform.localPosition = _leftBot.localPosition;
            _firstText.gameObject.SetActive(true);
            MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 7);
        }));
        _steps.Add(new Step(() =>
        {
            ResetAnimation();
            _waitress.SetActive(true);
            _waitress.transform.localPosition = _leftBot.localPosition;
            _firstMap.SetActive(true);
            _text.text = "今天是理发店开业的第一天！";
            MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 8);
        }));
        _steps.Add(new Step(() =>
        {
            ResetAnimation();
            _waitress.SetActive(true);
            _waitress.transform.localPosition = _leftBot.localPosition;
            _board.SetActive(true);
            _text.text = "我们的目标是帮助您将分店开满全世界";
            MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 9);
        }));
        _steps.Add(new Step(() =>
        {
            ResetAnimation();
            _waitress.SetActive(true);
            _waitress.transform.localPosition = _leftBot.localPosition;
            _mapOne.SetActive(true);
            _text.text = "点击进入店铺,让我为您讲解经营小技巧";
            MonoSingleton<Game.Play.Umeng>.Instance.TeachStep(SystemInfo.deviceUniqueIdentifier, 10);
        }));
        // Steps must be queued before this call, since the coroutine starts the first one
        // immediately, before its first wait.
        _animationCtrl = StartCoroutine(AnimationContrl());
    }

    private IEnumerator AnimationContrl()
    {
        NextStep();
        // With four steps and an interval of 3, pages show at 0, 3, 6 and 9 seconds and the intro
        // closes at 12; real-time waits ignore Time.timeScale.
        while (_currentIndex <= _steps.Count)
        {
            yield return new WaitForSecondsRealtime(_interval);
            NextStep();
        }
    }

    private void NextStep()
    {
        if (_currentIndex < _steps.Count)
        {
            _steps[_currentIndex].Start();
        }
        else if (_currentIndex == _steps.Count)
        {
            // Clearing the list also ends the loop: the index then becomes 5 against a count of 0.
            StopAllCoroutines();
            _steps.Clear();
            _root.SetActive(false);
            PlayerPrefs.SetInt(IS_FIRST, 1);
        }
        _currentIndex++;
    }

    private void ResetAnimation()
    {
        // Leaves _text as the only visible element, so each step re-enables just the objects its
        // page needs.
        _firstText.gameObject.SetActive(false);
        _text.gameObject.SetActive(true);
        _mapOne.SetActive(false);
        _waitress.SetActive(false);
        _board.SetActive(false);
        _card.SetActive(false);
        _bg.SetActive(false);
        _firstMap.SetActive(false);
    }

    private class Step
    {
        private System.Action _step;

        public Step(System.Action step)
        {
            this._step = step;
        }

        public void Start()
        {
            // A step built with a null action is skipped.
            _step?.Invoke();
        }
    }
}
