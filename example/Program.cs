// The start: registers the scenes, loads the one named by the first argument (Menu by default) and
// plays it on commands read from standard input, one a line:
//   key K | release K (W, A, S, D, Space, Q, Escape, Mouse0), mouse X Y, wait S, show NAME
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        Engine.Load(args.Length > 0 ? args[0] : "Menu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
                continue;
            switch (words[0])
            {
                case "key": Engine.Hold(Enum.Parse<KeyCode>(words[1])); break;
                case "release": Engine.Release(Enum.Parse<KeyCode>(words[1])); break;
                case "mouse": Engine.mouse = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0); break;
                case "wait": Engine.Run(float.Parse(words[1])); break;
                case "show": Show(words[1]); break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
    }

    //every scene object whose name starts with NAME, and its components' values of simple types
    static void Show(string name)
    {
        foreach (GameObject o in Engine.Scene.Where(o => o.name.StartsWith(name)).ToList())
        {
            Console.WriteLine($"{o.name} at {o.transform.position} z {o.transform.rotation.ZAngle:0} {(o.activeSelf ? "active" : "inactive")}");
            foreach (Component c in o.components.Where(c => !(c is Transform)))
            {
                var values = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    .Select(f => (f.Name, value: Simple(f.GetValue(c)))).Where(f => f.value != null);
                Console.WriteLine($"  {c.GetType().Name} {string.Join(" ", values.Select(f => f.Name + "=" + f.value))}");
            }
        }
    }

    static string Simple(object value) => value switch
    {
        float f => f.ToString("0.###"),
        Color c => "alpha " + c.a.ToString("0.##"),
        JointMotor2D m => m.motorSpeed.ToString(),
        string or bool or int or Enum or Vector2 or Vector3 => value.ToString(),
        _ => null,
    };
}
