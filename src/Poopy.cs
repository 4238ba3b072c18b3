/*
 * Controls the player character. It applies skin settings, advances the walk cycle, reacts to coin
 * and obstacle triggers, and runs the death and continue flow. An obstacle hit calls LoseGame,
 * which swaps to the dead sprite, blocks MainLogic input and starts a bounce. Update then plays
 * the death animation until m_fDieTimer runs out and opens the Save Me popup, or in tutorial mode
 * tries a paid continue directly. The popup buttons lead either to CollisionFailed, which saves
 * the score and ends the run, or to CollisionSaved, which buys a continue with a spell of
 * invincibility. Update also drives the message text tween, red flash, ball squash, invincibility
 * blink and height lock, all counted in frames normalised to 60 fps.
 */
using UnityEngine;
using System.Globalization;

public class Poopy : MonoBehaviour {

    private const float START_SCALE = 1.0f;
    
    private const float JUMP_UNIT = 1500;
    private const float JUMP_ANGLE = 40;
    private const float MAX_JUMP_AMPLITUDE = 50;

    private const int STANDARD_DURATION = 70;
    
    public GameObject Ball;
    public SpriteRenderer PoopySprite;
    public SpriteRenderer DeadPoopySprite;
    public Color PoopyColor;
    public GameObject Message;
    
    public enum Animation
    {
        Wobble,
        Animate,
        Auto,
        None
    }
    /// <summary>
    /// In Auto mode Update starts extra walk cycles at random, on top of the Animate calls sent by
    /// RotatingBackground.
    /// </summary>
    public Animation AnimationType = Animation.Wobble;
    public Sprite[] MoveAnimation;

    static Vector3 s_InitialScale;

	float m_fFallDuration = 50;
    bool m_bFloating = false;
    float m_fFloatCounter = 0.0f;
    float m_fAmplitude = 0.0f;
    float m_fAnimationMultiplier = 1.0f;
    
    bool m_bInvincible = false;
    /// <summary>
    /// Normalised frames left of invincibility. SetInvincible(true) sets it to 100.
    /// </summary>
    float m_fInvincibleCounter = 0f;
    float m_fInvincibleMeter = 0f;
    
    /// <summary>
    /// The y position captured in Start, which Update reapplies every frame while not dying.
    /// </summary>
    float m_fHeight;

    bool m_bFalling = false;
    bool m_bFell = false;

    bool m_bLanding = false;

	/// <summary>
	/// Coins gained per coin pickup. The skin value COIN_VALUE can override it.
	/// </summary>
	int m_nCoinValue = ConstantManager.COIN_VALUE;
    
    int m_nTimer = 0;
    int m_nRedFlashDuration = 0;
    
    float m_fMessageTimer = 0f;
    float m_fMessageDuration = 0f;
    bool m_bMessageShow = false;
    bool m_bTutorialMessageShow = false;
    MeshRenderer MessageRenderer;
    
    bool m_bDying = false;
    float m_fDieTimer = 0f;
    
    float m_fDieAnimationMultiplier = 1.0f;
    
    float m_fDieSpriteIndex = 0f;

    int m_nCurrentSpriteIndex = 0;
    float m_fSpriteIndex = 0f;

    float m_fStepIndex = 0f;

    bool m_bAnimate = false;

