/// <summary>
/// Carries the chapter's state from scene to scene.
/// </summary>
public static class ApplicationModel {
    public static string level;
    public static string nextLevel;
    public static int perfectSolution;
    public static int itemsGenerated;
    public static int itemsPlayed;
    public static int itemsToPlay;
    public static float timeNeeded;
    public static bool isLastChapter;
}
