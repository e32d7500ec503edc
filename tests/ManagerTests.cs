/*
 * Sets up managers in known scenes and checks, over timed steps, how they patrol, notice the
 * player or a donut, chase, stand guard and return. The checks use their positions and the names
 * of the bubbles on screen. Some tests change the scene before Engine.Load, and others change it
 * after.
 */
using EvilCorp.Example;
using System.Linq;
using UnityEngine;
using Xunit;

namespace EvilCorp.Tests
{
    public class ManagerTests
    {
        [Fact]
        public void AManagerWalksItsWaypointsInALoop()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("wait 16");

            // To (-5, 0, 12), then (5, 0, 12), and on its way to the first again.
            Check.Near(new Vector3(2.12f, 0, 12), game.Managers[0].transform.position);
        }

        [Fact]
        public void AManagerNoticesThePlayerChasesItThenStandsOnGuardAndGoesBackToItsRoute()
        {
            Game game = new Game();
            Engine.Load();
            game.Player.transform.position = new Vector3(-4, 0, 12);

            game.Step("wait 0.1");
            Assert.Equal(new[] { "Noticing(Clone)" }, Check.Bubbles());

            game.Step("wait 2.3");
            // By now a chase bubble shows, and the manager has moved into negative x toward the
            // player.
            Assert.Contains(Check.Bubbles()[0], new[] { "Stop(Clone)", "Get back here(Clone)" });
            Assert.True(game.Managers[0].transform.position.x < -0.1f);

            // Behind the wall, out of sight.
            game.Step("down 4");
            // Where the manager stops once sight is lost; the later checks measure from here.
            Vector3 guardPoint = game.Managers[0].transform.position;
            Assert.Equal(new[] { "Noticing(Clone)" }, Check.Bubbles());

            game.Step("wait 2");
            // Still standing on guard two seconds after losing sight.
            Check.Near(guardPoint, game.Managers[0].transform.position);
            game.Step("wait 2");
            Assert.Empty(Check.Bubbles());
            // Back on its route: at least 0.3 units nearer its first waypoint than the guard
            // point.
            Assert.True((game.Managers[0].transform.position - new Vector3(-5, 0, 12)).magnitude < (guardPoint - new Vector3(-5, 0, 12)).magnitude - 0.3f);
        }

        [Theory]
        [InlineData(3, 0, 20)]
        [InlineData(0, 4, 5)]
        [InlineData(0, 10, 20)]
        public void APlayerOutsideTheViewRangeBeyondTheViewDistanceOrBehindAWallIsNotNoticed(float x, float z, float viewDistance)
        {
            Game game = new Game();
            // Donuts are removed so that the player is the only thing the manager could notice.
            foreach (GameObject donut in game.Donuts)
            {
                Object.Destroy(donut);
            }
            // Manager 2 looks along +z, at the wall.
            game.Managers[1].transform.position = new Vector3(0, 0, -2);
            game.Managers[1].transform.rotation = Quaternion.Euler(Vector3.zero);
            Engine.SetField(game.Managers[1].GetComponent<Characters.Manager>(), "viewDistance", viewDistance);
            // From the manager at (0, 0, -2), the cases give offsets of (3, 0, 2), about 56
            // degrees off forward; (0, 0, 6), past a 5-unit view distance; and (0, 0, 12), inside
            // 20 but behind the wall.
            game.Player.transform.position = new Vector3(x, 0, z);
            Engine.Load();

            game.Step("wait 0.5");

            Assert.Empty(Check.Bubbles());
            Check.Near(new Vector3(0, 0, -2), game.Managers[1].transform.position);
        }

        [Fact]
        public void SightLostBeforeNoticeTimeSendsAManagerWithoutWaypointsBackToStandAtItsSpawn()
        {
            Game game = new Game();
            Engine.Load();
            game.Managers[1].transform.position = new Vector3(8, 0, -6);
            // Six units along +x from where manager 2 is placed.
            game.Player.transform.position = new Vector3(14, 0, -6);

            game.Step("wait");
            Assert.Equal(new[] { "Noticing(Clone)" }, Check.Bubbles());

            game.Step("down 2");
            game.Step("wait 4");

            Assert.Empty(Check.Bubbles());
            Check.Near(new Vector3(8, 0, -2), game.Managers[1].transform.position, 0.5f);
            // (8, 0, -2) is also where manager 2 ends up after a capture, so this is its spawn.
            Check.Near(new Vector3(1, 0, 0), game.Managers[1].transform.forward);
        }

        [Fact]
        public void ADonutInViewWinsOverThePlayerAndIsEaten()
        {
            Game game = new Game();
            Engine.Load();
            game.Donuts[1].transform.position = new Vector3(-3, 0, 12);
            game.Player.transform.position = new Vector3(-9, 0, 12);

            game.Step("wait 1");
            // No bubble appears for the player while the donut is in view.
            Assert.Empty(Check.Bubbles());

            game.Step("wait 1.5");
            // The eaten donut's object is gone, and only the eating bubble shows.
            Assert.True(game.Donuts[1] == null);
            Assert.Equal(new[] { "Eating(Clone)" }, Check.Bubbles());

            game.Step("wait 5");
            // After eating, the manager turns to the player and notices it.
            Assert.Equal(new[] { "Noticing(Clone)" }, Check.Bubbles());
        }

        [Fact]
        public void AManagerWithNoPlayerInTheSceneRemovesItself()
        {
            Game game = new Game();
            Object.Destroy(game.Player);
            Engine.Load();

            Assert.All(game.Managers, manager => Assert.True(manager == null));
        }

        [Fact]
        public void WithNoSpeechListTheChaseGoesOnWithoutABubble()
        {
            Game game = new Game();
            // With the object named SpeechList removed, no bubble appears at all.
            Object.Destroy(GameObject.Find("SpeechList"));
            Engine.Load();
            game.Player.transform.position = new Vector3(14, 0, -2);

            game.Step("wait 2.5");

            Assert.Empty(Check.Bubbles());
            // Getting past x 8.3 from its spawn at x 8 shows that the chase still runs.
            Assert.True(game.Managers[1].transform.position.x > 8.3f);
        }
    }
}
