// Stand-in for the Unity engine: Unity's names for only what this project calls, behaving as Unity
// does for those calls, and the host's part (Engine) through which play/ and the tests run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, null, (position, rotation));
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Instantiate(original, parent, (position, rotation));

		static T Instantiate<T>(T original, Transform parent, (Vector3, Quaternion)? place) where T : Object
		{
			var map = new Dictionary<object, object>();
			GameObject copy = Clone(original as GameObject ?? ((Component)(Object)original).gameObject, map);
			foreach (var pair in map.Where(p => p.Key is Component))
				CopyFields(pair.Key, pair.Value, map, true);
			copy.transform.SetParent(parent, false);
			if (place != null)
				(copy.transform.position, copy.transform.rotation) = place.Value;
			copy.Enter();
			return (T)map[original];
		}

		static GameObject Clone(GameObject g, Dictionary<object, object> map)
		{
			var c = new GameObject(g.name, false) { tag = g.tag, active = g.active };
			map[g] = c;
			map[g.transform] = c.transform;
			foreach (Component k in g.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(k.GetType());
				n.gameObject = c;
				c.components.Add(n);
				map[k] = n;
			}
			foreach (Transform t in g.transform.children)
				Clone(t.gameObject, map).transform.SetParent(c.transform, false);
			return c;
		}

		// Unity copies serialized fields; plain [Serializable] classes are copied, not shared, and
		// references into the copied hierarchy point at the copies.
		static void CopyFields(object from, object to, Dictionary<object, object> map, bool serializedOnly)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!serializedOnly || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v is Object o)
				return map.GetValueOrDefault(o, o);
			if (v is Array a)
			{
				var b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++)
					b.SetValue(Copy(a.GetValue(i), map), i);
				return b;
			}
			if (v == null || v is string || !v.GetType().IsClass || !v.GetType().Attributes.HasFlag(TypeAttributes.Serializable))
				return v;
			object n = RuntimeHelpers.GetUninitializedObject(v.GetType());
			CopyFields(v, n, map, false);
			return n;
		}

		/// <summary>
		/// Casts to GameObject, so a component passed in throws here, while Unity removes just that
		/// component. Destruction is also immediate here; Unity delays it until the end of the
		/// frame.
		/// </summary>
		public static void Destroy(Object o)
		{
			var g = (GameObject)o;
			g.transform.parent?.children.Remove(g.transform);
			foreach (GameObject x in g.Hierarchy().Where(x => !x.destroyed))
			{
				x.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList().ForEach(m => m.Call("OnDestroy"));
				x.destroyed = true;
				x.components.ForEach(c => c.destroyed = true);
				Engine.Objects.Remove(x);
			}
		}

		public static T FindObjectOfType<T>() where T : Object => Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		public static void DontDestroyOnLoad(Object o) => ((GameObject)o).keep = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool active = true, inScene, keep;

		public GameObject(string name = null) : this(name, !Engine.MakingPrefabs) { }

		internal GameObject(string name, bool scene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (scene)
				Enter();
		}

		internal IEnumerable<GameObject> Hierarchy() => transform.children.SelectMany(t => t.gameObject.Hierarchy()).Prepend(this);

		// Puts the hierarchy into the scene and wakes its active behaviours.
		internal void Enter()
		{
			var all = Hierarchy().ToList();
			all.ForEach(g => g.inScene = true);
			Engine.Objects.AddRange(all);
			all.ForEach(g => g.Wake());
		}

		void Wake() => components.OfType<MonoBehaviour>().ToList().ForEach(m => m.Wake());

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (inScene)
				(c as MonoBehaviour)?.Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => Hierarchy().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

		/// <summary>
		/// Only Awake runs on activation here; Unity also calls OnEnable and OnDisable.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (inScene)
				Hierarchy().ToList().ForEach(g => g.Wake());
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		internal void Wake()
		{
			if (!awoken && gameObject.activeInHierarchy)
			{
				awoken = true;
				Call("Awake");
			}
		}

		internal object Call(string method)
		{
			object result = null;
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
				if (m != null)
				{
					Engine.Run(() => result = m.Invoke(this, null));
					break;
				}
			}
			return result;
		}

		public void StartCoroutine(string methodName)
		{
			var e = (IEnumerator)Call(methodName);
			Func<float?> step = () => e.MoveNext() ? Time.time + ((e.Current as WaitForSeconds)?.seconds ?? 0) : null;
			Engine.Schedule(this, step(), step);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, Time.time + time, () =>
		{
			Call(methodName);
			return Time.time + repeatRate;
		});
	}

	// The host's part: what Unity's player and editor do around the scripts.
	public static class Engine
	{
		public static bool MakingPrefabs;
		public static string Scene = "Game";
		public static List<GameObject> Objects = new List<GameObject>();
		public static List<(string path, GameObject prefab)> Prefabs = new List<(string, GameObject)>();
		public static Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static HashSet<KeyCode> Held = new HashSet<KeyCode>(), Down = new HashSet<KeyCode>();
		static List<(MonoBehaviour b, float due, Func<float?> step)> timed = new List<(MonoBehaviour, float, Func<float?>)>();

		internal static void Run(Action action)
		{
			try { action(); }
			catch (Exception e) { Console.Error.WriteLine(e.InnerException ?? e); }
		}

		internal static void Schedule(MonoBehaviour b, float? due, Func<float?> step)
		{
			if (due != null)
				timed.Add((b, due.Value, step));
		}

		// One frame of Unity's player loop: due coroutines and invokes, Start, FixedUpdate, Update.
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (var t in timed.Where(t => t.b.destroyed || t.due <= Time.time && t.b.gameObject.activeInHierarchy).ToList())
			{
				timed.Remove(t);
				float? due = null;
				Run(() => due = t.b.destroyed ? null : t.step());
				Schedule(t.b, due, t.step);
			}
			var live = Objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (string method in new[] { "Start", "FixedUpdate", "Update" })
				foreach (MonoBehaviour b in live.Where(b => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && (method != "Start" || !b.started)))
				{
					b.started = true;
					b.Call(method);
				}
		}
	}

	public class Transform : Component
	{
		Transform p;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent => p;
		public Vector3 position { get => p == null ? localPosition : p.position + p.rotation * localPosition; set => localPosition = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position); }
		public Quaternion rotation { get => p == null ? localRotation : p.rotation * localRotation; set => localRotation = p == null ? value : Quaternion.Inverse(p.rotation) * value; }
		public Vector3 forward { get => rotation * new Vector3(0, 0, 1); set => rotation = Quaternion.LookRotation(value); }
		// The shortest turn from the x axis, as Unity's setter takes it.
		public Vector3 right
		{
			get => rotation * new Vector3(1, 0, 0);
			set
			{
				Vector3 v = value.normalized;
				rotation = v.x < -0.99999f ? new Quaternion(0, 1, 0, 0) : new Quaternion(0, -v.z, v.y, 1 + v.x).normalized;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			(Vector3 pos, Quaternion rot) = (position, rotation);
			p?.children.Remove(this);
			p = parent;
			p?.children.Add(this);
			if (worldPositionStays)
				(position, rotation) = (pos, rot);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
		/// <summary>
		/// Any index other than 0 or 1 gives z here; Unity throws for indices outside 0 to 2.
		/// </summary>
		public float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator *(float f, Vector3 a) => a * f;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public Quaternion normalized
		{
			get
			{
				float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
				return new Quaternion(x / n, y / n, z / n, w / n);
			}
		}
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		// Unity's order: z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		static Quaternion Axis(float x, float y, float z, double degrees)
		{
			float s = (float)Math.Sin(degrees * Math.PI / 360);
			return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(degrees * Math.PI / 360));
		}
		static float Degrees(double radians) => (float)((radians * 180 / Math.PI + 360) % 360);
		public Vector3 eulerAngles => new Vector3(Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))), Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))), Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
		public static Quaternion LookRotation(Vector3 f) => Euler(-Degrees(Math.Asin(f.normalized.y)), Degrees(Math.Atan2(f.x, f.z)), 0);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red => new Color { r = 1, a = 1 };
		public static Color green => new Color { g = 1, a = 1 };
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public static implicit operator Color(Color32 c) => new Color { r = c.r / 255f, g = c.g / 255f, b = c.b / 255f, a = c.a / 255f };
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		/// <summary>
		/// Math.Clamp throws when min is greater than max, while Unity's Mathf.Clamp returns a
		/// value without throwing.
		/// </summary>
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
	}

	public static class Time
	{
		/// <summary>
		/// A fixed, writable 0.02 here; in Unity deltaTime is read-only and changes from frame to
		/// frame.
		/// </summary>
		public static float deltaTime = 0.02f, time;
	}

	public enum KeyCode { Space, E, F, I, LeftShift, LeftControl, Mouse0, Mouse1 }

	public static class Input
	{
		public static float GetAxis(string axisName) => Engine.Axes.GetValueOrDefault(axisName);
		public static bool GetKey(KeyCode key) => Engine.Held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => Engine.Down.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
	}

	public enum CursorLockMode { None, Locked }

	public static class Cursor
	{
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	public static class Gizmos
	{
		public static Color color;
	}

	public static class Resources
	{
		public static T[] LoadAll<T>(string path) where T : Object => Engine.Prefabs.Where(r => r.path == path).Select(r => r.prefab.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color;
	}

	public class Renderer : Component
	{
		Material own;
		public Material material { get => own ??= new Material(); set => own = value; }
	}

	// A trigger counts its calls, so a reader can tell how often it was set.
	public class Animator : Behaviour
	{
		Dictionary<string, float> values = new Dictionary<string, float>();
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
		public void SetTrigger(string name) => values[name] = GetFloat(name) + 1;
		public void SetLayerWeight(int layerIndex, float weight) => values["layer" + layerIndex] = weight;
		public float GetFloat(string name) => values.GetValueOrDefault(name);
		public bool GetBool(string name) => GetFloat(name) != 0;
		public float GetLayerWeight(int layerIndex) => GetFloat("layer" + layerIndex);
	}

	// The ground is the plane y = 0.
	public class CharacterController : Component
	{
		public bool isGrounded;

		public void Move(Vector3 motion)
		{
			Vector3 next = transform.position + motion;
			isGrounded = next.y <= 0;
			next.y = Math.Max(next.y, 0);
			transform.position = next;
		}
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Ignores its argument and returns the camera's own position, while Unity maps the
		/// viewport point and its depth into the world.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position;
	}

	// An axis-aligned box of its size around its transform.
	public class BoxCollider : Component
	{
		public bool enabled = true;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public struct RaycastHit
	{
		public BoxCollider collider;
		public float distance;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach (BoxCollider c in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled))
			{
				float near = 0, far = hitInfo.distance;
				for (int i = 0; i < 3; i++)
				{
					float a = (c.transform.position[i] - c.size[i] / 2 - origin[i]) / direction[i];
					float b = (c.transform.position[i] + c.size[i] / 2 - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		float fill;
		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0, 1); }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// The named scene's contents are not in this code: only the kept objects stay.
		public static void LoadScene(string sceneName)
		{
			// Objects go at once here, while Unity finishes the load in the next frame.
			Engine.Objects.Where(g => g.transform.parent == null && !g.keep).ToList().ForEach(Object.Destroy);
			Engine.Scene = sceneName;
		}
	}
}
