/*
 * Moves a coin, obstacle or text element in orbit around RotatingBackground.Center at the
 * background's speed, pausing while a popup shows, and destroys it once it drops below the center.
 */
using System;
using UnityEngine;


public class LevelElement : MonoBehaviour
{
	public float Offset;
	
	public float Period;
	
	public string Text = "N/A";
	
	public LevelElement.ElementType Type;
	
	public void Awake()
	{

	}
	
	public void Init()
	{
		transform.position = RotatingBackground.Center + RotatingBackground.SpawnOffset + new Vector3(Offset, 0.0f, 0.0f);
		
		if(Type == LevelElement.ElementType.Text)
		{
			TextMesh textMesh = GetComponent<TextMesh>();
			
			textMesh.text = Text;
			textMesh.alignment = TextAlignment.Center;
			textMesh.anchor = TextAnchor.MiddleCenter;
			
			// Text spawns at 1.2 times the spawn offset, farther from the center, and its Period
			// is reduced by 30.
			transform.position = RotatingBackground.Center + RotatingBackground.SpawnOffset * 1.2f + new Vector3(Offset, 0.0f, 0.0f);
		}
		
		switch(Type)
		{
			case ElementType.Text:
				
				Period -= 30f;
				
				break;
			case ElementType.Coin:
				
				if(SkinManager.HasTexture("coin"))
				{
					renderer.material.mainTexture = SkinManager.GetTexture("coin");
				}
				
				break;
			case ElementType.Obstacle:
				
				if(SkinManager.HasTexture("obstacle"))
				{
					renderer.material.mainTexture = SkinManager.GetTexture("obstacle");
				}
				
				break;
		}

		// Orbits the element around the center, then rotates it back by the same angle about its
		// own position, so it moves to the new place while its facing stays unchanged.
		transform.RotateAround(RotatingBackground.Center, Vector3.right, Period);
		
		transform.RotateAround(transform.position, Vector3.right, -Period);
	}

	public void Update()
	{
		if(PopupManager.IsShowing()) return;
		
		switch(Type)
		{
			case ElementType.Text:
				
				// The factor is 1 at 60 fps or slower and 0.5 at 120 fps, so each frame moves at
				// most Speed.y. Text moves at 40% of that and is counter-rotated to keep its
				// facing.
				transform.RotateAround(RotatingBackground.Center, Vector3.right, RotatingBackground.Speed.y * Mathf.Clamp01(Time.smoothDeltaTime * 60.0f) * 0.4f);
				transform.RotateAround(transform.position, Vector3.right, -RotatingBackground.Speed.y * Mathf.Clamp01(Time.smoothDeltaTime * 60.0f) * 0.4f);
				
				break;
			case ElementType.Coin:
				
				// Coins also spin in place, using Center as the axis direction, then fall through
				// to the shared orbit.
				transform.RotateAround(transform.position, RotatingBackground.Center, -RotatingBackground.Speed.y * 2.0f * Mathf.Clamp01(Time.smoothDeltaTime * 60.0f));
				
				goto default;
			
			default:
				
				transform.RotateAround(RotatingBackground.Center, Vector3.right, RotatingBackground.Speed.y * Mathf.Clamp01(Time.smoothDeltaTime * 60.0f));
				
				break;
		}
				 
		if(transform.position.y < RotatingBackground.Center.y)
		{
			Destroy(gameObject);
		}
	}
	
	public enum ElementType
	{
		None,
		Coin,
		Obstacle,
		Text
	}
}
