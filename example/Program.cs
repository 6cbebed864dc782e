// The start: loads Scene1, then plays one frame of 1/60 s for each line on standard input, the line naming the
// keys held in that frame (F, J Space, Escape; an empty line holds none). It prints a line each second.
using System;
using System.Linq;
using UnityEngine;

Scene1.Register();
Scene1.Load("Scene1");
string line;
for (var frame = 0; Scene1.loaded == "Scene1" && (line = Console.ReadLine()) != null; frame++)
{
    Engine.Frame(line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());
    if (frame % 60 == 0)
        Console.WriteLine(Scene1.Status(frame / 60f));
}
