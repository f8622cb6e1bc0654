using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RTools
{
	public static class InterfaceHelper
	{
		/// <summary>
		/// Every MonoBehaviour of the loaded scenes that implements T, in scene and hierarchy order.
		/// Behaviours on inactive objects are included only when includeInactive is set.
		/// </summary>
		public static List<T> FindObjects<T>(bool includeInactive) where T : class
		{
			List<T> found = new List<T>();
			for (int s = 0; s < SceneManager.sceneCount; s++)
			{
				Scene scene = SceneManager.GetSceneAt(s);
				if (!scene.isLoaded)
					continue;

				GameObject[] roots = scene.GetRootGameObjects();
				for (int r = 0; r < roots.Length; r++)
				{
					MonoBehaviour[] behaviours = roots[r].GetComponentsInChildren<MonoBehaviour>(includeInactive);
					for (int b = 0; b < behaviours.Length; b++)
					{
						T item = behaviours[b] as T;
						if (item != null)
							found.Add(item);
					}
				}
			}
			return found;
		}
	}
}
