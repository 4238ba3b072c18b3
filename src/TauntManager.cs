/*
 * The taunts shown on the end screen, read from Resources/taunts: one a line, "size|text".
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class TauntManager
{
    private static TauntManager instance;

    private List<Taunt> m_arrTaunts = new List<Taunt>();

    public static TauntManager GetInstance()
    {
        if (instance == null)
            instance = new TauntManager();
        return instance;
    }

    private TauntManager()
    {
        // For example, "48|Too slow!" gives a taunt of size 48. Lines with no '|' or with more
        // than one are skipped, and a size that does not parse throws.
        foreach (string line in Resources.Load<TextAsset>(ConstantManager.TAUNT_PATH).text.Split('\n'))
        {
            string[] parts = line.Split('|');
            if (parts.Length == 2)
                m_arrTaunts.Add(new Taunt(parts[1].Trim().Replace("\\n", "\n"), float.Parse(parts[0], CultureInfo.InvariantCulture)));
        }
    }

    public Taunt GetTaunt()
    {
        // The int form of Random.Range excludes its maximum, so each taunt can be picked. An empty
        // list makes the index throw.
        return m_arrTaunts[Random.Range(0, m_arrTaunts.Count)];
    }
}
