// Stand-in for the 2D Toolkit sprite animator: clips are names and frame counts (no art). Playing advances frames
// at the clip's fps, raises AnimationEventTriggered on frames that carry an event and AnimationCompleted at the end.
using System;
using System.Linq;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public bool triggerEvent;
    public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, LoopSection, Once, PingPong, RandomFrame, RandomLoop, Single }
    public string name = "";
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;
    public tk2dSpriteAnimationFrame[] frames = { new tk2dSpriteAnimationFrame() };

    public static tk2dSpriteAnimationClip Create(string name, int frames, WrapMode wrapMode = WrapMode.Once)
    {
        return new tk2dSpriteAnimationClip { name = name, wrapMode = wrapMode, frames = Enumerable.Range(0, frames).Select(i => new tk2dSpriteAnimationFrame()).ToArray() };
    }
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
    public tk2dSpriteAnimationClip GetClipByName(string name) { return clips.FirstOrDefault(c => c.name == name); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool playAutomatically;
    public tk2dSpriteAnimation library;
    public int defaultClipId;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

    tk2dSpriteAnimationClip current;
    bool playing;
    float clipTime;
    int frame;

    public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }
    public tk2dSpriteAnimationClip CurrentClip { get { return current; } }
    public bool Playing { get { return playing; } }
    public int CurrentFrame { get { return frame; } }

    void Start() { if (playAutomatically) Play(); }

    public void Play()
    {
        if (current == null && library != null && library.clips.Length > defaultClipId) current = library.clips[defaultClipId];
        Play(current ?? new tk2dSpriteAnimationClip { name = "default" });
    }

    /// Plays the named clip of the library; a name the library lacks plays a one-frame clip of that name.
    public void Play(string name)
    {
        tk2dSpriteAnimationClip clip = library == null ? null : library.GetClipByName(name);
        Play(clip ?? new tk2dSpriteAnimationClip { name = name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once });
    }

    public void Play(tk2dSpriteAnimationClip clip)
    {
        current = clip;
        playing = true;
        clipTime = 0f;
        SetFrame(0);
    }

    public void Stop() { playing = false; }

    public void SetFrame(int currFrame)
    {
        frame = currFrame;
        if (current != null && frame < current.frames.Length && current.frames[frame].triggerEvent && AnimationEventTriggered != null)
            AnimationEventTriggered(this, current, frame);
    }

    void Update()
    {
        if (!playing || current == null) return;
        clipTime += Time.deltaTime;
        int target = (int)(clipTime * current.fps);
        while (playing && frame < target)
        {
            if (frame + 1 >= current.frames.Length)
            {
                if (current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once || current.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
                {
                    playing = false;
                    if (AnimationCompleted != null) AnimationCompleted(this, current);
                    return;
                }
                // Every wrap mode except Once and Single restarts at frame 0. So PingPong,
                // LoopSection and the random modes all act as plain Loop here, unlike the 2D
                // Toolkit. Any time past the wrap is dropped.
                clipTime = 0f;
                target = 0;
                SetFrame(0);
                return;
            }
            SetFrame(frame + 1);
        }
    }
}
