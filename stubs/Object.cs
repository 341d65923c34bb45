// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform),
// not Unity itself: only what the game's scripts call, with Unity's documented behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		/// <summary>Only a prefab can be copied: its recipe builds the copy, which wakes once placed.</summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			// A non-prefab original throws InvalidCastException in this cast, whereas Unity clones
			// any object or component; the copy here comes from the prefab's recipe instead of
			// being copied field by field.
			Prefab prefab = (Prefab)(original is Component part ? part.gameObject : (Object)original);
			GameObject copy = null;
			Engine.Build(() => {
				copy = prefab.recipe();
				copy.name = prefab.name + "(Clone)";
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			});
			return (T)(original is Component ? copy.GetComponent(original.GetType()) : (Object)copy);
		}

		/// <summary>
		/// This stub destroys at once, so the object tests false and a GameObject leaves the scene
		/// list straight away, while Unity delays destruction until after the current frame's
		/// update.
		/// </summary>
		public static void Destroy (Object o) {
			GameObject go = o as GameObject;
			if (go != null) {
				foreach (Transform child in go.transform) Destroy(child.gameObject);
				go.transform.SetParent(null, false);
				Engine.objects.Remove(go);
				foreach (Component c in go.components) c.destroyed = true;
			} else if (o is Component part) {
				part.gameObject.components.Remove(part);
			}
			o.destroyed = true;
		}

		public static T FindObjectOfType<T> () where T : Object {
			return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject (string name) : this(name, true) {}

		internal GameObject (string name, bool inScene) {
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			if (active == value) return;
			MonoBehaviour[] all = Tree().SelectMany(go => go.components).OfType<MonoBehaviour>().ToArray();
			bool[] was = all.Select(b => b.isActiveAndEnabled).ToArray();
			active = value;
			for (int i = 0; i < all.Length; i++) {
				if (all[i].awake && was[i] != all[i].isActiveAndEnabled) Engine.Call(all[i], value ? "OnEnable" : "OnDisable");
			}
		}

		IEnumerable<GameObject> Tree () {
			yield return this;
			foreach (Transform child in transform) {
				foreach (GameObject go in child.gameObject.Tree()) yield return go;
			}
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b) Engine.Added(b);
			return c;
		}

		public T GetComponent<T> () where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent (Type type) {
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public void SendMessage (string methodName) {
			if (!Engine.Send(this, methodName, null)) Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}
	}

	/// <summary>A prefab holds the recipe that builds a copy of it; it is not part of any scene.</summary>
	public class Prefab : GameObject {
		public readonly Func<GameObject> recipe;

		public Prefab (string name, Func<GameObject> recipe) : base(name, false) {
			this.recipe = recipe;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}

		public void SendMessage (string methodName) {
			gameObject.SendMessage(methodName);
		}
	}

	public class Behaviour : Component {
		bool on = true;

		public bool enabled {
			get { return on; }
			set {
				bool was = isActiveAndEnabled;
				on = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b.awake && was != isActiveAndEnabled) Engine.Call(b, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return on && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awake, started;

		public void StartCoroutine (string methodName) {
			StartCoroutine((IEnumerator)Engine.Call(this, methodName));
		}

		public void StartCoroutine (IEnumerator routine) {
			Engine.StartRoutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform up;
		List<Transform> children = new List<Transform>();

		public Transform parent { get { return up; } set { SetParent(value); } }

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }

		public Vector3 position {
			// This stub ignores the parent's localScale, while Unity's world position also applies
			// the parents' scale.
			get { return up == null ? localPosition : up.position + up.rotation * localPosition; }
			set { localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position); }
		}

		public Quaternion rotation {
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		public void SetParent (Transform p) {
			SetParent(p, true);
		}

		public void SetParent (Transform p, bool worldPositionStays) {
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (up != null) up.children.Remove(this);
			up = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
		}

		public void Rotate (Vector3 eulers) {
			localRotation = localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate (float x, float y, float z) {
			Rotate(new Vector3(x, y, z));
		}

		public void Rotate (Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public IEnumerator GetEnumerator () {
			return children.ToArray().GetEnumerator();
		}
	}
}
