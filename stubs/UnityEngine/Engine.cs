// Stand-in for the Unity player loop: the host's side of the engine (frame step, prefabs, clones, destroys, coroutines, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host drives a single-threaded imitation of Unity's loop by calling Step once per frame
    /// with the held keys and typed text. Step starts behaviours, delivers triggers, runs Update,
    /// coroutines and LateUpdate in that order, then does the timed destroys that are due. Clone
    /// builds instantiated hierarchies, and Reset clears all shared state between runs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> listObjects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> listPendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> listCoroutines = new List<Coroutine>();
        static readonly Dictionary<string, MethodInfo> dictMessages = new Dictionary<string, MethodInfo>();
        internal static readonly Dictionary<string, Object> dictResources = new Dictionary<string, Object>();
        internal static readonly string[] arrLayerNames = new string[32];
        internal static readonly bool[,] arrIgnoredLayers = new bool[32, 32];
        internal static HashSet<string> setKeysHeld = new HashSet<string>();
        internal static HashSet<string> setKeysLastFrame = new HashSet<string>();
        internal static string strInput = "";
        internal static float fTime;
        internal static int iFrame;

        public static void Reset()
        {
            foreach (GameObject go in listObjects.ToArray())
                DestroyNow(go);

            listObjects.Clear();
            listPendingDestroys.Clear();
            listCoroutines.Clear();
            dictResources.Clear();
            Array.Clear(arrLayerNames);
            Array.Clear(arrIgnoredLayers);
            Physics2D.setTouching.Clear();
            setKeysHeld = new HashSet<string>();
            setKeysLastFrame = new HashSet<string>();
            strInput = "";
            fTime = 0f;
            iFrame = 0;
            Random.Reset();
        }

        public static void MakePrefab(GameObject go)
        {
            go.bPrefab = true;
        }

        public static void SetLayerName(int iLayer, string strName)
        {
            arrLayerNames[iLayer] = strName;
        }

        public static void AddResource(string strPath, Object obj)
        {
            dictResources[strPath] = obj;
        }

        public static void Step(IEnumerable<string> keysHeld, string strTyped)
        {
            setKeysLastFrame = setKeysHeld;
            setKeysHeld = new HashSet<string>(keysHeld);
            strInput = (strTyped ?? "") + (Input.GetKeyDown("backspace") ? "\b" : "") + (Input.GetKeyDown("enter") ? "\n" : "");
            iFrame++;
            fTime += Time.deltaTime;

            List<MonoBehaviour> listBehaviours = new List<MonoBehaviour>();
            foreach (GameObject go in listObjects.ToArray())
            {
                if (go.activeInHierarchy)
                    listBehaviours.AddRange(go.GetComponents<MonoBehaviour>());
            }

            foreach (MonoBehaviour b in listBehaviours)
                EnsureStarted(b);

            Physics2D.SendTriggers();

            foreach (MonoBehaviour b in listBehaviours)
            {
                if (EnsureStarted(b))
                    SendMessage(b, "Update");
            }

            RunCoroutines();

            foreach (MonoBehaviour b in listBehaviours)
            {
                if (EnsureStarted(b))
                    SendMessage(b, "LateUpdate");
            }

            foreach (KeyValuePair<Object, float> pending in listPendingDestroys.ToArray())
            {
                if (pending.Value <= fTime)
                {
                    listPendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        static bool EnsureStarted(MonoBehaviour b)
        {
            if (!b || !b.enabled || !b.go.activeInHierarchy)
                return false;

            if (!b.bStarted)
            {
                b.bStarted = true;
                SendMessage(b, "Start");
            }
            return b && b.enabled && b.go.activeInHierarchy;
        }

        /// <summary>
        /// Only Awake is sent here; Unity also sends OnEnable right after each Awake.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;

            foreach (Component c in go.listComponents.ToArray())
            {
                if (!c.bAwoken && !c.bDestroyed)
                {
                    c.bAwoken = true;
                    if (c is MonoBehaviour b)
                        SendMessage(b, "Awake");
                }
            }

            foreach (Transform child in go.transform.listChildren.ToArray())
                Wake(child.go);
        }

        /// <summary>
        /// Calls the most derived declaration of a message, whatever its access, as Unity does.
        /// </summary>
        internal static void SendMessage(MonoBehaviour b, string strMessage, params object[] args)
        {
            Type type = b.GetType();
            string strKey = type.FullName + "." + strMessage;
            if (!dictMessages.TryGetValue(strKey, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == strMessage && m.GetParameters().Length == args.Length)
                            method = m;
                    }
                }
                dictMessages[strKey] = method;
            }

            if (method == null)
                return;

            try
            {
                object result = method.Invoke(b, args);
                if (result is IEnumerator routine)
                    StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            if (Advance(c))
                listCoroutines.Add(c);
            return c;
        }

        static bool Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }

            c.iResumeFrame = iFrame + 1;
            // Only WaitForSeconds gets its own timing. Any other yielded value resumes the routine
            // on the next frame, including a Coroutine, which Unity would wait on until it
            // finishes.
            c.fResumeTime = c.routine.Current is WaitForSeconds wait ? fTime + wait.fSeconds : 0f;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in listCoroutines.ToArray())
            {
                if (!c.owner || !c.owner.go.activeInHierarchy)
                    listCoroutines.Remove(c);
                else if (iFrame >= c.iResumeFrame && fTime >= c.fResumeTime && !Advance(c))
                    listCoroutines.Remove(c);
            }
        }

        internal static void DestroyLater(Object obj, float fDelay)
        {
            if (obj)
                listPendingDestroys.Add(new KeyValuePair<Object, float>(obj, fTime + fDelay));
        }

        /// <summary>
        /// No OnDestroy or OnDisable message is sent here when an object or component is destroyed,
        /// as Unity would send.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj)
                return;

            if (obj is Component c)
            {
                c.bDestroyed = true;
                c.go.listComponents.Remove(c);
                return;
            }

            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.listChildren.ToArray())
                DestroyNow(child.go);

            go.bDestroyed = true;
            foreach (Component comp in go.listComponents)
                comp.bDestroyed = true;
            go.transform.parentTransform?.listChildren.Remove(go.transform);
            listObjects.Remove(go);
        }

        /// <summary>
        /// Clones the hierarchy of the original: new component instances with their public and
        /// [SerializeField] fields copied, and references inside the hierarchy pointed at the clones.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject goSource = original as GameObject ?? ((Component)original).go;
            Dictionary<Object, Object> dictMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject goClone = CloneObject(goSource, dictMap);
            goClone.name = goSource.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in dictMap)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                    {
                        foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            // Any public field is copied whatever its type. A public field Unity
                            // does not serialize, such as a dictionary, is therefore shared with
                            // the original instead of keeping its own initial value.
                            if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                                field.SetValue(pair.Value, MapValue(field.GetValue(source), dictMap));
                        }
                    }
                }
            }

            if (parent != null)
                goClone.transform.SetParent(parent);
            goClone.transform.localPosition = goSource.transform.localPosition;
            goClone.transform.localRotation = goSource.transform.localRotation;
            Wake(goClone);
            return dictMap[original];
        }

        static GameObject CloneObject(GameObject goSource, Dictionary<Object, Object> dictMap)
        {
            GameObject goClone = new GameObject(goSource.name, goSource.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            goClone.bPrefab = true;
            goClone.bActiveSelf = goSource.bActiveSelf;
            goClone.layer = goSource.layer;
            dictMap[goSource] = goClone;
            dictMap[goSource.transform] = goClone.transform;
            goClone.transform.localPosition = goSource.transform.localPosition;
            goClone.transform.localRotation = goSource.transform.localRotation;
            goClone.transform.localScale = goSource.transform.localScale;

            foreach (Component c in goSource.listComponents)
            {
                if (c is Transform)
                    continue;

                Component cClone = (Component)Activator.CreateInstance(c.GetType(), true);
                cClone.go = goClone;
                goClone.listComponents.Add(cClone);
                dictMap[c] = cClone;
            }

            foreach (Transform child in goSource.transform.listChildren)
            {
                GameObject goChild = CloneObject(child.go, dictMap);
                goChild.transform.parentTransform = goClone.transform;
                goClone.transform.listChildren.Add(goChild.transform);
            }

            goClone.bPrefab = false;
            return goClone;
        }

        static object MapValue(object value, Dictionary<Object, Object> dictMap)
        {
            if (value is Object obj)
                return dictMap.TryGetValue(obj, out Object mapped) ? mapped : obj;

            if (value is IList list && !(value is string))
            {
                IList copy = value is Array array ? Array.CreateInstance(array.GetType().GetElementType(), array.Length) : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (copy is Array)
                        copy[i] = MapValue(list[i], dictMap);
                    else
                        copy.Add(MapValue(list[i], dictMap));
                }
                return copy;
            }

            // Values that are neither Unity objects nor lists, such as instances of a
            // [Serializable] class, are returned as they are, so clone and original share them;
            // Unity gives the clone its own copy.
            return value;
        }
    }
}
