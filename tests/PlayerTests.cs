using EvilCorp.Characters;
using UnityEngine;
using Xunit;

// The engine's scene is one for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvilCorp.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void HorizontalAxisMovesThePlayerAtItsSpeed()
        {
            Engine.NewScene();
            GameObject player = new GameObject("Player") { tag = "Player" };
            Animator animator = player.AddComponent<Animator>();
            GameObject holdPoint = new GameObject("HoldPoint");
            holdPoint.transform.SetParent(player.transform, true);
            Engine.SetField(player.AddComponent<Player>(), "holdPoint", holdPoint);
            Engine.Load();

            Engine.SetAxis("Horizontal", 1);
            for (int i = 0; i < 50; i++)
            {
                Engine.RunFrame(0.02f);
            }

            Assert.Equal(new Vector3(2, 0, 0), player.transform.position, (a, b) => (a - b).magnitude < 0.01f);
            Assert.Equal(new Vector3(1, 0, 0), player.transform.forward, (a, b) => (a - b).magnitude < 0.01f);
            Assert.Equal(2, animator.GetFloat("CurrentSpeed"), 3);
        }
    }
}
