// Stands in for the Unity engine: rendering types, which hold the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Shader : Object
	{
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which prewarms the shaders it has loaded.
		/// </summary>
		public static void WarmupAllShaders()
		{
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			properties = new Dictionary<string, object>(source.properties);
			name = source.name;
		}

		internal Material()
		{
		}

		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] shared = new Material[0];
		[System.NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; }
		}

		/// <summary>The first read makes this renderer's own copy of its shared material.</summary>
		public Material material
		{
			get
			{
				if (!instanced)
				{
					Instance();
				}
				if (shared.Length == 0)
				{
					shared = new[] { new Material { name = name } };
				}
				return shared[0];
			}
			set
			{
				shared = new[] { value };
				instanced = true;
			}
		}

		/// <summary>A copy of the array of this renderer's own materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					Instance();
				}
				return (Material[])shared.Clone();
			}
			set
			{
				shared = (Material[])value.Clone();
				instanced = true;
			}
		}

		void Instance()
		{
			for (int i = 0; i < shared.Length; i++)
			{
				if (shared[i] != null)
				{
					shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
				}
			}
			instanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;

		internal override void OnAdded()
		{
			if (gameObject.GetComponent<MeshRenderer>() == null)
			{
				gameObject.AddComponent<MeshRenderer>();
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float farClipPlane = 1000f;
		public int eventMask = -1;
		public float[] layerCullDistances = new float[32];

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in EngineHost.objects)
				{
					if (go.CompareTag("MainCamera") && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							return c;
						}
					}
					// This fallback differs from Unity. There Camera.main gives null when no
					// enabled camera is tagged MainCamera.
					if (first == null && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							first = c;
						}
					}
				}
				return first;
			}
		}

		/// <summary>Perspective (or orthographic) projection onto the plane position.z in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float aspect = (float)Screen.width / Screen.height;
			float halfHeight = orthographic ? orthographicSize : position.z * (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0);
			float x = (position.x / Screen.width * 2f - 1f) * halfHeight * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
			return transform.position + transform.rotation * new Vector3(x, y, position.z);
		}
	}

	public class ParticleSystem : Component
	{
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		/// <summary>
		/// Emits nothing in this stub, unlike Unity, which spawns count particles at once.
		/// </summary>
		public void Emit(int count)
		{
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
	}

	public class Projector : Behaviour
	{
	}
}
