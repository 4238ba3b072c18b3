/*
 * A carousel entry that handles its own tap-to-select, a pop-then-settle scale animation and a
 * shine highlight that sweeps across its button. Init stores the entry's data, tints the button
 * from the saved color choice and swaps in a skinned background if one exists. Each Update first
 * advances the grow animation, then, unless a popup is showing or the item is not Selected, tracks
 * a press that began on the button and calls Select on release. The shine flag and timer are
 * static, so all items share one shine cycle. Subclasses can use SplitLine and GetTitleFontSize to
 * lay out titles.
 */
using UnityEngine;

public class CarouselItem : MonoBehaviour
{
	public bool NoShineForMe = false;

	// Public variables assigned in editor
	public GameObject Button;
	public GameObject ButtonShine;
	/// <summary>
	/// Static, so setting it turns shine handling on or off for every item at once.
	/// </summary>
	public static bool AnimateShine = false;
	public TextMesh Text;
	public GameObject Sticker;
	public GameObject Background;
	public bool Selected = false;

	// Protected Variables
	protected object m_objData;

	// Private Variables
	private static int s_nShineTimer = 0;
	/// <summary>
	/// Shared by all items: Update sets it when the whole-second time is a multiple of
	/// SHINE_FREQUENCY, and Shine clears it when a sweep ends.
	/// </summary>
	private static bool s_bAnimateNow = false;
	private static Vector3 s_shinePositionIncrement = new Vector3(0.04f, 0f, 0f);
	private static Color s_TransparentColor = new Color(1f, 1f, 1f, 0f);
	private const int TITLE_LENGTH_THRESHOLD = 10;
	private const int TITLE_FONT_SIZE = 40;
	private const int SHINE_FREQUENCY = 2;
	/// <summary>
	/// Measured in 60 fps frames, because GrowAnimation subtracts smoothDeltaTime * 60; 13 frames
	/// is about 0.22 seconds.
	/// </summary>
	private const float GROW_DURATION = 13f;
	private const float SHINE_COL_INCREMENT = 0.03f;
	private float m_fGrowTimer = 0f;
	private bool m_bGrowing = false;

	// Button Variables
	private bool m_bButtonWasDown = false;
	private bool m_bShouldSelect = false;

	public virtual void Init(object data)
	{
		m_objData = data;

		if(Button != null)
		{
			SpriteRenderer buttonSprite = Button.GetComponent<SpriteRenderer>();

			if(buttonSprite != null)
			{
				buttonSprite.color = ConstantManager.COLORS[PlayerPrefs.GetInt("LASTCOLOR", 0)];
			}
		}

		if(SkinManager.HasTexture("carouselBackground"))
		{
			Background.GetComponent<SpriteRenderer>().sprite = SkinManager.GetTexture("carouselBackground").ToSprite();
		}
	}

	/// <summary>
	/// Clears any press in progress so that a press started before the carousel moved cannot select
	/// this item.
	/// </summary>
	public virtual void PositionChanged()
	{
		m_bButtonWasDown = false;
		m_bShouldSelect = false;
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		// Runs before the popup and Selected checks, so a running scale animation keeps going, or
		// is reset if the item was deselected, even when input is ignored.
		GrowAnimation();

		if(PopupManager.IsShowing())
		{
			return;
		}

		if(!Selected)
		{
			return;
		}

		if(!m_bButtonWasDown && Input.GetMouseButtonDown(0))
		{
			m_bButtonWasDown = true;
			m_bShouldSelect = false;

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			// Only the press position is tested; the release can happen anywhere and still
			// selects.
			if(hit.collider != null && hit.collider == Button.collider2D)
			{
				m_bShouldSelect = true;
				m_bGrowing = true;
				// With m_bGrowing true the item scales up from 1 toward 1.04 while the button is
				// held.
				m_fGrowTimer = GROW_DURATION;
			}
		}
		else if(m_bButtonWasDown && Input.GetMouseButtonUp(0))
		{
			if(m_bShouldSelect)
			{
				SoundManager.GetInstance().PlaySound("button", false);
				Select();
			}
			
			m_bButtonWasDown = false;
		}
		
		if(Selected && AnimateShine && !NoShineForMe)
		{
			if(s_bAnimateNow)
			{
				Shine();
			}
			else
			{
				// Calc Timer
				s_bAnimateNow = (int)Time.time % SHINE_FREQUENCY == 0;
			}
		}
		else if(AnimateShine)
		{
			// Items that are not selected hide their shine at once, so only the selected one shows
			// a sweep.
			if(ButtonShine.GetComponent<SpriteRenderer>().color.a > 0f)
            {
                ButtonShine.GetComponent<SpriteRenderer>().color = s_TransparentColor;
            }
		}
	}

