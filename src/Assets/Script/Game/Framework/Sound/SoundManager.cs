/*
 * Plays music and sound effects from AudioSources that are added to this object on first use of
 * each SoundType and then reused; clips are loaded from Resources at "Sound/<type>". Two on/off
 * settings live in PlayerPrefs as strings, where 0 means off and 1 means on, and setting them
 * stops or restores playback. Music stopped this way is remembered so that turning it back on
 * restarts only those tracks; effects are only stopped and their volume restored. An optional
 * repeating check disables sources that have stopped, and the Play methods re-enable a source
 * before using it.
 */
using System.Collections.Generic;
using UnityEngine;
using Utilities;

namespace Game.Play
{
    public class SoundManager : MonoSingleton<SoundManager>
    {
        /// <summary>
        /// Static, so every instance of this class shares the cached sources; each type gets one
        /// source per dictionary.
        /// </summary>
        private static Dictionary<SoundType, AudioSource> _musics = new Dictionary<SoundType, AudioSource>();
        private static Dictionary<SoundType, AudioSource> _effects = new Dictionary<SoundType, AudioSource>();

        private float is_music_mute;
        //关掉音乐时正在播放的音乐，打开时只放这些
        private List<AudioSource> _stoppedMusics = new List<AudioSource>();
        private float is_effect_mute;

        public float Is_music_mute
        {
            get
            {
                // Read from PlayerPrefs on every access; a missing key counts as 1 (on).
                if (PlayerPrefs.HasKey("Is_music_mute"))
                {
                    return float.Parse(PlayerPrefs.GetString("Is_music_mute"));
                    
                }
                else
                {
                    return 1;
                }
                    
            }
            set
            {
                PlayerPrefs.SetString("Is_music_mute", value.ToString());
                
                // Only 0 and 1 do anything; any other value is saved but neither stops nor
                // restarts playback.
                if(value == 0)
                {
                    StopAllMusic();
                }else if(value == 1)
                {
                    PlayAllMusic();
                }
            } 
        }

        public float Is_effect_mute
        {
            get
            {
                if (PlayerPrefs.HasKey("Is_effect_mute"))
                {
                    return float.Parse(PlayerPrefs.GetString("Is_effect_mute"));
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                PlayerPrefs.SetString("Is_effect_mute", value.ToString());
                
                if (value == 0)
                {
                    StopAllEffect();
                }else if(value == 1)
                {
                    PlayAllEffect();
                }
            }
        }

        //播放指定音乐
        public void PlayMusic(SoundType type, bool isLoop = true)
        {
            AudioSource music = null;
            if(_musics.ContainsKey(type))
            {
                music = _musics[type];
            }
            else
            {
                music = gameObject.AddComponent<AudioSource>();
                AudioClip clip = Resources.Load<AudioClip>(string.Format("Sound/{0}", type));
                music.clip = clip;
                // Loop is fixed when the source is created, so later calls with a different isLoop
                // have no effect.
                music.loop = isLoop;
                music.playOnAwake = true;
                music.spatialBlend = 0;
                _musics.Add(type, music);
            }

            // The 0.5 stays only while the music is off: with the setting at 1 the source is
            // unmuted and its volume becomes 1.
            music.volume = 0.5f;
            music.mute = Is_music_mute == 0 ? true : false;

            if(!music.mute)
            {
                music.volume = Is_music_mute;
            }

            if (!music.enabled) { 
                music.enabled = true;
            }
            // A track that is already playing keeps running rather than restarting.
            if (!music.isPlaying)
            {
                music.Play();
            }
        }

        //停止所有音乐
        public void StopAllMusic()
        {
            foreach (AudioSource music in _musics.Values)
            {
                // Only tracks playing right now are remembered; a second call finds nothing
                // playing and leaves the list unchanged.
                if (music.isPlaying) _stoppedMusics.Add(music);
                music.volume = 0;
                music.Stop();
            }
        }

        //播放所有音乐
        public void PlayAllMusic()
        {
            foreach(AudioSource music in _musics.Values)
            {
                music.volume = 1;
                music.mute = false;
            }
            // Tracks that were not playing when music was turned off stay silent, even though
            // their volume is restored.
            _stoppedMusics.ForEach(music => music.Play());
            _stoppedMusics.Clear();
        }

        //立即停止或者暂停指定音乐
        public void StopOrPauseMusic(SoundType type,bool isStopOrPause)
        {
            AudioSource music;
            if (!_musics.ContainsKey(type))
            {
                return;
            }
            else
            {
                music = _musics[type];
                // true calls Stop and false calls Pause; an uncached type is ignored.
                if (isStopOrPause)
                {
                    music.Stop();
                }
                else
                {
                    music.Pause();
                }
            }
        }

        //播放指定音效
        public void PlayEffect(SoundType type,bool isOneShot = true, bool isLoop = false)
        {
            AudioSource effect = null;
            if (_effects.ContainsKey(type))
            {
                effect = _effects[type];
            }
            else
            {
                effect = gameObject.AddComponent<AudioSource>();
                AudioClip clip = Resources.Load<AudioClip>(string.Format("Sound/{0}", type));
                effect.clip = clip;
                effect.loop = isLoop;
                effect.playOnAwake = true;
                effect.spatialBlend = 0;
                _effects.Add(type, effect);
            }
            effect.mute = Is_effect_mute == 0 ? true : false;

            if (!effect.mute)
            {
                // The cash desk sound is held at 0.6 instead of following the setting.
                if(type == SoundType.Cashierdesk)
                {
                    effect.volume = 0.6f;
                }
                else
                {
                    effect.volume = Is_effect_mute;
                }
                
            }

            if (!effect.enabled) { 
                effect.enabled = true;
            }

            // PlayOneShot lets repeated calls overlap on one source; Play restarts the clip
            // instead.
            if (isOneShot)
            {
                effect.PlayOneShot(effect.clip);
            }
            else
            {
                effect.Play();
            }
        }

        //停止所有音效
        public void StopAllEffect()
        {
            foreach(AudioSource effect in _effects.Values)
            {
                effect.volume = 0;
                effect.Stop();
            }
        }

        //播放所有音效
        public void PlayAllEffect()
        {
            foreach(AudioSource effect in _effects.Values)
            {
                effect.volume = 1;
                effect.mute = false;
            }

            // Reapplies the cash desk's 0.6 after the loop set every effect to 1; no effect is
            // restarted here.
            if (_effects.ContainsKey(SoundType.Cashierdesk))
            {
                _effects[SoundType.Cashierdesk].volume = 0.6f;
            }
        }

        //开启结束音效的监测(结束了 就关闭)
        public void IsOpenOverAudio(float start, float interval)
        {
            // Invoked by method name, so renaming DisableOverAudio silently stops the check; each
            // call adds another repeating schedule.
            InvokeRepeating("DisableOverAudio", start, interval);
        }

        //剩余的音效如果播放完毕 就关闭
        private void DisableOverAudio()
        {
            foreach (AudioSource effect in _effects.Values)
            {
                if (!effect.isPlaying)
                {
                    effect.enabled = false;
                }
                
            }
            foreach (AudioSource music in _musics.Values)
            {
                if (!music.isPlaying)
                {
                    music.enabled = false;
                }
            }
        }
    }
}
