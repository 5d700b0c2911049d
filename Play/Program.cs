// Play: the start. Loads the scene "Main" and plays it from input lines on standard input, one screen line after each.
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        System.Console.WriteLine(Host.Screen());
        string line;
        while (!Application.quitRequested && (line = System.Console.ReadLine()) != null)
        {
            System.Console.WriteLine(Host.Line(line));
        }
    }
}
