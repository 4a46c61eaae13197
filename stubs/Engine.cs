// Stand-in for the Unity engine's loop (not Unity itself): scene loading, Awake, Start, Update,
// coroutines and the end of a frame. example/ is the host that calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builders of the scenes by build index; the host registers them.</summary>
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static int loadedscene = -1;

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> destroyqueue = new List<GameObject>();
        internal static int pendingscene = -1;
        private static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        private static bool building;

        /// <summary>True while a coroutine still waits for a later frame.</summary>
        public static bool Busy => coroutines.Count > 0;

        /// <summary>Replaces the scene: the old objects and their coroutines go, then Awake and Start.</summary>
        public static void Load(int index)
        {
            pendingscene = -1;
            roots.Clear();
            destroyqueue.Clear();
            coroutines.Clear();
            loadedscene = index;
            building = true;
            scenes[index]();
            building = false;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Send(b, "Awake");
            }
            StartNew();
        }

        /// <summary>Takes the object, a root, out of the scene: a prefab that only its clones bring in.</summary>
        public static void Prefab(GameObject g)
        {
            roots.Remove(g);
        }

        public static void Frame()
        {
            StartNew();
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Send(b, "Update");
            }
            foreach (var c in coroutines.ToArray())
            {
                if (!Step(c.owner, c.routine))
                {
                    coroutines.Remove(c);
                }
            }
            foreach (GameObject g in destroyqueue.ToArray())
            {
                if (!g.destroyed)
                {
                    if (g.transform.parent != null)
                    {
                        g.transform.parent.children.Remove(g.transform);
                    }
                    roots.Remove(g);
                    foreach (GameObject d in Hierarchy(g))
                    {
                        d.destroyed = true;
                    }
                }
            }
            destroyqueue.Clear();
            if (pendingscene >= 0)
            {
                Load(pendingscene);
            }
        }

        // Start, once, for every behaviour that has not had it
        private static void StartNew()
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        /// <summary>Runs a host event such as a click; an exception is logged and the game goes on, as in Unity.</summary>
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log(e);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(owner, routine))
            {
                coroutines.Add((owner, routine));
            }
        }

        private static bool Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject.destroyed)
            {
                return false;
            }
            try
            {
                // Every yield waits exactly one frame, whatever value is yielded. In Unity, a
                // WaitForSeconds waits for game time instead.
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Log(e);
                return false;
            }
        }

        private static void Log(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            // Logs only the type and the message, while Unity's log of an uncaught exception also
            // carries the stack trace.
            Debug.Log(e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Calls a message such as Awake or Update if the component's class has it.</summary>
        internal static void Send(object target, string message)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m != null)
                {
                    Call(() => m.Invoke(target, null));
                    return;
                }
            }
        }

        internal static bool InScene(GameObject g)
        {
            Transform t = g.transform;
            while (t != null && t.parent != null)
            {
                t = t.parent;
            }
            return !building && t != null && roots.Contains(t.gameObject);
        }

        /// <summary>The active objects of the scene, parents before their children.</summary>
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                found.AddRange(Hierarchy(root).Where(g => Active(g)));
            }
            return found;
        }

        private static bool Active(GameObject g)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeSelf)
                {
                    return false;
                }
            }
            return true;
        }

        private static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform.children.ToArray())
            {
                foreach (GameObject d in Hierarchy(child.gameObject))
                {
                    yield return d;
                }
            }
        }

        /// <summary>
        /// Copies every field of the object, its children and their components. References to any
        /// of them point at the copies; lists and arrays are copied, other references shared.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<object> olds = new List<object>();
            foreach (GameObject g in Hierarchy(original))
            {
                olds.Add(g);
                olds.AddRange(g.components);
            }
            foreach (object o in olds)
            {
                map[o] = RuntimeHelpers.GetUninitializedObject(o.GetType());
            }
            foreach (object o in olds)
            {
                for (Type t = o.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Copies every field, private unserialized ones too. Unity's Instantiate
                        // copies only serialized fields.
                        f.SetValue(map[o], Copy(f.GetValue(o), map));
                    }
                }
            }
            GameObject clone = (GameObject)map[original];
            clone.name = original.name + "(Clone)";
            clone.transform.parent = null;
            roots.Add(clone);
            clone.transform.SetParent(parent);
            foreach (MonoBehaviour b in Hierarchy(clone).SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                b.started = false;
            }
            if (InScene(clone))
            {
                foreach (GameObject g in Hierarchy(clone).Where(g => Active(g)))
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Send(c, "Awake");
                    }
                }
            }
            return clone;
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string)
            {
                return value;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                // Multidimensional arrays, such as LevelProperties.map, are copied shallowly here.
                // Unity does not serialize them, so Instantiate would not carry them over.
                if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Copy(array.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
