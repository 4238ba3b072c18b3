/*
 * Draws one texture in immediate-mode GUI, centred on the object's transform x and y and rotated
 * by angle degrees around its centre.
 */
using UnityEngine;

public class RotatableGuiItem : MonoBehaviour 
{
	public Texture2D texture;
	public Vector2 size = new Vector2(128, 128);
	public float angle;
	public Color color;
	public int depth;

	private Vector2 m_vecPos = new Vector2(0, 0);
	
	private Rect m_rect;
	private Vector2 m_vecPivot;
	
	public void Start ()
	{
		UpdateSettings();
	}
		
	private void UpdateSettings ()
	{
		m_vecPos = new Vector2(this.transform.position.x, this.transform.position.y);
		
		m_rect = new Rect(m_vecPos.x - size.x * 0.5f, m_vecPos.y - size.y * 0.5f, size.x, size.y);
	
		m_vecPivot = new Vector2(m_rect.xMin + m_rect.width * 0.5f, m_rect.yMin + m_rect.height * 0.5f);
	
	}
	
	public void OnGUI ()
	{
		GUI.color = color;
		GUI.depth = depth;
		// Recomputed on every pass, so a moved transform or a changed size takes effect; the GUI
		// matrix is saved and restored so the rotation does not apply to later GUI drawing.
		UpdateSettings();
		Matrix4x4 m = GUI.matrix;
		GUIUtility.RotateAroundPivot(angle, m_vecPivot);
		GUI.DrawTexture(m_rect, texture);
		GUI.matrix = m;
	}
}
