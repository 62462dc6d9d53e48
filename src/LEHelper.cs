/// <summary>
/// What the level editor's parts share.
/// </summary>
public static class LEHelper
{
    /// <summary>
    /// True while the level being edited has unsaved changes; LevelEditorSceneHandler.Modified
    /// sets it.
    /// </summary>
    public static bool didModify;
}
