/*
 * Runs a per-frame state machine for a guard that patrols waypoints, chases the player and goes
 * after donuts. Each Update first scans the donuts inside the view cone with a wall raycast. The
 * first visible donut is handled and ends the frame; otherwise the player's visibility picks
 * HandleVisible or HandleNotVisible. Those handlers advance the current state with one shared
 * timer and switch states through the Enter methods, which also swap the single speech bubble.
 * Player calls Respawn to restore the spawn pose and restart the patrol.
 */
using EvilCorp.Environment;
using System.Collections.Generic;
using UnityEngine;

namespace EvilCorp.Characters
{
    public class Manager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("How many units this can move per second.")]
        private float movementSpeed = 1.0f;

        [SerializeField]
        [Tooltip("The maximum distance this can see a player")]
        private float viewDistance = 20.0f;

        [SerializeField]
        [Tooltip("Degrees from straight this can see the player. 180 is all directions.")]
        private float viewRange = 30.0f;

        [SerializeField]
        [Tooltip("How long it takes to notice the player, in seconds")]
        private float noticeTime = 2.0f;

        [SerializeField]
        [Tooltip("How long it takes to forget the player, in seconds")]
        private float forgetTime = 4.0f;

        [SerializeField]
        [Tooltip("How long a speech bubble is shown, in seconds")]
        private float speechTime = 3.0f;

        [SerializeField]
        [Tooltip("How long between speech bubbles")]
        private float speechOffTime = 1.5f;

        [SerializeField]
        [Tooltip("How long it takes to eat a donut")]
        private float eatingTime = 5.0f;

        [SerializeField]
        [Tooltip("Points that the manager will walk to while the player is out of sight.")]
        private List<GameObject> waypoints = new List<GameObject>();

        /// <summary>
        /// Hashed once so that SetFloat does not look up the parameter by its string every frame.
        /// </summary>
        private static readonly int CurrentSpeed = Animator.StringToHash("CurrentSpeed");

        /// <summary>
        /// Only bit 9 is set, so sight raycasts are blocked only by colliders on layer 9.
        /// </summary>
        private const int WallMask = 1 << 9;
        /// <summary>
        /// A waypoint or the spawn point counts as reached inside this distance; EnterDefault uses
        /// the same distance to choose between Walking and Idle.
        /// </summary>
        private const float PointTolerance = 0.5f;
        /// <summary>
        /// Distance at which a chased donut is destroyed and eating starts.
        /// </summary>
        private const float DonutTolerance = 0.75f;

        private enum ManagerState
        {
            /// <summary>
            /// Value before Awake picks Walking or Idle; both handlers send it to Idle through
            /// their default branch.
            /// </summary>
            None,
            Idle,
            Noticing,
            FollowingPlayer,
            OnGuard,
            Walking,
            GettingDonut,
            EatingDonut
        }

        private ManagerState state = ManagerState.None;
        /// <summary>
        /// Seconds spent in Noticing, OnGuard, EatingDonut, or in the current half of the chase
        /// speech cycle. Enter methods for those states reset it; EnterIdle, EnterWalking and
        /// EnterGettingDonut leave it as is.
        /// </summary>
        private float timer = 0;
        /// <summary>
        /// Wraps modulo the waypoint count, so with 3 waypoints the patrol visits 0, 1, 2, 0 and so
        /// on.
        /// </summary>
        private int activeWaypointIndex = 0;

        private Vector3 spawnPoint;
        private Quaternion spawnRotation;

        private GameObject player = null;
        private Animator animator = null;
        /// <summary>
        /// At most one bubble exists per manager, because every Show call comes after HideSpeech or
        /// a speech == null check.
        /// </summary>
        private Speech speech = null;
        private SpeechList speechList = null;

        /// <summary>
        /// Filled once in Awake, so donuts created later are never seen. Destroyed entries are
        /// pruned during the Update scan.
        /// </summary>
        private List<Donut> donuts = null;

        /// <summary>
        /// Without a Player-tagged object the manager destroys itself and skips the rest of the
        /// setup. Otherwise it starts patrolling if it has waypoints, or stands idle.
        /// </summary>
        private void Awake()
        {
            player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
            {
                Debug.LogError("No player found");
                Destroy(gameObject);
                return;
            }

            spawnPoint = transform.position;
            spawnRotation = transform.rotation;
            animator = GetComponentInChildren<Animator>();
            speechList = FindObjectOfType<SpeechList>();
            donuts = new List<Donut>(FindObjectsOfType<Donut>());

            if (waypoints.Count > 0)
            {
                EnterWalking();
            }
            else
            {
                EnterIdle();
            }
        }

        private void Update()
        {
            // Cleared every frame so that the animator shows movement only on frames where
            // MoveToPoint runs.
            animator.SetFloat(CurrentSpeed, 0);

            // Walks backwards so that RemoveAt does not skip the next entry. A donut destroyed by
            // Unity compares equal to null here.
            for (int i = donuts.Count - 1; i >= 0; i--)
            {
                if (donuts[i] == null)
                {
                    donuts.RemoveAt(i);
                    continue;
                }

                Vector3 dir = donuts[i].transform.position - transform.position;
                Vector3 direction = dir.normalized;
                float distance = dir.magnitude;

                // Vector3.Angle returns 0 to 180 degrees, so viewRange is a half-angle: 30 gives a
                // 60-degree cone. This check uses the full 3D direction, while the player check
                // flattens height.
                if (distance < viewDistance && Vector3.Angle(transform.forward, direction) < viewRange)
                {
                    // A raycast to see if the donut is visible without a wall in the way
                    if (!Physics.Raycast(transform.position + Vector3.up, direction, out RaycastHit hit, distance, WallMask))
                    {
                        HandleDonutVisible(donuts[i]);
                        // Returning here skips the player check, so a visible donut takes priority
                        // over the player for this frame.
                        return;
                    }
                }
            }

            Vector3 offset = player.transform.position - transform.position;
            // Height is dropped so that the player's vertical position affects neither the
            // distance nor the angle test.
            offset.y = 0;
            Vector3 playerDirection = offset.normalized;
            float dist = offset.magnitude;

            // Cast from one unit above the manager's position along the flattened direction.
            Ray ray = new Ray(transform.position + Vector3.up, playerDirection);

            // If it's close enough and at a wide enough angle
            if (dist < viewDistance && Vector3.Angle(transform.forward, playerDirection) < viewRange)
            {
                // A raycast to see if the player is visible without a wall in the way
                if (!Physics.Raycast(ray, out RaycastHit hit, dist, WallMask))
                {
                    HandleVisible();
                    return;
                }
            }

            HandleNotVisible();
        }

        /// <summary>
        /// Idle, Walking and GettingDonut all start noticing the player. OnGuard resumes the chase
        /// with no notice delay. EatingDonut ignores the player until eatingTime has passed.
        /// </summary>
        private void HandleVisible()
        {
            switch (state)
            {
                case ManagerState.Idle:
                    EnterNoticing();
                    break;

                case ManagerState.Noticing:
                    // The timer grows inside the condition; with noticeTime 2, the player must
                    // stay visible for about 2 seconds of frames before the chase starts.
                    if ((timer += Time.deltaTime) >= noticeTime)
                    {
                        EnterFollowing();
                    }
                    break;

                case ManagerState.FollowingPlayer:
                    MoveToPoint(player.transform.position);

                    // The timer alternates the bubble: with none shown it waits speechOffTime
                    // (1.5) before showing one, and with one shown it waits speechTime (3) before
                    // hiding it. Each switch resets the timer, so the bubble is up 3 seconds and
                    // down 1.5. Without a SpeechList, speech stays null and only the timer resets.
                    timer += Time.deltaTime;
                    if (speech == null && timer > speechOffTime)
                    {
                        timer = 0;
                        ShowChaseSpeech();
                    }
                    else if (speech != null && timer > speechTime)
                    {
                        timer = 0;
                        HideSpeech();
                    }
                    break;

                case ManagerState.OnGuard:
                    EnterFollowing();
                    break;

                case ManagerState.Walking:
                    EnterNoticing();
                    break;

                case ManagerState.GettingDonut:
                    EnterNoticing();
                    break;

                case ManagerState.EatingDonut:
                    if ((timer += Time.deltaTime) >= eatingTime)
                    {
                        EnterNoticing();
                    }
                    break;

                default:
                    EnterIdle();
                    break;
            }
        }

        /// <summary>
        /// Noticing is abandoned at once, and a chase turns into OnGuard. OnGuard returns to the
        /// patrol or Idle after forgetTime. GettingDonut gives up, because this runs only on frames
        /// where no donut was visible.
        /// </summary>
        private void HandleNotVisible()
        {
            switch (state)
            {
                case ManagerState.Noticing:
                    ResetNoticing();
                    EnterDefault();
                    break;

                case ManagerState.FollowingPlayer:
                    EnterOnGuard();
                    break;

                case ManagerState.OnGuard:
                    if ((timer += Time.deltaTime) >= forgetTime)
                    {
                        EnterDefault();
                    }
                    break;

                case ManagerState.Walking:
                    // With no waypoints the walking point is the spawn point, so reaching it
                    // switches to Idle, restores the spawn facing and stops the Rigidbody's
                    // velocity.
                    if ((transform.position - GetWalkingPoint()).magnitude < PointTolerance)
                    {
                        if (waypoints.Count > 0)
                        {
                            // The waypoint only advances this frame; movement toward the next one
                            // starts on the following frame.
                            activeWaypointIndex = (activeWaypointIndex + 1) % waypoints.Count;
                        }
                        else
                        {
                            EnterIdle();
                            transform.rotation = spawnRotation;
                            GetComponent<Rigidbody>().velocity = Vector3.zero;
                        }
                    }
                    else
                    {
                        MoveToPoint(GetWalkingPoint());
                    }
                    break;

                case ManagerState.GettingDonut:
                    EnterDefault();
                    break;

                case ManagerState.EatingDonut:
                    if ((timer += Time.deltaTime) >= eatingTime)
                    {
                        EnterDefault();
                    }
                    break;

                case ManagerState.Idle:
                    break;

                default:
                    EnterIdle();
                    break;
            }
        }

        /// <summary>
        /// The first frame only switches to GettingDonut. Later frames step toward the donut until
        /// it is within DonutTolerance, then destroy it and start eating. Any other state,
        /// including EatingDonut and FollowingPlayer, gives way to a visible donut.
        /// </summary>
        private void HandleDonutVisible(Donut donut)
        {
            if (state != ManagerState.GettingDonut)
            {
                EnterGettingDonut();
            }
            else
            {
                if ((transform.position - donut.transform.position).magnitude > DonutTolerance)
                {
                    MoveToPoint(donut.transform.position);
                }
                else
                {
                    Destroy(donut.gameObject);
                    EnterEatingDonut();
                }
            }
        }

        /// <summary>
        /// Faces the point and steps movementSpeed × deltaTime toward it, using the full 3D
        /// direction. For example, speed 1 with a 0.02 s frame moves 0.02 units.
        /// </summary>
        private void MoveToPoint(Vector3 point)
        {
            Vector3 dir = (point - transform.position).normalized;
            transform.forward = dir;
            transform.position += dir * movementSpeed * Time.deltaTime;

            animator.SetFloat(CurrentSpeed, movementSpeed);
        }

        private void ResetNoticing()
        {
            timer = 0;
            HideSpeech();
        }

        /// <summary>
        /// Called by Player.Respawn. Restores the spawn pose and restarts the patrol from the first
        /// waypoint. The timer is left alone, but every state that reads it resets it on entry.
        /// </summary>
        public void Respawn()
        {
            transform.position = spawnPoint;
            transform.rotation = spawnRotation;

            if (waypoints.Count > 0)
            {
                activeWaypointIndex = 0;
                EnterWalking();
            }
            else
            {
                EnterIdle();
            }
        }

        private void ShowNoticingSpeech()
        {
            // Loaded from Resources and instantiated every time it is shown; HideSpeech destroys
            // the instance.
            GameObject asset = Resources.Load<GameObject>("Speech/Noticing");
            speech = Instantiate(asset).GetComponent<Speech>();
            speech.SetSpeaker(gameObject);
        }

        private void ShowChaseSpeech()
        {
            if (speechList != null)
            {
                // Picks a random chase line from the scene's SpeechList. Without a SpeechList no
                // bubble is shown.
                speech = speechList.GetRandomSpeech().GetComponent<Speech>();
                speech.SetSpeaker(gameObject);
            }
        }

        private void ShowEatingDonutSpeech()
        {
            GameObject asset = Resources.Load<GameObject>("Speech/Eating");
            speech = Instantiate(asset).GetComponent<Speech>();
            speech.SetSpeaker(gameObject);
        }

        private void HideSpeech()
        {
            if (speech != null)
            {
                Destroy(speech.gameObject);
                speech = null;
            }
        }

        /// <summary>
        /// Target while walking: the active waypoint, or the spawn point when there are no
        /// waypoints.
        /// </summary>
        private Vector3 GetWalkingPoint()
        {
            if (waypoints.Count > 0)
            {
                return waypoints[activeWaypointIndex].transform.position;
            }
            else
            {
                return spawnPoint;
            }
        }

        /// <summary>
        /// Returns to the patrol when away from the walking point, otherwise goes Idle. For
        /// example, stopping 0.3 units from the waypoint (under 0.5) leads to Idle.
        /// </summary>
        private void EnterDefault()
        {
            if ((transform.position - GetWalkingPoint()).magnitude > PointTolerance)
            {
                EnterWalking();
            }
            else
            {
                EnterIdle();
            }
        }

        private void EnterIdle()
        {
            state = ManagerState.Idle;
            HideSpeech();
        }

        private void EnterNoticing()
        {
            state = ManagerState.Noticing;
            timer = 0;
            HideSpeech();
            ShowNoticingSpeech();
        }

        private void EnterFollowing()
        {
            state = ManagerState.FollowingPlayer;
            timer = 0;
            HideSpeech();
            ShowChaseSpeech();
        }

        private void EnterOnGuard()
        {
            state = ManagerState.OnGuard;
            timer = 0;
            HideSpeech();
            ShowNoticingSpeech();
        }

        private void EnterWalking()
        {
            state = ManagerState.Walking;
            HideSpeech();
        }

        private void EnterGettingDonut()
        {
            state = ManagerState.GettingDonut;
            HideSpeech();
        }

        private void EnterEatingDonut()
        {
            state = ManagerState.EatingDonut;
            timer = 0;
            HideSpeech();
            ShowEatingDonutSpeech();
        }
    }
}
