using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using GameDataClass;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace GameStateManagement.Tests
{
    /// <summary>
    /// Runs the game in its own loop, as Program.Main does, and steps a test script once per
    /// update after the ScreenManager's. The script yields how many updates to wait.
    /// </summary>
    sealed class Session : GameComponent
    {
        public readonly ScreenManager Manager;
        public bool ScriptEnded;
        /// <summary>
        /// How far the script got, for the test to read once the game has exited.
        /// </summary>
        public string Stage;
        IEnumerator<int> steps;
        int wait;
        int updates;

        Session(Game game) : base(game)
        {
            Manager = game.Components.OfType<ScreenManager>().Single();
        }

        /// <summary>
        /// Starts the game as a new process would, with its save device under storageRoot, and
        /// runs it until it exits.
        /// </summary>
        public static Session Run(string storageRoot, Func<Session, IEnumerable<int>> script)
        {
            Global.theStorageDevice = null;
            Global.soundsOn = true;
            Global.showTutorial = true;
            Guide.IsTrialMode = true;
            Environment.SetEnvironmentVariable("STORAGE_ROOT", storageRoot);
            GameStateManagementGame game = new GameStateManagementGame();
            try
            {
                Session session = new Session(game);
                session.steps = script(session).GetEnumerator();
                game.Components.Add(session);
                game.Run();
                return session;
            }
            finally
            {
                // The program runs one game a process; MonoGame cannot run another after it.
                // Disposing a game closes the audio device for good, so it is left open for the
                // next game, and the disposed game's GL context stays queued for deletion after
                // SDL has quit, which crashes the next game, so it is dropped.
                FieldInfo audio = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
                audio.SetValue(null, Enum.Parse(audio.FieldType, "NotInitialized"));
                game.Dispose();
                ((IList)typeof(GraphicsDevice).GetField("_disposeContexts", BindingFlags.NonPublic | BindingFlags.Static)
                    .GetValue(null)).Clear();
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (++updates > 2400)
                throw new TimeoutException("the script waited too long");
            if (wait > 0)
                wait--;
            else if (steps.MoveNext())
                wait = steps.Current;
            else
            {
                ScriptEnded = true;
                Game.Exit();
            }
        }

        public GameScreen[] Screens
        {
            get { return Manager.GetScreens(); }
        }

        public GameScreen Top
        {
            get { return Screens.Last(); }
        }

        public bool TopIs<T>()
        {
            return Top is T && Top.ScreenState == ScreenState.Active;
        }

        /// <summary>
        /// A new key press by one player, handed to the topmost screen.
        /// </summary>
        public void Press(Keys key, PlayerIndex player = PlayerIndex.One)
        {
            InputState input = new InputState();
            input.CurrentKeyboardStates[(int)player] = new KeyboardState(key);
            Top.HandleInput(input);
        }

        public void Pad(GamePadState pad, PlayerIndex player = PlayerIndex.One)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)player] = pad;
            Top.HandleInput(input);
        }

        /// <summary>
        /// A button pressed and released.
        /// </summary>
        public void Tap(Buttons button, PlayerIndex player = PlayerIndex.One)
        {
            Pad(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button), player);
            Pad(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, new Buttons[0]), player);
        }

        /// <summary>
        /// Waits for the screen to be up, then starts and waits for the main menu.
        /// </summary>
        public IEnumerable<int> ToMainMenu(PlayerIndex player = PlayerIndex.One)
        {
            while (!TopIs<PressStartScreen>())
                yield return 1;
            Press(Keys.Enter, player);
            while (!TopIs<MainMenuScreen>())
                yield return 1;
        }

        /// <summary>
        /// Picks issue N on the main menu and waits for its first page, closing the tutorial
        /// where the trial shows it.
        /// </summary>
        public IEnumerable<int> OpenIssue(int issue, PlayerIndex player = PlayerIndex.One)
        {
            for (int i = 1; i < issue; i++)
                Press(Keys.Down, player);
            Press(Keys.Enter, player);
            while (!Screens.Any(s => s is GameplayScreen))
                yield return 1;
            yield return 1;
            if (Top is TutorialMenuScreen)
            {
                Press(Keys.Enter, player);
                while (!(Top is GameplayScreen))
                    yield return 1;
            }
        }

        /// <summary>
        /// Pause, Quit Game, confirm, and wait for the main menu over the backdrop.
        /// </summary>
        public IEnumerable<int> QuitToMainMenu()
        {
            Press(Keys.Escape);
            while (!TopIs<PauseMenuScreen>())
                yield return 1;
            Press(Keys.Down);
            Press(Keys.Down);
            Press(Keys.Enter);
            while (!TopIs<MessageBoxScreen>())
                yield return 1;
            Press(Keys.Enter);
            while (!TopIs<MainMenuScreen>())
                yield return 1;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// What the run wrote to the console, where the stand-ins tell of message boxes and the
        /// marketplace.
        /// </summary>
        public static string Captured(Action run)
        {
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try { run(); }
            finally { Console.SetOut(console); }
            return captured.ToString();
        }

        public static string SaveFile(string storageRoot)
        {
            return Path.Combine(storageRoot, "StorageDemo", Global.saveFileName);
        }

        public static SaveGameData ReadSave(string storageRoot)
        {
            using (Stream stream = File.OpenRead(SaveFile(storageRoot)))
                return (SaveGameData)new XmlSerializer(typeof(SaveGameData)).Deserialize(stream);
        }

        public static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "reader-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
