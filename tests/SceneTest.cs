using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DRARITEC.MoveObject;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A test plays the scene of the player with its own steps, typing the player's commands.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        private readonly StringWriter _output = new StringWriter();
        private string _steps;
        protected Game Game;

        static SceneTest()
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "cubes-tests-prefs.json"));
        }

        protected SceneTest()
        {
            Console.SetOut(_output);
            PlayerPrefs.DeleteAll();
            Store.Clear();
            foreach (var field in DragEvents)
                field.SetValue(null, null);
        }

        private static FieldInfo[] DragEvents => typeof(BaseDragObject).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray();

        /// <summary>
        /// The types whose handlers BaseDragObject's static events still call.
        /// </summary>
        protected static string[] Listeners() => DragEvents.Select(f => (Delegate)f.GetValue(null)).Where(d => d != null)
            .SelectMany(d => d.GetInvocationList()).Select(d => d.Method.DeclaringType.Name).ToArray();

        /// <summary>
        /// Starts the scene on these steps, each a JSON object.
        /// </summary>
        protected Game Play(params string[] steps)
        {
            _steps ??= Path.GetTempFileName();
            File.WriteAllText(_steps, "{Steps:[" + string.Join(",", steps) + "]}");
            return Restart();
        }

        protected Game Restart()
        {
            Game = Game.Build(_steps);
            Game.Start();
            return Game;
        }

        protected void Do(params string[] commands)
        {
            foreach (var command in commands)
                Game.Execute(command);
        }

        protected string Log => _output.ToString();

        /// <summary>
        /// The log since the last call to Clear.
        /// </summary>
        protected void Clear() => _output.GetStringBuilder().Clear();

        protected string Screen()
        {
            return Game.Describe();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            if (_steps != null)
                File.Delete(_steps);
        }
    }
}
