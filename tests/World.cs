using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Build;

// One fresh world a test, in a folder of its own, with objects built as a scene builds them.
[Collection("Engine")]
public abstract class World : IDisposable
{
    protected World()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("world").FullName);
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Quit();
        Assert.Equal(0, Engine.errorCount);
        Engine.Reset();
    }

    // Quits the game and starts a new one on the same saved state.
    protected static void Restart()
    {
        Engine.Quit();
        Engine.Reset();
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    // Makes the object inactive, sets the fields, then activates it.
    protected static T Build<T>(params (string field, object value)[] fields) where T : Component
    {
        GameObject gameObject = Obj(typeof(T).Name);
        T component = gameObject.Add<T>(fields);
        gameObject.SetActive(true);
        return component;
    }
}
