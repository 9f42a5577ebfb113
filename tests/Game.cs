using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace status10.Tests
{
    /// <summary>
    /// Runs main.Main with commands on standard input, the way `dotnet run --project src` does, and
    /// returns what the stand-in printed. Each run loads the game into a load context of its own, so
    /// its static state starts fresh, and works in a fresh copy of the build output's sound/ and
    /// graph/ folders. A command line "setup" runs the named method of this assembly inside that
    /// context instead of being read by the game.
    /// </summary>
    static class Game
    {
        public static string Dir;

        public static string Run(string commands, string setup = null, string dir = null)
        {
            Dir = dir ?? Path.Combine(Path.GetTempPath(), "status10-" + Guid.NewGuid().ToString("N"));
            foreach (string folder in new[] { "graph", "sound" })
            {
                Directory.CreateDirectory(Path.Combine(Dir, folder));
                foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, folder)))
                    if (!File.Exists(Path.Combine(Dir, folder, Path.GetFileName(f))))
                        File.Copy(f, Path.Combine(Dir, folder, Path.GetFileName(f)));
            }
            var context = new GameContext();
            Assembly tests = context.LoadFromAssemblyPath(typeof(Game).Assembly.Location);
            var output = new StringWriter();
            string olddir = Environment.CurrentDirectory;
            TextReader oldin = Console.In;
            TextWriter oldout = Console.Out;
            try
            {
                Directory.SetCurrentDirectory(Dir);
                Console.SetOut(output);
                tests.GetType(typeof(Game).FullName).GetMethod(nameof(Start)).Invoke(null, new object[] { commands, setup });
            }
            finally
            {
                Console.SetIn(oldin);
                Console.SetOut(oldout);
                Directory.SetCurrentDirectory(olddir);
            }
            return output.ToString();
        }

        // Runs inside the game's load context.
        public static void Start(string commands, string setup)
        {
            Console.SetIn(new Commands(commands, setup));
            typeof(main).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        class Commands : StringReader
        {
            string setup;
            public Commands(string commands, string setup) : base(commands) { this.setup = setup; }
            public override string ReadLine()
            {
                string line = base.ReadLine();
                if (line != "setup") return line;
                typeof(Scenes).GetMethod(setup).Invoke(null, null);
                return ReadLine();
            }
        }

        class GameContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                if (name.Name == "status10" || name.Name == "DxLibDLL" || name.Name == typeof(Game).Assembly.GetName().Name)
                    return LoadFromAssemblyPath(file);
                return null;
            }
        }
    }

    /// <summary>
    /// The set-ups that a "setup" command line runs, each inside the game's load context.
    /// </summary>
    static partial class Scenes
    {
    }
}