    public void Awake()
    {
        if (SkinManager.HasVar("ANIMATION"))
        {
            // Enum.Parse is case-sensitive and throws unless the skin value matches a member name
            // exactly.
            AnimationType = (Poopy.Animation) System.Enum.Parse(typeof(Poopy.Animation), SkinManager.GetVar("ANIMATION"));
        }
        if (SkinManager.HasVar("ANIMATION_SPEED"))
        {
            m_fAnimationMultiplier = float.Parse(SkinManager.GetVar("ANIMATION_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("DIE_ANIMATION_SPEED"))
        {
            m_fDieAnimationMultiplier = float.Parse(SkinManager.GetVar("DIE_ANIMATION_SPEED"), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        if (SkinManager.HasVar("COIN_VALUE"))
        {
            m_nCoinValue = int.Parse(SkinManager.GetVar("COIN_VALUE"));
        }

        // The skin needs at least one anim_walk sprite, because index 0 is used right away and the
        // die animation indexes into the same array.
        MoveAnimation = SkinManager.GetAllSprites("anim_walk").ToArray();

        PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
    }
    /// <summary>
    /// 1500 * sin(80°) ≈ 1477. SetFloating multiplies this by the squared scroll speed.
    /// </summary>
    static float s_fJumpAngle = JUMP_UNIT * Mathf.Sin(2 * JUMP_ANGLE * Mathf.Deg2Rad);

    static float MESSAGE_SHOW_SCALE = 0.2f;
    static float MESSAGE_HIDE_SCALE = 0.01f;
    
    public void Start()
    {
        MessageRenderer = Message.GetComponent<MeshRenderer>();
        Message.GetComponent<TextMesh>().text = string.Empty;
        // Raises the message's sorting order so it draws above the sprites.
        MessageRenderer.sortingOrder = 25;
        HideMessage();

        m_fHeight = transform.position.y;
        
        // Set by the continue callback before leaving for CoinCarousel. On return, m_fDieTimer is
        // still 0 because it is only set below, so LoseGame opens the Save Me popup at once
        // instead of replaying the death animation.
        if (MainLogic.ShowSaveMe)
        {
            LoseGame();
            MainLogic.ShowSaveMe = false;
        }

        PoopySprite.color = PoopyColor = Color.white;
        
        if (DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE)
        {
            SetInvincible(true);
        }
        // Captured once, so the death and revive paths can restore the scale after a fall has
        // shrunk it.
        s_InitialScale = transform.localScale;
        SetDead(false);
        m_fDieTimer = STANDARD_DURATION;
        m_fDieSpriteIndex = 0;
    }

    /// <summary>
    /// Receives the scroll speed each frame via SendMessage. At speed -0.5 the call gets 0.05, so
    /// the step sound plays every 23 frames (23 * 0.05 &gt; 1.1). The sprite index also advances by
    /// 0.05 times the skin multiplier. Passing the last sprite wraps to 0 and clears m_bAnimate,
    /// which ends an Auto cycle.
    /// </summary>
    public void Animate(float speed)
    {
        speed = Mathf.Abs(speed);

        m_fStepIndex += speed;
        if (m_fStepIndex > 1.1f)
        {
            SoundManager.GetInstance().PlaySound("scroll", false);
            m_fStepIndex = 0;
        }

        m_fSpriteIndex += speed * m_fAnimationMultiplier;
        if (m_fSpriteIndex >= MoveAnimation.Length)
        {
            m_fSpriteIndex = 0;
            m_bAnimate = false;
        }
        if ((int) m_fSpriteIndex != m_nCurrentSpriteIndex)
        {
            m_nCurrentSpriteIndex = (int) m_fSpriteIndex;
            PoopySprite.sprite = MoveAnimation[m_nCurrentSpriteIndex];
        }
    }
    
    public void Update()
    {
        if (PopupManager.IsShowing())
        {
            return;
        }
        
        if (AnimationType == Animation.Auto)
        {
            if (m_bAnimate)
            {
                Animate(0.05f);
            }
            else
            {
                // There is about a 1% chance per frame of starting a new Auto cycle.
                if (Random.Range(0, 100) < 1)
                {
                    m_bAnimate = true;
                }
            }
        }
        
        // The die timer starts at 70 and drops by the die multiplier each frame, so at the default
        // speed it lasts 70 frames. The die sprite index advances by the same step and stops at
        // the last sprite.
        if (m_bDying)
        {
            if (m_fDieTimer > 0)
            {
                m_fDieTimer -= m_fDieAnimationMultiplier;

                DeadPoopySprite.sprite = MoveAnimation[(int) m_fDieSpriteIndex];
                if ((int) m_fDieSpriteIndex < MoveAnimation.Length - 1)
                {
                    m_fDieSpriteIndex = Mathf.Min(m_fDieSpriteIndex + m_fDieAnimationMultiplier, MoveAnimation.Length - 1);
                }
            }
            else
            {
				// Once the timer is spent, tutorial mode attempts the paid continue directly, and
				// any other run shows the Save Me popup.
				if (MainLogic.TutorialMode)
				{
					CollisionSaved();
				}
				else
				{
					ShowSavemePopup();
				}
            }
        }
        
        // When showing, the tween gets 0.01 and 0.19 (the gap between the two scales) with an
        // elastic ease-out. When hiding, it gets 0.2 and -0.19 with a back ease-in. ShowMessage
        // and HideMessage set the matching starting scale.
        if (m_fMessageTimer < m_fMessageDuration)
        {
            m_fMessageTimer += Mathf.Clamp01(Time.smoothDeltaTime * 60);
            float fDestinationScale;
            float fSourceScale;
            AnimationManager.AnimationType animationStyle;
            if (m_bMessageShow)
            {
                fDestinationScale = MESSAGE_HIDE_SCALE;
                fSourceScale = MESSAGE_SHOW_SCALE - MESSAGE_HIDE_SCALE;
                animationStyle = AnimationManager.AnimationType.ElasticEaseO;
            }
            else
            {
                fDestinationScale = MESSAGE_SHOW_SCALE;
                fSourceScale = MESSAGE_HIDE_SCALE - MESSAGE_SHOW_SCALE;
                animationStyle = AnimationManager.AnimationType.BackEaseI;
            }
            
            float fScale = AnimationManager.Tween(m_fMessageTimer, fDestinationScale, fSourceScale, m_fMessageDuration, animationStyle);
            Message.transform.localScale = new Vector3(fScale, fScale, 1f);
        }
        else
        {
            // When a show tween finishes, the hide tween starts, except for a tutorial message.
            // When a hide tween finishes, the renderer is switched off.
            if (m_bMessageShow && !m_bTutorialMessageShow)
            {
                HideMessage();
            }
            else
            {
                MessageRenderer.enabled = false;
            }
        }
        
        if (m_nRedFlashDuration > 0)
        {
            // Counting down from 70, the green and blue values follow sin(0.2n), which has a
            // period of about 31 frames, so the tint pulses red. The early return skips floating,
            // invincibility and the height lock for the whole flash.
            float fRedness = Mathf.Sin(0.2f * m_nRedFlashDuration);
            TextMesh msg = Message.GetComponent<TextMesh>();
            Color fade = new Color(1.0f, fRedness, fRedness, 1.0f);
            PoopySprite.color = fade;
            msg.color = fade;
            m_nRedFlashDuration--;
            return;
        }
        else
        {
            // A tutorial message is hidden and its color restored once the flash has ended.
            if (m_bTutorialMessageShow)
            {
                Message.GetComponent<TextMesh>().color = Color.white;
                HideMessage();
            }
        }

        if (m_bFloating)
        {
            DrawFloatingBall();
        }
        else if (!m_bDying)
        {
            // While not floating or dying, the ball is held at its normal scale.
            m_bLanding = false;
            Ball.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * START_SCALE;
        }
        
        if (m_bFalling)
        {
			if (m_nTimer < m_fFallDuration)
			{
				m_nTimer++;
				transform.localScale = new Vector3(transform.localScale.x * 0.95f, transform.localScale.y * 0.95f, transform.localScale.z);
			}
			else
			{
				MainLogic.IsFalling = m_bFalling = false;
				m_nTimer = 0;
				m_bFell = true;
				LoseGame();
			}
        }
        
        if (m_bInvincible)
        {
            m_fInvincibleCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
            m_fInvincibleMeter   -= RotatingBackground.Speed.y;
            // While invincible, the alpha ping-pongs between 0 and 1 over one second.
            PoopySprite.color = new Color(PoopyColor.r, PoopyColor.g, PoopyColor.b, Mathf.PingPong(Time.time, 1));
            if (m_fInvincibleCounter < 0 || m_fInvincibleMeter < 0)
            {
                // Keeps invincibility only in god mode, where SetInvincible(true) restarts the
                // counters.
                SetInvincible(DebugManager.Get<bool>("GodMode") || ConstantManager.GOD_MODE);
            }
        }
        else
        {
            PoopySprite.color = PoopyColor;
        }
        if (!m_bDying)
        {
            // Pins height and rotation every frame so that physics contacts cannot move or tilt
            // the player, except while dying.
            transform.position = new Vector3(transform.position.x, m_fHeight, transform.position.z);
            transform.rotation = Quaternion.identity;
        }
    }

    void DrawFloatingBall()
    {
        m_fFloatCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
        // The squash follows a parabola in x = amplitude - counter, peaking at x = A/2 with a
        // value of A * factor / 16. For a jump with A = 25, the factor is Lerp(0.05, 0.5, 0.25) =
        // 0.1625 and the peak is about 0.25, so the ball reaches about 1.25 scale.
        float fScaleFactor = Mathf.Lerp(0.05f, 0.5f, m_fAmplitude / 100);
        float fWorkingWithCos = m_fAmplitude - m_fFloatCounter;
        float fScale = fWorkingWithCos * (fScaleFactor / 4) * (1 - fWorkingWithCos / m_fAmplitude);
        Ball.transform.localScale = Vector3.one * (1 + fScale * START_SCALE);
        // When the counter runs out, floating ends and the colliders are refreshed. Input is freed
        // only if the player has not died meanwhile.
        if (m_fFloatCounter < 0)
        {
            SetFloating(false);
            SetJumping(false);
            ResetColliders();
            if (!m_bDying)
            {
                MainLogic.BlockInput(0);
            }
        }
        if (m_bLanding)
        {
            m_fFloatCounter -= m_fFloatCounter * 0.15f;
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        // While invincible, every trigger only plays a sound and is otherwise ignored.
        if (m_bInvincible || other.gameObject == null)
        {
            SoundManager.GetInstance().PlaySound("slow", false);
            return;
        }
        GameObject goObject = other.transform.gameObject;
        if (goObject != null)
        {
            LevelElement levelElement = goObject.gameObject.GetComponent<LevelElement>();
            if (levelElement != null)
            {
                switch (levelElement.Type)
                {
                case LevelElement.ElementType.Coin:
                    UserManager.AddCoins(m_nCoinValue);
                    SoundManager.GetInstance().PlaySound("coin", false);
                    Destroy(levelElement.gameObject);
                    break;
                case LevelElement.ElementType.Obstacle:
                    SoundManager.GetInstance().PlaySound("collision", false);
                    // m_bDying guard makes repeated obstacle contacts during the death animation
                    // trigger LoseGame once.
                    if (!m_bDying)
                    {
                        LoseGame();
                    }
                    break;
                }
            }
        }
    }
    
    void LoseGame()
    {
        if (m_bFalling)
        {
            return;
        }
        // The death visuals are skipped after a fall, which ends in a shrunken state instead.
        if (!m_bFell)
        {
            ShowMessage("Ouch!");

            SetDead(true);
            SetJumping(true);
            Handheld.Vibrate();
            transform.localScale = s_InitialScale;
        }
        UserManager.CoinsToAdd = false;
        
        // The popup opens straight away only when the die timer is already spent, as on a save-me
        // reload, or after a fall. Otherwise Update opens it when the death animation ends.
        if (m_fDieTimer <= 0 || m_bFell)
        {
            m_bFell = false;
            ResetColliders();
            SetColliders(true);
            ShowSavemePopup();
        }
    }
    
    void CollisionSaved()
    {
        // Handed to the coin check, this callback marks the next load to keep progress and reopen
        // the popup, then goes to CoinCarousel.
        PopupManager.PopupCallback saveCallback = () => {
            MainLogic.Reset = false;
            MainLogic.ShowSaveMe = true;
            ScreenManager.GetInstance().Go("CoinCarousel");
        };
        
        // On success the coins are spent and the player revives invincible. The die timer, sprite
        // index and scales are reset so that a later death replays the full animation.
        if (UserManager.CheckCanBuyWithPopup(ConstantManager.COINS_SAVEME, CollisionFailed, saveCallback, true))
        {
            UserManager.Buy(ConstantManager.COINS_SAVEME);
            AchievementManager.GetInstance().Track("SAVE_ME", 1, AchievementManager.TargetType.Increment);
            OverlayManager.GetInstance().SetVisible(true, "PurchaseOverlay");
            SetInvincible(true);
            SetDead(false);
            m_fDieTimer = STANDARD_DURATION;
            m_fDieSpriteIndex = 0;
            Ball.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * START_SCALE;
            transform.localScale = s_InitialScale;
        }
        MainLogic.WaitingForPayment = false;
    }
    
    void ShowSavemePopup()
    {
        // Shows an interstitial restricted to one ad type before the game-over popup.
        MarketingManager.GetInstance().ShowInterstitial(null, new System.Collections.Generic.List<MarketingManager.MarketingAdType>() {
            MarketingManager.MarketingAdType.Mobilecore
        });

        // The first button leads to CollisionFailed and the second, labelled with the continue
        // price, to CollisionSaved. The warning popup style is used while a payment is pending.
        PopupManager.Show("TXT_TITLE_POPUP_GAME_OVER", 
                          new object[]{ 
            string.Empty, 
            LocalizationExtension.NL("$c|" + ConstantManager.COINS_SAVEME), 
            "TXT_POPUP_CONTINUE" 
        }, 
        new string[]{ 
            "NO", 
            LocalizationExtension.NL("$c|" + ConstantManager.COINS_SAVEME) 
        }, 
        new PopupManager.PopupCallback[]{
			new PopupManager.PopupCallback(CollisionFailed),
			new PopupManager.PopupCallback(CollisionSaved)
		}, 
        0, 
        MainLogic.WaitingForPayment ? PopupManager.PopupType.Warning : PopupManager.PopupType.Unlock);
    }
    
    void CollisionFailed()
    {
        // The final score is the whole-number part of the height reached.
        UserManager.LastScore = (int) MainLogic.CurrentHeight;
        GameObject.Find("MainLogic").GetComponent<MainLogic>().SaveScore();
        MainLogic.WaitingForPayment = false;
        ScreenManager.GetInstance().Go("EndGameScreen");
    }
    
    void SetInvincible(bool enabled)
    {
        m_bInvincible = enabled;
        if (m_bInvincible)
        {
            m_fInvincibleCounter = 100f;
            m_fInvincibleMeter = 2f;
        }
        else
        {
            PoopySprite.color = PoopyColor;
        }
        // Colliders are off while invincible and back on when it ends.
        foreach (BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = !enabled;
        }
    }
    
    void SetWrongAction()
    {
        // Blocks input for the 70 frames of the red flash.
        MainLogic.BlockInput(STANDARD_DURATION);
        ShowMessage("Ouch!");
        m_bDying = true;
        m_nRedFlashDuration = STANDARD_DURATION;
        SetDead(true);
        SetJumping(true);
        Handheld.Vibrate();
        transform.localScale = s_InitialScale;
    }
    
    void ResetColliders()
    {
        // Toggling twice leaves each collider's enabled state as it was.
        foreach (BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = !collider.enabled;
            collider.enabled = !collider.enabled;
        }
    }
    
    void SetColliders(bool enabled)
    {
        foreach (BoxCollider2D collider in GetComponents<BoxCollider2D>())
        {
            collider.enabled = enabled;
        }
    }
    
    void SetDead(bool dead)
    {
        if (dead)
        {
            // A duration this large keeps input blocked through the whole death, until
            // SetDead(false) sets it back to 0.
            MainLogic.BlockInput(7000000);
        }
        else
        {
            MainLogic.BlockInput(0);
        }
        m_bDying = dead;
        PoopySprite.enabled = !dead;
        DeadPoopySprite.enabled = dead;
    }

    public void  SetFloating(bool enabled)
    {
        m_bFloating = enabled;
        if (m_bFloating)
        {
            // At speed -0.5 this gives 0.25 * 1477 ≈ 369, which is clamped to 50. Speeds below
            // about 0.18 in magnitude stay under the cap, and the floor of 1 keeps the squash from
            // dividing by zero.
            float fAmplitude = RotatingBackground.Speed.y * RotatingBackground.Speed.y * s_fJumpAngle;
            m_fAmplitude = Mathf.Clamp(fAmplitude, 1.0f, MAX_JUMP_AMPLITUDE);
            
            m_fFloatCounter = m_fAmplitude;
        }
    }
    
    /// <summary>
    /// Also sets the floating flag and always uses an amplitude of 25. Calling it after
    /// SetFloating(false) therefore leaves floating off.
    /// </summary>
    public void SetJumping(bool enabled)
    {
        m_bFloating = enabled;
        m_fAmplitude = 25;
        m_fFloatCounter = m_fAmplitude;
    }

    public void ShowMessage(string text)
    {
        ShowMessage(text, 1);
    }



    /// <summary>
    /// The message grows from the hidden scale over 70 * multiplier frames.
    /// </summary>
    public void ShowMessage(string text, int multiplier)
    {
        m_bMessageShow = true;
        m_fMessageDuration = STANDARD_DURATION * multiplier;
        m_fMessageTimer = 0.0f;
        Message.transform.localScale = new Vector3(MESSAGE_HIDE_SCALE, MESSAGE_HIDE_SCALE, 1f);
        Message.GetComponent<TextMesh>().text = text;
        MessageRenderer.enabled = true;
    }
    
    /// <summary>
    /// Starts the 70-frame shrink from the full scale and clears the tutorial flag that would
    /// otherwise keep the message up.
    /// </summary>
    public void HideMessage()
    {
        m_bMessageShow = false;
		m_bTutorialMessageShow = false;
        m_fMessageDuration = STANDARD_DURATION;
        m_fMessageTimer = 0.0f;
        Message.transform.localScale = new Vector3(MESSAGE_SHOW_SCALE, MESSAGE_SHOW_SCALE, 1f);
    }

    public bool IsFloating()
    {
        return m_bFloating;
    }

    public bool IsFalling()
    {
        return m_bFalling;
    }

    public bool IsDying()
    {
        return m_bDying;
    }
}
