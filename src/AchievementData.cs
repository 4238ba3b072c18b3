/*
 * Holds one achievement's identity, display text, reward, completion, target and progress, plus
 * sprite loading state and a new flag; the constructor fills only the text fields, target and
 * value.
 */
using UnityEngine;

public class AchievementData
{
	public string Sku;
	public string Name;
	public string Description;
	public string GooglePlayId;

	public int Reward;
	
	public bool Completed;
	
	public string Target;
	public int Value;
	public int Progress;
	
	public Sprite Sprite;
	public bool LoadingSprite = false;
	
	public bool NewAchievement = false;
	
	public AchievementData(string _sku, string _name, string _desc, string _target, int _value)
	{
		Sku 	    = _sku;
		Name 	    = _name;
		Description = _desc;
		Value		= _value;
		Target		= _target;
	}
	
	public override string ToString()
	{
		return "ACHIEVEMENT("+Sku+", "+Name+", "+Value+")";
	}
}
