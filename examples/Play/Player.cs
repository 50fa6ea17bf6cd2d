/*
 * Builds one game's scene by reflection and then drives the engine from text commands, keeping
 * every printed line with its game time. The static constructor routes all engine log lines and
 * played sounds to `_current`, which is the Player built most recently, so a new Player takes over
 * the output of any earlier one. The constructor resets the engine with the seed and sets
 * `_current`. It then runs the scene's `Build` between `BeginLoad` and `EndLoad` and steps one
 * frame. After that, `Run` handles commands one at a time. Once a printed line starts with "die:
 * ", `_over` stays set, and commands that move time or give input only print "game over".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EduUtils.Visual;
using UnityEngine;
using UnityStandIn;

namespace Play
{
    /// <summary>
    /// Builds one game's scene through its scene builder, then plays it from typed commands:
    /// wait, look, click, clickat, mouse, key, and setkey, getkey, haskey for the key storage.
    /// Every log line and played sound is printed with the game time.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Holds every printed line in order, each prefixed with its time; `Saw` searches these
        /// full lines, so text that matches a timestamp such as "1.50" also counts.
        /// </summary>
        public readonly List<string> Output = new List<string>();
        private readonly Action<string> _echo;
        /// <summary>
        /// Shared by the static event handlers; only this instance receives output until another
        /// Player is constructed.
        /// </summary>
        private static Player _current;
        /// <summary>
        /// Set by the first printed line that starts with "die: " and never cleared; it stops all
        /// frame stepping.
        /// </summary>
        private bool _over;

        static Player()
        {
            // The null-conditional means lines logged before any Player exists are dropped.
            Engine.Log += line => _current?.Print(line);
            Engine.SoundPlayed += clip => _current?.Print("sound " + clip.name);
        }

        /// <summary>
        /// Strips the "Scene" suffix and sorts the names, so the type `BatDragonGameScene` is
        /// listed as "BatDragonGame".
        /// </summary>
        public static IEnumerable<string> Games =>
            SceneTypes().Select(t => t.Name.Substring(0, t.Name.Length - "Scene".Length)).OrderBy(n => n);

        public Player(string game, int seed = 0, Action<string> echo = null)
        {
            _echo = echo;
            // The match is exact and case-sensitive against the type name with "Scene" appended.
            Type scene = SceneTypes().FirstOrDefault(t => t.Name == game + "Scene");
            if (scene == null) throw new ArgumentException("unknown game: " + game);
            Engine.Reset(seed);
            // Set before `Build` runs so that log lines from building and from the first frame are
            // captured.
            _current = this;
            Engine.BeginLoad();
            // `SceneTypes` only yields types with a public static `Build`, so invoking it with no
            // target and no arguments is valid here.
            scene.GetMethod("Build").Invoke(null, null);
            Engine.EndLoad();
            Engine.Step();
        }

        /// <summary>
        /// A type counts as a game only if it is in namespace `Play.Scenes`, its name ends in
        /// "Scene", and it has a public static `Build`.
        /// </summary>
        private static IEnumerable<Type> SceneTypes() =>
            typeof(Player).Assembly.GetTypes().Where(t => t.Namespace == "Play.Scenes" && t.Name.EndsWith("Scene")
                                                          && t.GetMethod("Build", BindingFlags.Public | BindingFlags.Static) != null);

        private void Print(string line)
        {
            // Uses `|=` so a later line cannot clear the game-over state.
            _over |= line.StartsWith("die: ");
            // The time has two decimals in invariant culture; at time 1.5 the line starts "[1.50]
            // ".
            line = "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "] " + line;
            Output.Add(line);
            _echo?.Invoke(line);
        }

        public bool Saw(string text) => Output.Any(l => l.Contains(text));

        /// <summary>Runs one command line; errors are reported, not thrown.</summary>
        public void Run(string line)
        {
            // Removing empty entries lets runs of spaces separate words; `Trim` strips the outer
            // whitespace.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            // `look`, `setkey`, `getkey` and `haskey` still work after death because they are not
            // in this list.
            if (_over && new[] { "wait", "click", "clickat", "mouse", "key" }.Contains(words[0]))
            {
                Print("game over");
                return;
            }
            try
            {
                switch (words[0])
                {
                    // A missing argument throws `IndexOutOfRangeException`, and a bad number
                    // throws `FormatException`; both are caught below.
                    case "wait": Wait(Number(words[1])); break;
                    case "look": Look(); break;
                    // The name may contain spaces, but runs of spaces inside it collapse to one.
                    case "click": ClickObject(Rest(words, 1)); break;
                    case "clickat": Click(new Vector3(Number(words[1]), Number(words[2]), 0)); break;
                    // Moves the pointer and steps one frame without pressing a button.
                    case "mouse": Engine.SetMouseWorld(new Vector3(Number(words[1]), Number(words[2]), 0)); Step(); break;
                    case "key": Key(words); break;
                    // The value is every word after the key joined by single spaces, so "setkey k"
                    // on its own stores an empty string.
                    case "setkey": AndroidSecondaryStorage.SetKey(words[1], Rest(words, 2)); Print("set " + words[1]); break;
                    case "getkey": Print(words[1] + " = " + AndroidSecondaryStorage.GetKey(words[1], Rest(words, 2))); break;
                    case "haskey": Print(words[1] + (AndroidSecondaryStorage.Exists(words[1]) ? " is set" : " is not set")); break;
                    default: Print("unknown command: " + words[0]); break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                // Only the three caught exception types become a printed "bad command"; any other
                // exception propagates to the caller.
                Print("bad command: " + line.Trim() + " (" + e.Message + ")");
            }
        }

        /// <summary>
        /// For example, (["click","Level","One"], 1) gives "Level One"; a start index past the end
        /// gives "".
        /// </summary>
        private static string Rest(string[] words, int from) => string.Join(" ", words.Skip(from));

        /// <summary>
        /// Invariant culture means "0.5" parses in any locale, while "0,5" throws
        /// `FormatException`.
        /// </summary>
        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        /// <summary>One frame, unless the game is over: the app that loads a game leaves it at its die.</summary>
        private void Step()
        {
            if (!_over) Engine.Step();
        }

        /// <summary>As Engine.Run, frame by frame, stopping at the game's die.</summary>
        private void Wait(float seconds)
        {
            // Snaps the current time to the nearest frame index, then steps until the frame time
            // reaches the target. With frames of 0.1 s, time 1.0 and "wait 0.5", the frame index
            // is 10 and the target is 1.5 minus 1e-6, so frames 10 to 14 step five times. The
            // epsilon keeps a float rounding of 1.5 from adding a sixth step. Zero or negative
            // seconds step nothing.
            double frame = Math.Round(Time.time / Engine.FrameTime), end = frame * Engine.FrameTime + seconds - 1e-6;
            while (!_over && frame++ * Engine.FrameTime < end) Engine.Step();
        }

        private void Key(string[] words)
        {
            // Parsing ignores case; an unknown key name throws `ArgumentException`, which is
            // reported as a bad command.
            KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
            // The key is held for the given seconds, or for one frame if none are given. It is
            // then released, and one more frame runs so the release is seen.
            Engine.SetKey(key, true);
            if (words.Length > 2) Wait(Number(words[2]));
            else Step();
            Engine.SetKey(key, false);
            Step();
        }

        /// <summary>The first active object whose name, or the end of whose path, matches.</summary>
        public static GameObject Find(string name) =>
            Engine.SceneObjects.FirstOrDefault(o => o.activeInHierarchy && (o.name == name || ("/" + Path(o)).EndsWith("/" + name)));

        public void ClickObject(string name)
        {
            // Takes the first match in `SceneObjects` order and skips inactive objects.
            GameObject target = Find(name);
            if (target == null)
            {
                Print("no active object named " + name);
                return;
            }
            Collider2D collider = target.GetComponent<Collider2D>();
            // Clicks at an enabled collider's bounds centre, which differs from the transform when
            // the collider has an offset.
            Click(collider != null && collider.enabled ? collider.bounds.center : target.transform.position);
        }

        public void Click(Vector3 world)
        {
            // Moving, pressing and releasing each get a frame of their own, so hover, press and
            // release land in separate updates.
            Engine.SetMouseWorld(world);
            Step();
            Engine.SetMouseButton(0, true);
            Step();
            Engine.SetMouseButton(0, false);
            Step();
        }

        /// <summary>
        /// Joins names from the root down, as in "LevelOne/LevelOneRoot/Circle1".
        /// </summary>
        public static string Path(GameObject o) =>
            o.transform.parent == null ? o.name : Path(o.transform.parent.gameObject) + "/" + o.name;

        private void Look()
        {
            Camera camera = Camera.main;
            // `orthographicSize` is half the view height; multiplying by the aspect ratio gives
            // half the width.
            float height = camera.orthographicSize, width = height * camera.aspect;
            Vector3 center = camera.transform.position;
            foreach (GameObject o in Engine.SceneObjects.Where(o => o.activeInHierarchy))
            {
                Vector3 p = o.transform.position;
                // Skips objects more than one unit outside the visible area on either axis.
                if (Mathf.Abs(p.x - center.x) > width + 1 || Mathf.Abs(p.y - center.y) > height + 1) continue;
                SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
                // Lists only objects that have a sprite renderer or a 2D collider.
                if (renderer == null && o.GetComponent<Collider2D>() == null) continue;
                string text = Path(o) + " at " + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ","
                              + p.y.ToString("0.##", CultureInfo.InvariantCulture);
                ObjectSequence sequence = o.GetComponent<ObjectSequence>();
                if (sequence != null && sequence.CurrentChild != null) text += " showing " + sequence.CurrentChild.name;
                // The colour is reported only when it differs from white.
                if (renderer != null && renderer.color != Color.white) text += " colour " + renderer.color;
                if (renderer != null && !renderer.enabled) text += " hidden";
                Print(text);
            }
        }
    }
}
