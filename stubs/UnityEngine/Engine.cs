// Stand-in for the Unity engine's player loop: the scene, the messages that follow activation,
// the frame (Start, Update, coroutines, 2D physics, OnGUI, destroys) and what the start calls to
// load a scene and run it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pending = new List<Object>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static bool loading;

		/// <summary>
		/// Clears the scene and starts a new one: until Load, components get no messages, as while
		/// the engine reads a scene file and fills the inspector fields.
		/// </summary>
		public static void Begin()
		{
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray()) Remove(o);
			objects.Clear();
			pending.Clear();
			contacts.Clear();
			Input.Release();
			Input.Clear();
			loading = true;
		}

		public static void Load()
		{
			loading = false;
			foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray()) Sync(o);
		}

		/// <summary>
		/// Keeps an object out of the scene as a prefab: no messages, not found, no physics.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		// Awake and OnEnable, or OnDisable, for each behaviour whose object has come to be active
		// in the hierarchy, or has stopped being so.
		internal static void Sync(GameObject go)
		{
			if (loading) return;
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			{
				if (b.live != go.activeInHierarchy && !b.destroyed)
				{
					if (b.live) b.Sleep(); else b.Wake();
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
		}

		internal static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject go = new GameObject(original.name) { active = original.active };
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			go.transform.localEulerAngles = original.transform.localEulerAngles;
			foreach (Component c in original.components.Skip(1))
			{
				Component copy = c.Copy();
				copy.gameObject = go;
				go.components.Add(copy);
			}
			foreach (Transform child in original.transform.children) Clone(child.gameObject, go.transform);
			return go;
		}

		public static void Send(string message, object arg)
		{
			foreach (MonoBehaviour b in Live()) if (b.live) b.Send(message, arg);
		}

		static List<MonoBehaviour> Live()
		{
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.live).ToList();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.now += Time.deltaTime;
			List<MonoBehaviour> live = Live();
			foreach (MonoBehaviour b in live)
			{
				if (b.live && !b.started)
				{
					b.started = true;
					b.Send("Start", null);
				}
			}
			foreach (MonoBehaviour b in live) if (b.live) b.Send("Update", null);
			foreach (MonoBehaviour b in live) b.RunCoroutines();
			Physics();
			foreach (MonoBehaviour b in live) if (b.live) b.Send("OnGUI", null);
			foreach (Object o in pending.ToArray())
			{
				GameObject go = o as GameObject;
				if (go != null) Remove(go);
				else if (o is Component c)
				{
					if (c is MonoBehaviour b) b.live = false;
					c.gameObject.components.Remove(c);
					c.destroyed = true;
				}
			}
			pending.Clear();
			Input.Clear();
		}

		public static void Run(float seconds)
		{
			do Frame(); while ((seconds -= Time.deltaTime) > 1e-4);
		}

		static void Remove(GameObject go)
		{
			if (ReferenceEquals(go, null) || go.destroyed) return;
			go.active = false;
			Sync(go);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		/// <summary>
		/// A body moves by its velocity; a non-kinematic one also falls. When its box comes to
		/// overlap another one, a trigger gets OnTriggerEnter2D on both objects once; anything
		/// else stops the body where it was and sends OnCollisionEnter2D to both, once a contact.
		/// </summary>
		static void Physics()
		{
			BoxCollider2D[] colliders = Object.FindObjectsOfType(typeof(BoxCollider2D)).Cast<BoxCollider2D>().ToArray();
			foreach (Rigidbody2D body in Object.FindObjectsOfType(typeof(Rigidbody2D)))
			{
				if (!body.gameObject.activeInHierarchy) continue;
				if (!body.isKinematic) body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * Time.deltaTime);
				Vector3 next = body.transform.position + new Vector3(body.velocity.x, body.velocity.y, 0) * Time.deltaTime;
				BoxCollider2D box = body.GetComponent<BoxCollider2D>();
				bool blocked = false;
				foreach (BoxCollider2D other in body.isKinematic || box == null ? new BoxCollider2D[0] : colliders)
				{
					if (other.gameObject == body.gameObject || !Overlap(box, next, other)) continue;
					bool first = contacts.Add((box, other));
					bool trigger = box.isTrigger || other.isTrigger;
					blocked |= !trigger;
					if (first)
					{
						string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
						foreach (MonoBehaviour b in box.gameObject.GetComponents<MonoBehaviour>()) if (b.live) b.Send(message, other);
						foreach (MonoBehaviour b in other.gameObject.GetComponents<MonoBehaviour>()) if (b.live) b.Send(message, box);
					}
				}
				if (blocked) body.velocity = Vector2.zero;
				else body.transform.position = next;
			}
		}

		static bool Overlap(BoxCollider2D a, Vector3 at, BoxCollider2D b)
		{
			Vector3 p = b.transform.position;
			return Mathf.Abs(at.x - p.x) * 2 < a.size.x + b.size.x && Mathf.Abs(at.y - p.y) * 2 < a.size.y + b.size.y;
		}
	}
}
