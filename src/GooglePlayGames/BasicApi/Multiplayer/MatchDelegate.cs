namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate called when a turn based match has been updated.
    /// </summary>
    /// <param name="match">The turn based match with updated data.</param>
    /// <param name="shouldAutoLaunch">Indicates if the user should be
    ///     taken directly to the game.  When this value is <c>true</c>,
    ///     the plugin should request the application to transition out of
    ///     the quick game list and into the game if it is currently displaying.
    ///     Otherwise, the plugin should notify the application that an invitation is available.
    /// </param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
