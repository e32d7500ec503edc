/*
 * Assertion helpers shared by the tests: a distance-based vector comparison and a list of the
 * bubbles on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace EvilCorp.Tests
{
    internal static class Check
    {
        public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
        {
            // Passes when the two points are closer than the tolerance, which is 0.05 by default.
            Assert.True((expected - actual).magnitude < tolerance, $"expected {expected}, was {actual}");
        }

        /// <summary>
        /// The names of the speech bubbles on screen.
        /// </summary>
        public static string[] Bubbles()
        {
            return Object.FindObjectsOfType<Speech>().Select(s => s.gameObject.name).ToArray();
        }
    }
}
