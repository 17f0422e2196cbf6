// Unity stand-in (not Unity): objects, components, transforms and behaviours, with only the
// members that src/ and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Clones the original's GameObject with every component and its field values, places the
		/// clone at position and returns the clone's counterpart of the original.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			GameObject clone = new GameObject(source.name + "(Clone)");
			foreach (Component part in source.components) {
				if (part is Transform) {
					continue;
				}
				Component copy = clone.AddComponent(part.GetType());
				for (Type t = part.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(part);
						if (value is Array array) {
							value = array.Clone();
						}
						else if (value is IList list) {
							value = Activator.CreateInstance(value.GetType(), list);
						}
						f.SetValue(copy, value);
					}
				}
			}
			clone.transform.position = position;
			Engine.Awake(clone);
			return original is GameObject ? clone : clone.components[source.components.IndexOf((Component) original)];
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		/// <summary>A prefab is only cloned: it runs nothing and is not part of what the scene shows.</summary>
		public bool isPrefab;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component {
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component part = (Component) Activator.CreateInstance(type);
			part.gameObject = this;
			components.Add(part);
			return part;
		}

		public T GetComponent<T>() where T : Component {
			return (T) GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type) {
			return components.Find(c => c.GetType().Name == type);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return gameObject.GetComponent(type);
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}
	}

	public class Transform : Component {
		public Vector3 position;
		/// <summary>Kept for what is shown (a panel hides what lies under it); positions stay world positions.</summary>
		public Transform parent;

		public void Translate(Vector3 translation) {
			position = position + translation;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(routine);
		}
	}
}
