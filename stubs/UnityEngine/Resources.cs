// Stands in for the Unity engine: Resources (host-registered prefabs, blank placeholders for art).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// A registered prefab (its inactive template, built once), else a blank placeholder of the asked
		/// type when that is art (sprite, texture, clip, material); null otherwise.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (EngineHost.prefabs.TryGetValue(path, out Func<GameObject> make))
			{
				if (!EngineHost.templates.TryGetValue(path, out GameObject template) || template == null)
				{
					EngineHost.buildingAsset++;
					try
					{
						template = make();
					}
					finally
					{
						EngineHost.buildingAsset--;
					}
					EngineHost.templates[path] = template;
				}
				if (systemTypeInstance.IsInstanceOfType(template))
				{
					return template;
				}
				return template.components.Find(c => systemTypeInstance.IsInstanceOfType(c));
			}
			Type blank = systemTypeInstance == typeof(Object) ? typeof(Sprite) : systemTypeInstance;
			if (blank == typeof(Sprite) || blank == typeof(Texture) || blank == typeof(AudioClip) || blank == typeof(Material))
			{
				Object o = (Object)Activator.CreateInstance(blank, true);
				o.name = Path.GetFileName(path);
				return o;
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}
	}
}
