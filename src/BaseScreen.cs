/*
 * Base of every screen. Awake registers the screen with ScreenManager under the name of the scene
 * that is loading. A screen without animation runs the AnimateOut callback at once.
 */
using UnityEngine;

public class BaseScreen : MonoBehaviour
{
    public delegate void ButtonCallback();

    public GameObject Background;

    protected string m_strLabel = string.Empty;
    protected string m_strBackName = string.Empty;
    protected bool m_bInGame = false;

    private string m_strName;

    public virtual void Awake()
    {
        m_strName = Application.loadedLevelName;
        ScreenManager.GetInstance().RegisterScreen(this);
    }

    public virtual void AnimateIn(ButtonCallback cbAnimateIn)
    {
        if (cbAnimateIn != null)
            cbAnimateIn();
    }

    public virtual void AnimateOut(ButtonCallback cbAnimateOut)
    {
        if (cbAnimateOut != null)
            cbAnimateOut();
    }

    public virtual void HandleSwipe(ScreenManager.SwipeDirection direction)
    {
    }

    public string GetName()
    {
        return m_strName;
    }

    public string GetLabel()
    {
        return m_strLabel;
    }

    public string GetBackName()
    {
        return m_strBackName;
    }

    public bool InGame()
    {
        return m_bInGame;
    }

    public bool IsSkippable()
    {
        return false;
    }

    public float GetSwipeSensitivity()
    {
        return 10f;
    }
}
