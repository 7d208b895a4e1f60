/// <summary>
/// Names the game's screens, with None for no screen.
/// </summary>
public enum UIScreens
{
    Settings, Shop, Arena, Challenges, LevelSelect, Licence, Garage, TitleScreen, None, ProfilePage, Game, Scoreboard,
    Multiplayer, Avatar
}
