/*
 * Each xUnit fact hands an iterator script to Session.Run with a fresh storage root. The script
 * drives keys and pad buttons, yields counts to let the game run between steps, and checks which
 * screen is on top. Together the scripts follow the path from the press-start screen through the
 * menus into an issue and back, along with the exit question, pausing and the trial tutorial.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    public class MenuTests
    {
        [Fact]
        public void StartShowsTheBackdropAndPressStartWithTheirContent()
        {
            Session.Run(Session.TempFolder(), Start);
        }

        static IEnumerable<int> Start(Session s)
        {
            yield return 40;
            // After the wait both startup screens must have finished fading in, in stack order
            // backdrop then press-start.
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(PressStartScreen) },
                         s.Screens.Select(screen => screen.GetType()));
            Assert.All(s.Screens, screen => Assert.Equal(ScreenState.Active, screen.ScreenState));
            Assert.Equal(new Point(1280, 720), s.Game.GraphicsDevice.Viewport.Bounds.Size);
            Assert.NotNull(s.Manager.GetTexture(ScreenManager.images.SOUNDOFF));
            Assert.Null(s.Manager.GetAlphaTexture(ScreenManager.images.BACKA));
        }

        [Fact]
        public void PressStartPicksTheDeviceAndOpensTheMainMenuForThatPlayer()
        {
            Session.Run(Session.TempFolder(), PressStart);
        }

        static IEnumerable<int> PressStart(Session s)
        {
            foreach (int wait in s.ToMainMenu(PlayerIndex.Two))
                yield return wait;
            Assert.Equal(PlayerIndex.Two, s.Top.ControllingPlayer);
            // The storage root was created, so the device reports connected; IsConnected checks
            // that its folder exists.
            Assert.True(Global.theStorageDevice.IsConnected);
        }

        [Fact]
        public void WithNoDeviceTheSaveDeviceBoxTellsAndOkGoesOnToTheMainMenu()
        {
            string file = Path.Combine(Session.TempFolder(), "file");
            File.WriteAllText(file, "");
            // The root sits under a regular file, so creating it throws IOException and the
            // selector returns no device; the message box then writes its title and text to the
            // console, where the capture finds them.
            string said = Session.Captured(() => Session.Run(Path.Combine(file, "storage"), NoDevice));
            Assert.Contains("Save Device", said);
        }

        static IEnumerable<int> NoDevice(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            // The box answers itself at once, and the game reaches the main menu with no device
            // kept.
            Assert.Null(Global.theStorageDevice);
        }

        [Fact]
        public void MainMenuMovesTheSelectionWithWrapAndRunsTheSelectedEntry()
        {
            Session.Run(Session.TempFolder(), MainMenu);
        }

        static IEnumerable<int> MainMenu(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            // Up from the first entry wraps to Exit, the one above it is Options.
            s.Press(Keys.Up);
            s.Press(Keys.Up);
            s.Press(Keys.Enter);
            Assert.IsType<OptionsMenuScreen>(s.Top);
            s.Press(Keys.Escape);
            while (!s.TopIs<MainMenuScreen>())
                yield return 1;
            // The uncovered menu still has Options selected; three downs pass Exit, wrap to the
            // first entry and stop on the second, which opens issue 2.
            s.Press(Keys.Down);
            s.Press(Keys.Down);
            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            // LoadingScreen.Load tells every screen to exit and adds the loading screen straight
            // away, so it is on top before the gameplay screen, which comes only once the loading
            // screen has been drawn alone.
            Assert.IsType<LoadingScreen>(s.Top);
            while (!s.Screens.Any(screen => screen is GameplayScreen))
                yield return 1;
            Assert.Equal(2, Session.Field<int>(s.Screens.Single(screen => screen is GameplayScreen), "issue"));
        }

        [Fact]
        public void ExitAsksOnPressStartAndMainMenuCancelStaysAcceptQuits()
        {
            Session s = Session.Run(Session.TempFolder(), Exit);
            // The stage was set just before the accepting Enter, and the script never reached its
            // end, so the game quit inside the last wait.
            Assert.Equal("accepted", s.Stage);
            Assert.False(s.ScriptEnded);
        }

        static IEnumerable<int> Exit(Session s)
        {
            while (!s.TopIs<PressStartScreen>())
                yield return 1;
            // Cancel on the press-start screen asks before quitting; a second Escape answers no.
            s.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(s.Top);
            s.Press(Keys.Escape);
            while (!s.TopIs<PressStartScreen>())
                yield return 1;
            s.Press(Keys.Enter);
            while (!s.TopIs<MainMenuScreen>())
                yield return 1;
            // Up from the first entry wraps to Exit, which asks too.
            s.Press(Keys.Up);
            s.Press(Keys.Enter);
            Assert.IsType<MessageBoxScreen>(s.Top);
            s.Press(Keys.Escape);
            while (!s.TopIs<MainMenuScreen>())
                yield return 1;
            // Cancel on the main menu opens the same question.
            s.Press(Keys.Escape);
            Assert.IsType<MessageBoxScreen>(s.Top);
            s.Stage = "accepted";
            s.Press(Keys.Enter);
            yield return 120;
        }

        [Fact]
        public void PauseResumesOpensTheTutorialAndQuitsToTheMainMenuSavingThePosition()
        {
            string root = Session.TempFolder();
            Session.Run(root, Pause);
            // Quitting to the main menu writes the save file under the session's root.
            Assert.True(File.Exists(Session.SaveFile(root)));
        }

        static IEnumerable<int> Pause(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            s.Press(Keys.Escape);
            while (!s.TopIs<PauseMenuScreen>())
                yield return 1;
            s.Press(Keys.Enter);
            while (!(s.Top is GameplayScreen))
                yield return 1;

            // The pad was plugged in and is gone now.
            InputState unplugged = new InputState();
            // A fresh InputState holds default pad states, which read as not connected, so pad 0
            // looks unplugged and the gameplay screen pauses within this call.
            unplugged.GamePadWasConnected[0] = true;
            s.Top.HandleInput(unplugged);
            Assert.IsType<PauseMenuScreen>(s.Top);
            while (!s.TopIs<PauseMenuScreen>())
                yield return 1;
            // The second pause entry opens the tutorial; Escape closes it, and a second Escape
            // leaves the pause menu.
            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            Assert.IsType<TutorialMenuScreen>(s.Top);
            s.Press(Keys.Escape);
            while (!s.TopIs<PauseMenuScreen>())
                yield return 1;
            s.Press(Keys.Escape);
            while (!(s.Top is GameplayScreen))
                yield return 1;

            foreach (int wait in s.QuitToMainMenu())
                yield return wait;
            Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) },
                         s.Screens.Select(screen => screen.GetType()));
        }

        [Fact]
        public void OptionsOpenLegalTutorialAndRewardsToggleTheSoundAndGoBack()
        {
            Session.Run(Session.TempFolder(), Options);
        }

        static IEnumerable<int> ToOptions(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            s.Press(Keys.Up);
            s.Press(Keys.Up);
            s.Press(Keys.Enter);
            while (!s.TopIs<OptionsMenuScreen>())
                yield return 1;
        }

        static IEnumerable<int> Options(Session s)
        {
            foreach (int wait in ToOptions(s))
                yield return wait;
            GameScreen options = s.Top;

            // The first options entry opens the legal screen, which closes on a new pad A press.
            s.Press(Keys.Enter);
            Assert.IsType<LegalMenuScreen>(s.Top);
            s.Tap(Buttons.A);
            while (!s.TopIs<OptionsMenuScreen>())
                yield return 1;

            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            Assert.IsType<TutorialMenuScreen>(s.Top);
            // Select closes the tutorial just as cancel does.
            s.Press(Keys.Enter);
            while (!s.TopIs<OptionsMenuScreen>())
                yield return 1;

            MenuEntry sound = Session.Field<MenuEntry>(options, "soundMenuEntry");
            // Each select toggles both the sound flag and the entry's image, so two presses leave
            // sound on as it began.
            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            Assert.False(Global.soundsOn);
            Assert.Equal(ScreenManager.images.SOUNDOFF, sound.WhichImage);
            s.Press(Keys.Enter);
            Assert.True(Global.soundsOn);
            Assert.Equal(ScreenManager.images.SOUNDON, sound.WhichImage);

            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            Assert.IsType<RewardsMenuScreen>(s.Top);
            s.Tap(Buttons.A);
            while (!s.TopIs<OptionsMenuScreen>())
                yield return 1;

            // The entry after Rewards leads back to the main menu.
            s.Press(Keys.Down);
            s.Press(Keys.Enter);
            while (!s.TopIs<MainMenuScreen>())
                yield return 1;
        }

        [Fact]
        public void TheLegalViewerStaysOpenWhileTheOpeningAIsHeldPansZoomsFitsAndANewAClosesIt()
        {
            Session.Run(Session.TempFolder(), Viewer);
        }

        static IEnumerable<int> Viewer(Session s)
        {
            foreach (int wait in ToOptions(s))
                yield return wait;
            // The pad's A opens the viewer and is still held over the next updates: only a new
            // press closes it.
            GamePadState a = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A);
            s.Pad(a);
            GameScreen legal = s.Top;
            Assert.IsType<LegalMenuScreen>(legal);
            InputState held = new InputState();
            // Current and last A are both down, so IsNewPress sees no new press and the viewer
            // stays open.
            held.CurrentGamePadStates[0] = held.LastGamePadStates[0] = a;
            legal.HandleInput(held);
            yield return 40;
            Assert.True(s.TopIs<LegalMenuScreen>());
            ReadingTests.PanZoomAndFit(s, legal);
            // A fresh press closes it; ExitScreen only marks it exiting because its off time is
            // nonzero, so it fades before it leaves.
            s.Tap(Buttons.A);
            Assert.True(legal.IsExiting);
            while (!s.TopIs<OptionsMenuScreen>())
                yield return 1;
        }

        [Fact]
        public void TheTrialShowsTheTutorialByItselfOnceOverTheFirstPage()
        {
            Session.Run(Session.TempFolder(), Tutorial);
        }

        /// <summary>
        /// Opens issue 1 from the main menu and waits until its first page has been updated.
        /// </summary>
        static IEnumerable<int> OpenFirstIssue(Session s)
        {
            s.Press(Keys.Enter);
            while (!s.Screens.Any(screen => screen is GameplayScreen))
                yield return 1;
            yield return 2;
        }

        static IEnumerable<int> Tutorial(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            // With the full game, the first page opens with no tutorial over it.
            Guide.IsTrialMode = false;
            foreach (int wait in OpenFirstIssue(s))
                yield return wait;
            Assert.IsType<GameplayScreen>(s.Top);
            foreach (int wait in s.QuitToMainMenu())
                yield return wait;

            Guide.IsTrialMode = true;
            foreach (int wait in OpenFirstIssue(s))
                yield return wait;
            // In trial mode the tutorial comes up by itself over the first page.
            Assert.IsType<TutorialMenuScreen>(s.Top);
            s.Press(Keys.Enter);
            while (!(s.Top is GameplayScreen))
                yield return 1;
            foreach (int wait in s.QuitToMainMenu())
                yield return wait;

            foreach (int wait in OpenFirstIssue(s))
                yield return wait;
            // The tutorial has already been shown once, so this open goes straight to the page.
            Assert.IsType<GameplayScreen>(s.Top);
        }
    }
}
