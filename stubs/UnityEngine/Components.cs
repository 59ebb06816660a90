// Stand-in for Unity's built-in components and assets (colliders, rigidbody, renderer, camera,
// audio, animation, GUIText/GUITexture) and a plain Physics: bounds around objects, no simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class CharacterController : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		/// <summary>
		/// This stub changes the velocity at once by force times fixedDeltaTime and ignores mass,
		/// whereas Unity's default force mode divides by the body's mass and applies the force over
		/// the next physics step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material() { }
		public Material(Material source) { color = source.color; name = source.name; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Vector3 size = Vector3.one;
		Material m_Material = new Material();
		bool m_Own;
		/// <summary>Like Unity, the first read gives this renderer its own copy of the material.</summary>
		public Material material
		{
			get { if (!m_Own && m_Material != null) { m_Material = new Material(m_Material); m_Own = true; } return m_Material; }
			set { m_Material = value; m_Own = false; }
		}
		public Bounds bounds { get { return new Bounds(transform.position, size); } }
		internal override void OnCloned(Dictionary<Object, Object> map) { m_Own = false; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_Objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.camera != null && go.camera.enabled) return go.camera;
				return null;
			}
		}
		float tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(0.5f + 0.5f * l.x / (l.z * tan * aspect), 0.5f + 0.5f * l.y / (l.z * tan), l.z);
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 d = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class AudioListener : Behaviour { }

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Host.Sounds.Add(clip != null ? clip.name : "(none)"); }
		public void Stop() { isPlaying = false; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { Host.Sounds.Add(clip != null ? clip.name : "(none)"); }
	}

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public int layer;
		public bool enabled;
		internal List<Transform> m_Mixing = new List<Transform>();
		public void AddMixingTransform(Transform mix) { m_Mixing.Add(mix); }
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		public void AddClip(AnimationClip clip, string newName) { m_States.Add(new AnimationState { name = newName }); }
		public AnimationState this[string name] { get { return m_States.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_States.ToList().GetEnumerator(); }
		/// <summary>Plays the clip, stopping the others of its layer; clips loop until stopped.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) { Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in m_States) if (s.layer == state.layer) s.enabled = false;
			state.enabled = true;
			return true;
		}
		/// <summary>
		/// Nothing is blended here and the clip switches at once, whereas Unity by default fades it
		/// in over 0.3 seconds while fading out the others on its layer.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { foreach (AnimationState s in m_States) s.enabled = false; }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		internal override void OnCloned(Dictionary<Object, Object> map)
		{
			m_States = m_States.Select(s => new AnimationState { name = s.name, layer = s.layer, enabled = s.enabled }).ToList();
		}
	}

	public class Texture2D : Object { }

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Texture2D texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		/// <summary>True when the screen point lies in the texture: transform.position in viewport units plus pixelInset.</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			Vector3 p = transform.position;
			Rect r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
			return enabled && gameObject.activeInHierarchy && r.Contains(screenPosition);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Collision(Collider collider) { this.collider = collider; }
	}

	public static class Physics
	{
		internal static List<KeyValuePair<Collider, Collider>> s_Ignored = new List<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> colliders()
		{
			return Engine.s_Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity); }
		/// <summary>Hits the nearest collider whose bounds the ray enters from outside (slab test).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			bool hit = false;
			foreach (Collider c in colliders())
			{
				Bounds b = c.bounds;
				if (b.SqrDistance(ray.origin) == 0) continue;
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
					if (Math.Abs(d) < 1e-6f) { if (o < lo || o > hi) near = far + 1; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance)
				{
					hit = true;
					hitInfo = new RaycastHit { distance = near, point = ray.origin + ray.direction * near, collider = c };
				}
			}
			return hit;
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return colliders().Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2) { s_Ignored.Add(new KeyValuePair<Collider, Collider>(collider1, collider2)); }
	}

	public static class Gizmos
	{
		public static Color color;
		/// <summary>
		/// Both draw calls do nothing in this stub, whereas Unity draws them in the editor's Scene
		/// view.
		/// </summary>
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
