// Stand-in for the Unity engine, not Unity's own code: the host's part, which Unity's own player
// does. It keeps the scene, sets serialized fields, wakes scripts, runs frames (triggers, Update,
// coroutines, LateUpdate, bodies) and takes the input that a host reads from its user.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        private static double time;
        private static bool loaded;

        public static bool QuitRequested => Application.quitRequested;

        /// <summary>
        /// Starts an empty scene, with no resources, no input and nothing awoken yet.
        /// </summary>
        public static void NewScene()
        {
            objects.Clear();
            coroutines.Clear();
            touching.Clear();
            Resources.assets.Clear();
            Input.axes.Clear();
            Input.keysDown.Clear();
            Application.quitRequested = false;
            time = 0;
            loaded = false;
        }

        /// <summary>
        /// Sets a field as Unity's deserialisation would, private ones too.
        /// </summary>
        public static void SetField(Object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// Takes the object and its children out of the scene, as an asset to instantiate.
        /// </summary>
        public static GameObject MakeAsset(GameObject asset)
        {
            objects.Remove(asset);
            foreach (Transform child in asset.transform.children)
            {
                MakeAsset(child.gameObject);
            }
            return asset;
        }

        public static void AddResource(string path, GameObject asset)
        {
            Resources.assets[path] = MakeAsset(asset);
        }

        /// <summary>
        /// Awake runs on every active script once the whole scene is made.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            Wake();
        }

        public static void SetAxis(string axisName, float value)
        {
            Input.axes[axisName] = value;
        }

        /// <summary>
        /// The key goes down in the next frame alone.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
        }

        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            UpdateTriggers();
            Send("Update");
            foreach (var coroutine in coroutines.Where(c => c.owner == null || time >= c.resumeAt).ToList())
            {
                coroutines.Remove(coroutine);
                if (coroutine.owner != null)
                {
                    Resume(coroutine.owner, coroutine.routine);
                }
            }
            Send("LateUpdate");
            MoveBodies(deltaTime);
            Input.keysDown.Clear();
        }

        internal static List<GameObject> ActiveObjects()
        {
            return objects.Where(o => o.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Awakes, once, each script that is active in a loaded scene.
        /// </summary>
        internal static void Wake()
        {
            if (!loaded)
            {
                return;
            }
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
            }
        }

        private static void Send(string message)
        {
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (script.gameObject.activeInHierarchy)
                {
                    Call(script, message);
                }
            }
        }

        /// <summary>
        /// Calls the message by name, private ones too; an exception is logged and the game goes on.
        /// </summary>
        private static void Call(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        /// <summary>
        /// Overlapping boxes, one a trigger, enter once and exit once when they part. A collider
        /// made inactive sends no exit.
        /// </summary>
        private static void UpdateTriggers()
        {
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            var now = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if (Pairs(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var (a, b) in touching.Except(now).ToList())
            {
                if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    SendTrigger(a, "OnTriggerExit", b);
                    SendTrigger(b, "OnTriggerExit", a);
                }
            }
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                SendTrigger(a, "OnTriggerEnter", b);
                SendTrigger(b, "OnTriggerEnter", a);
            }
            touching = now;
        }

        private static bool Pairs(Collider a, Collider b)
        {
            Rigidbody aBody = a.attachedRigidbody;
            Rigidbody bBody = b.attachedRigidbody;
            return (a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (aBody == null || aBody != bBody)
                && aBody?.detectCollisions != false && bBody?.detectCollisions != false && a.Overlaps(b);
        }

        /// <summary>
        /// The scripts on the collider's object get the message, and those on its body's object.
        /// </summary>
        private static void SendTrigger(Collider collider, string message, Collider other)
        {
            var receivers = new List<GameObject> { collider.gameObject };
            GameObject bodyObject = collider.attachedRigidbody?.gameObject;
            if (bodyObject != null && bodyObject != collider.gameObject)
            {
                receivers.Add(bodyObject);
            }
            foreach (GameObject receiver in receivers)
            {
                foreach (MonoBehaviour script in receiver.components.OfType<MonoBehaviour>().ToList())
                {
                    if (receiver.activeInHierarchy)
                    {
                        Call(script, message, other);
                    }
                }
            }
        }

        /// <summary>
        /// Bodies move by their velocity and, with gravity, fall until they rest on the ground y = 0.
        /// </summary>
        private static void MoveBodies(float deltaTime)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.useGravity)
                {
                    body.velocity += new Vector3(0, -9.81f * deltaTime, 0);
                }
                Vector3 position = body.transform.position + body.velocity * deltaTime;
                if (position.y <= 0 && body.velocity.y < 0)
                {
                    position.y = 0;
                    body.velocity = Vector3.zero;
                }
                body.transform.position = position;
            }
        }
    }
}
