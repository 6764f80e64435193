/*
 * Turns typed lines into actions on the running game and prints what the scene holds. Run splits a
 * line into words and dispatches on the first one. For tap, Tap finds a component by type name and
 * position in the depth-first order Live gives. It then calls a method, or sets a property, by
 * reflection, with Convert turning each word into a parameter value. For show, the scene tree is
 * printed through ShowTree and Details, plus a text grid of the play board. A command that throws
 * prints its error and still returns true, so the input loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The player's taps, keys and waits, typed one a line.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Printed for any first word that matches no case, so it lists every command Run accepts.
        /// </summary>
        const string Usage = "commands: tap Component[#N].Method [arguments], key Escape, wait SECONDS, play LEVEL, focus on|off, show, quit";

        /// <summary>
        /// Runs one command line; false when it is quit.
        /// </summary>
        public static bool Run(string line)
        {
            // Only spaces separate words and empty entries are dropped, so "tap  Home.Play" with
            // two spaces still gives two words; a blank line gives none and returns true without
            // output.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            // A missing word, such as "wait" alone, makes words[1] throw IndexOutOfRangeException;
            // the catch below turns that into an error line instead of ending the loop.
            try
            {
                switch (words[0])
                {
                    case "tap":
                        // Everything after the target is passed as argument text, for example "tap
                        // GameController.Foo 3,4 true" gives Tap("GameController.Foo", "3",
                        // "4"...) split by spaces, so one argument may not contain a space.
                        Tap(words[1], words.Skip(2).ToArray());
                        Engine.Frame();
                        break;
                    case "key":
                        // The key name must match a KeyCode member exactly, since this Enum.Parse
                        // overload is case-sensitive.
                        Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        Engine.Frame();
                        break;
                    case "wait":
                        // The seconds are read with the invariant culture, so "0.5" means half a
                        // second whatever the machine's culture is.
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "play":
                        // A level button of the map.
                        PLayerInfo.MapPlayer.Level = int.Parse(words[1]);
                        Application.LoadLevel(Valuables.SCENE_PLAY);
                        Engine.Frame();
                        break;
                    case "focus":
                        // Any word other than "on" switches focus off.
                        Engine.Focus(words[1] == "on");
                        break;
                    case "show":
                        Show();
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine(Usage);
                        break;
                }
            }
            catch (Exception e)
            {
                // Tap reaches the game through MethodInfo.Invoke, which wraps an exception thrown
                // inside the method in a TargetInvocationException; printing the inner message
                // shows the real cause.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
            return true;
        }

        /// <summary>
        /// Calls Method on the N-th active component of the type (the first by default), as a
        /// button wired to it would; a writable property takes its one argument. Arguments are
        /// numbers, true/false, enum names, x,y[,z] vectors, or x,y for the jewel in that cell.
        /// </summary>
        public static object Tap(string target, params string[] args)
        {
            // "Home#2.Play" splits into parts "Home#2" and "Play"; with no dot, parts[1] later
            // throws and Run reports it.
            string[] parts = target.Split('.');
            string[] typeAndIndex = parts[0].Split('#');
            // The index is 1-based and defaults to 1; "#0" makes ElementAtOrDefault(-1) return
            // null and ends in the "no active" error.
            int index = typeAndIndex.Length > 1 ? int.Parse(typeAndIndex[1]) : 1;
            // Types are searched in the game's assembly, then in the engine's, by simple name
            // only, and the first type that is a Component wins.
            Type type = typeof(Home).Assembly.GetTypes().Concat(typeof(GameObject).Assembly.GetTypes())
                .FirstOrDefault(t => t.Name == typeAndIndex[0] && typeof(Component).IsAssignableFrom(t));
            if (type == null)
                throw new ArgumentException("no component type " + typeAndIndex[0]);
            // Only active objects count, in parent-before-child order, so "Jewel#3" is the third
            // active object carrying a Jewel in that walk.
            Component component = Live().Select(t => t.gameObject.GetComponent(type)).Where(c => c != null).ElementAtOrDefault(index - 1);
            if (component == null)
                throw new ArgumentException("no active " + parts[0]);
            // Overloads are tried in the order GetMethods returns them, and the first one whose
            // parameters fit the argument count is invoked.
            foreach (MethodInfo method in type.GetMethods().Where(m => m.Name == parts[1]))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // An overload fits when it has at least as many parameters as arguments and every
                // parameter past the given ones is optional; Foo(int a, bool b = false) fits one
                // or two arguments but not zero.
                if (args.Length > parameters.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional))
                    continue;
                // With "tap X.Foo 3" and Foo(int a, bool b = false), values becomes [3, false]:
                // given words are converted, missing ones take their declared defaults.
                object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                object result = method.Invoke(component, values);
                if (result != null)
                    Console.WriteLine("-> " + result);
                return result;
            }
            // The property is reached only when no method of that name fits, which lets a command
            // set a field-like value by name.
            PropertyInfo property = type.GetProperty(parts[1]);
            if (property == null || !property.CanWrite || args.Length != 1)
                throw new ArgumentException(type.Name + " has no method " + parts[1] + " taking " + args.Length + " arguments");
            property.SetValue(component, Convert(args[0], property.PropertyType));
            return null;
        }

        /// <summary>
        /// Called by its short name inside this class, so it hides System.Convert, which is why the
        /// fallback line spells that one out in full.
        /// </summary>
        static object Convert(string text, Type type)
        {
            // Enum names are matched ignoring case, so "play" and "PLAY" both parse.
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type != typeof(Jewel) && type != typeof(Vector2) && type != typeof(Vector3))
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            float[] numbers = text.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
            // "3,4" picks Jewels[3, 4]; fractional parts are cut off by the int casts, so "3.9,4"
            // picks the same jewel.
            if (type == typeof(Jewel))
                return GribManager.manager.Jewels[(int)numbers[0], (int)numbers[1]];
            // A missing z is 0, so "1,2" gives (1, 2, 0), which becomes Vector2 (1, 2) when the
            // parameter asks for one.
            var v = new Vector3(numbers[0], numbers[1], numbers.Length > 2 ? numbers[2] : 0);
            return type == typeof(Vector3) ? (object)v : (Vector2)v;
        }

        /// <summary>
        /// The active objects of the scene, parents before children.
        /// </summary>
        public static IEnumerable<Transform> Live()
        {
            var list = Engine.Roots.Where(go => go.activeInHierarchy).Select(go => go.transform).ToList();
            // Each object's active children are inserted right after it, and the loop then steps
            // onto the first of them, so the list ends in depth-first preorder. For roots A, B
            // where A has A1, A2, the list grows to A, A1, A2, B, then A1's children go right
            // after A1.
            for (int i = 0; i < list.Count; i++)
                list.InsertRange(i + 1, list[i].Cast<Transform>().Where(t => t.gameObject.activeInHierarchy));
            return list;
        }

        static void Show()
        {
            // The scene name comes from the entry at the loaded index in Engine.Scenes, so it
            // relies on the list that Scenes.Register fills in index order.
            Console.WriteLine("scene " + Engine.Scenes[Engine.LoadedLevel].Key + State());
            foreach (GameObject root in Engine.Roots)
                ShowTree(root.transform, "  ");
            // Index 3 is the play scene as registered, and the board is only drawn once its jewel
            // grid exists.
            if (Engine.LoadedLevel == 3 && GribManager.manager.Jewels != null)
                ShowBoard();
        }

        static string State()
        {
            switch (Engine.LoadedLevel)
            {
                case 1: return ", Home.State " + Home.home.State;
                // First throws when no active VGAdsController exists; Run's catch then prints that
                // error in place of the scene listing.
                case 2: return ", VGAdsController.State " + Live().Select(t => t.gameObject.GetComponent<VGAdsController>()).First(c => c != null).State;
                case 3: return ", gameState " + GameController.action.gameState + ", score " + GameController.action.Score;
                default: return "";
            }
        }

        static void ShowTree(Transform t, string indent)
        {
            GameObject go = t.gameObject;
            // Skipping a node also skips its whole subtree. Jewels, cells and border pieces are
            // left out because ShowBoard draws the grid more compactly.
            if (!go.activeInHierarchy || go.GetComponent<Jewel>() != null || go.GetComponent<Cell>() != null || go.name.StartsWith("Border"))
                return;
            Console.WriteLine(indent + go.name + Details(go));
            foreach (Transform child in t)
                ShowTree(child, indent + "  ");
        }

        /// <summary>
        /// Collects short notes for one object and returns them as a bracketed suffix, such as a
        /// Text "Play" on a disabled Button giving "  [\"Play\", disabled]"; with nothing to note
        /// it returns an empty string so the line ends at the name.
        /// </summary>
        static string Details(GameObject go)
        {
            var parts = new List<string>();
            Text text = go.GetComponent<Text>();
            TextMesh mesh = go.GetComponent<TextMesh>();
            Image image = go.GetComponent<Image>();
            SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
            Animator animator = go.GetComponent<Animator>();
            Animation animation = go.GetComponent<Animation>();
            AudioSource audio = go.GetComponent<AudioSource>();
            Button button = go.GetComponent<Button>();
            Toggle toggle = go.GetComponent<Toggle>();
            if (text != null && !string.IsNullOrEmpty(text.text))
                parts.Add("\"" + text.text + "\"");
            if (mesh != null && !string.IsNullOrEmpty(mesh.text))
                parts.Add("\"" + mesh.text + "\"");
            if (image != null && image.sprite != null)
                parts.Add("sprite " + Name(image.sprite));
            // Only a partly filled image is noted, so a bar at 0.5 shows "fill 0.500" and a full
            // one shows nothing.
            if (image != null && image.fillAmount < 1)
                parts.Add("fill " + image.fillAmount.ToString("0.000"));
            if (renderer != null && renderer.sprite != null)
                parts.Add("sprite " + Name(renderer.sprite));
            // Only the latest entry of each played list is shown.
            if (animator != null && animator.played.Count > 0)
                parts.Add("animator " + animator.played.Last());
            if (animation != null && animation.played.Count > 0)
                parts.Add("animation " + animation.played.Last());
            if (audio != null)
                parts.Add((audio.mute ? "muted" : "sound on") + (audio.played.Count > 0 ? ", played " + audio.played.Last() : ""));
            if (button != null && !button.interactable)
                parts.Add("disabled");
            if (toggle != null)
                parts.Add(toggle.isOn ? "on" : "off");
            return parts.Count == 0 ? "" : "  [" + string.Join(", ", parts) + "]";
        }

        static string Name(Sprite sprite)
        {
            // A sprite without a name is described by its texture size, as width x height.
            return string.IsNullOrEmpty(sprite.name) ? sprite.texture.width + "x" + sprite.texture.height : sprite.name;
        }

        static void ShowBoard()
        {
            GribManager grib = GribManager.manager;
            Console.WriteLine("  board, top row first (b bird, * power, V virus, # no cell, . empty):");
            // y runs from the highest row down to 0, so the top row prints first as the legend
            // says.
            for (int y = grib.mapSizeY - 1; y >= 0; y--)
            {
                var row = new StringBuilder("   ");
                for (int x = 0; x < grib.mapSizeX; x++)
                {
                    Jewel jewel = grib.Jewels[x, y];
                    // Cells are read as a flat array with 8 per row, matching the 8-column layout
                    // Scenes.BuildPlay gives them. The checks run in order: a disabled cell wins
                    // over any jewel, then empty or destroyed, then the virus, then a normal
                    // jewel.
                    if (!grib.Cells[x + y * 8].isActiveAndEnabled)
                        row.Append(" # ");
                    else if (jewel == null || jewel.isDestroy)
                        row.Append(" . ");
                    else if (jewel == GameController.action.Virus)
                        row.Append(" V ");
                    else
                        row.Append(" " + jewel.JewelType + (jewel.birdType > 0 ? "b" : jewel.JewelPower != Valuables.JewelPower.NOMAL ? "*" : " "));
                }
                Console.WriteLine(row);
            }
        }
    }
}
