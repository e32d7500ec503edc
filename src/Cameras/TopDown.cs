/*
 * Holds the camera at a fixed offset from the player every frame, with a tilt set once in Awake.
 * The player is the inspector reference or, failing that, the first object tagged Player.
 */
using UnityEngine;

namespace EvilCorp.Cameras
{
    public class TopDown : MonoBehaviour
    {
        [SerializeField]
        private GameObject player = null;
        [SerializeField]
        private Vector3 targetOffset = new Vector3(0, 10, -4);
        [SerializeField]
        private Vector3 targetRotation = new Vector3(70, 0, 0);

        private void Awake()
        {
            if (player == null)
            {
                player = GameObject.FindGameObjectWithTag("Player");
                if (player == null)
                {
                    Debug.LogError("No player found");
                }
            }

            transform.rotation = Quaternion.Euler(targetRotation);
        }

        private void LateUpdate()
        {
            // LateUpdate runs after every Update, so the player's movement for this frame has
            // already been applied when the camera follows.
            transform.position = player.transform.position + targetOffset;
        }
    }
}
