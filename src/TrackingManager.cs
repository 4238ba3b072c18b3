/*
 * Writes tracked events to the log. It also gives the player an id at the first start and adds
 * up the time played.
 */
using UnityEngine;

public class TrackingManager : MonoBehaviour
{
    public enum TrackingType
    {
        Achievement,
        Challenge,
        Purchase
    }

    private static TrackingManager instance;

    public static TrackingManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);

        if (!PlayerPrefs.HasKey("UNIQUE_ID"))
            PlayerPrefs.SetString("UNIQUE_ID", System.Guid.NewGuid().ToString("N"));
    }

    void Update()
    {
        PlayerPrefs.SetFloat("TOTAL_TIME", DebugManager.TotalTimeInSeconds + Time.unscaledDeltaTime);
    }

    public void Track(TrackingType type, params string[] values)
    {
        Debug.Log("track: " + type + " " + string.Join(" ", values));
    }
}
