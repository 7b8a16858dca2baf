using System;

internal static partial class Scenes
{
    private static void Plinko()
    {
        Console.WriteLine("Scene 4 (Plinko) is not built yet.");
    }
}
