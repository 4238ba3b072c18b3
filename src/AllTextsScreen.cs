/*
 * Marks the screen as in-game, sets its title, and turns off the purchase overlay's pause button
 * when it starts.
 */
using UnityEngine;

public class AllTextsScreen : BaseScreen
{
    public TextMesh TextTemplate;

    public override void Awake()
    {
        m_bInGame = true;
        m_strLabel = "TXT_TITLE_ALLTEXTS".L();
        base.Awake();
    }

    public void Start()
    {
        OverlayManager.GetInstance().GetOverlay("PurchaseOverlay").GetComponent<PurchaseOverlay>().SetPauseButton(false);
    }
}
