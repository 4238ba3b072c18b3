/*
 * Sets each light's intensity from the skin value LIGHT<i>, parsed with the invariant culture.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {

	public Light[] Lights;

	public void Awake()
	{
		for (int i = 0; i < Lights.Length; i++)
		{
			if (SkinManager.HasVar("LIGHT" + i))
			{
				Lights[i].intensity = float.Parse(SkinManager.GetVar("LIGHT" + i), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
