using EvilCorp.Example;
using UnityEngine;
using Xunit;

namespace EvilCorp.Tests
{
    public class ExitPointTests
    {
        [Fact]
        public void ReachingTheExitShowsOneEndScreenAndFiveSecondsLaterEveryoneRespawns()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("down 2.6");
            Assert.NotNull(GameObject.Find("EndScreen(Clone)"));

            // Out of the exit zone and back in while the end screen is up.
            game.Step("up 0.5");
            game.Step("down 0.5");
            game.Step("wait 5");

            Assert.Null(GameObject.Find("EndScreen(Clone)"));
            Check.Near(Vector3.zero, game.Player.transform.position);
        }
    }
}
