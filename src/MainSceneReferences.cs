using UnityEngine;

/// <summary>
/// Objects of the main scene that other code reaches through Game.References.
/// </summary>
public class MainSceneReferences : MonoBehaviour
{
	public PlayState PlayState;
	public Music Music;
	public Camera Camera;
	public LoadingUI Loading;
}
