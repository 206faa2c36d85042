/*
 * Plays two music layers in lockstep and switches between them with the right mouse button. Start
 * schedules both intros at the same DSP time and both loops right after intro A's length, with
 * layer B muted. ToggleLayer then only swaps the volumes between 1 and 0 and plays switchSFX, so
 * the layers never drift apart.
 */
using UnityEngine;

public class VolumeLayerSwitch : MonoBehaviour
{
    [Header("音乐资源 A")]
    public AudioClip introA;
    public AudioClip loopA;
    [Header("音乐资源 B (时长需与A一致)")]
    public AudioClip introB;
    public AudioClip loopB;
    [Header("切换音效")]
    public AudioClip switchSFX;

    [Header("音源组件 (需要4个)")]
    public AudioSource introSourceA;
    public AudioSource loopSourceA;
    public AudioSource introSourceB;
    public AudioSource loopSourceB;
    
    // 切换音效播放器 (可以绑在场景某个物体上，或者主相机上)
    public AudioSource sfxSource; 

    private bool isLayerAActive = true;

    void Start()
    {
        // 初始状态：默认姿态 A 开启，姿态 B 静音
        SetVolume(introSourceA, loopSourceA, 1f);
        SetVolume(introSourceB, loopSourceB, 0f);

        // A 0.1 s lead gives the audio system time to start all sources on the same sample.
        double startTime = AudioSettings.dspTime + 0.1;
        // Intro length in seconds is samples divided by rate, so 441000 samples at 44100 Hz is 10
        // s; layer B reuses this value, so introB must be as long as introA.
        double introDuration = (double)introA.samples / introA.frequency;

        // --- A 通道 ---
        introSourceA.clip = introA;
        introSourceA.loop = false;
        introSourceA.PlayScheduled(startTime);

        loopSourceA.clip = loopA;
        loopSourceA.loop = true;
        // Scheduling on the DSP clock rather than waiting for the intro to end keeps the change to
        // the loop seamless.
        loopSourceA.PlayScheduled(startTime + introDuration);

        // --- B 通道 (和A一起齐步走，但音量为0听不到) ---
        introSourceB.clip = introB;
        introSourceB.loop = false;
        introSourceB.PlayScheduled(startTime);

        loopSourceB.clip = loopB;
        loopSourceB.loop = true;
        loopSourceB.PlayScheduled(startTime + introDuration);
    }

    void Update()
    {
        // 检测鼠标右键按下
        if (Input.GetMouseButtonDown(1))
        {
            ToggleLayer();
        }
    }

    void ToggleLayer()
    {
        // 1. 播放切换音效
        if (sfxSource != null && switchSFX != null)
        {
            sfxSource.PlayOneShot(switchSFX);
        }

        // 2. 切换标志位，互换音量
        isLayerAActive = !isLayerAActive;

        // Only the volumes change; both layers keep playing, so switching back resumes at the same
        // musical position.
        if (isLayerAActive)
        {
            SetVolume(introSourceA, loopSourceA, 1f);
            SetVolume(introSourceB, loopSourceB, 0f);
        }
        else
        {
            SetVolume(introSourceA, loopSourceA, 0f);
            SetVolume(introSourceB, loopSourceB, 1f);
        }
    }

    void SetVolume(AudioSource introSrc, AudioSource loopSrc, float vol)
    {
        introSrc.volume = vol;
        loopSrc.volume = vol;
    }
}
