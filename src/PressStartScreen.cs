using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    /// <summary>
    /// The press start screen is the first thing displayed when the game starts up.
    /// </summary>
    class PressStartScreen : MenuScreen
    {
        Texture2D backgroundTexture;
        private ContentManager content;
        IAsyncResult result;
        object stObj = null;
        PlayerIndex thePlayerIndex;

        #region Initialization

        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public PressStartScreen()
            : base("")
        {
            // add menu entries

            MenuEntry startMenuEntry = new MenuEntry("Press A to start", ScreenManager.images.PRESSSTART, 600, 330);
            startMenuEntry.Selected += StartMenuEntrySelected;
            MenuEntries.Add(startMenuEntry);

        }

        /// <summary>
        /// Selecting the entry starts the storage device prompt for the player who pressed it.
        /// </summary>
        void StartMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            PromptMe(e.PlayerIndex);
        }

        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("blank");
        }
        /// <summary>
        /// Fires off the asynchronous IO from the selector
        /// </summary>
        /// <param name="currentPlayer"></param>
        void PromptMe(PlayerIndex currentPlayer)
        {
            // save the current player
            thePlayerIndex = currentPlayer;
            // if there already is a device, don't ask for one
            if (Global.theStorageDevice == null)
            {
                // Starting the selector while the Guide is open throws, so a press is ignored
                // then.
                if (!Guide.IsVisible)
                {
                    // GetDevice runs when the selector closes.
                    result = StorageDevice.BeginShowSelector(currentPlayer, GetDevice, stObj);
                }
            }
        }
        /// <summary>
        /// Gets the selected storage device and continues to the Main Menu.
        /// </summary>
        /// <param name="result"></param>
        void GetDevice(IAsyncResult result)
        {
            object stateObject = new object();

            // This is null when no device was chosen. Loading and saving in GameplayScreen test
            // for a null device and are skipped then.
            Global.theStorageDevice = StorageDevice.EndShowSelector(result);

            // if we got a device, make it the active device - other
            // wise, ask the user if he really wants to continue
            if (Global.theStorageDevice != null)
            {
                ScreenManager.AddScreen(new MainMenuScreen(), thePlayerIndex);
            }
            else
            {
                // Waits for the selector to close, since the message box cannot open while the
                // Guide is visible.
                while (Guide.IsVisible)
                {
                }
                IList<string> buttons = new List<string>();
                buttons.Add("OK");
                buttons.Add("CANCEL");

                if (!Guide.IsVisible)
                {
                    // OK is button 0 and continues without saving. CANCEL or dismissing the box
                    // leaves the player here with no device, so pressing start prompts again.
                    Guide.BeginShowMessageBox("Save Device",
                           "You did not select a save device, saving is being disabled",
                           buttons, 0, MessageBoxIcon.Warning, ContinueWithOutSave, stateObject);
                }
            }
        }
        void ContinueWithOutSave(IAsyncResult result)
        {
            // This is null when the box is dismissed, and null compares unequal to 0.
            int? choice = Guide.EndShowMessageBox(result);

            // if the user selected 'ok', continue.
            if (choice == 0)
            {

                ScreenManager.AddScreen(new MainMenuScreen(), thePlayerIndex);
            }
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want to exit Strategic Warfare: Conflict?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
        }


        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the press start screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Immediate                                                                , BlendState.Opaque);
            spriteBatch.End();

            base.Draw(gameTime);
        }


        #endregion
    }
}
