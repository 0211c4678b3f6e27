// A plain stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): just enough for the scripts in src/ to run here. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {

		// Every live object, in the scene or not (assets), in the order it was made.
		internal static readonly List<Object> live = new List<Object>();
		internal bool destroyed;

		public Object(){

			live.Add(this);
		}

		public virtual string name { get; set; }

		public static implicit operator bool(Object o){

			return (object)o != null && !o.destroyed;
		}

		/// <summary>
		/// Destruction happens at once here, whereas Unity defers it to the end of the frame and
		/// also sends OnDestroy, which is never sent here.
		/// </summary>
		public static void Destroy(Object o){

			if(!o){

				return;
			}
			if(o is GameObject go){

				foreach(Transform child in go.transform.children.ToArray()){

					Destroy(child.gameObject);
				}
				foreach(Component c in go.components.ToArray()){

					Destroy(c);
				}
				go.transform.parent = null;
				live.Remove(go.transform);
			}
			else if(o is Component component){

				component.gameObject.components.Remove(component);
				if(component is Behaviour b && b.enabled){

					Player.Send(b, "OnDisable", null);
				}
			}
			o.destroyed = true;
			live.Remove(o);
		}

		public static Object FindObjectOfType(Type type){

			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type){

			return Cast(live.Where(o => type.IsInstanceOfType(o) && o is Component c &&
				c.gameObject.activeInScene), type);
		}

		internal static Object[] Cast(IEnumerable<Object> found, Type type){

			Object[] list = found.ToArray();
			Array typed = Array.CreateInstance(type, list.Length);
			Array.Copy(list, typed, list.Length);
			return (Object[])typed;
		}

		/// <summary>
		/// Copies a GameObject with its components and children; references inside the copy are
		/// pointed at the copy's own parts, as Unity does.
		/// </summary>
		public static Object Instantiate(Object original){

			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, copies);
			copy.name += "(Clone)";
			foreach(Component c in copies.Values.OfType<Component>()){

				for(Type t = c.GetType(); t != typeof(Component); t = t.BaseType){

					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
						BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){

						if(f.GetValue(c) is Object value && copies.TryGetValue(value, out Object mapped)){

							f.SetValue(c, mapped);
						}
					}
				}
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies){

			GameObject copy = new GameObject(original.name){ tag = original.tag, active = original.active };
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			foreach(Component c in original.components){

				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if(clone is MonoBehaviour mb){

					mb.awoken = mb.started = false;
				}
				live.Add(clone);
				copy.components.Add(clone);
				copies[c] = clone;
			}
			foreach(Transform child in original.transform.children){

				Copy(child.gameObject, copies).transform.parent = copy.transform;
			}
			return copy;
		}
	}

	public sealed class GameObject : Object {

		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		public string tag = "Untagged";
		/// <summary>
		/// Unity 3.x: the object's own flag; SetActiveRecursively sets it on the children too.
		/// </summary>
		public bool active = true;
		public readonly Transform transform;

		public GameObject(string name){

			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
		}

		internal bool asset => transform.parent ? transform.parent.gameObject.asset : isAsset;
		internal bool activeInScene => !destroyed && !asset && active;

		public void SetActiveRecursively(bool state){

			active = state;
			foreach(Transform child in transform.children){

				child.gameObject.SetActiveRecursively(state);
			}
		}

		/// <summary>
		/// Awake waits for the next frame, so a host can set inspector values first.
		/// </summary>
		public Component AddComponent(Type type){

			// Unity runs Awake before AddComponent returns; here it waits for the next
			// Player.Step.
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component {

			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component {

			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() where T : Component {

			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component {

			List<T> found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found){

			if(!go.active){

				return;
			}
			found.AddRange(go.components.OfType<T>());
			foreach(Transform child in go.transform.children){

				Collect(child.gameObject, found);
			}
		}

		public void SendMessage(string methodName, object value = null){

			foreach(MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray()){

				Player.Send(mb, methodName, value);
			}
		}

		public static GameObject FindGameObjectWithTag(string tag){

			return live.OfType<GameObject>().FirstOrDefault(g => g.activeInScene && g.tag == tag);
		}
	}

	public class Component : Object {

		public GameObject gameObject;

		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component {

		bool isEnabled = true;

		public bool enabled {
			get => isEnabled;
			set {
				bool was = isEnabled;
				isEnabled = value;
				if(was && !value){

					// Unity sends OnEnable when a behaviour is switched back on; here only
					// OnDisable is sent.
					Player.Send(this, "OnDisable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {

		internal bool awoken, started;

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value){

			return StartCoroutine((IEnumerator)Player.Invoke(this, methodName, value));
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Player.Run(this, routine);
	}

	public class Transform : Component {

		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		/// <summary>
		/// No rotation or scale: the parent's position plus the local one.
		/// </summary>
		public Vector3 position => parentTransform ? parentTransform.position + localPosition : localPosition;

		public Matrix4x4 localToWorldMatrix => Matrix4x4.Translate(position);
		public Matrix4x4 worldToLocalMatrix => Matrix4x4.Translate(position * -1);
	}
}
