/*
 * Checks player movement, picking up and throwing donuts, quitting, being caught, and the logging
 * of missing setup. Each test builds a Game, loads the engine and steps timed input commands. The
 * player starts at the origin facing +z and donut 0 starts at (1, 0, 1), and most of the expected
 * numbers below follow from that.
 */
using EvilCorp.Example;
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's scene is one for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvilCorp.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void ArrowsMoveThePlayerAtItsSpeedFacingTheWayItMoves()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("up+right 1");

            // Moving diagonally at speed 2 for 1 second moves each axis 2 / √2 ≈ 1.414, and the
            // facing is that direction normalized.
            Check.Near(new Vector3(1.414f, 0, 1.414f), game.Player.transform.position);
            Check.Near(new Vector3(0.707f, 0, 0.707f), game.Player.transform.forward);
            Assert.Equal(2, game.Player.GetComponent<Animator>().GetFloat("CurrentSpeed"), 3);
        }

        [Fact]
        public void SpaceTakesTheDonutInReachAndItFollowsTheHoldPoint()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("space");
            game.Step("right 1");

            // The donut follows the hold point, which is 1 unit ahead along the facing and 1 unit
            // up, so at (2, 0, 0) facing +x it is at (3, 1, 0).
            Check.Near(new Vector3(3, 1, 0), game.Donuts[0].transform.position);
        }

        [Fact]
        public void OfTwoDonutsInReachTheNearestIsTaken()
        {
            Game game = new Game();
            // This donut is √(1.4² + 0.5²) ≈ 1.49 away, against √2 ≈ 1.41 for donut 0, so donut 0
            // is the nearer one.
            game.Donuts[1].transform.position = new Vector3(-1.4f, 0, 0.5f);
            Engine.Load();

            game.Step("space");

            Check.Near(new Vector3(0, 1, 1), game.Donuts[0].transform.position);
            Check.Near(new Vector3(-1.4f, 0, 0.5f), game.Donuts[1].transform.position);
        }

        [Fact]
        public void SpaceOutOfReachOfEveryDonutDoesNothing()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("down 1");
            // The player is now at (0, 0, -2), about 3.16 from donut 0.
            game.Step("space");

            Check.Near(new Vector3(1, 0, 1), game.Donuts[0].transform.position);
        }

        [Fact]
        public void SpaceWhileHoldingThrowsTheDonutAlongTheFacingAndItCanBeTakenAgain()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("space");
            game.Step("space");
            game.Step("wait 0.1");
            // Thrown from the hold point (0, 1, 1) along +z, the donut moves 1.2 forward and drops
            // slightly in 0.1 seconds.
            Check.Near(new Vector3(0, 0.93f, 2.2f), game.Donuts[0].transform.position);

            game.Step("wait 1");
            game.Step("up 2.5");
            game.Step("space");
            // After walking 2.5 seconds at speed 2 to (0, 0, 5), the donut is in reach again and
            // is held at (0, 1, 6).
            Check.Near(new Vector3(0, 1, 6), game.Donuts[0].transform.position);
        }

        [Fact]
        public void EscapeQuits()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("escape");

            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void GettingCaughtSendsThePlayerAndEveryManagerBackToSpawn()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("wait 5.5");
            game.Step("right 4");
            game.Step("down");
            game.Step("wait 0.5");

            // The player and manager 2 are both back at their spawn points.
            Check.Near(Vector3.zero, game.Player.transform.position);
            Check.Near(new Vector3(8, 0, -2), game.Managers[1].transform.position);
            // Manager 1 was heading for its second waypoint; it starts again with the first.
            Check.Near(new Vector3(-0.52f, 0, 12), game.Managers[0].transform.position);
        }

        [Theory]
        [InlineData("Player", "holdPoint", "no hold point defined")]
        [InlineData("Donut 1", "pickupZone", "No collider trigger zone for picking up donuts")]
        public void AMissingHoldPointOrPickupZoneIsLoggedAndTheGameGoesOn(string objectName, string field, string error)
        {
            StringWriter errors = new StringWriter();
            Console.SetError(errors);
            Game game = new Game();
            // Nulls the field on the named object's MonoBehaviour before the engine loads.
            Engine.SetField(GameObject.Find(objectName).GetComponent<MonoBehaviour>(), field, null);
            Engine.Load();

            game.Step("space");
            game.Step("right 1");

            // The error text is read from what was written to Console.Error.
            Assert.Contains(error, errors.ToString());
            // No donut is taken, yet the player still moves to (2, 0, 0).
            Check.Near(new Vector3(1, 0, 1), game.Donuts[0].transform.position);
            Check.Near(new Vector3(2, 0, 0), game.Player.transform.position);
        }
    }
}
