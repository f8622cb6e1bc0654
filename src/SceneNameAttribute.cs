using UnityEngine;

/// <summary>
/// Marks a string field that holds a scene of the build settings, so an editor can offer a scene
/// list instead of free text.
/// </summary>
public class SceneNameAttribute : PropertyAttribute
{
    /// <summary>
    /// Scenes below this build index are not offered.
    /// </summary>
    public int MinBuildIndex;
    public bool EnabledOnly;
    /// <summary>
    /// The field stores the scene's path instead of its name.
    /// </summary>
    public bool FullPath;

    public SceneNameAttribute(int minBuildIndex = 0, bool enabledOnly = true, bool fullPath = false)
    {
        MinBuildIndex = minBuildIndex;
        EnabledOnly = enabledOnly;
        FullPath = fullPath;
    }
}
