// A plain stand-in for the rest of the Unity engine that src/ calls (maths, Debug, Time, Screen,
// Application, Resources, Camera, meshes, coroutines) and for its player loop, which Player.Step
// runs one frame at a time. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector2 {

		public float x, y;

		public Vector2(float x, float y){ this.x = x; this.y = y; }

		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 right => new Vector2(1, 0);
		public static Vector2 operator -(Vector2 v) => new Vector2(-v.x, -v.y);
		public static Vector2 operator *(Vector2 v, float f) => new Vector2(v.x * f, v.y * f);
	}

	public struct Vector3 {

		public float x, y, z;

		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
		public static float Distance(Vector3 a, Vector3 b){

			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public static class Mathf {

		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Clamp01(float f) => Math.Max(0f, Math.Min(1f, f));
	}

	public static class Debug {

		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Time {

		public static float time, deltaTime;
	}

	public static class Screen {

		public static int width = 1024, height = 768;

		public static void SetResolution(int width, int height, bool fullscreen){

			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application {

		/// <summary>
		/// This is the player, not the editor.
		/// </summary>
		public static bool isEditor => false;
		public static int targetFrameRate;
		public static int loadedLevel;
		public static string loadedLevelName = "";
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

		/// <summary>
		/// Records the level asked for; the host builds it.
		/// </summary>
		public static void LoadLevel(int index){

			Console.WriteLine("Application: level " + index + " asked for");
			loadedLevel = index;
		}

		public static AsyncOperation LoadLevelAsync(string levelName){

			AsyncOperation load = new AsyncOperation{ level = levelName };
			loads.Add(load);
			return load;
		}
	}

	/// <summary>
	/// A level load that completes over four frames.
	/// </summary>
	public class AsyncOperation {

		internal string level;
		public bool isDone;
		public float progress;

		internal void Advance(){

			progress += 0.25f;
			if(progress >= 1){

				isDone = true;
				Application.loads.Remove(this);
				Application.loadedLevelName = level;
				Console.WriteLine("Application: level " + level + " loaded");
			}
		}
	}

	public static class Resources {

		/// <summary>
		/// Loads a blank placeholder asset from the Resources folder beside the program: an asset
		/// object holding a new component of that type, or null where no file has that name.
		/// </summary>
		public static Object Load(string path, Type type){

			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			string file = Path.GetFileName(path);
			if(!Directory.Exists(folder) || Directory.GetFiles(folder, file + ".*").Length == 0){

				return null;
			}
			return new GameObject(file){ isAsset = true }.AddComponent(type);
		}

		public static void UnloadUnusedAssets(){}

		public static Object[] FindObjectsOfTypeAll(Type type) => Object.Cast(Object.live.Where(type.IsInstanceOfType), type);
	}

	public class Camera : Behaviour {

		public static Camera mainCamera => Object.live.OfType<Camera>().FirstOrDefault(c =>
			c.enabled && c.gameObject.activeInScene && c.tag == "MainCamera");

		/// <summary>
		/// A pinhole camera looking along +z, with a focal length of one screen height.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 point){

			Vector3 d = point - transform.position;
			return new Vector3(Screen.width / 2f + Screen.height * d.x / d.z, Screen.height / 2f + Screen.height * d.y / d.z, d.z);
		}
	}

	public class Mesh : Object {

		public Vector3[] vertices = new Vector3[0];

		public void CombineMeshes(CombineInstance[] combine){

			vertices = combine.SelectMany(c => c.mesh.vertices.Select(c.transform.MultiplyPoint3x4)).ToArray();
		}
	}

	public struct CombineInstance {

		public Mesh mesh;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// Only translations are built; the default matrix is all zeros, as in Unity.
	/// </summary>
	public struct Matrix4x4 {

		Vector3 offset;
		bool isTranslation;

		internal static Matrix4x4 Translate(Vector3 v) => new Matrix4x4{ offset = v, isTranslation = true };

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b){

			return new Matrix4x4{ offset = a.MultiplyPoint3x4(b.offset), isTranslation = a.isTranslation && b.isTranslation };
		}

		public Vector3 MultiplyPoint3x4(Vector3 point) => isTranslation ? point + offset : offset;
	}

	public class MeshFilter : Component {

		public Mesh mesh;
		public Mesh sharedMesh { get => mesh; set => mesh = value; }
	}

	public class Renderer : Component {

		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {}

	public class Collider : Component {

		public bool enabled = true;
	}

	public class Material : Object {

		public int renderQueue = 2000;
	}

	public class AudioClip : Object {}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {

		public RequireComponent(Type type){}
	}

	public class WaitForSeconds {

		internal float seconds;

		public WaitForSeconds(float seconds){ this.seconds = seconds; }
	}

	public sealed class Coroutine {

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object waitFor;
		float resumeAt;

		internal bool ready => waitFor is Coroutine inner ? inner.done : Time.time >= resumeAt;

		internal void MoveNext(){

			try {
				done = !routine.MoveNext();
			}
			catch(Exception e){

				Debug.LogError(e);
				done = true;
			}
			waitFor = done ? null : routine.Current;
			resumeAt = Time.time + (waitFor is WaitForSeconds w ? w.seconds : 0);
		}
	}

	/// <summary>
	/// Not Unity's API: the entry through which the host runs the player loop and finds objects.
	/// </summary>
	public static class Player {

		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// A GameObject outside the scene, as a prefab or an imported asset is.
		/// </summary>
		public static GameObject Asset(string name) => new GameObject(name){ isAsset = true };

		/// <summary>
		/// The first live object of that name: a scene object, active or not, then an asset.
		/// </summary>
		public static Object Find(string name){

			return Object.live.OfType<GameObject>().OrderBy(g => g.asset).FirstOrDefault(g => g.name == name) ??
				Object.live.FirstOrDefault(o => !(o is Component) && o.name == name);
		}

		/// <summary>
		/// One frame: Awake for new components, Start before a component's first frame, Update,
		/// level loads, coroutines, then LateUpdate.
		/// </summary>
		public static void Step(float deltaTime){

			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach(MonoBehaviour mb in Running(mb => !mb.awoken)){

				mb.awoken = true;
				Send(mb, "Awake", null);
			}
			foreach(MonoBehaviour mb in Running(mb => !mb.started && mb.enabled)){

				mb.started = true;
				Send(mb, "Start", null);
			}
			foreach(MonoBehaviour mb in Running(mb => mb.started && mb.enabled)){

				Send(mb, "Update", null);
			}
			foreach(AsyncOperation load in Application.loads.ToArray()){

				load.Advance();
			}
			foreach(Coroutine co in coroutines.ToArray()){

				if(!co.owner || co.done){

					coroutines.Remove(co);
				}
				else if(co.owner.gameObject.active && co.ready){

					co.MoveNext();
				}
			}
			foreach(MonoBehaviour mb in Running(mb => mb.started && mb.enabled)){

				Send(mb, "LateUpdate", null);
			}
		}

		static IEnumerable<MonoBehaviour> Running(Func<MonoBehaviour, bool> when){

			foreach(MonoBehaviour mb in Object.live.OfType<MonoBehaviour>().ToArray()){

				if(mb && mb.gameObject.activeInScene && when(mb)){

					yield return mb;
				}
			}
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine){

			Coroutine co = new Coroutine{ owner = owner, routine = routine };
			co.MoveNext();
			coroutines.Add(co);
			return co;
		}

		/// <summary>
		/// Calls a public or private method of that name, as Unity's messages do; a script's
		/// exception is logged and the frame goes on.
		/// </summary>
		internal static object Invoke(MonoBehaviour target, string methodName, object value){

			(Type, string) key = (target.GetType(), methodName);
			if(!methods.TryGetValue(key, out MethodInfo method)){

				for(Type t = target.GetType(); method == null && t != null; t = t.BaseType){

					method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
						BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				}
				methods[key] = method;
			}
			try {
				return method?.Invoke(target, method.GetParameters().Length == 0 ? null : new[]{ value });
			}
			catch(TargetInvocationException e){

				Debug.LogError(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// A message: a method that returns an IEnumerator runs as a coroutine.
		/// </summary>
		internal static void Send(Behaviour target, string methodName, object value){

			if(target is MonoBehaviour mb && Invoke(mb, methodName, value) is IEnumerator routine){

				Run(mb, routine);
			}
		}
	}
}
