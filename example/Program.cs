using EvilCorp.Example;
using System;
using UnityEngine;

// The game's start: builds and loads the scene, then runs one line of standard input a step.
Game game = new Game();
Engine.Load();
string line;
while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(game.Step(line));
}
