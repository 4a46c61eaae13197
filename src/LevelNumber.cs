/// <summary>
/// The level to play, 1 or 2; static, so it survives the scene load.
/// </summary>
public static class LevelNumber
{
    public static int levelnumber = 1;
}

// build indices of the scenes
public enum Scenes
{
    Level,
    GameResult,
}
