using System;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Plays the game through the host as a player types, in a folder of its own that keeps the save.
[Collection("Engine")]
public abstract class HostTest
{
    private readonly string folder = Directory.CreateTempSubdirectory("game").FullName;

    protected string Play(string commands, bool debugBuild = false)
    {
        Directory.SetCurrentDirectory(folder);
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Program.Run(new StringReader(commands.Replace("; ", "\n")), debugBuild);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.True(Engine.errorCount == 0, output.ToString());
        // the player's quit went through the game's own, to Application.Quit
        Assert.True(Engine.quitRequested);
        return output.ToString();
    }

    // changes the save between two starts, as another day's play would have left it
    protected static void Save(string key, JToken value)
    {
        JObject prefs = JObject.Parse(File.ReadAllText("PlayerPrefs.json"));
        prefs[key] = value;
        File.WriteAllText("PlayerPrefs.json", prefs.ToString());
    }

    // the screens that the commands printed, in order
    protected static string[] Screens(string output) => Regex.Split(output, "(?m)^(?=Scene )")[1..];

    // the name and count a grid item shows, e.g. "Wizard Bear 2/2", or null when it is not shown
    protected static string Item(string screen, string item)
    {
        Match match = Regex.Match(screen, $"  {item}: .*\n.*\n  NameText: \"(.*)\"\n  CountText: \"(.*)\"");
        return match.Success ? $"{match.Groups[1]} {match.Groups[2]}".Trim() : null;
    }

    // a player who has seen the intro and stands in the main menu
    protected const string InMenu = "wait 6.5; ";

    // back from the main menu into the scene it remembers, after the home button or a restart
    protected const string Return = "wait 1.5; tap InteractionArea; wait 4; ";
}
