/*
 * Computes animated screen rectangles for up to ten menu buttons. The first GetRect call for a
 * slot starts an eased slide, either up into place or down off-screen, and later calls return that
 * animation's current rectangle. AnimateOut clears all slots and switches to ending mode, so the
 * next GetRect calls start exit slides. Once the slot-0 animation reports it has stopped, the
 * stored callback runs once.
 */
using UnityEngine;

public class MenuStyle
{
	private const int MAX_NUM_BUTTONS = 10;
	private const bool ANIMATE_MENUS = true;
	private const float ANIMATION_DURATION = 40f;
	
	private const float BUTTON_OFFSET = 0.00f;
	
	public BaseScreen.ButtonCallback m_callback;

	private Rect m_baseRect;
	private bool m_bEnding;
	private int m_nWidth;
	private int m_nHeight;
	private AnimationManager.AnimationData[] m_arrAnimations;

	public MenuStyle(int width, int height)
	{
		float rectFactor = 0.72f;

		m_nWidth = width;
		m_nHeight = height;

		const float BUTTON_VERT_FACTOR = 0.08f;

		// Example for 1000 by 800: x 140, y 400, width 720, height 64, so buttons fill the
		// centered 72% of the width.
		m_baseRect = new Rect(m_nWidth * (1f - rectFactor) * 0.5f, // x
		                             m_nHeight * 0.5f, // y
									 m_nWidth * rectFactor, // w
		                             m_nHeight * BUTTON_VERT_FACTOR); // h
		
		m_arrAnimations = new AnimationManager.AnimationData[MAX_NUM_BUTTONS];
	}

	public float GetAlpha(int layoutIndex, int arrayIndex)
	{
		return 1f;
	}

	public Rect GetRect(int layoutIndex, int arrayIndex, BaseMenu.BaseButton.ButtonMode mode)
	{
		// arrayIndex must be below MAX_NUM_BUTTONS.
		if(m_arrAnimations[arrayIndex] == null)
		{
			float x = m_baseRect.position.x + (mode == BaseMenu.BaseButton.ButtonMode.SmallButtonRight 
				                             ? (m_baseRect.width + BUTTON_OFFSET * m_nHeight) * 0.5f 
				                             : 0);

			// Rows are 1.5 button heights apart; with the values above, row 2 starts at 400 + 64 *
			// 2 * 1.5 = 592.
			float y = m_baseRect.position.y + (BUTTON_OFFSET * m_nHeight + m_baseRect.height) * layoutIndex * 1.5f;

			// Small buttons are half width, and right-hand ones are shifted right by half the base
			// width.
			float dirX = m_baseRect.width + (mode == BaseMenu.BaseButton.ButtonMode.SmallButtonLeft || mode == BaseMenu.BaseButton.ButtonMode.SmallButtonRight 
				                  	       ? -(m_baseRect.width + BUTTON_OFFSET * m_nHeight) * 0.5f 
				                  	       : 0);

			float dirY = m_baseRect.height;

			// Entering slides start 1.2 screen heights below their target; exiting slides end
			// there.
			Rect from = m_bEnding 
				      ? new Rect(x, 
				                 y,
				                 dirX, 
				                 dirY) 
				      : new Rect(x, 
				                 y + m_nHeight * 1.2f, 
				                 dirX, 
				                 dirY);

			Vector3 to = m_bEnding 
				       ? new Vector3(x, 
				                     y + m_nHeight * 1.2f, 
				                     0f) 
				       : new Vector3(x, 
				                     y, 
				                     0f);
			
			Vector3 size = new Vector3(dirX, dirY, 1f);
			
			// Duration shrinks with the slot: slot 0 gets 40, slot 1 gets 20, slot 3 gets 10.
			m_arrAnimations[arrayIndex] = AnimationManager.GetInstance().StartAnimation(from, to, size, -1f, -1f, ANIMATION_DURATION / (arrayIndex + 1), AnimationManager.AnimationType.EaseIO);
		}

		// Only slot 0 decides when the exit is finished, and clearing the callback makes it run
		// once.
		if(m_bEnding && m_arrAnimations[0] != null && m_arrAnimations[0].Stopped && m_callback != null)
		{
			m_callback();
			m_callback = null;
		}

		return m_arrAnimations[arrayIndex].Rectangle;
	}

	public void AnimateOut(int pressed, BaseScreen.ButtonCallback animateOutCb)
	{
		if(!m_bEnding)
		{
			for(int i = 0; i < MAX_NUM_BUTTONS; i++)
			{
				m_arrAnimations[i] = null;
			}

			m_bEnding = true;
		}

		// Replaced on every call, even when already ending, so only the latest callback runs.
		m_callback = animateOutCb;
	}
}
