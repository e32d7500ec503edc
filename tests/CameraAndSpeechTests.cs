/*
 * Checks where the camera sits and looks after a move, and that a chase bubble rides above its
 * speaker, facing the camera.
 */
using EvilCorp.Example;
using UnityEngine;
using Xunit;

namespace EvilCorp.Tests
{
    public class CameraAndSpeechTests
    {
        [Fact]
        public void TheCameraKeepsItsOffsetFromThePlayerTiltedDown()
        {
            Game game = new Game();
            Engine.Load();

            game.Step("right 1");

            // After 1 second moving right at speed 2 the player is at (2, 0, 0), so the camera
            // keeps a fixed (0, 10, -4) offset from it.
            Check.Near(new Vector3(2, 10, -4), game.Camera.transform.position);
            Check.Near(new Vector3(0, -0.94f, 0.342f), game.Camera.transform.forward);
        }

        [Fact]
        public void AChaseBubbleFloatsAboveItsMovingSpeakerFacingTheCameraForSpeechTime()
        {
            Game game = new Game();
            Engine.Load();
            // This is 6 units along +x from manager 2's spawn at (8, 0, -2).
            game.Player.transform.position = new Vector3(14, 0, -2);
            game.Step("wait 2.1");
            Speech bubble = Object.FindObjectOfType<Speech>();

            // The bubble found after 2.1 seconds must still exist 2.8 seconds later.
            game.Step("wait 2.8");

            Assert.True(bubble != null);
            Assert.Contains(bubble.gameObject.name, new[] { "Stop(Clone)", "Get back here(Clone)" });
            Check.Near(game.Managers[1].transform.position + new Vector3(0, 2.5f, 0), bubble.transform.position);
            Check.Near(game.Camera.transform.forward, bubble.transform.forward);
        }
    }
}
