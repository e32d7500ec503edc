/*
 * Moves the player from keyboard axes, picks up and throws donuts with Space, and quits with
 * Escape. Every frame it also checks every manager's distance, and any that comes too close resets
 * the player and all managers. Donuts register themselves as reachable through their trigger
 * zones, and pickup takes the nearest one.
 */
using EvilCorp.Environment;
using System.Collections.Generic;
using UnityEngine;

namespace EvilCorp.Characters
{
    public class Player : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("How many units this can move per second.")]
        private float movementSpeed = 2.0f;

        [SerializeField]
        [Tooltip("The closest a player can be before they respawn.")]
        private float minDistanceAllowed = 2.0f;

        [SerializeField]
        [Tooltip("The game object to attach held things to")]
        private GameObject holdPoint = null;

        private static readonly int CurrentSpeed = Animator.StringToHash("CurrentSpeed");

        private Vector3 spawnPoint;
        private Manager[] managers = null;
        private Animator animator = null;
        /// <summary>
        /// Kept up to date by each donut's trigger enter and exit calls. It can hold donuts that
        /// managers have since destroyed; PickupDonut prunes those.
        /// </summary>
        private List<Donut> reachableDonuts = null;

        private Donut heldDonut = null;

        private void Awake()
        {
            spawnPoint = transform.position;
            managers = FindObjectsOfType<Manager>();
            animator = GetComponentInChildren<Animator>();
            reachableDonuts = new List<Donut>();

            if (holdPoint == null)
            {
                Debug.LogError("no hold point defined");
            }
        }

        private void Update()
        {
            ProcessInput();

            CheckManagers();
        }

        private void ProcessInput()
        {
            // Normalized, so diagonal input is not faster and any non-zero input moves at full
            // movementSpeed.
            Vector3 dir = new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical")).normalized;
            Vector3 moveAmount = dir * Time.deltaTime * movementSpeed;
            // Facing is only changed while there is input, so the player keeps its last direction
            // when standing still.
            if (dir != Vector3.zero)
            {
                transform.forward = dir;
                transform.position += moveAmount;
            }

            // Animation
            animator.SetFloat(CurrentSpeed, moveAmount.magnitude / Time.deltaTime);

            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (heldDonut == null)
                {
                    PickupDonut();
                }
                else
                {
                    ThrowDonut();
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }

        private void CheckManagers()
        {
            // Squared distances avoid a square root. With minDistanceAllowed 2 the limit is 4, so
            // a manager 1.5 away (2.25) triggers a respawn.
            float sqrDist = minDistanceAllowed * minDistanceAllowed;
            foreach (Manager manager in managers)
            {
                if ((manager.transform.position - transform.position).sqrMagnitude < sqrDist)
                {
                    Respawn();
                    // One respawn already resets every manager, so the remaining managers need no
                    // check.
                    break;
                }
            }
        }

        /// <summary>
        /// Also called by ExitPoint. Moves the player back to spawn and respawns each manager; a
        /// held donut stays held.
        /// </summary>
        public void Respawn()
        {
            transform.position = spawnPoint;
            foreach (Manager manager in managers)
            {
                manager.Respawn();
            }
        }

        public void AddReachableDonut(Donut donut)
        {
            reachableDonuts.Add(donut);
        }

        public void RemoveReachableDonut(Donut donut)
        {
            reachableDonuts.Remove(donut);
        }

        private void PickupDonut()
        {
            if (holdPoint == null) return;

            Donut donut = null;
            float sqrDist = 0;
            // Walks backwards so that RemoveAt is safe. The first live donut sets the baseline,
            // and each closer donut replaces it.
            for (int i = reachableDonuts.Count - 1; i >= 0; i--)
            {
                if (reachableDonuts[i] == null)
                {
                    reachableDonuts.RemoveAt(i);
                    continue;
                }

                float donutSqrDist = (transform.position - reachableDonuts[i].transform.position).sqrMagnitude;
                if (donut == null || donutSqrDist < sqrDist)
                {
                    donut = reachableDonuts[i];
                    sqrDist = donutSqrDist;
                }
            }

            if (donut != null)
            {
                // Taken out of the list so it cannot be picked again while held; Pickup also
                // disables its trigger zone.
                reachableDonuts.Remove(donut);

                heldDonut = donut;
                // Parented with its world pose kept, then snapped onto the hold point.
                heldDonut.transform.SetParent(holdPoint.transform, true);
                heldDonut.transform.position = holdPoint.transform.position;
                heldDonut.Pickup(holdPoint);
            }
        }

        private void ThrowDonut()
        {
            if (heldDonut != null)
            {
                // Unparented first, so the physics launch moves it in world space rather than with
                // the player.
                heldDonut.transform.SetParent(null, true);
                heldDonut.Throw(transform.forward);
                heldDonut = null;
            }
        }
    }
}
