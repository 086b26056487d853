// Stand-in for the Unity engine: renderers, textures, animations, sound, cameras and ray casts.
// Nothing is drawn or heard: these hold what the scripts set, and time their clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>Pixels kept in memory; missing art is a blank texture.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
		}
		public Color GetPixel(int x, int y)
		{
			x = (int)Mathf.Clamp(x, 0, width - 1);
			y = (int)Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		/// <summary>
		/// Does nothing here; in Unity it uploads the set pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material[] materials = new Material[0];
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class AnimationClip : Object
	{
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public List<AnimationClip> clips = new List<AnimationClip>();

		public AnimationClip GetClip(string name) { return clips.FirstOrDefault(c => c.name == name); }

		public bool Play(string name)
		{
			AnimationClip c = GetClip(name);
			if (c == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			// A found clip is reported as played, but nothing is animated here.
			return true;
		}

		public void Rewind(string name) { }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip lasts a minute here unless a test sets it; Unity gives the clip's real
		/// duration.
		/// </summary>
		public float length = 60f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		float endTime;
		public bool isPlaying { get { return clip != null && Time.time < endTime; } }
		public void Play() { endTime = Time.time + (clip != null ? clip.length : 0f); }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	/// <summary>An orthographic camera that looks along z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				Camera[] all = Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToArray();
				// Where no camera is tagged MainCamera, this stub falls back to the first camera
				// found, while Unity gives null.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}

		public static Camera mainCamera { get { return main; } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Ray(new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
		}
	}

	public static class Physics
	{
		/// <summary>Hits the nearest box collider, on a layer of the mask, that the ray along z crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			foreach (BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
				Vector3 s = box.transform.lossyScale, c = box.transform.position;
				float hw = Mathf.Abs(box.size.x * s.x) / 2f, hh = Mathf.Abs(box.size.y * s.y) / 2f;
				if (ray.origin.x < c.x - hw || ray.origin.x > c.x + hw || ray.origin.y < c.y - hh || ray.origin.y > c.y + hh) continue;
				float d = c.z - ray.origin.z;
				if (d < 0 || d > distance || (hit && d >= hitInfo.distance)) continue;
				hit = true;
				hitInfo = new RaycastHit { collider = box, distance = d, point = new Vector3(ray.origin.x, ray.origin.y, c.z) };
			}
			return hit;
		}
	}
}
