namespace GameStateManagement
{
    /// <summary>
    /// The pause menu comes up over the top of the game,
    /// giving the player options to resume, view the tutorial or quit.
    /// </summary>
    class PauseMenuScreen : MenuScreen
    {
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public PauseMenuScreen()
            : base("Paused")
        {
            // Create our menu entries.
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game", ScreenManager.images.RESUME, 0, 0);
            MenuEntry tutorialMenuEntry = new MenuEntry("Tutorial", ScreenManager.images.TUTORIAL, 0, 0);
            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game", ScreenManager.images.EXIT, 0, 0);

            // Hook up menu event handlers.
            resumeGameMenuEntry.Selected += OnCancel;
            // Opens the tutorial on top of the pause menu for the same controlling player.
            tutorialMenuEntry.Selected += ShowTutorialMenu;
            quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

            // Add entries to the menu.
            MenuEntries.Add(resumeGameMenuEntry);
            MenuEntries.Add(tutorialMenuEntry);
            MenuEntries.Add(quitGameMenuEntry);
        }


        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            const string message = "Are you sure you want to quit this game?";

            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(message);

            confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

            // Passing ControllingPlayer lets only the player who paused confirm.
            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }
        /// <summary>
        /// Event handler for when the Tutorial menu entry is selected.
        /// </summary>
        void ShowTutorialMenu(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new TutorialMenuScreen(), ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// </summary>
        void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Replaces the current screens with the backdrop and the main menu, passing false and
            // no controlling player. The reading position is written in
            // GameplayScreen.UnloadContent, so the gameplay screen must be unloaded on this path
            // for the position to be kept.
            LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen());
        }

        #endregion
    }
}
