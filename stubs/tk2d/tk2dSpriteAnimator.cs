// Stand-in for 2D Toolkit (tk2dSpriteAnimator): plays sprite clips on the simulated clock, showing
// each frame's sprite name on the sprite of the same object, and calls AnimationCompleted when a
// clip that does not loop has run through its frames.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>
    /// The clips this animator can play.
    /// </summary>
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    /// <summary>
    /// The clip that Play() plays.
    /// </summary>
    public int defaultClipId;

    /// <summary>
    /// Called with this animator and the clip when a clip finishes; a clip with no frames (or no
    /// clip at all) finishes as soon as it is played.
    /// </summary>
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    tk2dSpriteAnimationClip currentClip;
    float clipTime;
    bool playing;

    /// <summary>
    /// Plays the default clip from its first frame.
    /// </summary>
    public void Play()
    {
        tk2dSpriteAnimationClip clip = null;
        if (clips != null && defaultClipId >= 0 && defaultClipId < clips.Length)
            clip = clips[defaultClipId];
        Play(clip);
    }

    void Play(tk2dSpriteAnimationClip clip)
    {
        currentClip = clip;
        clipTime = 0f;
        playing = true;
        if (clip == null || clip.Duration <= 0f)
        {
            Finish();
            return;
        }
        ShowFrame(0);
    }

    void Update()
    {
        if (!playing || currentClip == null)
            return;

        clipTime += Time.deltaTime;
        float duration = currentClip.Duration;
        if (clipTime >= duration)
        {
            if (currentClip.loop)
            {
                clipTime %= duration;
            }
            else
            {
                ShowFrame(currentClip.frames.Length - 1);
                Finish();
                return;
            }
        }
        ShowFrame((int)(clipTime * currentClip.fps));
    }

    void ShowFrame(int frame)
    {
        tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
        if (sprite == null)
            return;
        frame = Mathf.Clamp(frame, 0, currentClip.frames.Length - 1);
        string frameSprite = currentClip.frames[frame];
        if (!string.IsNullOrEmpty(frameSprite))
            sprite.spriteName = frameSprite;
    }

    void Finish()
    {
        playing = false;
        if (AnimationCompleted != null)
            AnimationCompleted(this, currentClip);
    }
}
