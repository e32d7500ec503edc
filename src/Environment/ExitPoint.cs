/*
 * Shows an end screen when the player enters this trigger zone. After 5 seconds it removes the
 * screen and respawns the player, which also resets every manager. While a screen is up, a further
 * entry starts nothing.
 */
using EvilCorp.Characters;
using System.Collections;
using UnityEngine;

namespace EvilCorp.Environment
{
    public class ExitPoint : MonoBehaviour
    {
        [SerializeField]
        private Collider exitZone = null;

        private GameObject endScreen = null;

        private void Awake()
        {
            // Falls back to a collider on this same object when none is assigned.
            if (exitZone == null)
            {
                exitZone = GetComponent<Collider>();
                if (exitZone == null)
                {
                    Debug.LogError("No collider found on the exit zone.");
                    return;
                }
            }

            exitZone.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            // While an end screen is up, a further entry starts nothing.
            if (other.CompareTag("Player") && endScreen == null)
            {
                GameObject asset = Resources.Load<GameObject>("EndScreen");
                endScreen = Instantiate(asset);

                StartCoroutine(Restart(other.GetComponent<Player>()));
            }
        }

        private IEnumerator Restart(Player player)
        {
            // WaitForSeconds uses scaled game time.
            yield return new WaitForSeconds(5);

            Destroy(endScreen);
            player.Respawn();
        }
    }
}
