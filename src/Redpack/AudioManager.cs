/*
 * Scene singleton that plays button effects through one AudioSource and background music through
 * another, both sharing one volume and mute state. Awake publishes the instance. Start loads the
 * clip table from Resources, creates any source left unassigned and applies the stored volume.
 * PlayEffect, PlayMusic, SetVolume and SetMute therefore depend on Start having run or on sources
 * assigned beforehand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Redpack
{
    /// <summary>
    /// 音乐音效管理类
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last AudioManager to wake replaces any earlier one.
        /// </summary>
        public static AudioManager Instance;

        /// <summary>
        /// 音效集合
        /// </summary>
        protected Dictionary<ButtonSound, AudioClip> clips = new Dictionary<ButtonSound, AudioClip>();

        /// <summary>
        /// 音效大小
        /// </summary>
        public float volume = 1.0f;

        /// <summary>
        /// 配置静音
        /// </summary>
        public bool isMuted = false;

        /// <summary>
        /// 音效音源
        /// </summary>
        public AudioSource effectSource;

        /// <summary>
        ///  背景音源
        /// </summary>
        public AudioSource musicSource;

        private void Awake()
        {
            Instance = this;
        }

        //声音数据 
        public void Start()
        {
            // Each sound id is added once, so Add would throw if Start ran twice on the same
            // component; a path that fails to load stores a null clip.
            clips.Add(ButtonSound.click, Resources.Load(TextDecoder.bilb("UG91bmRzL2NsaWNr"), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.off, Resources.Load(TextDecoder.bilb("UG91bmRzL29mZg=="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.goldAward, Resources.Load(TextDecoder.bilb("UG91bmRzL2h1b2RlamluYmk="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.moneyAward, Resources.Load(TextDecoder.bilb("UG91bmRzL2h1b2RldG9uZ3FpYW4="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.Opened, Resources.Load(TextDecoder.bilb("UG91bmRzL2d1YWth"), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.wheelSpin, Resources.Load(TextDecoder.bilb("UG91bmRzL3podWFucGFu"), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.Claimed, Resources.Load(TextDecoder.bilb("UG91bmRzL2hvbmdiYW95dQ=="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.Expired, Resources.Load(TextDecoder.bilb("UG91bmRzL2Jhb3hpYW5n"), typeof(AudioClip)) as AudioClip);

            clips.Add(ButtonSound.Failed, Resources.Load(TextDecoder.bilb("UG91bmRzL29wZW5ob25nYmFv"), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.timeWarning, Resources.Load(TextDecoder.bilb("UG91bmRzL2Rhb3NodQ=="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.levelStart, Resources.Load(TextDecoder.bilb("UG91bmRzL2RkcGppbmNoYW5nMQ=="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.prepareOver, Resources.Load(TextDecoder.bilb("UG91bmRzL2RkcGppbmNoYW5nMg=="), typeof(AudioClip)) as AudioClip);
            clips.Add(ButtonSound.pairMatched, Resources.Load(TextDecoder.bilb("UG91bmRzL2xpYW54aWFuY2hlbmdnb25n"), typeof(AudioClip)) as AudioClip);
            


            // Sources assigned in the inspector are kept as they are; only missing ones are
            // created, both non-looping and idle on awake.
            if (effectSource == null)
            {
                effectSource = gameObject.AddComponent<AudioSource>();
                effectSource.loop = false;
                effectSource.playOnAwake = false;
            }

            if (musicSource == null)
            {
                musicSource = gameObject.AddComponent<AudioSource>();
                musicSource.loop = false;
                musicSource.playOnAwake = false;
            }

            //volume
            SetVolume(volume);
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="audioId">音效类型</param>
        public void PlayEffect(ButtonSound audioId)
        {
            // Unknown ids are only logged; PlayOneShot lets several effects overlap on the one
            // source.
            if (clips != null && true == clips.ContainsKey(audioId))
            {
                effectSource.PlayOneShot(clips[audioId]); //普通声音
            }
            else
            {
                Debug.Log(TextDecoder.bilc("ym91bmRFZmZlY3TkuI3ljIXlkKvvvJo=") + audioId);
            }
        }


        /// <summary>
        ///  停止声音
        /// </summary>
        public void StopEffect()
        {
            // Stops every one-shot effect still playing on the effect source.
            effectSource.Stop();
        }


        /// <summary>
        ///  播放背景音乐
        /// </summary>
        public void PlayMusic(ButtonSound audioId, bool loop = false)
        {
            // Each call replaces the music clip and restarts playback, with looping set by this
            // call.
            if (clips != null && true == clips.ContainsKey(audioId))
            {
                musicSource.loop = loop;
                musicSource.clip = clips[audioId];
                musicSource.Play();
            }
            else
            {
                Debug.Log(TextDecoder.bild("hm91bmRFZmZlY3TkuI3ljIXlkKvvvJo=") + audioId);
            }
        }


        /// <summary>
        /// 停止背景音乐
        /// </summary>
        public void StopMusic()
        {
            // Stops the music without clearing the clip.
            musicSource.Stop();
        }



        /// <summary>
        /// 设置音量播放强度
        /// </summary>
        public void SetVolume(float volume)
        {
            // Clamps to 0..1, so 1.5 becomes 1 and -0.2 becomes 0; the clamped value is stored and
            // applied to both sources.
            if (volume > 1.0f)
            {
                volume = 1.0f;
            }
            else if (volume < 0)
            {
                volume = 0f;
            }

            this.volume = volume;
            effectSource.volume = this.volume;
            musicSource.volume = this.volume;
        }

        //静音控制
        public void SetMute(bool mute)
        {
            // Mute is stored and applied to both sources, leaving their volume untouched.
            isMuted = mute;
            effectSource.mute = isMuted;
            musicSource.mute = isMuted;
        }
    }
}
