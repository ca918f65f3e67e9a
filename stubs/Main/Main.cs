// Stand-in for the game's logic module (assembly "Main"): its three entry components only log that they
// started, with their assembly's name and version.
using System;
using UnityEngine;

public class LogicApp : MonoBehaviour
{
    void Start()
    {
        Started.Report(this);
    }
}

public class XWeUIRoot : MonoBehaviour
{
    void Start()
    {
        Started.Report(this);
    }
}

public class HUDRoot : MonoBehaviour
{
    void Start()
    {
        Started.Report(this);
    }
}

static class Started
{
    internal static void Report(MonoBehaviour component)
    {
        System.Reflection.AssemblyName assembly = component.GetType().Assembly.GetName();
        Console.WriteLine("[Main] " + component.GetType().Name + " started: " + assembly.Name + " " + assembly.Version);
    }
}
