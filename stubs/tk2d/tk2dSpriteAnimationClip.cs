// Stand-in for 2D Toolkit (tk2dSpriteAnimationClip): a named run of sprite frames played at a
// frame rate, once or looping.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name = string.Empty;

    /// <summary>
    /// The sprite name of each frame, in order.
    /// </summary>
    public string[] frames = new string[0];

    /// <summary>
    /// Frames per second.
    /// </summary>
    public float fps = 30f;

    /// <summary>
    /// A looping clip never completes.
    /// </summary>
    public bool loop;

    /// <summary>
    /// Seconds that one run through the frames takes; 0 when the clip has no frames or no rate.
    /// </summary>
    public float Duration
    {
        get { return frames == null || frames.Length == 0 || fps <= 0f ? 0f : frames.Length / fps; }
    }
}
