using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The start: builds the level, then reads lines "N key key ..." (run N frames with those keys
// held) or "gizmos", and prints the state after each.
HashSet<string> keys = new HashSet<string> { "w", "a", "s", "d", "space", "leftShift", "j", "k", "e" };
Level.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    if (words.Length == 1 && words[0] == "gizmos")
    {
        Engine.DrawGizmos().ForEach(Console.WriteLine);
    }
    else if (int.TryParse(words[0], out int frames) && frames >= 0 && words.Skip(1).All(keys.Contains))
    {
        Engine.Hold(words.Skip(1).ToArray());
        Engine.Run(frames);
    }
    else
    {
        Console.WriteLine($"cannot read \"{line.Trim()}\": write N key key ... (keys: {string.Join(" ", keys)}) or gizmos");
        continue;
    }
    Console.WriteLine(Level.Status());
}
