// The start: builds the scene, then reads commands (typed, or piped from a file) and prints what a player
// would see after each; sounds, particles and shakes print their own lines as they start.
using System;
using UnityEngine;

var scene = Scene.Build();
Console.WriteLine(scene.Status());
for (string line; !Application.quitting && (line = Console.ReadLine()) != null;)
{
   if (!scene.Command(line)) Console.WriteLine("usage: play | controls | exit | move X Y | stop | charge | release | wait SECONDS");
   Console.WriteLine(scene.Status());
}
