// The start: builds the scene, then takes one command a line and prints the screen after each.
using System;
using UnityEngine;

Application.quitting += () => Environment.Exit(0);
Host.Build();
Console.Write(Host.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    try
    {
        Host.Command(line);
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine(Host.Usage);
        continue;
    }
    Console.Write(Host.Screen());
}