	private void GrowAnimation()
	{
		if(m_fGrowTimer > 0f)
		{
			// Deselecting mid-animation snaps the scale back to exactly 1.
			if(!Selected)
			{
				m_fGrowTimer = 0f;
				transform.localScale = Vector3.one * 1f;
				return;
			}

			m_fGrowTimer -= Time.smoothDeltaTime * 60;

			// Growing passes start 1 and change 0.04; shrinking, after Select, passes start 1.04
			// and change -0.04, so the item settles back to 1.
			float mult = m_bGrowing 
							? Util.EaseInOut(GROW_DURATION - m_fGrowTimer, 1f, 0.04f, GROW_DURATION) 
							: Util.EaseInOut(GROW_DURATION - m_fGrowTimer, 1f + 0.04f, -0.04f, GROW_DURATION);
						
			transform.localScale = Vector3.one * mult;
		}
	}

	public virtual void Select()
	{
		m_bGrowing = false;
		m_fGrowTimer = GROW_DURATION;
	}

	protected string SplitLine(string text, int threshold)
	{
		// Example with threshold 10: "Hello big world" has 15 characters, so the search starts at
		// index 7 ('i') and steps back to the space at 5, giving "Hello" and "big world", each
		// short enough to stop recursing.
		if(text.Length < threshold)
		{
			return text;
		}

		int splitIndex = text.Length / 2;

		while(!text.Substring(splitIndex, 1).Equals(" "))
		{
			if(splitIndex > 0)
			{
				splitIndex--;
			}
			else
			{
				// If there is no space at or before the midpoint, the text is returned unsplit
				// even when longer than the threshold.
				return text;
			}
		}

		string str1 = text.Substring(0, splitIndex + 1);
		// Skips one extra space when two spaces sit together at the split point.
		int secondStart = splitIndex + (text.Substring(splitIndex + 1, 1).Equals(" ") ? 2 : 1);
		string str2 = text.Substring(secondStart, text.Length - secondStart);

		str1 = SplitLine(str1, threshold);
		str2 = SplitLine(str2, threshold);

		string result = str1.Trim() + "\n" + str2.Trim();

		return result;
	}

	protected int GetTitleFontSize(string title)
	{
		// Font size scales inversely with length: 10 characters gives 40, 20 gives 20, 5 gives 80.
		return (int)(TITLE_FONT_SIZE * (TITLE_LENGTH_THRESHOLD / ((float)title.Length)));
	}

	private void Shine()
	{
		s_nShineTimer ++;
		// Each call moves the shine 0.04 right, fading it in while left of the button center and
		// out after it; past center + 2 it jumps back to center - 1, so a sweep takes about 75
		// calls.
		if(ButtonShine.transform.position.x > Button.transform.position.x + 2f)
		{
			ButtonShine.GetComponent<SpriteRenderer>().color = s_TransparentColor;
			ButtonShine.transform.position = new Vector3(Button.transform.position.x - 1f, ButtonShine.transform.position.y, ButtonShine.transform.position.z);
			s_nShineTimer = 0;
			s_bAnimateNow = false;
			return;
		}

		ButtonShine.transform.position += s_shinePositionIncrement;

		Color shineColor = ButtonShine.GetComponent<SpriteRenderer>().color;
		ButtonShine.GetComponent<SpriteRenderer>().color = new Color(shineColor.r, 
																	 shineColor.g, 
																	 shineColor.b, 
																	 shineColor.a + (ButtonShine.transform.position.x <= Button.transform.position.x 
																						? SHINE_COL_INCREMENT : -SHINE_COL_INCREMENT));
	}
}
