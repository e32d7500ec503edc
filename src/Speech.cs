/*
 * Keeps a speech bubble 2.5 units above its speaker and turns it to match the camera's forward
 * each frame; SetSpeaker must be called right after instantiation.
 */
using UnityEngine;

namespace EvilCorp
{
    public class Speech : MonoBehaviour
    {
        private GameObject speaker = null;
        private Camera mainCamera;

        private void Awake()
        {
            mainCamera = Camera.main;
        }

        private void Update()
        {
            UpdatePositioning();
        }

        private void UpdatePositioning()
        {
            transform.position = speaker.transform.position + new Vector3(0, 2.5f, 0);
            transform.forward = mainCamera.transform.forward;
        }

        public void SetSpeaker(GameObject speaker)
        {
            this.speaker = speaker;
            UpdatePositioning();
        }
    }
}
