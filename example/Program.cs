using System;
using UnityEngine;

/// <summary>
/// The start: does what the engine would, loading the first scene and driving it from the commands read
/// on standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Host.Load("Main Menu");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Commands.Execute(line)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
