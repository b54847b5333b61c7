// Constants shared by the game's scripts
public static class C
{
    // The names of the game's scenes, as Application.loadedLevelName gives them
    public static class SceneName
    {
        public const string Game_StartScreen = "Game_StartScreen";
        public const string Game_Battle = "Game_Battle";
    }
}
