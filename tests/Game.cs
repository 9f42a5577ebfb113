using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text;

namespace status10.Tests
{
    /// <summary>
    /// Runs main.Main with commands on standard input, the way `dotnet run --project src` does, and
    /// returns what the stand-in printed. Each run loads the game into a load context of its own, so
    /// its static state starts fresh, and works in a fresh copy of the build output's sound/ and
    /// graph/ folders. A command line "call Name" runs Scenes.Name inside that context, at that
    /// point of the game, instead of being read by the stand-in.
    /// </summary>
    static class Game
    {
        public static string Dir;

        // The game's tables and texts are Shift_JIS, as main.Main registers it.
        [ModuleInitializer]
        internal static void Setup()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static string Run(string commands, string dir = null)
        {
            if (dir == null && Dir != null) Directory.Delete(Dir, true);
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
                tests.GetType(typeof(Game).FullName).GetMethod(nameof(Start)).Invoke(null, new object[] { commands });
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
        public static void Start(string commands)
        {
            Console.SetIn(new Commands(commands));
            typeof(main).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        class Commands : StringReader
        {
            public Commands(string commands) : base(commands) { }
            public override string ReadLine()
            {
                string line = base.ReadLine();
                if (line == null || !line.StartsWith("call ")) return line;
                typeof(Scenes).GetMethod(line.Substring(5)).Invoke(null, null);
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
    /// What a "call Name" command line runs, inside the game's load context: set-ups, and checks
    /// that print what the screen does not show.
    /// </summary>
    static partial class Scenes
    {
    }
}
