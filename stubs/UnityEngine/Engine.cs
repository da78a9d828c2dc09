// Stands in for the Unity engine: the player loop (object registry, messages, coroutines, Invoke, Destroy, scenes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		static readonly List<GameObject> _deferred = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		static int _building;
		static string _pendingScene;
		static AsyncOperation _pendingOperation;
		static bool _quitPending;
		static double _fixedAccumulator;
		internal static bool InFrame;
		internal static bool InFixedStep;
		internal static string LoadedLevelName = "";

		sealed class InvokeCall
		{
			internal MonoBehaviour Owner;
			internal string Method;
			internal double Due;
			internal bool Cancelled;
		}

		#region Registry

		internal static void AddObject(GameObject go)
		{
			_objects.Add(go);
		}

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> live = new List<GameObject>(_objects.Count);
			foreach (GameObject go in _objects)
				if (!go._destroyed)
					live.Add(go);
			return live;
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go._components.ToArray())
					if (!c._destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		internal static IEnumerable<Transform> Tree(Transform root)
		{
			yield return root;
			foreach (Transform child in root._children.ToArray())
				foreach (Transform t in Tree(child))
					yield return t;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (_types.TryGetValue(name, out found))
				return found;
			found = SearchType(name, AppDomain.CurrentDomain.GetAssemblies());
			if (found == null)
			{
				// The game assembly may not be loaded yet: look in the .dll files beside the program.
				List<Assembly> more = new List<Assembly>();
				foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				{
					try
					{
						more.Add(Assembly.LoadFrom(dll));
					}
					catch (Exception)
					{
					}
				}
				found = SearchType(name, more.ToArray());
			}
			if (found != null)
				_types[name] = found;
			return found;
		}

		static Type SearchType(string name, Assembly[] assemblies)
		{
			foreach (Assembly a in assemblies)
			{
				Type t = a.GetType(name, false);
				if (t != null)
					return t;
			}
			foreach (Assembly a in assemblies)
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
					if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
						return t;
			}
			return null;
		}

		#endregion

		#region Messages and activation

		internal static MethodInfo FindMethod(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (_methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(AnyInstance))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length < found.GetParameters().Length))
						found = m;
				if (found != null)
					break;
			}
			_methods[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour target, string name, object arg = null)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null)
				return false;
			Run(target, m, arg);
			return true;
		}

		static void Run(MonoBehaviour target, MethodInfo m, object arg)
		{
			object result;
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
					args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
				result = m.Invoke(target, args);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
				return;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
				StartCoroutine(target, routine, null);
		}

		internal static bool SendMessage(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in go._components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m._destroyed)
					received |= Call(m, name, arg);
			}
			return received;
		}

		static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour m in _scripts.ToArray())
				if (!m._destroyed && m._gameObject.activeInHierarchy)
					Call(m, name, arg);
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject go = c._gameObject;
			if (go._isAsset)
				return;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null)
				_scripts.Add(m);
			if (_building > 0)
				_deferred.Add(go);
			else if (go.activeInHierarchy)
				ActivateComponent(c);
		}

		internal static void Activate(GameObject go)
		{
			if (_building > 0)
			{
				_deferred.Add(go);
				return;
			}
			foreach (Transform t in Tree(go._transform))
				if (t._gameObject.activeInHierarchy)
					foreach (Component c in t._gameObject._components.ToArray())
						ActivateComponent(c);
		}

		static void ActivateComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b._destroyed || !b._gameObject.activeInHierarchy)
				return;
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null && !m._awoken)
			{
				m._awoken = true;
				_pendingStart.Add(m);
				Call(m, "Awake");
			}
			if (b._enabled && !b._onEnableSent && !b._destroyed && b._gameObject.activeInHierarchy)
			{
				b._onEnableSent = true;
				if (m != null)
				{
					m._enabledInPass = _pass;
					Call(m, "OnEnable");
				}
				else
					b.OnEngineEnable();
			}
		}

		static void DisableComponent(Behaviour b)
		{
			if (!b._onEnableSent)
				return;
			b._onEnableSent = false;
			MonoBehaviour m = b as MonoBehaviour;
			if (m != null)
				Call(m, "OnDisable");
			else
				b.OnEngineDisable();
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go._transform._children.ToArray())
				if (child._gameObject._activeSelf)
					Deactivate(child._gameObject);
			foreach (Component c in go._components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b == null)
					continue;
				DisableComponent(b);
				if (b is MonoBehaviour)
					StopCoroutines((MonoBehaviour)b, null);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b._gameObject;
			if (go == null || go._isAsset || !go.activeInHierarchy)
				return;
			if (!b._enabled)
				DisableComponent(b);
			else if (_building > 0)
				_deferred.Add(go);
			else if (!(b is MonoBehaviour) || ((MonoBehaviour)b)._awoken)
				ActivateComponent(b);
		}

		static void RunStarts()
		{
			if (_pendingStart.Count == 0)
				return;
			foreach (MonoBehaviour m in _pendingStart.ToArray())
			{
				if (m._destroyed)
				{
					_pendingStart.Remove(m);
					continue;
				}
				if (!m._enabled || !m._gameObject.activeInHierarchy || m._started)
					continue;
				_pendingStart.Remove(m);
				m._started = true;
				Call(m, "Start");
			}
		}

		// A script enabled during a pass gets that message from the next pass on, as in Unity.
		static int _pass;

		static void CallAll(string name)
		{
			_pass++;
			foreach (MonoBehaviour m in _scripts.ToArray())
				if (m._started && m._enabled && !m._destroyed && m._gameObject.activeInHierarchy && m._enabledInPass != _pass)
					Call(m, name);
		}

		#endregion

		#region Instantiate and Destroy

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original)._gameObject : null);
			if (source == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = ScriptableObject.CreateInstance(original.GetType());
					Serialization.CopyFields(original, copy, null);
				}
				else
					copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone._transform._localPosition = position ?? source._transform.position;
			clone._transform._localRotation = rotation ?? source._transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					Serialization.CopyFields(pair.Key, pair.Value, map);
			if (clone._activeSelf)
				Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go._activeSelf = source._activeSelf;
			map[source] = go;
			map[source._transform] = go._transform;
			Transform t = go._transform;
			t._localPosition = source._transform._localPosition;
			t._localRotation = source._transform._localRotation;
			t._localScale = source._transform._localScale;
			t._parent = parent;
			if (parent != null)
				parent._children.Add(t);
			foreach (Component c in source._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy._gameObject = go;
				go._components.Add(copy);
				if (copy is MonoBehaviour)
					_scripts.Add((MonoBehaviour)copy);
				map[c] = copy;
			}
			foreach (Transform child in source._transform._children)
				CloneTree(child._gameObject, t, map);
			return go;
		}

		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			_destroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				if (go.activeInHierarchy)
					Deactivate(go);
				List<Transform> tree = new List<Transform>(Tree(go._transform));
				foreach (Transform t in tree)
					foreach (Component c in t._gameObject._components.ToArray())
					{
						MonoBehaviour m = c as MonoBehaviour;
						if (m != null && m._awoken && !m._destroyed)
							Call(m, "OnDestroy");
					}
				Transform parent = go._transform._parent;
				if (parent != null)
					parent._children.Remove(go._transform);
				foreach (Transform t in tree)
				{
					t._gameObject._destroyed = true;
					foreach (Component c in t._gameObject._components)
						c._destroyed = true;
				}
			}
			else if (component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + component.name + "'.");
					return;
				}
				Behaviour b = component as Behaviour;
				if (b != null && component._gameObject.activeInHierarchy)
					DisableComponent(b);
				MonoBehaviour m = component as MonoBehaviour;
				if (m != null && m._awoken)
					Call(m, "OnDestroy");
				component._destroyed = true;
				component._gameObject._components.Remove(component);
			}
			else
				obj._destroyed = true;
		}

		static void ProcessDestroyQueue()
		{
			if (_destroyQueue.Count == 0)
				return;
			Object[] due = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			foreach (Object o in due)
				DestroyNow(o);
		}

		static void Compact()
		{
			_objects.RemoveAll(go => go._destroyed);
			_scripts.RemoveAll(m => m._destroyed);
			_coroutines.RemoveAll(c => c._done);
			_invokes.RemoveAll(i => i.Cancelled);
		}

		#endregion

		#region Coroutines and Invoke

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null)
				return null;
			if (owner._gameObject == null || !owner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, name);
			_coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			if (c._done)
				return;
			object current;
			try
			{
				if (!c._routine.MoveNext())
				{
					Finish(c);
					return;
				}
				current = c._routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			if (c._done)
				return;
			c._wait = current;
			c._frame = Time.frameCount;
			WaitForSeconds seconds = current as WaitForSeconds;
			if (seconds != null)
				c._wakeTime = Time._time + seconds.m_Seconds;
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
				c._wait = current = StartCoroutine(c._owner, nested, null);
			Coroutine inner = current as Coroutine;
			if (inner != null && !inner._done)
				inner._waiters.Add(c);
		}

		static void Finish(Coroutine c)
		{
			c._done = true;
			foreach (Coroutine waiter in c._waiters)
				if (!waiter._done && waiter._wait == c && !waiter._owner._destroyed)
					Resume(waiter);
			c._waiters.Clear();
		}

		enum Phase
		{
			Frame,
			EndOfFrame
		}

		static void ProcessCoroutines(Phase phase)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c._done)
					continue;
				if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy)
				{
					c._done = true;
					continue;
				}
				object w = c._wait;
				bool ready;
				// Apart from WaitForEndOfFrame, WaitForSeconds, WWW, AsyncOperation and Coroutine,
				// this stub resumes every yielded value in the Frame phase of a later Step,
				// including WaitForFixedUpdate; Unity resumes a WaitForFixedUpdate after the next
				// physics step instead.
				if (w is WaitForEndOfFrame)
					ready = phase == Phase.EndOfFrame;
				else if (phase != Phase.Frame || c._frame >= Time.frameCount)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time._time >= c._wakeTime;
				else if (w is WWW)
					ready = ((WWW)w).isDone;
				else if (w is AsyncOperation)
					ready = ((AsyncOperation)w).isDone;
				else if (w is Coroutine)
					ready = ((Coroutine)w)._done;
				else
					ready = true;
				if (ready)
					Resume(c);
			}
		}

		// name null: every coroutine of the owner.
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in _coroutines)
				if (c._owner == owner && (name == null || c._name == name))
					c._done = true;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			_invokes.Add(new InvokeCall { Owner = owner, Method = method, Due = Time._time + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeCall i in _invokes)
				if (i.Owner == owner && i.Method == method)
					i.Cancelled = true;
		}

		static void ProcessInvokes()
		{
			// As in Unity, invokes keep running on disabled scripts and inactive objects; only
			// CancelInvoke or destroying the script ends them.
			foreach (InvokeCall i in _invokes.ToArray())
			{
				if (i.Cancelled || Time._time < i.Due)
					continue;
				if (i.Owner._destroyed)
				{
					i.Cancelled = true;
					continue;
				}
				i.Cancelled = true;
				MethodInfo m = FindMethod(i.Owner.GetType(), i.Method);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.Owner.GetType().Name + "." + i.Method + " couldn't be called.");
				else
					Run(i.Owner, m, null);
			}
		}

		#endregion

		#region Frame, scenes, quit

		/// <summary>
		/// Of the per-frame script messages, this loop itself sends only FixedUpdate, Update and
		/// LateUpdate; Unity's player loop also sends OnGUI and rendering messages every frame.
		/// </summary>
		internal static void Step(float dt)
		{
			InFrame = true;
			try
			{
				Time.BeginFrame(dt);
				Input.BeginFrame();
				WWW.CompletePending();
				RunStarts();
				_fixedAccumulator += Time.deltaTime;
				while (_fixedAccumulator >= Time.fixedDeltaTime - 1E-06)
				{
					_fixedAccumulator -= Time.fixedDeltaTime;
					InFixedStep = true;
					CallAll("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					InFixedStep = false;
				}
				RunStarts();
				CallAll("Update");
				ProcessInvokes();
				ProcessCoroutines(Phase.Frame);
				CallAll("LateUpdate");
				ProcessCoroutines(Phase.EndOfFrame);
				ProcessDestroyQueue();
				ProcessSceneLoad();
				Compact();
				Input.EndFrame();
			}
			finally
			{
				InFixedStep = false;
				InFrame = false;
			}
			if (_quitPending)
				Quit();
		}

		internal static AsyncOperation LoadLevel(string name)
		{
			if (name == null || !Scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			_pendingScene = name;
			_pendingOperation = new AsyncOperation();
			return _pendingOperation;
		}

		static void ProcessSceneLoad()
		{
			if (_pendingScene == null)
				return;
			string name = _pendingScene;
			AsyncOperation operation = _pendingOperation;
			_pendingScene = null;
			_pendingOperation = null;
			foreach (GameObject go in LiveObjects())
				if (go._transform._parent == null && !go._keepOnLoad && !go._destroyed)
					DestroyNow(go);
			LoadedLevelName = name;
			Build(Scenes[name]);
			operation.Complete();
		}

		internal static void Build(Action builder)
		{
			_building++;
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				_building--;
			}
			if (_building > 0)
				return;
			GameObject[] deferred = _deferred.ToArray();
			_deferred.Clear();
			foreach (GameObject go in deferred)
				foreach (Transform t in Tree(go._transform))
					foreach (Component c in t._gameObject._components)
						if (c is MonoBehaviour && !((MonoBehaviour)c)._awoken)
							Serialization.Normalize(c);
			foreach (GameObject go in deferred)
				if (!go._destroyed && go.activeInHierarchy)
					Activate(go);
		}

		internal static void Quit()
		{
			if (InFrame)
			{
				_quitPending = true;
				return;
			}
			_quitPending = false;
			if (EngineHost.QuitRequested)
				return;
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
			EngineHost.QuitRequested = true;
		}

		internal static void Reset()
		{
			// OnDestroy handlers may make new objects: those go too, and whatever is left is marked destroyed.
			for (int pass = 0; pass < 5 && LiveObjects().Count > 0; pass++)
				foreach (GameObject go in LiveObjects())
					if (go._transform._parent == null && !go._destroyed)
						DestroyNow(go);
			foreach (GameObject go in _objects)
			{
				go._destroyed = true;
				foreach (Component c in go._components)
					c._destroyed = true;
			}
			_objects.Clear();
			_scripts.Clear();
			_pendingStart.Clear();
			_deferred.Clear();
			_coroutines.Clear();
			_invokes.Clear();
			_destroyQueue.Clear();
			Scenes.Clear();
			_building = 0;
			_pendingScene = null;
			_pendingOperation = null;
			_quitPending = false;
			_fixedAccumulator = 0;
			LoadedLevelName = "";
		}

		#endregion
	}
}
