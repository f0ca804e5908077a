/*
 * Plays background music through two AudioSources, one for an optional intro and one for the
 * looping track, and sound effects through two fixed-size pools of AudioSources, an environment
 * pool and a system pool. AudioDataBase supplies the pool, limit, priority and replacement style
 * for each SE name. The first instance to wake persists across scene loads. Later copies can push
 * their logging flags, CSV and pool sizes onto it, and then remove themselves. Every volume is a
 * base volume times the config volume, and fades also multiply by a rate that a coroutine steps
 * each frame. An SE request passes a same-name limit check, then a free-slot or priority search,
 * and is then played through a clip cache keyed by name.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// SEの一次キャッシュも作成する
/// </summary>
[DefaultExecutionOrder(-98)]
public class AudioManager : MonoBehaviour
{
    //AudioFadeMode 再生モード
    private enum AudioFadeModeEnum
    {
        /// <summary>
        /// Only FadeIn and FadeOut are passed by the callers in this class.
        /// </summary>
        None = 0,
        FadeIn,
        FadeOut
    };

    /// <summary>
    /// Set by the first Awake and never reassigned. Copies destroy their own component instead.
    /// </summary>
    public static AudioManager Instance { get; private set; }

    /// <summary>
    /// Logging switches. V logs public entry points, and D and D2 log detail and replacement
    /// decisions. A later copy with isOverrideDebug set copies all three onto the surviving
    /// instance.
    /// </summary>
    [SerializeField] bool V = false;
    [SerializeField] bool D = false;
    [SerializeField] bool D2 = false;
    /// <summary>
    /// Passed to AudioDataBase.Init in Awake and in ReloadDataBase. Both calls read it from
    /// Instance, so a copy's CSV counts only after isOverride has copied it across.
    /// </summary>
    [SerializeField] TextAsset csvTextAsset;    //SE一覧csv

    /// <summary>
    /// Resources path prefix. LoadSE appends the SE name to it, and the BGM methods append the
    /// track name to bgmDir.
    /// </summary>
    private string seDir = "Audio/SE/"; //resources
    private string bgmDir = "Audio/BGM/";       //resources

    //各ソース
    private float baseBgmVol;  //BGM全体の基本音量記憶

    /// <summary>
    /// Pool sizes are read by InitSE in Awake. Every SE loop uses them as its bound, so at runtime
    /// they must be changed through ChangeMaxSE, which rebuilds the arrays to match.
    /// </summary>
    [Header("全SEの最大数")]
    [Header("環境音SEの最大数")]
    public int maxEnvSE = 7;   //環境音SEの最大数（変更がある場合はAwake前に）
    [Header("システムSEの最大数")]
    public int maxSysSE = 5;   //システムSEの最大数（変更がある場合はAwake前に）

    /// <summary>
    /// Set only when the intro was still playing at pause time. OnResumeBGM uses it to decide
    /// whether the loop source must be rescheduled after the intro.
    /// </summary>
    bool boolPauseIntro = false;
    bool boolPauseBGM = false;
    bool boolPauseSE = false;
    private AudioSource introAudioSource;
    private AudioSource bgmAudioSource;
    private AudioSource[] envSESources;
    private AudioSource[] sysSESources;

    /// <summary>
    /// Maps an SE name to its loaded AudioClip, and is filled by LoadSE. Nothing in this class
    /// removes entries, so every SE loaded stays referenced for the life of the instance.
    /// </summary>
    private Hashtable cacheClips = new Hashtable();

    #region プロパティ

    /// <summary>
    /// When true, an SE with the same priority as a busy slot's clip cannot take that slot. When
    /// false, equal priority is enough to replace it.
    /// </summary>
    [Header("同一優先度時、先に再生しているのを優先するか")]
    public bool isFirstPlayPrioritize;
    /// <summary>
    /// Read only on a later copy during Awake. It makes the surviving instance adopt this copy's
    /// CSV and pool sizes and reload the database.
    /// </summary>
    [Header("再生設定をオーバーライドする")]
    public bool isOverride = false;
    [Header("デバッグ設定をオーバーライドする")]
    public bool isOverrideDebug = false;

    /// <summary>
    /// Holds Time.realtimeSinceStartup as stamped by SetPlaySE for each slot.
    /// GetEmptySESoundSourceId compares these stamps to pick the oldest or newest replacement
    /// target.
    /// </summary>
    float[] envSEPlayTime;      // SE再生された時間（優先判定用）
    float[] sysSEPlayTime;      // SE再生された時間（優先判定用）
    /// <summary>
    /// Keeps the basevol of each slot's last play. Fades and SetVolumeSE can then rescale the
    /// volume without losing the caller's per-sound level. Slots never played stay at 0.
    /// </summary>
    float[] envSEBaseVol;       // SE基本音量
    float[] sysSEBaseVol;       // SE基本音量

    /// <summary>
    /// Snapshots taken by OnPauseSE. Unity reports a paused AudioSource as not playing, so while
    /// paused the slot searches read these snapshots instead of isPlaying.
    /// </summary>
    bool[] isEnvSEPlayingBeforePause;       //ポーズ前に鳴っていたか
    bool[] isSysSEPlayingBeforePause;       //ポーズ前に鳴っていたか

    /// <summary>
    /// Handles kept so that a new fade can stop the running one. They are not cleared when a
    /// coroutine finishes.
    /// </summary>
    Coroutine bgmFadeCoroutine;
    Coroutine sysSEFadeCoroutine;
    Coroutine envSEFadeCoroutine;
    /// <summary>
    /// Fade multipliers run from 0 to 1. Starting BGM resets bgmFadeRate to 1. SetVolumeBGM applies
    /// bgmFadeRate, while SetPlaySE and SetVolumeSE do not use the SE rates.
    /// </summary>
    float envSEFadeRate = 1;
    float sysSEFadeRate = 1;
    float bgmFadeRate = 1;
    #endregion

    #region 初期化関連

    /// <summary>
    /// The first instance claims Instance, survives scene loads, creates the two BGM sources and
    /// the SE pools, and initialises the database. A copy applies its overrides to Instance and
    /// then stops before creating any sources.
    /// </summary>
    void Awake()
    {
        if (V) Logger.Log("[AM] Awake");

        if (Instance == null)
        {
            if (D2) Logger.Log("[AM] First Awake");

            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (D2) Logger.Log("[AM] Copy Destroy");

            // Debug flags are copied before the other overrides, so the reload below already logs
            // at the copied level.
            if (isOverrideDebug)
            {
                Instance.D = D;
                Instance.V = V;
                Instance.D2 = D2;
            }

            if (isOverride)
            {
                Instance.csvTextAsset = csvTextAsset;
                // Rebuilds the pools only if a size differs, and a rebuild stops every SE
                // currently sounding.
                Instance.ChangeMaxSE(maxEnvSE, maxSysSE);
                Instance.ReloadDataBase();
            }

            // Only this component is destroyed, and its GameObject stays in the scene.
            Destroy(this);    //存在しているのが見つかったら自分はいらない
            return;         //return の前後気を付ける
        }

        //source生成
        bgmAudioSource = gameObject.AddComponent<AudioSource>();
        bgmAudioSource.playOnAwake = false;
        // The intro source is separate from the loop source, so that OnPlayBGMWithIntro can
        // schedule the two back to back on the DSP clock.
        introAudioSource = gameObject.AddComponent<AudioSource>();
        introAudioSource.playOnAwake = false;
        // On this first call the pool arrays are still null, and InitSE's stop and destroy steps
        // skip them.
        InitSE(maxEnvSE, maxSysSE);
        AudioDataBase.Init(Instance.csvTextAsset);

        if (D) Logger.Log("[AM] End Initialize");
    }

    #region 有効・無効時の処理

    /// <summary>
    /// Registers the OnConfigChanged of Instance, not necessarily of this component, so config
    /// changes are routed to the surviving manager.
    /// </summary>
    void OnEnable()
    {
        //設定の変更をチェック
        if (D) Logger.Log("[AM] OnEnabled");
        SystemConfig.RegisterChangeConfigCallback(Instance.OnConfigChanged);
    }

    /// <summary>
    /// Only the surviving instance unregisters, because OnEnable always registered the handler
    /// belonging to Instance.
    /// </summary>
    void OnDisable()
    {
        //シーン全部必ず通る
        //設定の変更チェックを解除(元と子供が違った場合の事もあるので一緒には出来ない)
        if (Instance == this)
        {
            if (D) Logger.Log("[AM] OnDiendled SelfDestroy");
            SystemConfig.UnRegisterChangeConfigCallback(Instance.OnConfigChanged);
        }
    }

    #endregion

    #endregion

    #region BGMに関する操作

    /// <summary>
    /// BGMをループ再生する
    /// </summary>
    public void OnPlayBGM(string name, float basevol = 1)
    {
        // Loads the track from Resources and plays it looping from the start at basevol times the
        // BGM config volume, for example 0.8 × 0.5 = 0.4. The track is not restarted if it is
        // already playing.
        if (V) Logger.Log("[AM] OnPlayBGM[" + name + "]");

        // The test compares against clip.name, so a name that includes a subfolder never matches
        // and the track restarts.
        if (bgmAudioSource.clip != null && bgmAudioSource.isPlaying && name == bgmAudioSource.clip.name)
            return;

        float vol = basevol * SystemConfig.GetVolumeBGM();

        // 変更があれば、読み込みCHECK
        string path = bgmDir + name;
        if (D) Logger.Log("[AM] [BGM:" + name + "] Load Path:" + path);

        // A missing asset leaves clip null. Unlike LoadSE, this method throws no exception.
        AudioClip clip = (AudioClip)Resources.Load(path);

        //差し替え
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }

        //新規登録＝すでにここにある前提
        bgmAudioSource.clip = clip;
        bgmAudioSource.volume = vol;
        bgmAudioSource.loop = true;
        bgmAudioSource.time = 0;         //再生時間をクリア
        bgmAudioSource.timeSamples = 0;  //サンプル数をクリア
        bgmAudioSource.Play();

        // Stored for FadeBGM and SetVolumeBGM, which multiply it by the config volume and the fade
        // rate.
        baseBgmVol = basevol;
        // The volume set above has no fade applied, so the rate is put back to 1 to match it.
        bgmFadeRate = 1;
    }

    /// <summary>
    /// Same as OnPlayBGM except that the track plays once without looping, and a call with the same
    /// name always restarts it.
    /// </summary>
    public void OnOneShotPlayBGM(string name, float basevol = 1)
    {
        if (V) Logger.Log("[AM] OnOneShotPlayBGM");

        float vol = basevol * SystemConfig.GetVolumeBGM();

        // 変更があれば、読み込みCHECK
        string path = bgmDir + name;
        if (D) Logger.Log("[AM] [BGM:" + name + "] Load Path:" + path);

        AudioClip clip = (AudioClip)Resources.Load(path);

        //差し替え
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }

        //新規登録＝すでにここにある前提
        bgmAudioSource.clip = clip;
        bgmAudioSource.volume = vol;
        bgmAudioSource.loop = false;
        bgmAudioSource.time = 0;         //再生時間をクリア
        bgmAudioSource.timeSamples = 0;  //サンプル数をクリア
        bgmAudioSource.Play();

        baseBgmVol = basevol;
        bgmFadeRate = 1;
    }

    /// <summary>
    /// BGMをループ再生する
    /// </summary>
    public void OnPlayBGMWithIntro(string introName, string loopName, float basevol = 1)
    {
        // Sets up the intro on introAudioSource and the loop on bgmAudioSource at the same volume,
        // then starts both by DSP-time scheduling so the loop begins exactly when the intro ends.
        if (V) Logger.Log("[AM] OnPlayBGM[" + introName + " -> " + loopName + "]");

        float vol = basevol * SystemConfig.GetVolumeBGM();

        // 変更があれば、読み込みCHECK
        string path = bgmDir + introName;
        if (D) Logger.Log("[AM] [BGM:" + introName + "] Load Path:" + path);

        AudioClip clip = (AudioClip)Resources.Load(path);

        //差し替え
        if (introAudioSource.isPlaying)
        {
            introAudioSource.Stop();
        }

        //新規登録＝すでにここにある前提
        introAudioSource.clip = clip;
        introAudioSource.volume = vol;
        introAudioSource.time = 0;         //再生時間をクリア
        introAudioSource.timeSamples = 0;  //サンプル数をクリア
        // The intro plays once. Only the loop source repeats.
        introAudioSource.loop = false;

        //ループ音源
        path = bgmDir + loopName;

        clip = (AudioClip)Resources.Load(path);

        //差し替え
        if (bgmAudioSource.isPlaying)
        {
            bgmAudioSource.Stop();
        }

        //新規登録＝すでにここにある前提
        bgmAudioSource.clip = clip;
        bgmAudioSource.volume = vol;
        bgmAudioSource.loop = true;
        bgmAudioSource.time = 0;         //再生時間をクリア
        bgmAudioSource.timeSamples = 0;  //サンプル数をクリア

        // Intro length in seconds is samples divided by frequency. For example, 441000 samples at
        // 44100 Hz is 10 s, so the loop is scheduled at the current dspTime + 10.
        introAudioSource.PlayScheduled(AudioSettings.dspTime);
        bgmAudioSource.PlayScheduled(AudioSettings.dspTime + ((float)introAudioSource.clip.samples / introAudioSource.clip.frequency));

        baseBgmVol = basevol;
        bgmFadeRate = 1;
    }

    /// <summary>
    /// Passing true to Obsolete turns any call to this method into a compile error.
    /// </summary>
    [Obsolete("現状動作しません",true)]
    void OnCancelFadeBGM()
    {

    }

    /// <summary>
    /// If a fade is already running, the fade-out resumes from the point matching the current rate,
    /// using time − rate × time. For example, with time 2 and a rate of 0.75 it starts at 0.5, so
    /// the volume continues down from 75 % instead of jumping to full.
    /// </summary>
    public void OnFadeOutBGM(float time = 1.0f, bool isStop = false)
    {
        float startTime = 0;

        // Once any fade has run the handle stays non-null, so later calls also derive the start
        // point from the current rate.
        if (bgmFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(bgmFadeCoroutine);
            startTime = time - (bgmFadeRate * time);
        }

        bgmFadeCoroutine = StartCoroutine(FadeBGM(AudioFadeModeEnum.FadeOut, time, isStop, startTime));
    }

    /// <summary>
    /// Mirrors OnFadeOutBGM. The start point is time − (1 − rate) × time, which equals rate × time.
    /// For example, a rate of 0.25 over 2 s starts at 0.5.
    /// </summary>
    public void OnFadeInBGM(float time = 1.0f)
    {
        float startTime = 0;

        if (bgmFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(bgmFadeCoroutine);
            startTime = time - ((1 - bgmFadeRate) * time);
        }

        bgmFadeCoroutine = StartCoroutine(FadeBGM(AudioFadeModeEnum.FadeIn, time, false, startTime));
    }


    /// <summary>
    /// Unlike the BGM fades, the SE fades always start from 0 whatever their current rate is.
    /// </summary>
    public void OnFadeInSysSE(float time = 1.0f)
    {
        if (sysSEFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(sysSEFadeCoroutine);
        }

        sysSEFadeCoroutine = StartCoroutine(FadeSysSE(AudioFadeModeEnum.FadeIn, time, false));
    }

    public void OnFadeInEnvSE(float time = 1.0f)
    {
        if (envSEFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(envSEFadeCoroutine);
        }

        envSEFadeCoroutine = StartCoroutine(FadeEnvSE(AudioFadeModeEnum.FadeIn, time, false));
    }

    /// <summary>
    /// Starts two independent coroutines, one per pool, each with its own handle and rate.
    /// </summary>
    public void OnFadeInAllSE(float time = 1.0f)
    {
        OnFadeInEnvSE(time);
        OnFadeInSysSE(time);
    }

    public void OnFadeOutSysSE(float time = 1.0f, bool isStop = false)
    {
        if (sysSEFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(sysSEFadeCoroutine);
        }

        sysSEFadeCoroutine = StartCoroutine(FadeSysSE(AudioFadeModeEnum.FadeOut, time, isStop));
    }

    public void OnFadeOutEnvSE(float time = 1.0f, bool isStop = false)
    {
        if (envSEFadeCoroutine != null)
        {
            if (D) Logger.Log("[AM] A fade process was already running.");
            StopCoroutine(envSEFadeCoroutine);
        }

        envSEFadeCoroutine = StartCoroutine(FadeEnvSE(AudioFadeModeEnum.FadeOut, time, isStop));
    }

    public void OnFadeOutAllSE(float time = 1.0f, bool isStop = false)
    {
        OnFadeOutSysSE(time, isStop);
        OnFadeOutEnvSE(time, isStop);
    }

    /// <summary>
    /// Each frame after the first yield, the coroutine advances timeCount and sets the rate
    /// linearly. For a fade-out the rate is (fadeTime − t) / fadeTime, for example 0.7 at t = 0.3
    /// of 1 s. It then applies baseBgmVol × config × rate to both BGM sources.
    /// </summary>
    private IEnumerator FadeBGM(AudioFadeModeEnum mode, float fadeTime, bool isStop, float fadeStartTime = 0)
    {
        float timeCount = fadeStartTime;
        float vol;
        while (fadeTime >= timeCount)
        {
            yield return null;
            timeCount += TimeManager.unscaledDeltaTime;

            if (mode == AudioFadeModeEnum.FadeOut)
                bgmFadeRate = (fadeTime - timeCount) / fadeTime;
            else
                bgmFadeRate = (timeCount) / fadeTime;

            vol = baseBgmVol * SystemConfig.GetVolumeBGM() * bgmFadeRate;

            // The volume only moves in the fade's direction. A fade-out never raises it and a
            // fade-in never lowers it, so a volume already lowered some other way is left alone.
            if ((mode == AudioFadeModeEnum.FadeOut && bgmAudioSource.volume > vol)
             || (mode == AudioFadeModeEnum.FadeIn && bgmAudioSource.volume < vol) )
            {
                bgmAudioSource.volume = vol;
                // The intro follows the loop source's value, but only when the loop source passed
                // the direction test.
                introAudioSource.volume = vol;
            }
        }

        // The loop exits once timeCount passes fadeTime. The rate then snaps to its end value, but
        // the volume keeps the value from the last frame.
        bgmFadeRate = mode == AudioFadeModeEnum.FadeOut ? 0 : 1;

        // The BGM stops only when a fade-out was requested with isStop. OnStopBGM stops both intro
        // and loop.
        if (mode == AudioFadeModeEnum.FadeOut && isStop)
        {
            OnStopBGM();
        }
    }

    /// <summary>
    /// Same stepping as FadeBGM, but each slot uses its own stored base volume and the SE config
    /// volume.
    /// </summary>
    private IEnumerator FadeEnvSE(AudioFadeModeEnum mode, float fadeTime, bool isStop, float fadeStartTime = 0)
    {
        float timeCount = fadeStartTime;
        float vol;
        while (fadeTime >= timeCount)
        {
            yield return null;
            timeCount += TimeManager.unscaledDeltaTime;

            if (mode == AudioFadeModeEnum.FadeOut)
                envSEFadeRate = (fadeTime - timeCount) / fadeTime;
            else
                envSEFadeRate = (timeCount) / fadeTime;

            // Every slot in the pool is adjusted, including idle ones, since volume on a stopped
            // source is harmless.
            for (int i = 0; maxEnvSE > i; i++)
            {
                vol = envSEBaseVol[i] * SystemConfig.GetVolumeSE() * envSEFadeRate;

                if ((mode == AudioFadeModeEnum.FadeOut && envSESources[i].volume > vol)
                 || (mode == AudioFadeModeEnum.FadeIn && envSESources[i].volume < vol))
                {
                    envSESources[i].volume = vol;
                }
            }
        }

        // The rate snaps to its end value here, but as with BGM the volumes keep their last-frame
        // values.
        envSEFadeRate = mode == AudioFadeModeEnum.FadeOut ? 0 : 1;

        if (mode == AudioFadeModeEnum.FadeOut && isStop)
        {
            OnStopAllEnvSE();
        }
    }

    private IEnumerator FadeSysSE(AudioFadeModeEnum mode, float fadeTime, bool isStop, float fadeStartTime = 0)
    {
        float timeCount = fadeStartTime;
        float vol;
        while (fadeTime >= timeCount)
        {
            yield return null;
            timeCount += TimeManager.unscaledDeltaTime;

            if (mode == AudioFadeModeEnum.FadeOut)
                sysSEFadeRate = (fadeTime - timeCount) / fadeTime;
            else
                sysSEFadeRate = (timeCount) / fadeTime;

            for (int i = 0; maxSysSE > i; i++)
            {
                vol = sysSEBaseVol[i] * SystemConfig.GetVolumeSE() * sysSEFadeRate;

                if ((mode == AudioFadeModeEnum.FadeOut && sysSESources[i].volume > vol)
                 || (mode == AudioFadeModeEnum.FadeIn && sysSESources[i].volume < vol))
                {
                    sysSESources[i].volume = vol;
                }
            }
        }

        sysSEFadeRate = mode == AudioFadeModeEnum.FadeOut ? 0 : 1;

        if (mode == AudioFadeModeEnum.FadeOut && isStop)
        {
            OnStopAllSysSE();
        }
    }



    #endregion

    #region SEに関する操作

    /// <summary>
    /// With a single string argument, C# overload resolution picks this overload over the one with
    /// optional parameters.
    /// </summary>
    public int OnPlaySE(string name)
    {
        return OnPlaySE(name, 1, 1, false, false);
    }

    /// <summary>
    /// Reads the name's limit, limit mode, pool and replacement order from AudioDataBase. A forced
    /// play uses priority 10000. The method tries a same-name replacement first, then a free or
    /// lower-priority slot. It returns the slot index within its pool, or -1 if nothing played.
    /// </summary>
    public int OnPlaySE(string name, float basevol = 1, float pitch = 1, bool isForce = false, bool isLoop = false)
    {
        int priority;
        int limit = AudioDataBase.GetLimit(name);
        SoundReplaceMode limitMode = AudioDataBase.GetLimitStyle(name);
        SoundPlayType playType = AudioDataBase.GetPlayType(name);
        SoundReplaceOrder replaceOrder = AudioDataBase.GetReplaceOrder(name);

        if (!isForce)
        {
            priority = AudioDataBase.GetPriority(name);
        }
        else
        {
            // The slot search lets a higher number win, so 10000 beats every slot whose clip has a
            // lower priority value.
            priority = 10000;
            if (limitMode == SoundReplaceMode.Empty) limitMode = SoundReplaceMode.OverrideOld;//強制上書き時に上書き設定がない場合はOverrideOldをデフォルトに
        }

        if (V) Logger.Log("[AM] OnPlaySE[" + name + "]" + "[p:" + priority + "]" + "[lm:" + limitMode + "]" + "[ro:" + replaceOrder + "]" + "[pt:" + playType + "]" + "[b:" + basevol + "]" + "[p:" + pitch + "]");

        //再生上限数チェック
        int id = GetPlayingSESameID(name, limit, limitMode, playType);

        // -1 means the same-name limit was not reached, so a slot is sought among all slots of the
        // pool.
        if (id == -1)
        {
            int emptySoundSourceId = GetEmptySESoundSourceId(name, priority, replaceOrder, playType);
            if (emptySoundSourceId != -1)
            {
                SetPlaySE(name, basevol, pitch, playType, emptySoundSourceId, isLoop);
                return emptySoundSourceId;
            }
            else
            {
                //n個目は再生しない
                if (D2) Logger.Log("[AM] <" + name + "> was not played because the slot has not empty.");
                return -1;
            }
        }
        else
        {
            // With Empty mode, GetPlayingSESameID returns 0 at the limit as a refusal marker. That
            // 0 lands here and is refused by the mode test rather than treated as slot 0.
            if (id != -1 && limitMode != SoundReplaceMode.Empty)
            {
                //m個目を差し替える
                if (D2) Logger.Log("[AM] <" + name + "> was played by replacement." + limit + " " + limitMode);
                SetPlaySE(name, basevol, pitch, playType, id, isLoop);
                return id;
            }
            else
            {
                //指定している上限超過なので再生しない
                if (D2) Logger.Log("[AM] <" + name + "> was not played because the limit was exceeded.");
                return -1;
            }
        }
    }

    //再生関数
    private void SetPlaySE(string name, float basevol, float pitch, SoundPlayType type, int id, bool isLoop)
    {
        // Stops the slot, swaps in the clip only when the name differs, and restarts it from 0
        // with the given volume, pitch and loop setting. It then records the base volume and play
        // time used by later fades and replacement.
        if (V) Logger.Log("[AM] SetPlay[" + name + "]out[" + id + "]");

        // Both callers already exclude -1 before calling.
        if (id < 0) return;   // はい、無効（ね！＇ω＇）だ～＾＾v

        // 変更があれば、読み込みCHECK
        float vol = basevol * SystemConfig.GetVolumeSE();
        // Stopping first means a replaced slot restarts cleanly from time 0 with its new settings.
        OnStopSE(type, id);

        if (type == SoundPlayType.Enviroment)
        {
            //差し替え
            if (envSESources[id].clip == null || envSESources[id].clip.name != name)
            {
                envSESources[id].clip = LoadSE(name);
            }

            //再生開始処理
            envSESources[id].time = 0;      //再生時間をクリア
            envSESources[id].volume = vol;
            envSESources[id].pitch = pitch;
            envSESources[id].loop = isLoop;
            envSESources[id].Play();

            // Stored without the fade rate. A sound started during a fade plays at its unfaded
            // volume until the fade coroutine next lowers or raises it.
            envSEBaseVol[id] = basevol;
        }
        else
        {
            //差し替え            
            if (sysSESources[id].clip == null || sysSESources[id].clip.name != name)
            {
                sysSESources[id].clip = LoadSE(name);
            }

            //再生開始処理
            sysSESources[id].time = 0;      //再生時間をクリア
            sysSESources[id].volume = vol;
            sysSESources[id].pitch = pitch;
            sysSESources[id].loop = isLoop;
            sysSESources[id].Play();

            sysSEBaseVol[id] = basevol;
        }

        //再生時刻記憶
        SetSEPlayTime(type, id);
    }

    //限界個数以上で再生されているか
    /// <summary>
    /// 指定SEの再生上限チェック(消す対象のInIDを返す/消さない場合は-1)
    /// </summary>
    private int GetPlayingSESameID(string name, int limitNum, SoundReplaceMode limitMode, SoundPlayType type)
    {
        // Counts the busy slots in the pool that hold this name, using the pre-pause snapshot
        // while paused. Once the count reaches limitNum it returns the slot to replace, or 0 as a
        // refusal marker in Empty mode. Below the limit it returns -1.
        int count = 0;
        int oldEqualSoundInID = -1;
        int updateCount = -1;

        int max = GetMaxSE(type);
        for (int i = 0; max > i; i++)
        {
            AudioSource source = GetSEAudioSource(type, i);

            if ((!IsPauseSE() && source.isPlaying) || (IsPauseSE() && IsPlayingBeforePause(i, type)))
            {
                if (source.clip.name == name)
                {
                    switch (limitMode)
                    {
                        //新しいのに差し替える場合は現存最古
                        case SoundReplaceMode.OverrideLatest:
                            // OverrideLatest keeps the match with the smallest playback position
                            // in samples and OverrideOld keeps the largest. For example, with
                            // positions 1000 and 5000, Latest picks the 1000 slot and Old picks
                            // the 5000 slot.
                            if (oldEqualSoundInID == -1 || updateCount > source.timeSamples)  //時間でもよいかも
                            {
                                if (D2) Logger.Log("[AM] Find Older: <" + count + "> " + name);
                                oldEqualSoundInID = i;
                                updateCount = source.timeSamples;
                            }
                            break;

                        //古いのに差し替える場合は現存保新
                        case SoundReplaceMode.OverrideOld:
                            if (oldEqualSoundInID == -1 || updateCount < source.timeSamples)  //時間でもよいかも
                            {
                                if (D2) Logger.Log("[AM] Find Newer: <" + count + "> " + name);
                                oldEqualSoundInID = i;
                                updateCount = source.timeSamples;
                            }
                            break;
                    }
                    // Every match is counted, even when the limit mode is neither override, so
                    // Empty mode reaches the limit test too.
                    count++;
                }
            }
        }

        if (D2) Logger.Log("[AM] Found <" + name + "> count : " + count);

        //上限以上だったら
        if (count >= limitNum)
        {
            if (limitMode == SoundReplaceMode.Empty)
                return 0;  //増えないので終了
            else
                return oldEqualSoundInID;   //入れ替える
        }

        return -1;
    }

    /// <summary>
    /// 空いてる再生slotを探す
    /// </summary>
    private int GetEmptySESoundSourceId(string name, int priority, SoundReplaceOrder replaceOrder, SoundPlayType type)
    {
        // Returns the first idle slot immediately. Otherwise it picks among busy slots whose clip
        // has lower priority, or equal priority when isFirstPlayPrioritize is false, and returns
        // -1 if none qualifies.
        int targetId = -1;
        int loadingPriority;

        // The starting 0 is never compared, because the targetId == -1 test takes the first
        // candidate.
        float updateCount = 0;

        int max = GetMaxSE(type);
        for (int i = 0; max > i; i++)
        {
            AudioSource source = GetSEAudioSource(type, i);
            //もし未再生なら
            //timeSamplesをなくしたので、timeで制御してみる
            bool isPlayingBeforePause = IsPlayingBeforePause(i, type);
            float playTime = GetSEPlayTime(type, i);
            if ((!IsPauseSE() && !source.isPlaying) || (IsPauseSE() && !isPlayingBeforePause))
            {
                return i;
            }

            // The slot is busy here, so it has a clip, and its priority is looked up by the clip
            // name that LoadSE assigned.
            loadingPriority = AudioDataBase.GetPriority(source.clip.name);
            if (D2) Logger.Log("[AM] [" + source.name + "]PlayingPri: " + priority + " LoadingPri: " + loadingPriority);

            //優先度以下の音は無視
            if (priority > loadingPriority || (!isFirstPlayPrioritize && priority == loadingPriority))
            {
                switch (replaceOrder)
                {
                    //古い音を上書きする場合
                    case SoundReplaceOrder.Latest:
                        // Latest keeps the candidate with the largest play stamp and Old keeps the
                        // smallest. For example, with stamps 3.0 and 7.5, Latest takes the 7.5
                        // slot and Old takes the 3.0 slot.
                        if (targetId == -1 || updateCount < playTime)
                        {
                            if (D2) Logger.Log("[AM] Next Update Target Newer Sound");
                            targetId = i;
                            updateCount = playTime;
                        }
                        break;

                    //新しい音を上書きする場合
                    case SoundReplaceOrder.Old:
                        if (targetId == -1 || updateCount > playTime)
                        {
                            if (D2) Logger.Log("[AM] Next Update Target Older Sound");
                            targetId = i;
                            updateCount = playTime;
                        }
                        break;
                }
            }
            else
            {
                if (D) Logger.Log("[AM] Currently Lower priority then loading <" + source.name + ">");
            }
        }

        return targetId;
    }

    /// <summary>
    /// SEのロード
    /// </summary>
    private AudioClip LoadSE(string name)
    {
        // Returns the cached clip for the name, or loads seDir + name from Resources, renames the
        // clip and caches it. A missing asset throws, so the exception leaves SetPlaySE with the
        // slot already stopped.
        AudioClip clip;

        //キャッシュにあるか？
        if (cacheClips.Contains(name))
        {
            clip = cacheClips[name] as AudioClip;
            if (D) Logger.Log("[AM] Play cached: " + name);
        }
        else
        {
            // 変更があれば、読み込みCHECK
            string path = seDir + name;
            if (D) Logger.Log("[AM] [SE:" + name + "] Load. Path:" + path);

            clip = (AudioClip)Resources.Load(path);

            if (clip == null)
            {
                if (D) Logger.Log("[AM] [SE:" + name + "] Not found. Path:" + path);
                throw new Exception("AudioClip is null");
            }
            // Renaming makes clip.name equal the requested name even when it contains a subfolder,
            // so the name checks elsewhere in this class match.
            clip.name = name;

            //新規登録
            cacheClips.Add(name, clip);    //キャッシュに追加
            if (D) Logger.Log("[AM] Play Loaded: " + name);
        }

        return clip;
    }

    //id,型毎の
    AudioSource GetSEAudioSource(SoundPlayType type, int i)
    {
        // Any type other than Enviroment maps to the system pool. The same holds for the other
        // per-type helpers below.
        if (type == SoundPlayType.Enviroment)
            return envSESources[i];
        else
            return sysSESources[i];
    }

    float GetSEPlayTime(SoundPlayType type, int i)
    {
        if (type == SoundPlayType.Enviroment)
            return envSEPlayTime[i];
        else
            return sysSEPlayTime[i];
    }

    void SetSEPlayTime(SoundPlayType type, int i)
    {
        if (type == SoundPlayType.Enviroment)
            envSEPlayTime[i] = Time.realtimeSinceStartup;
        else
            sysSEPlayTime[i] = Time.realtimeSinceStartup;
    }

    int GetMaxSE(SoundPlayType type)
    {
        if (type == SoundPlayType.Enviroment)
            return maxEnvSE;
        else
            return maxSysSE;
    }

    private bool IsPlayingBeforePause(int id, SoundPlayType type)
    {
        if (type == SoundPlayType.Enviroment)
            return isEnvSEPlayingBeforePause[id];
        else
            return isSysSEPlayingBeforePause[id];
    }

    /// <summary>
    /// Unity reports a paused source as not playing, so this returns false for slots that are
    /// paused.
    /// </summary>
    public bool IsPlayingSE(int id, SoundPlayType type)
    {
        if (type == SoundPlayType.Enviroment)
            return envSESources[id].isPlaying;
        else
            return sysSESources[id].isPlaying;
    }

    public string GetNameSE(int id, SoundPlayType type)
    {
        AudioSource source = GetSEAudioSource(type, id);
        // Returns an empty string for a slot that never held a clip. After a stop, the last clip
        // name is still returned.
        return source.clip == null ? string.Empty : source.clip.name;
    }

    public SoundPlayType GetTypeSE(string name)
    {
        return AudioDataBase.GetPlayType(name);
    }

    #region ポーズ

    /// <summary>
    /// Neither pause flag is cleared here, so a later OnResumeBGM still runs its resume path.
    /// </summary>
    public void OnStopBGM()
    {
        introAudioSource.Stop();
        bgmAudioSource.Stop();
    }

    public void OnPauseBGM()
    {
        // The intro is flagged only if it is currently sounding, which tells OnResumeBGM whether
        // the loop's schedule must be rebuilt.
        if (IsPlayingIntro())
        {
            boolPauseIntro = true;
            introAudioSource.Pause();
        }

        bgmAudioSource.Pause();
        boolPauseBGM = true;
    }

    public void OnResumeBGM()
    {
        if (!IsPauseBGM())
            return;

        if (boolPauseIntro)
        {
            introAudioSource.UnPause();
            bgmAudioSource.Stop();
            // The loop is scheduled for when the intro's remaining part ends. For example, with a
            // 10 s intro paused at 4 s, the loop starts 6 s after resume. The earlier schedule is
            // discarded by Stop because it was based on the pre-pause clock.
            bgmAudioSource.PlayScheduled(AudioSettings.dspTime - introAudioSource.time +
                ((float)introAudioSource.clip.samples / introAudioSource.clip.frequency));
        }
        else
        {
            bgmAudioSource.UnPause();
        }

        boolPauseIntro = false;
        boolPauseBGM = false;
    }

    public void OnPauseSE()
    {
        // Records every slot's state before pausing, so OnResumeSE and the slot searches know
        // which slots were sounding.
        for (int i = 0; maxEnvSE > i; i++)
        {
            isEnvSEPlayingBeforePause[i] = envSESources[i].isPlaying;
            if (envSESources[i].isPlaying)
            {
                envSESources[i].Pause();
            }
        }

        for (int i = 0; maxSysSE > i; i++)
        {
            isSysSEPlayingBeforePause[i] = sysSESources[i].isPlaying;
            if (sysSESources[i].isPlaying)
            {
                sysSESources[i].Pause();
            }
        }

        boolPauseSE = true;
    }

    public void OnResumeSE()
    {
        if (!IsPauseSE())
            return;

        // Only slots recorded as sounding are unpaused. Slots that were already idle stay idle.
        for (int i = 0; maxEnvSE > i; i++)
        {
            if (isEnvSEPlayingBeforePause[i])
            {
                envSESources[i].UnPause();
            }
        }

        for (int i = 0; maxSysSE > i; i++)
        {
            if (isSysSEPlayingBeforePause[i])
            {
                sysSESources[i].UnPause();
            }
        }

        boolPauseSE = false;
    }
    #endregion

    #region ストップ
    /// <summary>
    /// 全SEのストップ
    /// </summary>
    [Obsolete("代わりに 'OnStopAllSE()' を使用します。")]
    public void OnStopSE()
    {
        OnStopAllSE();
    }

    public void OnStopAllSE()
    {
        OnStopAllEnvSE();
        OnStopAllSysSE();

    }

    /// <summary>
    /// 環境音SEの全ストップ
    /// </summary>
    public void OnStopAllEnvSE()
    {
        // The null check lets InitSE call this during the first Awake, before any pool exists.
        if (envSESources != null)
        {
            for (int i = 0; maxEnvSE > i; i++)
            {
                if (envSESources[i].isPlaying)
                    envSESources[i].Stop();
            }
        }
    }

    /// <summary>
    /// システムSEの全ストップ
    /// </summary>
    public void OnStopAllSysSE()
    {
        if (sysSESources != null)
        {
            for (int i = 0; maxSysSE > i; i++)
            {
                if (sysSESources[i].isPlaying)
                    sysSESources[i].Stop();
            }
        }
    }

    /// <summary>
    /// SEのストップ
    /// </summary>
    private void OnStopSE(SoundPlayType type, int id)
    {
        // Used by SetPlaySE to stop the target slot before restarting it.
        if (type == SoundPlayType.Enviroment)
            envSESources[id].Stop();
        else
            sysSESources[id].Stop();
    }

    /// <summary>
    /// SEのストップ
    /// </summary>
    public void OnStopSE(string name)
    {
        //環境SE
        for (int i = 0; maxEnvSE > i; i++)
        {
            // Searches both pools for playing slots with this name. Paused slots report not
            // playing and are left untouched.
            if (envSESources[i].isPlaying && envSESources[i].clip.name == name)
            {
                envSESources[i].Stop();
            }
        }

        //システムSE
        for (int i = 0; maxSysSE > i; i++)
        {
            if (sysSESources[i].isPlaying && sysSESources[i].clip.name == name)
            {
                sysSESources[i].Stop();
            }
        }
    }

    #endregion

    #endregion

    #region 各種ボリューム操作 等のソース操作関係

    public bool IsPlayingIntro()
    {
        return introAudioSource.isPlaying;
    }

    public bool IsPauseBGM()
    {
        return boolPauseBGM;
    }

    public bool IsPauseSE()
    {
        return boolPauseSE;
    }

    /// <summary>
    /// BGMのミュート切替
    /// </summary>
    public void SetMuteBGM(bool isMute)
    {
        introAudioSource.mute = isMute;
        bgmAudioSource.mute = isMute;
    }

    /// <summary>
    /// SEのミュート
    /// </summary>
    public void SetMuteSE(bool isMute)
    {
        for (int i = 0; maxEnvSE > i; i++)
        {
            envSESources[i].mute = isMute;
        }

        for (int i = 0; maxSysSE > i; i++)
        {
            sysSESources[i].mute = isMute;
        }

    }

    public void SetVolumeBGM(float vol = 1)
    {
        // vol is expected to be the config BGM volume. For example, 0.5 × base 0.8 × rate 1 = 0.4.
        // Only the loop source changes, and the intro keeps its volume.
        bgmAudioSource.volume = vol * baseBgmVol * bgmFadeRate;
    }

    public void SetVolumeSE(float vol = 1)
    {
        for (int i = 0; maxEnvSE > i; i++)
        {
            // The SE fade rates are not applied here, so calling this during an SE fade resets
            // slots to their unfaded level.
            envSESources[i].volume = vol * envSEBaseVol[i];
        }

        for (int i = 0; maxSysSE > i; i++)
        {
            sysSESources[i].volume = vol * sysSEBaseVol[i];
        }
    }

    public void SetPitchSE(int id, SoundPlayType type, float pitch)
    {
        switch (type)
        {
            // Types other than these two cases are ignored.
            case SoundPlayType.Enviroment: envSESources[id].pitch = pitch; break;
            case SoundPlayType.System: sysSESources[id].pitch = pitch; break;
        }
    }

    public void SetPitchSE(string name, float pitch)
    {
        // The pool is chosen from the database type for the name, and only slots currently playing
        // that name are changed.
        switch (AudioDataBase.GetPlayType(name))
        {
            case SoundPlayType.Enviroment:
                for (int i = 0; maxEnvSE > i; i++)
                {
                    if (envSESources[i].isPlaying && envSESources[i].clip.name == name) envSESources[i].pitch = pitch;
                }
                break;
            case SoundPlayType.System:
                for (int i = 0; maxSysSE > i; i++)
                {
                    if (sysSESources[i].isPlaying && sysSESources[i].clip.name == name) sysSESources[i].pitch = pitch;
                }
                break;
        }
    }

    public void SetPitchAllEnvSE(float pitch)
    {
        for (int i = 0; maxEnvSE > i; i++)
        {
            envSESources[i].pitch = pitch;
        }
    }

    public void SetPitchAllSysSE(float pitch)
    {
        for (int i = 0; maxSysSE > i; i++)
        {
            sysSESources[i].pitch = pitch;
        }
    }


    /// <summary>
    /// SE最大数を変更してリフレッシュ
    /// </summary>
    public void ChangeMaxSE(int envSE, int sysSE)
    {
        //変更が無ければ何もしない
        if (maxEnvSE == envSE && maxSysSE == sysSE)
            return;

        // Rebuilding loses every loaded clip, base volume, play stamp and pause snapshot in the
        // pools.
        InitSE(envSE, sysSE);
    }

    private void InitSE(int envSE, int sysSE)
    {
        // On later rebuilds all SEs are stopped and the old source components destroyed. The env
        // array's null test also covers the sys array, since both are created together.
        OnStopAllSE();
        if (envSESources != null)
        {
            foreach (AudioSource source in envSESources) Destroy(source);
            foreach (AudioSource source in sysSESources) Destroy(source);
        }

        // The fields are updated before the loops because the loops and every other SE method use
        // them as the bound.
        maxEnvSE = envSE;
        maxSysSE = sysSE;

        envSESources = new AudioSource[envSE];
        sysSESources = new AudioSource[sysSE];
        //ソース生成

        for (int i = 0; maxEnvSE > i; i++)
        {
            envSESources[i] = gameObject.AddComponent<AudioSource>();
            envSESources[i].playOnAwake = false;                //起動時再生はしない
            // This is only the default. SetPlaySE sets loop on every play.
            envSESources[i].loop = false;         // ループしない(環境音判定用)
        }

        for (int i = 0; maxSysSE > i; i++)
        {
            sysSESources[i] = gameObject.AddComponent<AudioSource>();
            sysSESources[i].playOnAwake = false;                //起動時再生はしない
            sysSESources[i].loop = false;         // ループしない(環境音判定用)
        }

        envSEPlayTime = new float[envSE];         // SE再生された時間（優先判定用）
        sysSEPlayTime = new float[sysSE];         // SE再生された時間（優先判定用）

        envSEBaseVol = new float[envSE];
        sysSEBaseVol = new float[sysSE];

        isEnvSEPlayingBeforePause = new bool[envSE];       //ポーズ前に鳴っていたか
        isSysSEPlayingBeforePause = new bool[sysSE];       //ポーズ前に鳴っていたか
    }

    #endregion

    /// <summary>
    /// 設定(外部保存ファイル)からボリューム設定する
    /// </summary>
    public void LoadConfig()
    {
        // Pushes the saved mute and volume settings from SystemConfig onto the existing sources,
        // so already-playing sounds take them at once.
        if (V) Logger.Log("[AM] OnLoadConfig");

        SetMuteBGM(SystemConfig.IsMuteBGM());
        SetMuteSE(SystemConfig.IsMuteSE());
        SetVolumeBGM(SystemConfig.GetVolumeBGM());
        SetVolumeSE(SystemConfig.GetVolumeSE());

        if (V) Logger.Log("[AM] End Config");
    }

    /// <summary>
    /// データベースの再読み込み
    /// </summary>
    private void ReloadDataBase()
    {
        if (D) Logger.Log("[AM] Reload DB");

        // Re-reads Instance's CSV, which a copy with isOverride has just replaced.
        AudioDataBase.Init(Instance.csvTextAsset);
    }

    /// <summary>
    /// BGMの再生時間を取得する（ループ時に0）
    /// </summary>
    public float GetBGMTime()
    {
        // Reads the loop source only, so time spent in an intro is not counted.
        return bgmAudioSource.time;
    }

    /// <summary>
    /// BGMの再生時間を設定する
    /// </summary>
    public void SetBGMTime(float time)
    {
        bgmAudioSource.time = time;
    }


    /// <summary>
    /// BGMの再生サンプル数を取得する（ループ時に0）
    /// </summary>
    public int GetBGMTimeSamples()
    {
        return bgmAudioSource.timeSamples;
    }

    /// <summary>
    /// BGMの再生サンプル数を設定する
    /// </summary>
    public void SetBGMTimeSamples(int timeSamples)
    {
        bgmAudioSource.timeSamples = timeSamples;
    }


    private void OnConfigChanged(bool isChanged)
    {
        // Settings are re-applied only when the callback reports a change.
        if (isChanged)
        {
            Instance.LoadConfig();
        }
    }
}
