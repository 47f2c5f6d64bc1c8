using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the example does and types input lines into it.</summary>
static class Play
{
    public static readonly List<string> Output = new List<string>();

    public static void Start(int scene, string dataPath = null)
    {
        Output.Clear();
        Host.Output = Output.Add;
        Runner.Start(scene, dataPath);
        Runner.Run("");
    }

    public static void Click(float x, float y)
    {
        Runner.Run($"{x},{y}");
        Runner.Run($"{x},{y} Mouse0");
        Runner.Run($"{x},{y}");
    }

    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();
}
