// The player's input, one typed line at a time: tap Type.Method [args] (a finger on a button,
// slider or field: calls that method on the active component of that class; Type#2 is the third
// one; tap Type.Field presses the button that field holds), set Type.Field value (the inspector:
// sets the field within its [Range] and runs its [OnValueChanged] method), press Button [x y] (a
// virtual input button such as Fire1, the pointer moved to x y), wait S (let S seconds of game time
// run), screen (print what is on screen), load Scene (open a scene as in the editor and let it
// start), quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameHost
{
    public static class Commands
    {
        /// <summary>Runs one command; false when the player quits.</summary>
        public static bool Run(string line)
        {
            var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            if (words.Count == 0)
            {
                return true;
            }

            try
            {
                switch (words[0])
                {
                    case "tap":
                        Tap(words[1], words.Skip(2).ToArray());
                        Engine.Frame();
                        break;
                    case "set":
                        Set(words[1], words[2]);
                        Engine.Frame();
                        break;
                    case "press":
                        Press(words[1], words.Skip(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
                        break;
                    case "wait":
                        Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                        break;
                    case "screen":
                        Console.Write(UnityEngine.UI.ScreenDump.Render());
                        break;
                    case "load":
                        SceneManager.LoadScene(words[1]);
                        Engine.Frame(); // loads it
                        Engine.Frame(); // starts it
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine($"Unknown command '{words[0]}'");
                        break;
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                Console.WriteLine($"Command failed: {(e as TargetInvocationException)?.InnerException ?? e}");
            }

            return true;
        }

        public static object Tap(string target, params string[] args)
        {
            var component = Find(target, out var member);
            // A field that holds a button: a finger on that button (every listener of its onClick).
            if (!Methods(component.GetType(), member).Any() && Wire.Field(component.GetType(), member).GetValue(component) is UnityEngine.UI.Button button)
            {
                (component, member) = (button, nameof(button.OnPointerClick));
            }

            var method = Methods(component.GetType(), member).FirstOrDefault(m => m.GetParameters().Length >= args.Length)
                         ?? throw new MissingMethodException(component.GetType().Name, member);
            var parameters = method.GetParameters();
            var values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.IsOptional ? p.DefaultValue : Blank(p.ParameterType)).ToArray();
            return method.Invoke(component, values);
        }

        /// <summary>Sets a field as the inspector would (within its [Range]), then runs the method its [OnValueChanged] names.</summary>
        public static void Set(string target, string value)
        {
            var component = Find(target, out var member);
            var field = Wire.Field(component.GetType(), member);
            var converted = Convert(value, field.FieldType);
            if (field.GetCustomAttribute<RangeAttribute>() is RangeAttribute range)
            {
                converted = System.Convert.ChangeType(Math.Clamp(System.Convert.ToSingle(converted), range.min, range.max), field.FieldType);
            }

            field.SetValue(component, converted);
            var changed = field.GetCustomAttribute<Sirenix.OdinInspector.OnValueChangedAttribute>();
            if (changed != null)
            {
                Methods(component.GetType(), changed.Action).First(m => m.GetParameters().Length == 0).Invoke(component, null);
            }
        }

        /// <summary>Holds a virtual input button down for one frame, the pointer at the given pixels if any.</summary>
        public static void Press(string button, params float[] pointer)
        {
            if (pointer.Length == 2)
            {
                Input.mousePosition = new Vector3(pointer[0], pointer[1], 0f);
            }

            Input.SetButton(button, true);
            Engine.Frame();
            Input.SetButton(button, false);
        }

        private static Component Find(string target, out string member)
        {
            var match = Regex.Match(target, @"^([\w.]+?)(?:#(\d+))?\.(\w+)$");
            if (!match.Success)
            {
                throw new ArgumentException($"expected Type.Member or Type#n.Member, not '{target}'");
            }

            member = match.Groups[3].Value;
            return Find(match.Groups[1].Value, match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0);
        }

        private static Component Find(string typeName, int index)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies()
                           .SelectMany(a => a.GetTypes())
                           .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.Name == typeName || t.FullName == typeName))
                       ?? throw new ArgumentException($"No component class '{typeName}'");
            var found = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => !(c is Behaviour b) || b.enabled).ToList();
            if (index >= found.Count)
            {
                throw new ArgumentException($"No active {typeName} #{index} (there are {found.Count})");
            }

            return found[index];
        }

        private static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name))
                {
                    yield return m;
                }
            }
        }

        private static object Convert(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(bool) || type.IsPrimitive)
            {
                return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }

            return Blank(type);
        }

        // A blank argument of the asked type: what a pointer event handler receives from a tap.
        private static object Blank(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }

            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            return constructor?.Invoke(new object[constructor.GetParameters().Length]);
        }
    }
}
