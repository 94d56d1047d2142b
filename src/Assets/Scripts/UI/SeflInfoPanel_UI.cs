/*
 * Settings panel that hides itself on start and through its close button, with three toggles bound
 * to sound and game flags. Each toggle is first set from the current value and then given a
 * listener that writes its state back. Because of this, values changed elsewhere are picked up at
 * start only.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Game.Play;

public class SeflInfoPanel_UI : PanelBase
{
    // Start is called before the first frame update
    void Start()
    {
        AddBtnClickListener("CloseBtn_U", () =>
        {
            this.gameObject.SetActive(false);
        });
        // Start runs once, so the listeners are added only once, however often the panel is shown
        // and hidden.
        this.gameObject.SetActive(false);
        MusicToggle();
        SharkToggle();
        EffectToggle();
    }

    private void MusicToggle()
    {
        var _musicToggle = FindWidget("Music_U").GetComponent<Toggle>();
        // The toggle is on when Is_music_mute is 1; isOn is set before the listener is added, so
        // this assignment does not write back.
        _musicToggle.isOn = MonoSingleton<SoundManager>.Instance.Is_music_mute == 1;
        _musicToggle.onValueChanged.AddListener(x =>
        {
            if (x)
            {
                MonoSingleton<SoundManager>.Instance.Is_music_mute = 1;
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.Is_music_mute = 0;
            }
        });
    }
    private void SharkToggle()
    {
        var _sharkToggle = FindWidget("Shark_U").GetComponent<Toggle>();
        _sharkToggle.isOn = MonoSingleton<GameFlowManager>.Instance.IsShark;
        _sharkToggle.onValueChanged.AddListener(x =>
        {
            if (x)
            {
                MonoSingleton<GameFlowManager>.Instance.IsShark = true;
            }
            else
            {
                MonoSingleton<GameFlowManager>.Instance.IsShark = false;
            }
        });
    }
    private void EffectToggle()
    {
        var _effectToggle = FindWidget("Effect_U").GetComponent<Toggle>();
        _effectToggle.isOn = MonoSingleton<SoundManager>.Instance.Is_effect_mute==1;
        _effectToggle.onValueChanged.AddListener(x =>
        {

            if (x)
            {
                MonoSingleton<SoundManager>.Instance.Is_effect_mute = 1;
            }
            else
            {
                MonoSingleton<SoundManager>.Instance.Is_effect_mute = 0;
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
