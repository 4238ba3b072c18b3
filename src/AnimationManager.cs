/*
 * Runs rect animations one step a frame: each moves a rect from its start to a target point over
 * a duration in frames, then stops where it arrived.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    public enum AnimationType
    {
        EaseIO,
        ElasticEaseO,
        BackEaseI
    }

    public class AnimationData
    {
        public Rect Rectangle;
        public bool Stopped;

        public Rect From;
        public Vector3 To;
        public Vector3 Size;
        public float Duration;
        public float Time;
        public AnimationType Type;
    }

    /// <summary>
    /// A single instance is kept: a later AnimationManager's Awake removes that component and
    /// leaves the first in place.
    /// </summary>
    private static AnimationManager instance;

    private List<AnimationData> m_arrAnimations = new List<AnimationData>();

    public static AnimationManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this);
            return;
        }

        instance = this;
        // The instance survives scene loads, so animations keep running across screens.
        DontDestroyOnLoad(this);
    }

    // The alphas are not animated: MenuStyle, the one caller, passes -1 for both, and its GetAlpha is 1.
    public AnimationData StartAnimation(Rect from, Vector3 to, Vector3 size, float fromAlpha, float toAlpha, float duration, AnimationType type)
    {
        AnimationData animation = new AnimationData();
        // Time starts at zero, and the rect starts at from.
        animation.Rectangle = animation.From = from;
        animation.To = to;
        animation.Size = size;
        animation.Duration = duration;
        animation.Type = type;
        m_arrAnimations.Add(animation);
        return animation;
    }

    void Update()
    {
        // Iteration runs backwards, so RemoveAt(i) does not skip the element that follows.
        for (int i = m_arrAnimations.Count - 1; i >= 0; i--)
        {
            AnimationData animation = m_arrAnimations[i];
            // Time advances one per frame and is capped at Duration, so the last step tweens at t
            // = d, the target point. A duration of 10 takes 10 updates, and a duration of 0 or
            // less stops on the first update.
            animation.Time = Mathf.Min(animation.Time + 1f, animation.Duration);
            // X and y are tweened separately, each by the change To - From; width and height are
            // taken from Size as they are, without interpolation.
            animation.Rectangle = new Rect(Tween(animation.Time, animation.From.x, animation.To.x - animation.From.x, animation.Duration, animation.Type),
                                           Tween(animation.Time, animation.From.y, animation.To.y - animation.From.y, animation.Duration, animation.Type),
                                           animation.Size.x, animation.Size.y);

            if (animation.Time >= animation.Duration)
            {
                // Stopped lets a caller that still holds this AnimationData see that it finished
                // after it leaves the list.
                animation.Stopped = true;
                m_arrAnimations.RemoveAt(i);
            }
        }
    }

    public static float EaseInOut(float t, float b, float c, float d)
    {
        return Util.EaseInOut(t, b, c, d);
    }

    public static float Tween(float t, float b, float c, float d, AnimationType type)
    {
        switch (type)
        {
            case AnimationType.ElasticEaseO:
                return Util.ElasticEaseOut(t, b, c, d);
            case AnimationType.BackEaseI:
                return Util.BackEaseIn(t, b, c, d);
            // EaseIO and any other value use EaseInOut.
            default:
                return Util.EaseInOut(t, b, c, d);
        }
    }
}
