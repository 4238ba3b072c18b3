/*
 * Fills one leaderboard row's number, name and score texts from a LeaderboardData entry and tints
 * the row's background texture.
 */
using UnityEngine;

/**
 * Used for the GUI TEXTs for one row of the leaderboard (leaderboard scene only).
***/
public class RowElement : MonoBehaviour
{
	public GUIText NumberText;
	public GUIText NameText;
	public GUIText ScoreText;
	
	private bool m_bHighlighted;
	private Color m_color;
	
	private float m_fAlpha = 1.0f;

	public void Init(MultiplayerManager.LeaderboardData rowData)
	{
		NumberText.text = "" + rowData.Index + ".";
		NameText.text = "" + rowData.Name;
		ScoreText.text = "" + rowData.Score;
		
		m_color = Color.white;
		
		// Even indexes get a 0.4 alpha background and odd ones full alpha, striping the rows.
		guiTexture.color = new Color(m_color.r, m_color.g, m_color.b, rowData.Index%2 == 0? 0.4f : 1.0f);

		// Three or more characters, such as "10.", halve the number font.
		if (NumberText.text.Length > 2)
		{
			NumberText.fontSize = NumberText.fontSize / 2;
		}
		ScoreText.color = Color.white;
		NameText.color = Color.white;
		NumberText.color = Color.white;
	}
	
	public void Highlight ()
	{
		m_bHighlighted = true;
	}
	
	public void Update ()
	{
		if (m_bHighlighted)
		{
			// Highlighted rows pulse their background alpha between 0.3 and 0.4.
			m_fAlpha = Mathf.PingPong (Time.time * 0.3f, 0.1f);
			guiTexture.color = new Color(m_color.r, m_color.g, m_color.b, 0.3f + m_fAlpha);
		}
	}
	
	public void Skip()
	{
		// Turns the row into an ellipsis gap by hiding the background, number and score.
		GetComponent<GUITexture>().enabled = false;
		NumberText.enabled = ScoreText.enabled = false;
		NameText.text = "...";
	}
}
