/*
 * The screen of the QuitScreen scene: reaching it quits the game.
 */
using UnityEngine;

public class QuitScreen : BaseScreen
{
    public void Start()
    {
        Application.Quit();
    }
}
