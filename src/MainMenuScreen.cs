/*
 * Builds the game's main menu: nine entries, each pairing a label with a ScreenManager.images
 * texture and a fixed screen coordinate, are created, wired to handlers through their Selected
 * events, and added to MenuEntries. The seven issue entries each start a GameplayScreen for their
 * issue number through LoadingScreen.Load. Options pushes an OptionsMenuScreen on top of this
 * menu, so the menu stays in the manager's screen list. Exit goes through OnCancel, which pushes a
 * confirmation message box. Accepting that box ends the game through ScreenManager.Game.Exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;

namespace GameStateManagement
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen() : base("Main Menu")
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry1 = new MenuEntry("Issue 1", ScreenManager.images.I1, 190, 285);
            // The left column sits at x=190, and y steps by 85: 285, 370, 455, 540. MenuEntry.Draw
            // uses these coordinates instead of the entry's Position unless both are zero, so an
            // entry given (0, 0) would fall back to Position.
            MenuEntry playGameMenuEntry2 = new MenuEntry("Issue 2", ScreenManager.images.I2, 190, 370);
            MenuEntry playGameMenuEntry3 = new MenuEntry("Issue 3", ScreenManager.images.I3, 190, 455);
            MenuEntry playGameMenuEntry4 = new MenuEntry("Issue 4", ScreenManager.images.I4, 190, 540);
            // The right column sits at x=985, starting at y=235 and also stepping by 85. Options
            // lands at 490 and Exit at 575.
            MenuEntry playGameMenuEntry5 = new MenuEntry("Issue 5", ScreenManager.images.I5, 985, 235);
            MenuEntry playGameMenuEntry6 = new MenuEntry("Issue 6", ScreenManager.images.I6, 985, 320);
            MenuEntry playGameMenuEntry7 = new MenuEntry("Issue 7", ScreenManager.images.I7, 985, 405);
            MenuEntry optionsMenuEntry = new MenuEntry("Options", ScreenManager.images.OPTIONS, 985, 490);
            MenuEntry exitMenuEntry = new MenuEntry("Exit", ScreenManager.images.EXIT, 985, 575);

            // Hook up menu event handlers.
            playGameMenuEntry1.Selected += PlayGameMenuEntrySelected1;
            playGameMenuEntry2.Selected += PlayGameMenuEntrySelected2;
            playGameMenuEntry3.Selected += PlayGameMenuEntrySelected3;
            playGameMenuEntry4.Selected += PlayGameMenuEntrySelected4;
            playGameMenuEntry5.Selected += PlayGameMenuEntrySelected5;
            playGameMenuEntry6.Selected += PlayGameMenuEntrySelected6;
            playGameMenuEntry7.Selected += PlayGameMenuEntrySelected7;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            // Exit is bound to OnCancel rather than to a handler of its own.
            exitMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry1);
            MenuEntries.Add(playGameMenuEntry2);
            MenuEntries.Add(playGameMenuEntry3);
            MenuEntries.Add(playGameMenuEntry4);
            MenuEntries.Add(playGameMenuEntry5);
            MenuEntries.Add(playGameMenuEntry6);
            MenuEntries.Add(playGameMenuEntry7);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected1(object sender, PlayerIndexEventArgs e)
        {
            // The issue handlers differ only in the number given to GameplayScreen, which matches
            // the entry's label. The player who made the selection, e.PlayerIndex, is passed on to
            // the loading screen.
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(1));
        }

        void PlayGameMenuEntrySelected2(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(2));
        }
        void PlayGameMenuEntrySelected3(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(3));
        }
        void PlayGameMenuEntrySelected4(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(4));
        }
        void PlayGameMenuEntrySelected5(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(5));
        }
        void PlayGameMenuEntrySelected6(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(6));
        }
        void PlayGameMenuEntrySelected7(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(7));
        }
        void PlayGameMenuEntrySelected8(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(8));
        }
        void PlayGameMenuEntrySelected9(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(9));
        }
        void PlayGameMenuEntrySelected10(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(10));
        }

        /// <summary>
        /// Event handler for when the Legal menu entry is selected.
        /// </summary>
        void LegalMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                               new GameplayScreen(6));
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Options is added directly with AddScreen, not through LoadingScreen, so the main
            // menu remains beneath it in the screen list. ScreenManager.Update walks that list
            // from the top and lets only the first active screen handle input. While the options
            // screen is active, this menu therefore receives no input.
            ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
        }


        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want to exit this sample?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            // Only Accepted is subscribed, so dismissing the box any other way triggers nothing on
            // this screen.
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            // The box is added last, so it is topmost in the list. ScreenManager.Update reaches it
            // before the main menu, and it takes input first. The prompting player becomes its
            // controlling player.
            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // This ends the whole game directly; no screen is removed or transitioned off first.
            ScreenManager.Game.Exit();
        }


        #endregion
    }
}
