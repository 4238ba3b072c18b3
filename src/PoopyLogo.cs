/*
 * Wobbles the logo: x and y scales swing out of phase around 0.8 by ±0.05, about 1.6 times per
 * second.
 */
using UnityEngine;

public class PoopyLogo : MonoBehaviour {

    public GameObject Ball;
    public GameObject Shadow;

    public void Start()
    {
    }

    public void Update()
    {
        float fX = 0.8f + (0.05f) * Mathf.Cos(10f * Time.time);
        float fY = 0.8f + (0.05f) * Mathf.Sin(10f * Time.time);

        transform.localScale = new Vector3(fX, fY, 1);
    }
}
