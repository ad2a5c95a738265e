// Stand-in for the Unity engine's objects and components (UnityEngine): plain, the members the game calls.
// Objects live in the stand-in's scene (StandIn.Engine); destroyed ones test false and == null as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine {
	public class Object {
		internal bool m_destroyed;
		private string m_name = string.Empty;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { Engine.ScheduleDestroy(obj, Time.time + t); }
		public static void DontDestroyOnLoad(Object target) { Engine.KeepOnLoad(target); }

		/// <summary>
		/// Only a GameObject can be cloned here, since any other Object fails the cast, whereas
		/// Unity's Instantiate also takes and clones a component.
		/// </summary>
		public static Object Instantiate(Object original) {
			GameObject src = (GameObject)original;
			return Instantiate(original, src.transform.position, src.transform.rotation);
		}

		// the game's prefabs are blank placeholders: a clone is a new object with the prefab's name, tag and layer
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject src = (GameObject)original;
			GameObject go = new GameObject(src.name + "(Clone)");
			go.tag = src.tag;
			go.layer = src.layer;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_keepOnLoad;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene) {
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) {
				Engine.s_objects.Add(this);
			}
		}

		public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only the flag changes; Unity also sends OnEnable or OnDisable to the object's scripts.
		/// </summary>
		public void SetActive(bool value) { m_active = value; }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_go = this;
			m_components.Add(c);
			Engine.s_components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return m_components.FirstOrDefault(type.IsInstanceOfType); }

		public T[] GetComponentsInChildren<T>() {
			List<T> found = new List<T>(m_components.OfType<T>());
			foreach (Transform child in transform.m_children) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		// to every component of the object that has the method; no receiver: nothing happens
		public void SendMessage(string methodName, object value) {
			foreach (Component c in m_components.ToArray()) {
				if (!c.m_destroyed) {
					Engine.Call(c, methodName, value);
				}
			}
		}

		public static GameObject Find(string name) {
			return Engine.s_objects.FirstOrDefault(go => !go.m_destroyed && go.name == name && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.s_objects.Where(go => !go.m_destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public override string name { get { return m_go.name; } set { m_go.name = value; } }
		public bool CompareTag(string t) { return m_go.CompareTag(t); }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() { return m_go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public bool useGUILayout = true;
	}

	public class Transform : Component {
		internal readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return m_parent; }
			// Only the parent link changes, so the local values stay and the world position moves
			// with the new parent, whereas Unity's parent setter keeps the world position.
			set {
				if (m_parent != null) {
					m_parent.m_children.Remove(this);
				}
				m_parent = value;
				if (value != null) {
					value.m_children.Add(this);
				}
			}
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Vector3 position {
			// Parent scale is ignored: the world position is the parent's position plus its
			// rotated local offset, while Unity also scales that offset by the parents' scale.
			get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
			set { localPosition = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.m_children.FirstOrDefault(c => !c.m_destroyed && c.name == part);
				if (t == null) {
					return null;
				}
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }
	}

	public class Material {
		public Texture mainTexture;
		/// <summary>
		/// The colour is dropped here, while Unity's material stores it.
		/// </summary>
		public void SetColor(string propertyName, Color color) { }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	// a box of the given size around its object's position
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public class ControllerColliderHit {
		public Collider collider;
		public Vector3 point;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	// moves its object with no blocking; the ground is y = 0
	public class CharacterController : Collider {
		private readonly HashSet<Collider> m_triggersIn = new HashSet<Collider>();
		public bool isGrounded;

		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0;
			if (isGrounded) {
				p.y = 0;
			}
			transform.position = p;

			Bounds me = bounds;
			foreach (Collider c in Engine.s_components.OfType<Collider>().ToArray()) {
				bool touching = c != this && !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy && me.Intersects(c.bounds);
				if (!touching) {
					// Leaving a trigger only forgets it; no OnTriggerExit is sent, unlike Unity.
					m_triggersIn.Remove(c);
				}
				else if (c.isTrigger) {
					if (m_triggersIn.Add(c)) {
						gameObject.SendMessage("OnTriggerEnter", c);
					}
				}
				else {
					gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c, point = p });
				}
			}
		}
	}

	public class Rigidbody : Component {
		public bool isKinematic = true;
		public bool useGravity;
		public bool freezeRotation;
		internal Vector3 m_force, m_torque;
		public void AddForce(Vector3 force) { m_force += force; }
		public void AddTorque(Vector3 torque) { m_torque += torque; }
	}

	public struct ContactPoint {
		public Collider otherCollider;
		public Vector3 normal;
	}

	public class Collision {
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public class AnimationState {
		public int layer;
		public float speed = 1;
		public float time;
		public float length = 1;
		public bool enabled;
		public float weight;
	}

	public class Animation : Behaviour {
		private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

		/// <summary>
		/// An unknown name creates a fresh state here, unlike Unity, which gives null.
		/// </summary>
		public AnimationState this[string name] {
			get {
				if (!m_states.ContainsKey(name)) {
					m_states[name] = new AnimationState();
				}
				return m_states[name];
			}
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		/// <summary>
		/// Only the named state is enabled; the fade length is ignored and other states keep
		/// running, whereas Unity fades them out.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { this[animation].enabled = true; }
		public void Sample() { }
	}

	public class ParticleSystem : Component {
		public void Play() { }
		public void Stop() { }
	}

	public class AudioClip : Object {
		public float length = 1;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool ignoreListenerVolume;

		public void Play() {
			if (clip != null) {
				Engine.Print("sound " + clip.name);
			}
		}

		public void Pause() { }
		public void Stop() { }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class Texture : Object {
		public int width = 100;
		public int height = 100;
	}

	public class Texture2D : Texture { }

	public class TextAsset : Object {
		public string text = string.Empty;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	public static class LayerMask {
		private static readonly List<string> s_layers = new List<string> { "Default" };

		public static int NameToLayer(string layerName) {
			// An unknown layer name is added and given the next index, unlike Unity, which returns
			// -1.
			if (!s_layers.Contains(layerName)) {
				s_layers.Add(layerName);
			}
			return s_layers.IndexOf(layerName);
		}
	}
}
