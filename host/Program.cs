// The host example: does the Unity player's part. It builds the scene, runs frames of 1/60 s of
// game time and reads a command a line from standard input until Application.Quit or the end of
// the input.
using System;
using UnityEngine;

Scene scene = new Scene();
Console.WriteLine("commands: tap PANEL.BUTTON, swipe up|down|left|right, type TEXT, key space|escape, wait SECONDS, show");
Console.Write(scene.Show());
string line;
while (!Engine.quitting && (line = Console.ReadLine()) != null)
    scene.Run(line);
if (!Engine.quitting)
    Application.Quit();
