using System;

internal static partial class Scenes
{
    private static void Studio()
    {
        Console.WriteLine("Scene 2 (Studio) is not built yet.");
    }
}
