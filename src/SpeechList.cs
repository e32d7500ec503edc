using System.Collections.Generic;
using UnityEngine;

namespace EvilCorp
{
    /// <summary>
    /// Instantiates a random bubble prefab; Random.Range with integers excludes the upper bound, so
    /// every index is valid.
    /// </summary>
    public class SpeechList : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> speech = new List<GameObject>();

        public GameObject GetRandomSpeech()
        {
            return Instantiate(speech[Random.Range(0, speech.Count)]);
        }
    }
}
