// Stand-in for the Unity engine (4.x API): objects, game objects, components and behaviours, with
// only the members that the scripts call. Engine.cs runs their messages and frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || !Alive(a) && !Alive(b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation argument is ignored, and the original must be a GameObject; Unity
			// applies the rotation and also clones components.
			GameObject clone = Engine.Clone((GameObject)original, null);
			clone.name += "(Clone)";
			clone.transform.position = position;
			Engine.Sync(clone);
			return clone;
		}

		public static void Destroy(Object obj) { Engine.pending.Add(obj); }

		/// <summary>
		/// Empty here, and Engine.Begin removes every root object regardless; in Unity, a root
		/// object passed here survives a scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }

		public static Object[] FindObjectsOfType(System.Type type)
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}

		public static Object FindObjectOfType(System.Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true, prefab;
		public Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !prefab && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public void SetActive(bool value)
		{
			active = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			Engine.Sync(this);
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public static GameObject Find(string name)
		{
			// Matches the name only; Unity's Find also accepts a path such as "parent/child".
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	/// <summary>
	/// The world position is the parent's position plus localPosition; the parents' rotation and
	/// scale are left out.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localEulerAngles;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Keeps the world position, as the engine does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 keep = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = keep;
			}
		}

		public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }
	}

	public class MonoBehaviour : Component
	{
		class Routine { public IEnumerator steps; public double until; public int frame; }

		internal bool awoken, started, live;
		List<Routine> routines = new List<Routine>();

		public static void print(object message) { Debug.Log(message); }

		public void StartCoroutine(string methodName) { StartCoroutine((IEnumerator)Send(methodName, null)); }

		// Runs to the first yield at once: null or a number waits a frame, WaitForSeconds game time.
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { steps = routine };
			routines.Add(r);
			Step(r);
		}

		public void StopAllCoroutines() { routines.Clear(); }

		void Step(Routine r)
		{
			if (!r.steps.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.steps.Current as WaitForSeconds;
			r.until = Time.now + (wait == null ? 0 : wait.seconds);
			r.frame = Time.frameCount;
		}

		internal void RunCoroutines()
		{
			foreach (Routine r in routines.ToArray())
			{
				if (live && routines.Contains(r) && r.frame < Time.frameCount && Time.now + 1e-4 >= r.until) Step(r);
			}
		}

		internal void Wake()
		{
			live = true;
			if (!awoken)
			{
				awoken = true;
				Send("Awake", null);
			}
			Send("OnEnable", null);
		}

		internal void Sleep()
		{
			live = false;
			Send("OnDisable", null);
			routines.Clear();
		}

		/// <summary>
		/// Calls a message by name, private or public, with its argument when it takes one.
		/// </summary>
		internal object Send(string message, object arg)
		{
			MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return null;
			try
			{
				return m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal override Component Copy()
		{
			MonoBehaviour b = (MonoBehaviour)base.Copy();
			b.awoken = b.started = b.live = false;
			b.routines = new List<Routine>();
			return b;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class RangeAttribute : System.Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}
