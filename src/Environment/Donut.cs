/*
 * Handles a donut that the player can carry and throw. Its trigger zone adds it to or removes it
 * from the player's reachable list. While held, it tracks the hold point with collisions and
 * gravity off; Throw restores physics and launches it.
 */
using EvilCorp.Characters;
using UnityEngine;

namespace EvilCorp.Environment
{
    public class Donut : MonoBehaviour
    {
        [SerializeField]
        private Collider pickupZone = null;

        private Rigidbody body = null;
        private GameObject holdPoint = null;

        private void Awake()
        {
            if (pickupZone == null)
            {
                Debug.LogError("No collider trigger zone for picking up donuts");
                return;
            }
            // Forced to a trigger so that the zone reports the player's entry without blocking
            // movement.
            pickupZone.isTrigger = true;

            body = GetComponent<Rigidbody>();
        }

        private void Update()
        {
            // Copies the hold point's position every frame while held, on top of being parented to
            // it.
            if (holdPoint != null)
            {
                transform.position = holdPoint.transform.position;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                player.AddReachableDonut(this);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            Player player = other.GetComponent<Player>();
            if (player != null)
            {
                player.RemoveReachableDonut(this);
            }
        }

        public void Pickup(GameObject holdPoint)
        {
            this.holdPoint = holdPoint;
            pickupZone.gameObject.SetActive(false);
            body.detectCollisions = false;
            body.useGravity = false;
        }

        public void Throw(Vector3 direction)
        {
            holdPoint = null;
            pickupZone.gameObject.SetActive(true);
            body.detectCollisions = true;
            body.useGravity = true;
            // The direction passed in is the player's forward, a unit vector, so the launch speed
            // is 10 units per second.
            body.velocity = direction * 10.0f;
        }
    }
}
