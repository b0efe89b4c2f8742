// Stand-in of the Unity engine (UnityEngine): colliders, physics, camera, and plain holders for what draws or sounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Vector3 center { get; set; }
		internal virtual Vector3 HalfSize => Vector3.one * 0.5f;

		/// <summary>
		/// Every collider, spheres and capsules included, is treated as a box aligned with the
		/// world axes that ignores rotation; Unity uses the true shape and orientation.
		/// </summary>
		internal (Vector3 min, Vector3 max) Bounds()
		{
			var s = transform.lossyScale;
			var h = Vector3.Scale(HalfSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			var c = transform.TransformPoint(center);
			return (c - h, c + h);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 HalfSize => size * 0.5f;
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector3 HalfSize => Vector3.one * radius;
	}

	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector3 HalfSize => Vector3.one * radius;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		internal static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

		internal static IEnumerable<Collider> Colliders()
		{
			foreach (var go in Host.objects.ToArray())
				if (go.active && go.collider is Collider c && c.enabled) yield return c;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = default;
			float best = distance;
			foreach (var c in Colliders())
			{
				var (min, max) = c.Bounds();
				if (Enter(ray, min, max) is float t && t <= best) { best = t; hit = new RaycastHit { collider = c, distance = t }; }
			}
			return hit.collider != null;
		}

		static float? Enter(Ray r, Vector3 min, Vector3 max)
		{
			double t0 = 0, t1 = double.MaxValue;
			float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9) { if (o[i] < lo[i] || o[i] > hi[i]) return null; continue; }
				double a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			return t0 <= t1 ? (float)t0 : null;
		}

		// Sends OnTriggerEnter to both objects when two colliders, one a trigger, begin to overlap.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Here a trigger entry needs no Rigidbody, and only OnTriggerEnter is sent, never Stay or
		/// Exit; Unity needs a Rigidbody on one side and sends all three.
		/// </summary>
		internal static void CheckTriggers()
		{
			var boxes = new List<(Collider c, Vector3 min, Vector3 max)>();
			foreach (var c in Colliders()) { var (min, max) = c.Bounds(); boxes.Add((c, min, max)); }
			boxes.Sort((a, b) => a.min.z.CompareTo(b.min.z));
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count && boxes[j].min.z <= boxes[i].max.z; j++)
				{
					var (a, b) = (boxes[i], boxes[j]);
					if (!(a.c.isTrigger || b.c.isTrigger) || ignored[a.c.gameObject.layer, b.c.gameObject.layer]) continue;
					if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y) continue;
					var pair = a.c.GetHashCode() < b.c.GetHashCode() ? (a.c, b.c) : (b.c, a.c);
					now.Add(pair);
					if (!touching.Contains(pair)) entered.Add(pair);
				}
			touching = now;
			foreach (var (a, b) in entered)
			{
				if (!a || !b) continue;
				a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// velocity is never applied and both methods do nothing; Unity moves the body and applies the
	/// force.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; } = true;
		public void Sleep() { }
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) { }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		public Ray ScreenPointToRay(Vector3 p)
		{
			var t = transform;
			var local = new Vector3((p.x / Screen.width * 2 - 1) * HalfWidth, (p.y / Screen.height * 2 - 1) * orthographicSize, 0);
			return new Ray(t.position + t.rotation * local, t.rotation * new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / HalfWidth + 1) / 2 * Screen.width, (local.y / orthographicSize + 1) / 2 * Screen.height, local.z);
		}
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public byte[] data;
	}

	public class Material
	{
		public Texture mainTexture { get; set; }
		public Vector2 textureOffset { get; private set; }
		public void SetTextureOffset(string propertyName, Vector2 offset) => textureOffset = offset;
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();

		internal override Component CloneFor(GameObject go)
		{
			var r = (Renderer)base.CloneFor(go);
			r.material = new Material { mainTexture = material.mainTexture };
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public float characterSize { get; set; } = 1;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
		public Color color { get; set; }
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1;
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}

	public class AnimationClip : Object { }

	public enum QueueMode { CompleteOthers, PlayNow }

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		public AnimationClip clip { get; set; }

		public AnimationClip GetClip(string name)
		{
			if (!clips.TryGetValue(name, out var c)) clips[name] = c = new AnimationClip { name = name };
			return c;
		}

		/// <summary>
		/// Play only reports whether a clip is set, and nothing animates; PlayQueued and CrossFade
		/// do nothing, unlike Unity.
		/// </summary>
		public bool Play() => clip != null;
		public void PlayQueued(string animation, QueueMode queue) { }
		public void CrossFade(string animation, float fadeLength) { }

		internal override Component CloneFor(GameObject go)
		{
			var a = (Animation)base.CloneFor(go);
			a.clips = new Dictionary<string, AnimationClip>();
			return a;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		/// <summary>
		/// PlayOneShot makes no sound, where Unity plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
	}
}
