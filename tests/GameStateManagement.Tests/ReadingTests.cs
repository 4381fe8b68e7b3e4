/*
 * Drives the comic reader through Session scripts to check reading: opening issues in and out of
 * trial mode, shoulder paging with wrap, stick panning, trigger zoom, fit clicks, saving and
 * restoring each issue's page and view, and the purchase page. Each test runs the whole game once
 * through Session.Run with a static iterator script that yields how many updates to wait. Private
 * screen state is read by reflection through Session.Field. Guide.IsTrialMode is global, and
 * Session.Run sets it to true at the start of every run.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GameDataClass;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GameStateManagement.Tests
{
    public class ReadingTests
    {
        static void Near(Vector2 expected, Vector2 actual)
        {
            // Two decimal places absorb the float error that panning and zooming build up.
            Assert.Equal(expected.X, actual.X, 2);
            Assert.Equal(expected.Y, actual.Y, 2);
        }

        static GamePadState Sticks(Vector2 left, Vector2 right, float leftTrigger = 0, float rightTrigger = 0)
        {
            // No buttons are held, so the pad carries only stick and trigger values.
            return new GamePadState(left, right, leftTrigger, rightTrigger, new Buttons[0]);
        }

        static int Page(GameScreen screen)
        {
            // The field is found by name at runtime, so renaming it in the screen makes GetField
            // return null and the read throw.
            return Session.Field<int>(screen, "pageNumber");
        }

        static Vector2 Position(GameScreen screen)
        {
            return Session.Field<Vector2>(screen, "Position");
        }

        /// <summary>
        /// The page and the legal and rewards viewers share these controls.
        /// </summary>
        internal static void PanZoomAndFit(Session s, GameScreen viewer)
        {
            Vector2 before = Position(viewer);
            s.Pad(Sticks(new Vector2(1, -1), Vector2.Zero));
            // One update at full deflection moves Position 4 pixels per axis: stick X of 1 gives
            // -4 and stick Y of -1 gives -4.
            Vector2 topLeft = before + new Vector2(-4, -4);
            Near(topLeft, Position(viewer));

            // A zoom step moves the pivot under the screen centre and keeps the page where it was.
            s.Pad(Sticks(Vector2.Zero, new Vector2(0.75f, 0)));
            // Position minus origin times scale is the page's top-left corner, which must match
            // the corner from before the zoom.
            float scale = Session.Field<float>(viewer, "scale");
            Near(new Vector2(640, 360), Position(viewer));
            Near(topLeft, Position(viewer) - Session.Field<Vector2>(viewer, "origin") * scale);

            // A hundred full-trigger updates are more than enough to reach the 6x ceiling, and the
            // left trigger loop below reaches the 0.5x floor.
            for (int i = 0; i < 100; i++)
                s.Pad(Sticks(Vector2.Zero, Vector2.Zero, 0, 1));
            Assert.Equal(6f, Session.Field<float>(viewer, "scale"));
            for (int i = 0; i < 100; i++)
                s.Pad(Sticks(Vector2.Zero, Vector2.Zero, 1, 0));
            Assert.Equal(0.5f, Session.Field<float>(viewer, "scale"));

            // The fits are read on the click itself: the next update's clamp lifts a fit below 0.5x.
            Texture2D page = Session.Field<Texture2D[]>(viewer, "comicImage")[Page(viewer)];
            // Clicking the right stick with both sticks at rest.
            GamePadState click = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.RightStick);
            s.Pad(click);
            // The first click fits the width to 80 percent of the 1280 screen, leaving (1280 -
            // 1024) / 2 = 128 on each side.
            Assert.Equal(1280 * 0.8f / page.Width, Session.Field<float>(viewer, "scale"), 4);
            Assert.Equal(128, Position(viewer).X);
            // The button is still held from the last update, so this is not a new press and the
            // scale stays the same.
            s.Pad(click);
            Assert.Equal(1280 * 0.8f / page.Width, Session.Field<float>(viewer, "scale"), 4);
            // Releasing the button lets the next click count.
            s.Pad(Sticks(Vector2.Zero, Vector2.Zero));
            s.Pad(click);
            // The next click fits the height to 80 percent of 720, which places the page at (128,
            // 72) with a zero origin.
            Assert.Equal(720 * 0.8f / page.Height, Session.Field<float>(viewer, "scale"), 4);
            Near(new Vector2(128, 72), Position(viewer));
            Near(Vector2.Zero, Session.Field<Vector2>(viewer, "origin"));
            // Releases the button so the caller's next input starts clear.
            s.Pad(Sticks(Vector2.Zero, Vector2.Zero));
        }

        [Fact]
        public void TheSticksPanAndZoomThePageAndTheClickFitsIt()
        {
            // A fresh storage folder keeps saves from other tests out of this run.
            Session.Run(Session.TempFolder(), PanZoom);
        }

        static IEnumerable<int> PanZoom(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            // Once OpenIssue returns, the top screen is the issue's GameplayScreen.
            PanZoomAndFit(s, s.Top);
        }

        [Fact]
        public void AnIssueOpensWithItsPagesAndTheTrialCutsIssuesTwoToSeven()
        {
            Session.Run(Session.TempFolder(), Open);
        }

        static IEnumerable<int> Open(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(2))
                yield return wait;
            GameScreen issue = s.Top;
            Texture2D[] pages = Session.Field<Texture2D[]>(issue, "comicImage");
            // Under the trial, issue 2 loads only its first page plus the purchase page.
            Assert.Equal(2, pages.Length);
            Assert.Equal("Demo_Purchase_page", pages[1].Name);

            // Bought while reading: the issue reloads with all its pages.
            Guide.IsTrialMode = false;
            // Two updates give the screen time to see that the trial has ended and to reload.
            yield return 2;
            pages = Session.Field<Texture2D[]>(issue, "comicImage");
            Assert.Equal(17, pages.Length);
            Assert.Equal("issue2\\gd2-1", pages[1].Name);

            // Issue 1 is not cut by the trial, so it keeps all 17 pages.
            Guide.IsTrialMode = true;
            foreach (int wait in s.QuitToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            Assert.Equal(17, Session.Field<Texture2D[]>(s.Top, "comicImage").Length);
        }

        [Fact]
        public void ShouldersFlipWithWrapAndPagingBackRestoresTheLastForwardView()
        {
            Session.Run(Session.TempFolder(), Flip);
        }

        static IEnumerable<int> Flip(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            GameScreen issue = s.Top;
            // On page 0 the left shoulder wraps to page 16, the last of the 17, and the right
            // shoulder wraps back to 0.
            s.Tap(Buttons.LeftShoulder);
            Assert.Equal(16, Page(issue));
            s.Tap(Buttons.RightShoulder);
            Assert.Equal(0, Page(issue));

            // The pan happens on page 0, paging forward opens page 1 at the default (128, 72), and
            // paging back brings the pan back.
            s.Pad(Sticks(new Vector2(1, 1), Vector2.Zero));
            Vector2 panned = Position(issue);
            s.Tap(Buttons.RightShoulder);
            Assert.Equal(1, Page(issue));
            Near(new Vector2(128, 72), Position(issue));
            s.Tap(Buttons.LeftShoulder);
            Assert.Equal(0, Page(issue));
            Near(panned, Position(issue));
        }

        [Fact]
        public void LeavingAnIssueSavesItsViewAndOpeningItAgainRestoresIt()
        {
            string root = Session.TempFolder();
            // Another issue's slot is seeded so the test can check that saving issue 1 leaves it
            // untouched.
            Directory.CreateDirectory(Path.GetDirectoryName(Session.SaveFile(root)));
            SaveGameData other = new SaveGameData();
            other.page4 = 1;
            other.position4 = new Vector2(10, 20);
            using (Stream stream = File.Create(Session.SaveFile(root)))
                new XmlSerializer(typeof(SaveGameData)).Serialize(stream, other);

            Vector2 panned = Vector2.Zero;
            // The lambda keeps the view taken after panning so it can be compared with the save.
            Session.Run(root, s => Leave(s, 3, view => panned = view));
            SaveGameData saved = Session.ReadSave(root);
            Assert.Equal(3, saved.page0);
            Near(panned, saved.position0);
            Assert.Equal(1, saved.page4);
            Near(new Vector2(10, 20), saved.position4);

            // The next run reads it back, and quitting the game saves too.
            Session.Run(root, s => Return(s, false, 3, panned));
            saved = Session.ReadSave(root);
            // Return taps forward once from page 3 and then the script ends, so the exit writes
            // page 4.
            Assert.Equal(4, saved.page0);
            Assert.Equal(1, saved.page4);

            // A trial keeps the position but always opens on the first page.
            Session.Run(root, s => Return(s, true, 0, new Vector2(128, 72)));
        }

        static IEnumerable<int> Leave(Session s, int pages, System.Action<Vector2> panned)
        {
            // Session.Run turns the trial on, and a trial always opens on the first page, so the
            // trial is turned off here.
            Guide.IsTrialMode = false;
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            for (int i = 0; i < pages; i++)
                s.Tap(Buttons.RightShoulder);
            s.Pad(Sticks(new Vector2(-1, 1), Vector2.Zero));
            panned(Position(s.Top));
            foreach (int wait in s.QuitToMainMenu())
                yield return wait;
        }

        static IEnumerable<int> Return(Session s, bool trial, int page, Vector2 position)
        {
            Guide.IsTrialMode = trial;
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(1))
                yield return wait;
            // The view must come back exactly as saved before the script pages forward.
            Assert.Equal(page, Page(s.Top));
            Near(position, Position(s.Top));
            s.Tap(Buttons.RightShoulder);
        }

        [Fact]
        public void APurchasePageOpensTheMarketplaceOrTellsOfMissingPrivileges()
        {
            // Captured collects everything the run writes to the console.
            string said = Session.Captured(() => Session.Run(Session.TempFolder(), Purchase));
            Assert.Contains("Marketplace for One", said);
            // The text is matched exactly as the game writes it.
            Assert.Contains("Privledges", said);
        }

        static IEnumerable<int> Purchase(Session s)
        {
            foreach (int wait in s.ToMainMenu())
                yield return wait;
            foreach (int wait in s.OpenIssue(2))
                yield return wait;
            // Page 1 of issue 2 under the trial is the purchase page, and A on it triggers the
            // purchase.
            s.Tap(Buttons.RightShoulder);
            s.Tap(Buttons.A);
            // Only the marketplace is reached, so the game stays in trial mode.
            Assert.True(Guide.IsTrialMode);
            foreach (int wait in s.QuitToMainMenu())
                yield return wait;

            // Nobody is signed in on the second pad.
            foreach (int wait in s.OpenIssue(2, PlayerIndex.Two))
                yield return wait;
            // The second pad pages and presses on its own, because Tap sends its input as that
            // player.
            s.Tap(Buttons.RightShoulder, PlayerIndex.Two);
            s.Tap(Buttons.A, PlayerIndex.Two);
        }
    }
}
