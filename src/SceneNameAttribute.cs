using UnityEngine;

/// <summary>
/// Marks a string field that holds a scene of the build settings, so an editor can offer a scene
/// list instead of free text: scenes from minBuildIndex on, only enabled ones if enabledOnly, and
/// the scene's path instead of its name if fullPath. Nothing reads it without an editor.
/// </summary>
public class SceneNameAttribute : PropertyAttribute
{
    public SceneNameAttribute(int minBuildIndex = 0, bool enabledOnly = true, bool fullPath = false)
    {
    }
}
