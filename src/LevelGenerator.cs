/*
 * Spawns rows of coins and obstacles across three lanes and raises the level over time, making the
 * shared background scroll faster. Update counts down two counters, each scaled to 60 fps frames.
 * The spawn counter drains in proportion to the current scroll speed, so rows are spaced by
 * distance scrolled rather than by time. The score counter drains at a fixed rate and bumps the
 * level. Each level-up writes a new value to RotatingBackground.Speed, which MainLogic and the
 * player animation also read. Nothing runs while a popup is showing or in tutorial mode.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour {

	/// <summary>
	/// Lane x positions. Index 0 to 2 is the lane number shared by the spawn row array, MainLogic's
	/// current lane and AddElements.
	/// </summary>
	public static float[] Lanes = new float[] {
		-1.5f,
		0,
		1.5f
	};

	public LevelElement CoinTemplate;
	public LevelElement ObstacleTemplate;
	public LevelElement TextTemplate;
	/// <summary>
	/// Current level, kept static across scene loads. Awake clears it only when MainLogic.Reset is
	/// set, so a save-me reload keeps the level.
	/// </summary>
	public static int Score = 0;
	
	float m_fSpawnCounter = 0f;
	float m_fScoreCounter = 0f;
	bool m_bFirstRun = true;

	public void Awake()
	{
		RotatingBackground.Speed = new Vector3(0.0f, -0.5f, 0.0f);

		if (MainLogic.Reset)
		{
			Score = 0;
		}

		TutorialManager.GetInstance().CurrentLevelGenerator = this;
	}
	
	void Update ()
	{
		if (PopupManager.IsShowing())
		{
			return;
		}

		if (MainLogic.TutorialMode)
		{
			return;
		}

		if (m_bFirstRun)
		{
			AddText("GET READY!", -45);
			m_bFirstRun = false;
		}
		
		// At the starting speed of -0.5 the factor is 2 * 0.5 = 1 per normalised frame, so a row
		// spawns every 100 frames. At speed -1.5 it takes about 33 frames.
		m_fSpawnCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60) * 2 * Mathf.Abs(RotatingBackground.Speed.y);
		// At 60 fps this drains by 1 per frame, so a level lasts about 1000 frames.
		m_fScoreCounter -= Mathf.Clamp01(Time.smoothDeltaTime * 60);
		
		if (m_fSpawnCounter <= 0)
		{
			m_fSpawnCounter = 100f;
			
			LevelElement.ElementType[] arrRandom = new LevelElement.ElementType[3];
			// Levels 0-2 put one element in a random lane. Levels 3-4 pick one lane from 0-1 and
			// one from 1-2, which can coincide on lane 1. From level 5, each lane is filled with
			// chance 1 in Clamp(8 - Score, 0, 5): level 5 gives 1 in 3, level 7 gives 1 in 1, and
			// from level 8 Random.Range(0, 0) returns 0, so every lane is filled.
			if (Score < 3)
			{
				arrRandom[Random.Range(0, 3)] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);
			}
			else if (Score < 5)
			{
				arrRandom[Random.Range(0, 2)] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);
				arrRandom[Random.Range(1, 3)] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);
			}
			else
			{
				if (Random.Range(0, Mathf.Clamp(8 - Score, 0, 5)) == 0)
					arrRandom[0] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);
				if (Random.Range(0, Mathf.Clamp(8 - Score, 0, 5)) == 0)
					arrRandom[1] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);
				if (Random.Range(0, Mathf.Clamp(8 - Score, 0, 5)) == 0)
					arrRandom[2] = (Random.Range(0, 2) == 0 ? LevelElement.ElementType.Coin : LevelElement.ElementType.Obstacle);

				// bEmpty stays true only when all three lanes hold Obstacle. In that case one
				// random lane is turned into a Coin so the row can be passed.
				bool bEmpty = true;
				for (int i = 0; i < 3; i++)
				{
					if (arrRandom[i] != LevelElement.ElementType.Obstacle)
					{
						bEmpty = false;
					}
				}
				if (bEmpty)
				{
					arrRandom[Random.Range(0, 3)] = LevelElement.ElementType.Coin;
				}
			}
			AddElements(arrRandom);
			
			// 20% of rows are repeated at period -10. Of those, 40% add a copy at -20, and 40% of
			// those add another at -30, giving at most four identical rows in a column.
			if (Random.Range(0, 10) < 2)
			{
				AddElements(arrRandom, -10);
				if (Random.Range(0, 10) < 4)
				{
					AddElements(arrRandom, -20);
					if (Random.Range(0, 10) < 4)
					{
						AddElements(arrRandom, -30);
					}
				}
			}
		}
		if (m_fScoreCounter <= 0)
		{
			Score++;
			AchievementManager.GetInstance().Track("DODGER_LEVELS", Score,
			                                       AchievementManager.TargetType.IfLarger);
			// Level 1 gives ln 4 ≈ 1.386, so -0.6 - (1 - 0.721) * 2 ≈ -1.16. The speed keeps
			// growing in magnitude toward -2.6 as the level rises.
			float fVelocity = -0.6f - ((1 - (1 / (Mathf.Log(Score + 3))))  * 2);
			RotatingBackground.Speed = new Vector3(0.0f, fVelocity, 0.0f);
			m_fScoreCounter = 1000;
			// Restarting the spawn interval keeps the next row from appearing right on top of the
			// LEVEL text.
			m_fSpawnCounter = 100f;

			AddText("LEVEL " + Score);
		}
	}

	public void AddText(string text, float period = 0)
	{
		var element = Instantiate(TextTemplate) as LevelElement;
		element.Period = period;
		element.Text = text;
		element.Init();
	}

	/// <summary>
	/// Creates one element per lane for Coin or Obstacle entries and leaves the lane empty for any
	/// other value. Entry i goes to Lanes[i], so types can hold at most three entries.
	/// </summary>
	public void AddElements(LevelElement.ElementType[] types, float period = 0)
	{
		for (int i = 0; i < types.Length; i++)
		{
			if (types[i] == LevelElement.ElementType.Obstacle)
			{
				var element = Instantiate(ObstacleTemplate) as LevelElement;
				element.Period = period;
				element.Offset = Lanes[i];
                element.Init();
			}
			else if (types[i] == LevelElement.ElementType.Coin)
			{
                var element = Instantiate(CoinTemplate) as LevelElement;
				element.Period = period;
				element.Offset = Lanes[i];
                element.Init();
			}
		}
	}
}
