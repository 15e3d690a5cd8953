using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene and hands it to the player, which boots it and plays the commands
/// read from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene.Build();
        UnityPlayer.Run(Console.In, Console.Out);
    }
}
