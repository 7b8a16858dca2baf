using System;

internal static partial class Scenes
{
    private static void Claw()
    {
        Console.WriteLine("Scene 3 (Claw) is not built yet.");
    }
}
