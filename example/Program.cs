// The start program: does the engine's host part on the stand-in. It starts at build index 0, steps
// frames of 1/60 s and reads typed commands from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Register must run first: Step builds a pending scene only from the list that AddScene fills, and
// it drops an index past the list's end.
Scenes.Register();
SceneManager.LoadScene(0);
EngineHost.Step();

string line;
while (!EngineHost.quit && (line = Console.ReadLine()) != null) {
    // An empty line gives one empty word, which matches no command and prints the command list.
    string[] words = line.Trim().Split(' ');
    GameObject target = words.Length > 1 ? EngineHost.Find(words[1]) : null;
    // The number is the last word: slide Slider_Music 0.5 gives 0.5, wait 2 gives 2, and a word
    // that does not parse gives 0.
    float number = words.Length > 1 && float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : 0;

    if (words[0] == "esc") {
        EngineHost.Key(KeyCode.Escape);
    }
    else if (words[0] == "drag") {
        Scenes.Drag(number);
    }
    else if (words[0] == "wait") {
        // Whole frames of 1/60 s: wait 0.5 steps 30 times, and zero or a negative count steps
        // none.
        for (int i = 0; i < number * 60; i++) {
            EngineHost.Step();
        }
    }
    else if (words[0] == "look") {
        Console.WriteLine(SceneManager.GetActiveScene().name);
        EngineHost.Objects<Text>().ForEach(t => Console.WriteLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", "")));
        EngineHost.Objects<Button>().ForEach(b => Console.WriteLine("  [" + b.gameObject.name + "]" + (EngineHost.Clickable(b.gameObject) ? "" : " can't be clicked")));
    }
    else if (target is null || System.Array.IndexOf(new[] { "click", "enter", "slide" }, words[0]) < 0) {
        Console.WriteLine("Commands: click NAME, esc, drag DX, enter NAME, slide NAME VALUE, wait SECONDS, look" + (words.Length > 1 && target is null ? " (no active " + words[1] + ")" : ""));
    }
    else if (words[0] == "click") {
        EngineHost.Click(target);
    }
    else if (words[0] == "enter") {
        EngineHost.Enter(target, GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>());
    }
    else {
        target.GetComponent<Slider>().value = number;
        // A step follows, as it does after click, esc and enter.
        EngineHost.Step();
    }
}
