/*
 * Builds a small test scene in code through the Engine host, then drives it one line of input at a
 * time. The constructor clears the engine and stores the speech bubbles and end screen as assets.
 * It then places a camera, a player, two donuts, two managers, a wall and an exit. Step turns a
 * line into axis values and key presses, runs whole frames of FrameTime each, and returns a
 * one-line Describe report. The scene must be fully built before Engine.Load, so that every script
 * exists when Awake is sent.
 */
using EvilCorp.Cameras;
using EvilCorp.Characters;
using EvilCorp.Environment;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace EvilCorp.Example
{
    /// <summary>
    /// Does the engine's part: builds the game's scene in code, and runs a step of input at a time.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Step turns a duration into frames of this length; "up 1.5" runs 1.5 / 0.02 = 75 frames.
        /// </summary>
        public const float FrameTime = 0.02f;

        public readonly GameObject Camera;
        public readonly GameObject Player;
        public readonly GameObject[] Donuts;
        public readonly GameObject[] Managers;

        /// <summary>
        /// Sum of the frames actually run, so it stops growing once a quit is requested mid-step.
        /// </summary>
        private float time = 0;

        /// <summary>
        /// Builds a new scene; Engine.Load wakes it.
        /// </summary>
        public Game()
        {
            // Must come first: every new GameObject registers itself in the scene, and NewScene
            // clears that list and all other engine state.
            Engine.NewScene();
            // AddResource takes the object out of the scene, so it exists only as a loadable
            // asset; an instance gets the name "EndScreen(Clone)", which Describe searches for.
            Engine.AddResource("EndScreen", new GameObject("EndScreen"));
            Engine.AddResource("Speech/Noticing", MakeBubble("Noticing"));
            Engine.AddResource("Speech/Eating", MakeBubble("Eating"));

            Camera = new GameObject("Main Camera") { tag = "MainCamera" };
            Camera.AddComponent<Camera>();
            Camera.AddComponent<TopDown>();

            Player = MakeBox("Player", Vector3.zero, new Vector3(1, 2, 1));
            Player.tag = "Player";
            Player.AddComponent<Animator>();
            GameObject holdPoint = MakePoint("HoldPoint", new Vector3(0, 1, 1));
            // Keeping world position, the point ends up one unit above and one in front of the
            // player, who is at the origin.
            holdPoint.transform.SetParent(Player.transform, true);
            // Reflection fills the field even if it is private, as a serialized field would be.
            Engine.SetField(Player.AddComponent<Player>(), "holdPoint", holdPoint);

            Donuts = new[] { MakeDonut("Donut 1", new Vector3(1, 0, 1)), MakeDonut("Donut 2", new Vector3(-5, 0, 2)) };
            Managers = new[]
            {
                MakeManager("Manager 1", new Vector3(0, 0, 12), 0, new Vector3(-5, 0, 12), new Vector3(5, 0, 12)),
                MakeManager("Manager 2", new Vector3(8, 0, -2), 90)
            };

            // Only the wall leaves the default layer 0, so a raycast whose mask has only bit 9
            // meets the wall and no other box here.
            MakeBox("Wall", new Vector3(0, 1, 6), new Vector3(14, 2, 1)).layer = 9;
            MakeBox("Exit", new Vector3(0, 0, -6), new Vector3(2, 2, 2)).AddComponent<ExitPoint>();

            // MakeAsset removes both bubbles from the scene, so they are only reachable through
            // this list.
            List<GameObject> chaseBubbles = new List<GameObject> { Engine.MakeAsset(MakeBubble("Stop")), Engine.MakeAsset(MakeBubble("Get back here")) };
            Engine.SetField(new GameObject("SpeechList").AddComponent<SpeechList>(), "speech", chaseBubbles);
        }

        /// <summary>
        /// Runs one line of input, such as "up 1.5", "up+right 0.4", "space" or "wait 2", and
        /// returns what is on screen after it.
        /// </summary>
        public string Step(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float seconds = FrameTime;
            // && binds tighter than ||, so one word keeps seconds at FrameTime (one frame), a bad
            // number is rejected, and words after the second are ignored.
            if (words.Length == 0 || words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                return "expected: KEYS [SECONDS] or wait SECONDS";
            }

            float horizontal = 0;
            float vertical = 0;
            List<KeyCode> pressed = new List<KeyCode>();
            // Later keys overwrite earlier ones on the same axis: "left+right" gives horizontal 1;
            // "wait" sets nothing, leaving both axes at 0.
            foreach (string key in words[0].Split('+'))
            {
                switch (key)
                {
                    case "wait":
                        break;

                    case "left":
                        horizontal = -1;
                        break;

                    case "right":
                        horizontal = 1;
                        break;

                    case "down":
                        vertical = -1;
                        break;

                    case "up":
                        vertical = 1;
                        break;

                    case "space":
                        pressed.Add(KeyCode.Space);
                        break;

                    case "escape":
                        pressed.Add(KeyCode.Escape);
                        break;

                    default:
                        // Returns before any input is set, so an unknown key runs no frame.
                        return "unknown key: " + key;
                }
            }

            // Both axes are written every step, so a step without a direction key releases the
            // previous one.
            Engine.SetAxis("Horizontal", horizontal);
            Engine.SetAxis("Vertical", vertical);
            // The engine clears keys down after each frame, so a press counts only in the first
            // frame of this step.
            pressed.ForEach(Engine.PressKey);
            // Rounds to whole frames with at least one: "up+right 0.4" gives 20, 0.005 rounds to 0
            // and becomes 1, and a negative time also gives 1.
            for (int frame = Math.Max(1, (int)MathF.Round(seconds / FrameTime)); frame > 0 && !Engine.QuitRequested; frame--)
            {
                Engine.RunFrame(FrameTime);
                time += FrameTime;
            }
            return Describe();
        }

        private string Describe()
        {
            List<string> parts = new List<string> { time.ToString("F2", CultureInfo.InvariantCulture) + "s", "player " + Player.transform.position, "camera " + Camera.transform.position };
            // Engine objects compare equal to null once destroyed, which marks a donut gone;
            // "held" means it has been given a parent.
            parts.AddRange(Donuts.Select(d => d.name + (d == null ? " gone" : " " + d.transform.position + (d.transform.parent != null ? " held" : ""))));
            parts.AddRange(Managers.Select(m => m.name + (m == null ? " gone" : " " + m.transform.position)));
            // Only active objects in the scene are searched, so the bubble assets show up only
            // when instantiated.
            parts.AddRange(UnityEngine.Object.FindObjectsOfType<Speech>().Select(s => "bubble " + s.gameObject.name + " " + s.transform.position));
            parts.Add(GameObject.Find("EndScreen(Clone)") != null ? "end screen up" : "no end screen");
            return string.Join("; ", parts);
        }

        private static GameObject MakePoint(string name, Vector3 position)
        {
            GameObject point = new GameObject(name);
            point.transform.position = position;
            return point;
        }

        private static GameObject MakeBox(string name, Vector3 position, Vector3 size)
        {
            GameObject box = MakePoint(name, position);
            // The box is axis-aligned and centred on the object's position.
            box.AddComponent<Collider>().size = size;
            return box;
        }

        private static GameObject MakeBubble(string name)
        {
            GameObject bubble = new GameObject(name);
            bubble.AddComponent<Speech>();
            return bubble;
        }

        private static GameObject MakeDonut(string name, Vector3 position)
        {
            GameObject donut = MakePoint(name, position);
            donut.AddComponent<Rigidbody>();
            // The zone has no Rigidbody of its own, so its attachedRigidbody is the donut's body
            // on its parent, and trigger messages reach the donut's scripts too.
            GameObject zone = MakeBox("PickupZone", position, new Vector3(3, 2, 3));
            zone.transform.SetParent(donut.transform, true);
            Engine.SetField(donut.AddComponent<Donut>(), "pickupZone", zone.GetComponent<Collider>());
            return donut;
        }

        private static GameObject MakeManager(string name, Vector3 position, float facing, params Vector3[] waypoints)
        {
            GameObject manager = MakeBox(name, position, new Vector3(1, 2, 1));
            // Degrees about Y: a facing of 90 turns forward (0, 0, 1) into (1, 0, 0).
            manager.transform.rotation = Quaternion.Euler(new Vector3(0, facing, 0));
            manager.AddComponent<Rigidbody>();
            manager.AddComponent<Animator>();
            // Each waypoint is its own scene object; Manager 2 passes no waypoints and gets an
            // empty list.
            List<GameObject> points = waypoints.Select(p => MakePoint("Waypoint", p)).ToList();
            Engine.SetField(manager.AddComponent<Manager>(), "waypoints", points);
            return manager;
        }
    }
}
