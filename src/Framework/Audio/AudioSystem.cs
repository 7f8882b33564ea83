/*
 * Manages one looping background-music source and five sound-effect sources, all created as child
 * objects in Awake. PlayBGM changes tracks with a frame-counted fade: Update lowers the old
 * track's volume, ChangeBGM then starts the new clip at zero, and Update raises it again. Sound
 * effects rotate through the channels, so up to five can overlap and a sixth reuses the oldest
 * channel. Effect volume and mute setters touch every channel, while their getters read channel 0.
 * Every member that touches a source needs Awake to have run first.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.Audio
{
    /// <summary>
    /// 音效与背景音乐系统
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class AudioSystem : MonoBehaviour
    {
        /// <summary>
        /// 音效频道数量。一个频道可以容纳一个音效，不同的音效不同的频道可以同时播放
        /// </summary>
        private const int mMaxSFXChannel = 5;

        /// <summary>
        /// 音效音源，也就是音效频道
        /// </summary>
        private readonly AudioSource[] mSFXChannels = new AudioSource[mMaxSFXChannel];

        /// <summary>
        /// 背景音乐音源
        /// </summary>
        private AudioSource mBGMSource;

        public static AudioSystem Instance
        {
            get
            {
                return SingletonMono.GetInstance<AudioSystem>();
            }
        }

        /// <summary>
        /// 背景音乐音量
        /// </summary>
        public float BGMVolume
        {
            get
            {
                return mBGMSource.volume;
            }
            set
            {
                mBGMSource.volume = value;
            }
        }
        /// <summary>
        /// 音效音量
        /// </summary>
        public float SFXVolume
        {
            get
            {
                return mSFXChannels[0].volume;
            }
            set
            {
                foreach (var audioSource in mSFXChannels)
                {
                    audioSource.volume = value;
                }
            }
        }
        public bool IsMuteBGM
        {
            get
            {
                return mBGMSource.mute;
            }
            set
            {
                mBGMSource.mute = value;
            }
        }
        public bool IsMuteSFX
        {
            get
            {
                return mSFXChannels[0].mute;
            }
            set
            {
                foreach (var audioSource in mSFXChannels)
                {
                    audioSource.mute = value;
                }
            }
        }

        public void PlayBGM(AudioClip clip)
        {
            PlayBGM(clip, false);
        }
        /// <summary>
        /// Fade length in frames: 200 for the first fade, and 100 after each fade finishes.
        /// </summary>
        private int FadeTime = 200;
        private bool Fadein = false;
        private bool Fadeout = false;
        private float VolumeOneUp;
        private AudioClip ChangeBGMClip;

        /// <summary>
        /// 播放背景音乐，会使用Loop循环播放。
        /// resetToBegin 为 false 且正在播放同一背景音乐时不做处理。
        /// </summary>
        /// <param name="clip"></param>
        public void PlayBGM(AudioClip clip, bool resetToBegin)
        {
            // 避免重复请求播放同一个背景音乐
            if (!resetToBegin && mBGMSource.clip == clip)
            {
                return;
            }

            mBGMSource.loop = true;
            // Step per frame is the current volume divided by the frame count. For example, volume
            // 1 over 200 frames gives 0.005 per frame. A fade-in still running keeps its step and
            // sets the fade-out's step when it ends, so both reach the full volume.
            if (!Fadein) VolumeOneUp = BGMVolume / FadeTime;
            // If a clip is already loaded, the new clip waits in ChangeBGMClip until the fade-out
            // ends; otherwise it starts at once with a fade-in. Calling again during a fade-out
            // only replaces the pending clip.
            if (mBGMSource.clip != null)
            {
                Fadeout = true;
                ChangeBGMClip = clip;
            }
            else
            {
                ChangeBGM(clip);
            }
        }


        /// <summary>
        /// Starts the clip at volume 0 and sets Fadein so that Update raises it. The clip is
        /// recorded for ReplayBGM.
        /// </summary>
        private void ChangeBGM(AudioClip clip)
        {
            mBGMSource.clip = clip;
            BGMVolume = 0;
            mBGMSource.Play();
            Fadein = true;
            mLastBGMClip = clip;  
        }

        /// <summary>
        /// 上次播放的背景音乐
        /// </summary>
        private AudioClip mLastBGMClip;

        #region 所有接口都只会操作音效频道，但所有频道都是一样的
        /// <summary>
        /// 播放音效
        /// </summary>
        /// <param name="clip"></param>
        public void PlaySFX(AudioClip clip)
        {
            // mSFXChannel is the next channel to use and wraps after the last one, giving the
            // order 0, 1, 2, 3, 4, 0.
            var audioSource = mSFXChannels[mSFXChannel];
            audioSource.clip = clip;
            audioSource.Play();
            mSFXChannel++;
            if (mSFXChannel >= mSFXChannels.Length)
            {
                mSFXChannel = 0;
            }
        }

        private int mSFXChannel;

        /// <summary>
        /// 如果上次已经播了一个背景，就重头播放。如果没有播过背景则什么也不播。
        /// </summary>
        public void ReplayBGM()
        {
            // resetToBegin forces the same clip back through the fade path: a fade-out followed by
            // ChangeBGM.
            StopBGM();
            PlayBGM(mLastBGMClip, true);
        }

        /// <summary>
        /// 停止播放背景音乐
        /// </summary>
        public void StopBGM()
        {
            mBGMSource.Stop();
        }

        /// <summary>
        /// 停止播放音效
        /// </summary>
        public void StopSFX()
        {
            foreach (var audioSource in mSFXChannels)
            {
                audioSource.Stop();
            }
        }

        #endregion

        /// <summary>
        /// Builds BGM and SFX/Channel0 to Channel4 under this object, with playOnAwake off so
        /// nothing sounds until it is requested.
        /// </summary>
        protected void Awake()
        {
            // Background music
            var BGM = new GameObject("BGM");
            BGM.transform.parent = transform;
            mBGMSource = BGM.AddComponent<AudioSource>();
            mBGMSource.playOnAwake = false;

            // Sound effect
            var SFX = new GameObject("SFX");
            SFX.transform.parent = transform;

            for (var i = 0; i < mSFXChannels.Length; i++)
            {
                var Channel = new GameObject("Channel" + i);
                Channel.transform.parent = SFX.transform;
                var newSource = Channel.AddComponent<AudioSource>();
                newSource.playOnAwake = false;
                mSFXChannels[i] = newSource;
            }
        }

        /// <summary>
        /// Example at volume 1: the first track fades in at 0.005 per frame for 200 frames. At the
        /// end, FadeTime becomes 100 and the step becomes 1/100 = 0.01. The next change fades out
        /// by 0.01 per frame for 100 frames to about 0, then the pending clip fades in at the same
        /// step. Because Fadein is checked first, a fade-out requested during a fade-in waits until
        /// the fade-in ends.
        /// </summary>
        protected void Update()
        {
            if (Fadein)
            {
                FadeTime--;
                BGMVolume += VolumeOneUp;
                if (FadeTime == 0)
                {
                    Fadein = false;
                    FadeTime = 100;
                    VolumeOneUp = BGMVolume / FadeTime;
                }
            }
            else if (Fadeout)
            {
                FadeTime--;
                BGMVolume -= VolumeOneUp;
                if (FadeTime == 0)
                {
                    Fadeout = false;
                    FadeTime = 100;
                    if (ChangeBGMClip != null)
                    {
                        ChangeBGM(ChangeBGMClip);
                        ChangeBGMClip = null;
                    }
                }
            }
        }
    }
}
