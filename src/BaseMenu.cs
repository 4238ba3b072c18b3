/*
 * A screen with a column of buttons laid out and animated by MenuStyle. Buttons are kept in the
 * order they are added. A press plays "button", animates the menu out, then runs the callback or
 * loads the button's scene; the menu then comes back in on the same screen.
 */
global using ButtonMode = BaseMenu.BaseButton.ButtonMode;

using System.Collections.Generic;
using UnityEngine;

public class BaseMenu : BaseScreen
{
    public class BaseButton
    {
        public enum ButtonMode
        {
            NormalButton,
            SmallButtonLeft,
            SmallButtonRight
        }

        public int LayoutIndex;
        public ButtonMode Mode;
        public GUIContent Content;
        public bool Inactive;
        public ButtonCallback Callback;
        public string SceneName;
    }

    /// <summary>
    /// The list order is the draw order, and each button's position in it is passed to MenuStyle.
    /// </summary>
    protected List<BaseButton> m_arrButtons = new List<BaseButton>();

    private MenuStyle m_menuStyle;
    /// <summary>
    /// Set on a press and cleared in ButtonPressed, so a second press is ignored while the menu
    /// animates out.
    /// </summary>
    private bool m_bPressed;

    public virtual void Start()
    {
        m_menuStyle = new MenuStyle(Screen.width, Screen.height);
    }

    public virtual void Update()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public virtual void OnGUI()
    {
        GUI.skin = ScreenManager.GetInstance().GetDefaultSkin();

        for (int i = 0; i < m_arrButtons.Count; i++)
        {
            BaseButton button = m_arrButtons[i];

            // The alpha comes from MenuStyle and is halved for buttons marked Inactive.
            GUI.color = new Color(1f, 1f, 1f, m_menuStyle.GetAlpha(button.LayoutIndex, i) * (button.Inactive ? 0.5f : 1f));

            // GUI.Button is evaluated first, so the button is still drawn while a press is pending
            // or a popup shows; the click is then ignored.
            if (GUI.Button(m_menuStyle.GetRect(button.LayoutIndex, i, button.Mode), button.Content, GUI.skin.button)
                && !m_bPressed && !PopupManager.IsShowing())
            {
                SoundManager.GetInstance().PlaySound("button");
                m_bPressed = true;
                // The button is declared inside the loop, so each delegate captures its own
                // button.
                m_menuStyle.AnimateOut(i, delegate { ButtonPressed(button); });
            }
        }
    }

    public override void AnimateOut(ButtonCallback cbAnimateOut)
    {
        // When the screen animates out without a pressed button, the index passed is -1.
        m_menuStyle.AnimateOut(-1, cbAnimateOut);
    }

    public void AddButton(int index, ButtonMode mode, string label, string texturePath, ButtonCallback callback, bool inactive = false)
    {
        // The label is localized and the image loaded from Resources; with no scene name, the
        // callback runs when pressed.
        Add(index, mode, new GUIContent(label.L(), Resources.Load<Texture2D>(texturePath)), callback, inactive, null);
    }

    public void AddButton(int index, ButtonMode mode, string label, string texturePath, string sceneName)
    {
        Add(index, mode, new GUIContent(label.L(), Resources.Load<Texture2D>(texturePath)), null, false, sceneName);
    }

    public void AddButton(int index, GUIContent content, ButtonCallback callback, bool inactive)
    {
        Add(index, ButtonMode.NormalButton, content, callback, inactive, null);
    }

    public void SetBackName(string backName)
    {
        // m_strBackName belongs to BaseScreen.
        m_strBackName = backName;
    }

    private void Add(int index, ButtonMode mode, GUIContent content, ButtonCallback callback, bool inactive, string sceneName)
    {
        BaseButton button = new BaseButton();
        button.LayoutIndex = index;
        button.Mode = mode;
        button.Content = content;
        button.Callback = callback;
        button.Inactive = inactive;
        button.SceneName = sceneName;
        m_arrButtons.Add(button);
    }

    private void ButtonPressed(BaseButton button)
    {
        // When a button has a scene name, it takes precedence over its callback.
        if (button.SceneName != null)
            ScreenManager.GetInstance().Go(button.SceneName);
        else if (button.Callback != null)
            button.Callback();

        // A fresh MenuStyle brings the menu back in on the same screen, and clearing m_bPressed
        // lets the buttons be pressed again.
        m_menuStyle = new MenuStyle(Screen.width, Screen.height);
        m_bPressed = false;
    }
}
