/*
 * An overlay drawn over every screen. Its rects slide by m_fAnimationTarget when it hides and
 * back to their initial offsets when it shows; it stops drawing once it has slid out.
 */
using UnityEngine;

public class BaseOverlay : MonoBehaviour
{
    private const float ANIMATION_STEP = 0.1f;

    protected bool m_bVisible;
    protected float m_fAnimationTarget;

    private bool m_bShown;
    private float m_fHidden = 1f;

    public virtual void Start()
    {
    }

    public virtual void ScreenResized()
    {
    }

    public bool IsVisible()
    {
        return m_bShown;
    }

    public void AnimateIn()
    {
        m_bShown = m_bVisible = true;
    }

    public void AnimateOut()
    {
        m_bShown = false;
    }

    protected void UpdateAnimation(Persistent<Rect>[] rects, float[] initialOffsets)
    {
        m_fHidden = Mathf.Clamp01(m_fHidden + (m_bShown ? -ANIMATION_STEP : ANIMATION_STEP));
        if (!m_bShown && m_fHidden >= 1f)
            m_bVisible = false;

        for (int i = 0; i < rects.Length; i++)
        {
            Rect rect = rects[i].Value;
            rects[i].Value = new Rect(rect.x, initialOffsets[i] + m_fHidden * m_fAnimationTarget, rect.width, rect.height);
        }
    }
}
