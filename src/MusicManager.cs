/*
 * Plays three kinds of sound through separate audio sources on one object: spoken voice for course
 * and tip text, looping background music per skin, and short effects with optional haptics. Voice
 * comes either from a locally packaged clip or from a remote text-to-speech request. That
 * request's base64 reply is written to a .wav file, which GetAudioClip then loads back through a
 * file URL. Each request increments SessionId, and only a reply carrying the current id is played.
 * playingType and the stored board reference decide whose loading indicator, animation and replay
 * button GetAudioClip, Update and rePlayTips switch, while LockAudio holds back playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Networking;
using Debug = Debuger;
using File = System.IO.File;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Selects which board the shared voice source reports to: TIPS uses Sudoku, COURSE uses
    /// Sudoku_Course.
    /// </summary>
    public enum PlayingType
    {
        TIPS,
        COURSE
    }

    /// <summary>
    /// Each voice request sets this before loading starts, and GetAudioClip, Update and rePlayTips
    /// read it later, so a newer request of the other kind redirects UI updates for a clip that is
    /// still loading.
    /// </summary>
    public PlayingType playingType;

    /// <summary>
    /// Assigned in Awake without a duplicate check, so the last MusicManager to wake is the one
    /// reached through this field.
    /// </summary>
    public static MusicManager instance;
    /// <summary>
    /// Voice source is the AudioSource already on this object; effects and background each get
    /// their own added source, so neither cuts off speech.
    /// </summary>
    AudioSource Audio;
    private AudioSource AudioEffect;
    private AudioSource AudioBG;
    /// <summary>
    /// Counter sent with each synthesis request and compared with the id echoed in the reply; it is
    /// incremented before every request, so only the newest reply can match.
    /// </summary>
    public int SessionId;
    /// <summary>
    /// Background clips cached by skin name so each bundle clip is loaded only once.
    /// </summary>
    private Dictionary<string, AudioClip> BGList = new Dictionary<string, AudioClip>();
    /// <summary>
    /// While true, loaded voice clips are still assigned to Audio but Play is skipped; StopLock
    /// sets it and unlock clears it.
    /// </summary>
    public bool LockAudio = false;
    private Sudoku_Checkerboard_Course Sudoku_Course;
    private Sudoku_Checkerboard Sudoku;
    /// <summary>
    /// True from the moment voice playback starts until Update sees Audio stop, at which point the
    /// replay button is shown.
    /// </summary>
    private bool TipsPlaying;
    void Awake()
    {
        instance = this;
        Audio = GetComponent<AudioSource>();
        AudioEffect = gameObject.AddComponent<AudioSource>();
        AudioBG = gameObject.AddComponent<AudioSource>();
        // Background plays at a quarter of full volume and loops until stopBG.
        AudioBG.volume = 0.25f;
        AudioBG.loop = true;
    }

    /// <summary>
    /// 播放图纸介绍语音，文件在AppData文件夹中
    /// </summary>
    /// <param name="flieName">音频文件名</param>
    public void PlayTencentVoiceCourse(string flieName, string content, Sudoku_Checkerboard_Course Sudoku_Course)
    {
        // Returns before touching any board UI when AI voice is switched off.
        if (!Global_Data.Instance.isAiVoice)
            return;
        playingType = PlayingType.COURSE;
        this.Sudoku_Course = Sudoku_Course;
        AudioClip audioClip = ResourcesMgr.GetInstance().getMusicByName(flieName);
        // A clip found by name in ResourcesMgr plays at once without any request; otherwise the
        // text is synthesized.
        if (audioClip != null)//如果查到了音频，说明是本地文件
        {
            Debug.Log(flieName);
            Audio.clip = audioClip;
            Audio.time = 0;
            if (!LockAudio)
            {
                TipsPlaying = true;
                Audio.Play();
                Sudoku_Course.voice_loading.gameObject.SetActive(false);
                Sudoku_Course.voiceAni.gameObject.SetActive(true);
            }
        }
        else//如果没有查到音频，说明是AI语音
        {
            Debug.Log("没有找到：" + flieName);
            Debug.Log("文字：" + content);
            // Before synthesis, two characters and the digit 2 are replaced with other characters;
            // unlike the tips text, other digits are left as they are.
            content = content.Replace("行", "杭");
            content = content.Replace("2", "二");
            content = content.Replace("数", "树");
            string fliePath = "";
            string coder;
            // Both branches give a .wav name and the wav codec; only the folder differs. On iOS
            // and Android a file name "c1" becomes persistentDataPath + "/c1.wav", and elsewhere
            // it goes under streamingAssetsPath.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                flieName += ".wav";
                fliePath = Application.persistentDataPath;
                coder = "wav";
            }
            else
            {
                flieName += ".wav";
                fliePath = Application.streamingAssetsPath;
                coder = "wav";
            }

            string allPath = fliePath + "/" + flieName;
            // An existing file counts as a cache hit and is loaded directly, so each course file
            // name is synthesized at most once per folder.
            if (!File.Exists(allPath))
            {
                SessionId++;
                var parameters = new Dictionary<string, object>();
                parameters.Add("Product", "tts");
                parameters.Add("Action", "TextToVoice");
                parameters.Add("Version", "2019-08-23");
                parameters.Add("Region", "ap-guangzhou");
                parameters.Add("SecretId", "YOUR_SECRET_ID");
                parameters.Add("SecretKey", "YOUR_SECRET_KEY");
                // The request body carries the current SessionId so the reply can be matched
                // against it in the callback.
                parameters.Add("JsonData", "{\"Text\":\"" + content + "\",\"SessionId\":\"" + SessionId + "\",\"ModelType\":1,\"Volume\":10,\"VoiceType\":5,\"Codec\":\"" + coder + "\"}"); //用户基本信息查询
                Soduko.Service.VoiceService.GetVoice(this,parameters, delegate(object obj)
                {
                    JsonData json = (JsonData) obj;
                    string Audio = json["body"]["Response"]["Audio"].ToString();
                    // Only a reply whose SessionId equals the current counter is saved and played.
                    // For example, if request 4 is still pending when request 5 is sent, the reply
                    // to 4 is logged as stale and no file is written.
                    if (SessionId.ToString() == json["body"]["Response"]["SessionId"].ToString())
                    {
                        Base64ToFile(Audio, allPath);
                        StartCoroutine(GetAudioClip(allPath));
                    }
                    else
                    {
                        Debug.Log("过期音频");
                    }
                });
            }
            else
            {
                StartCoroutine(GetAudioClip(allPath));
            }
        }
    }

    /// <summary>
    /// 播放线索文字，文件在AppData文件夹中
    /// </summary>
    public void PlayTencentVoiceTips(string content, Sudoku_Checkerboard Sudoku)
    {
        if (!Global_Data.Instance.isAiVoice)
            return;
        playingType = PlayingType.TIPS;
        this.Sudoku = Sudoku;
        // Clears the playing flag and shows the loading indicator, hiding the animation and replay
        // button until GetAudioClip starts playback.
        TipsPlaying = false;
        Sudoku.voice_loading.gameObject.SetActive(true);
        Sudoku.voiceAni.gameObject.SetActive(false);
        Sudoku.voice_button.gameObject.SetActive(false);

        // Replaces the digits 1 to 9 with Chinese numeral characters and swaps two other
        // characters before synthesis.
        content = content.Replace("行", "杭");
        content = content.Replace("1", "一");
        content = content.Replace("2", "二");
        content = content.Replace("3", "三");
        content = content.Replace("4", "四");
        content = content.Replace("5", "五");
        content = content.Replace("6", "六");
        content = content.Replace("7", "七");
        content = content.Replace("8", "八");
        content = content.Replace("9", "九");
        content = content.Replace("数", "树");
        string flieName = "";
        string fliePath = "";
        string coder;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Tip audio is named after the board's bufferIndex, so bufferIndex 3 gives tips3.wav.
            flieName = "tips" + Sudoku.bufferIndex + ".wav";
            fliePath = Application.persistentDataPath;
            coder = "wav";
        }
        else
        {
            flieName = "tips" + Sudoku.bufferIndex + ".wav";
            fliePath = Application.streamingAssetsPath;
            coder = "wav";
        }

        string allPath = fliePath + "/" + flieName;
        // An older file for this index is deleted, so PlayTencentVoiceTipsUp cannot pick up audio
        // made from earlier text while the new request is pending.
        if (File.Exists(allPath))
        {
            File.Delete(allPath);
        }

        {
            SessionId++;
            var parameters = new Dictionary<string, object>();
            parameters.Add("Product", "tts");
            parameters.Add("Action", "TextToVoice");
            parameters.Add("Version", "2019-08-23");
            parameters.Add("Region", "ap-guangzhou");
            parameters.Add("SecretId", "YOUR_SECRET_ID");
            parameters.Add("SecretKey", "YOUR_SECRET_KEY");
            parameters.Add("JsonData",
                "{\"Text\":\"" + content + "\",\"SessionId\":\"" + SessionId +
                "\",\"ModelType\":1,\"Volume\":10,\"VoiceType\":5,\"Codec\":\"" + coder + "\"}");
            Soduko.Service.VoiceService.GetVoice(this,parameters, delegate(object obj)
            {
                JsonData json = (JsonData) obj;
                string Audio = json["body"]["Response"]["Audio"].ToString();
                // Plays only if the reply is current and the board still expects this index. With
                // isVisual, NowTipsIndex + 1 must equal bufferIndex; otherwise NowTipsIndex itself
                // must. For example, with isVisual, NowTipsIndex 2 and bufferIndex 3 plays, while
                // bufferIndex 4 does not.
                if (SessionId.ToString() == json["body"]["Response"]["SessionId"].ToString() &&
                    ((Sudoku.NowTipsIndex + 1 == Sudoku.bufferIndex && Sudoku.isVisual) ||
                     (Sudoku.NowTipsIndex == Sudoku.bufferIndex && !Sudoku.isVisual)))
                {
                    Base64ToFile(Audio, allPath);
                    StartCoroutine(GetAudioClip(allPath));
                }
                else
                {
                    // An out-of-step reply is still saved to its tips file, so
                    // PlayTencentVoiceTipsUp can later play it without a new request.
                    Base64ToFile(Audio, allPath);
                    Debug.Log("过期音频");
                }
            });
        }
    }


    /// <summary>
    /// 播放自动写入音频
    /// </summary>
    public void PlayTencentVoiceTipsUp(Sudoku_Checkerboard Sudoku)
    {
        if (!Global_Data.Instance.isAiVoice)
            return;
        playingType = PlayingType.TIPS;
        this.Sudoku = Sudoku;
        TipsPlaying = false;
        Sudoku.voice_loading.gameObject.SetActive(true);
        Sudoku.voiceAni.gameObject.SetActive(false);
        Sudoku.voice_button.gameObject.SetActive(false);
        string allPath = "";
        // Picks the file PlayTencentVoiceTips writes: index NowTipsIndex + 1 when isVisual,
        // NowTipsIndex otherwise, in the platform's folder.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Sudoku.isVisual)
            {
                allPath = Application.persistentDataPath + "/tips" + (Sudoku.NowTipsIndex + 1) + ".wav";
            }
            else
            {
                allPath = Application.persistentDataPath + "/tips" + Sudoku.NowTipsIndex + ".wav";
            }
        }
        else
        {
            if (Sudoku.isVisual)
            {
                allPath = Application.streamingAssetsPath + "/tips" + (Sudoku.NowTipsIndex + 1) + ".wav";
            }
            else
            {
                allPath = Application.streamingAssetsPath + "/tips" + Sudoku.NowTipsIndex + ".wav";
            }
        }
        // If that file does not exist yet, all three voice indicators are hidden and nothing
        // plays.
        if (File.Exists(allPath))
        {
            StartCoroutine(GetAudioClip(allPath));
        }
        else
        {
            Sudoku.voice_loading.gameObject.SetActive(false);
            Sudoku.voiceAni.gameObject.SetActive(false);
            Sudoku.voice_button.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 停止当前语音
    /// </summary>
    public void StopVoice()
    {
        Audio.Stop();
    }

    /// <summary>
    /// 加锁，禁止播放语音
    /// </summary>
    public void StopLock()
    {
        // Stops the voice and blocks playback of clips loaded afterwards until unlock is called;
        // background and effects are not affected.
        Audio.Stop();
        LockAudio = true;
    }

    /// <summary>
    /// 解锁，允许播放语音
    /// </summary>
    public void unlock()
    {
        LockAudio = false;
    }

    /// <summary>
    /// 播放背景乐，背景乐会循环
    /// </summary>
    public void playBG(string skinNmae, string musicName)
    {
        // Skips playback when background music is disabled or SkinType is 0.
        if (!Global_Data.Instance.isBGM || Global_Data.Instance.SkinType == 0)
        {
            return;
        }
        // A cached clip restarts from the beginning; otherwise the clip is loaded from the bundle
        // named by skinNmae and cached in the callback.
        if (BGList.ContainsKey(skinNmae))
        {
            AudioBG.Stop();
            AudioBG.clip = BGList[skinNmae];
            AudioBG.time = 0;
            AudioBG.Play();
        }
        else
        {
            StartCoroutine(Singleton<BundleManager>.Instance.GetObjectFromBundle<AudioClip>(skinNmae, musicName,
                delegate(AudioClip ac)
                {
                    AudioBG.Stop();
                    AudioBG.clip = ac;
                    AudioBG.time = 0;
                    AudioBG.Play();
                    BGList.Add(skinNmae, ac);
                }));
        }
    }

    /// <summary>
    /// 停止播放背景乐
    /// </summary>
    public void stopBG()
    {
        AudioBG.Stop();
    }

    /// <summary>
    /// 播放游戏音效
    /// </summary>
    public void playEffect(string flieName)
    {
        // Haptics are chosen by substring of the effect name. The "no" branch runs only when none
        // of the earlier substrings match, so a name containing both "touch" and "no" gets a heavy
        // impact. Exceptions from the vibration call are logged so that sound still plays.
        if (Global_Data.Instance.isTouchVibration)
        {
            try
            {
                if (flieName.Contains("touch") || flieName.Contains("clear") || flieName.Contains("back") ||
                    flieName.Contains("ai") || flieName.Contains("yes") || flieName.Contains("pen"))
                {
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                }
                else if (flieName.Contains("no"))
                {
                    MMVibrationManager.Haptic(HapticTypes.Failure);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        // Sound is controlled separately from vibration by isAcoustics.
        if (!Global_Data.Instance.isAcoustics)
            return;
        // A "yes" effect does not interrupt an effect that is already playing; any other effect
        // stops the current one and starts from the beginning.
        if (flieName.Contains("yes") && AudioEffect.isPlaying)
        {
            return;
        }
        else
        {
            AudioClip audioClip = ResourcesMgr.GetInstance().getMusicByName(flieName);
            if (audioClip != null)
            {
                AudioEffect.Stop();
                AudioEffect.clip = audioClip;
                AudioEffect.time = 0;
                AudioEffect.Play();
            }
        }
    }

    /// <summary>
    /// Decodes the base64 text and writes it with FileMode.Create, overwriting any existing file.
    /// Decode and write errors are caught and ignored, so callers go on to load the path whether or
    /// not a file was written.
    /// </summary>
    public void Base64ToFile(string source, string filePath)
    {
        try
        {
            byte[] bt = Convert.FromBase64String(source);
            using (
                System.IO.FileStream fs =
                    new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                fs.Write(bt, 0, bt.Length);
                fs.Flush();
                fs.Close();
                Debug.Log("保存" + filePath);
            }
        }
        catch (Exception)
        {
        }
    }

    private IEnumerator GetAudioClip(string allPath)
    {
        Debug.Log(allPath);
        // Both branches choose WAV; the mobile branch only adds a log line.
        AudioType type;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            type = AudioType.WAV;
            Debug.Log("手机" + Application.platform);
        }
        else
        {
            type = AudioType.WAV;
        }
        // Loads the saved file through a file URL so that Unity decodes it into an AudioClip.
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip("file://" + allPath, type))
        {
            yield return uwr.SendWebRequest();
            // On a network error the coroutine logs and ends, leaving the loading indicator shown.
            if (uwr.isNetworkError)
            {
                uwr.Dispose();
                Debug.LogError("file://" + allPath + "  获取错误" + uwr.error);
                yield break;
            }

            if (uwr.isDone)
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(uwr);

                // The previous voice clip is stopped and destroyed before it is replaced, so
                // repeated synthesis does not keep old clips alive.
                if (Audio.clip != null)
                {
                    Audio.Stop();
                    Destroy(Audio.clip);
                }

                Audio.clip = clip;
                Audio.time = 0;
                // When locked, the new clip stays assigned but is not played and the indicators
                // stay as they are; rePlayTips can still start it later.
                if (!LockAudio)
                {
                    if (playingType == PlayingType.TIPS)
                    {
                        if (Sudoku != null)
                        {
                            TipsPlaying = true;
                            Audio.Play();
                            Sudoku.voice_loading.gameObject.SetActive(false);
                            Sudoku.voiceAni.gameObject.SetActive(true);
                        }
                    }
                    else if (playingType == PlayingType.COURSE)
                    {
                        if (Sudoku_Course != null)
                        {
                            TipsPlaying = true;
                            Audio.Play();
                            Sudoku_Course.voice_loading.gameObject.SetActive(false);
                            Sudoku_Course.voiceAni.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    void Update()
    {
        // Polls every frame. Once a started voice clip finishes or is stopped, the flag clears and
        // the board chosen by playingType swaps its animation for the replay button.
        if (TipsPlaying)
        {
            if (!Audio.isPlaying)
            {
                TipsPlaying = false;
                if (playingType == PlayingType.TIPS)
                {
                    if (Sudoku != null)
                    {
                        Sudoku.voiceAni.gameObject.SetActive(false);
                        Sudoku.voice_button.gameObject.SetActive(true);
                    }
                }
                else if (playingType == PlayingType.COURSE)
                {
                    if (Sudoku_Course != null)
                    {
                        Sudoku_Course.voiceAni.gameObject.SetActive(false);
                        Sudoku_Course.voice_button.gameObject.SetActive(true);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Plays the clip Audio currently holds again, hides the replay button and sets TipsPlaying so
    /// Update restores the button when playback ends.
    /// </summary>
    public void rePlayTips()
    {
        if (playingType == PlayingType.TIPS) 
        {
            if (Sudoku != null)
            {
                TipsPlaying = true;
                Audio.Play();
                Sudoku.voice_button.gameObject.SetActive(false);
                Sudoku.voiceAni.gameObject.SetActive(true);
            }
        }
        else if (playingType == PlayingType.COURSE)
        {
            if (Sudoku_Course != null)
            {
                TipsPlaying = true;
                Audio.Play();
                Sudoku_Course.voice_button.gameObject.SetActive(false);
                Sudoku_Course.voiceAni.gameObject.SetActive(true);
            }
        }
    }

}
