// Part of the engine stand-in: the screen and input for a person at a terminal, one command a line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Terminal
    {
        // The frames that pass after a click, typing or a drag before the next command is read, as time passes between a
        // person's inputs: a window that a click opens has started by then.
        private const int InputPause = 10;
        private const string Usage = "commands: click <path or x y z> | type <path> <text> | drag <path> <to-path or x y z> | frames <n> | screen | quit   (a path is root/child/..., quoted if it has spaces)";

        // Runs commands until "quit" or the end of the input.
        public static void Run(TextReader input, TextWriter output)
        {
            output.WriteLine(Usage);
            string line;
            while (!Application.QuitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line, output);
            }
        }

        public static void Execute(string line, TextWriter output)
        {
            line = line.Trim();
            var space = line.IndexOf(' ');
            var command = space < 0 ? line : line.Substring(0, space);
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (command)
            {
                case "":
                    break;
                case "click":
                    Click(rest, output);
                    break;
                case "type":
                    Type(rest, output);
                    break;
                case "drag":
                    Drag(rest, output);
                    break;
                case "frames":
                    PlayerLoop.RunFrames(int.TryParse(rest, out var count) ? count : 1);
                    break;
                case "screen":
                    foreach (var root in GameObject.Roots.ToList())
                    {
                        Print(root, 0, output);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    output.WriteLine(Usage);
                    break;
            }
        }

        // A click reaches the pointer handlers of the nearest object, from the one at the path up, that has any, as in Unity.
        // Where none has any, the pointer taps an object of the world through the main camera: it goes down and up over
        // it, for the game's own input to read; "click X Y Z" taps the world point so. A UI object takes the pointer, so
        // one whose handlers are off (a disabled button) taps nothing.
        private static void Click(string path, TextWriter output)
        {
            var point = WorldPoint(path);
            if (point != null && Camera.main != null)
            {
                Tap(point.Value);
                PlayerLoop.RunFrames(InputPause);
                return;
            }
            var target = Find(Unquote(path, out _), output);
            if (target == null)
            {
                return;
            }
            var data = new PointerEventData();
            var pressed = Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            pressed |= Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            if (!Send<IPointerClickHandler>(target, h => h.OnPointerClick(data)) && !pressed)
            {
                if (Camera.main == null || !OfTheWorld(target))
                {
                    output.WriteLine("nothing to click at " + path);
                }
                else
                {
                    Tap(target.transform.position);
                }
            }
            PlayerLoop.RunFrames(InputPause);
        }

        // An object of the world has no graphic or selectable on it or above it.
        private static bool OfTheWorld(GameObject target)
        {
            for (var node = target.transform; node != null; node = node.parent)
            {
                if (node.GetComponent<Graphic>() != null || node.GetComponent<Selectable>() != null)
                {
                    return false;
                }
            }
            return true;
        }

        private static void Tap(Vector3 world)
        {
            Input.Press(ScreenPoint(world));
            PlayerLoop.RunFrame();
            Input.Release();
        }

        // Three numbers, a world point; else null.
        private static Vector3? WorldPoint(string text)
        {
            var numbers = text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : (float?)null).ToList();
            return numbers.Count == 3 && numbers.All(n => n != null) ? new Vector3(numbers[0].Value, numbers[1].Value, numbers[2].Value) : (Vector3?)null;
        }

        // A drag presses on the object at the path, moves the pointer to the other object or to the world point, rests
        // there a moment, and lets go; the drag handlers get it as in Unity, and the pointer is the mouse.
        private static void Drag(string arguments, TextWriter output)
        {
            var target = Find(Unquote(arguments, out var rest), output);
            var point = WorldPoint(rest);
            var end = point != null ? null : Find(Unquote(rest, out _), output);
            if (target == null || (point == null && end == null))
            {
                return;
            }
            var to = point ?? end.transform.position;
            var data = new PointerEventData();
            Input.Press(ScreenPoint(target.transform.position));
            Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Send<IBeginDragHandler>(target, h => h.OnBeginDrag(data));
            PlayerLoop.RunFrame();
            Input.Move(ScreenPoint(to));
            PlayerLoop.RunFor(0.3f);
            Send<IDragHandler>(target, h => h.OnDrag(data));
            PlayerLoop.RunFrame();
            Input.Release();
            Send<IEndDragHandler>(target, h => h.OnEndDrag(data));
            Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            PlayerLoop.RunFrames(InputPause);
        }

        // The point of the screen that shows a world point through the main camera.
        private static Vector3 ScreenPoint(Vector3 world)
        {
            var camera = Camera.main;
            return camera == null ? world : camera.WorldToScreenPoint(world);
        }

        private static void Type(string arguments, TextWriter output)
        {
            var path = Unquote(arguments, out var text);
            var target = Find(path, output);
            if (target == null)
            {
                return;
            }
            var field = target.GetComponent<InputField>();
            if (field == null)
            {
                output.WriteLine("no input field at " + path);
                return;
            }
            field.text = text;
            field.onEndEdit.Invoke(field.text);
            PlayerLoop.RunFrames(InputPause);
        }

        private static bool Send<T>(GameObject target, Action<T> call)
        {
            for (var node = target.transform; node != null; node = node.parent)
            {
                var handlers = node.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
                if (handlers.Count > 0)
                {
                    foreach (var handler in handlers)
                    {
                        // As in the player, an exception in a handler is logged and the game goes on.
                        try
                        {
                            call(handler);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        // Splits off the path, which may be quoted; the rest is what follows it.
        private static string Unquote(string arguments, out string rest)
        {
            int end;
            string path;
            if (arguments.StartsWith("\""))
            {
                end = arguments.IndexOf('"', 1);
                end = end < 0 ? arguments.Length : end;
                path = arguments.Substring(1, end - 1);
                end = Math.Min(end + 1, arguments.Length);
            }
            else
            {
                end = arguments.IndexOf(' ');
                end = end < 0 ? arguments.Length : end;
                path = arguments.Substring(0, end);
            }
            rest = arguments.Substring(end).Trim();
            return path.Trim('/');
        }

        private static GameObject Find(string path, TextWriter output)
        {
            var names = path.Split('/');
            var found = GameObject.Roots.ToList().Select(r => Find(r.transform, names, 0)).FirstOrDefault(g => g != null);
            if (found == null)
            {
                output.WriteLine("no active object at " + path);
            }
            return found;
        }

        private static GameObject Find(Transform node, string[] names, int depth)
        {
            if (node.name != names[depth] || !node.gameObject.activeInHierarchy)
            {
                return null;
            }
            if (depth == names.Length - 1)
            {
                return node.gameObject;
            }
            return node.Children.Select(c => Find(c, names, depth + 1)).FirstOrDefault(g => g != null);
        }

        private static void Print(GameObject go, int depth, TextWriter output)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            var line = new string(' ', depth * 2) + go.name;
            foreach (var component in go.Components)
            {
                switch (component)
                {
                    case Text text:
                        line += " \"" + text.text + "\"";
                        break;
                    case InputField field:
                        line += " [input \"" + field.text + "\"]";
                        break;
                    case Toggle toggle:
                        line += toggle.isOn ? " [toggle on]" : " [toggle off]";
                        break;
                    case Button _:
                        line += " [button]";
                        break;
                    case Slider slider:
                        line += " [slider " + slider.value.ToString(CultureInfo.InvariantCulture) + "]";
                        break;
                }
            }
            output.WriteLine(line);
            foreach (var child in go.transform.Children.ToList())
            {
                Print(child.gameObject, depth + 1, output);
            }
        }
    }
}
