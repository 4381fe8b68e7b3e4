using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement {
    /// <summary>
    /// Popup confirmation that raises Accepted or Cancelled with the player who answered, then
    /// closes itself.
    /// </summary>
    class MessageBoxScreen : GameScreen {
        #region Fields

        string message;
        Texture2D gradientTexture;
        Texture2D messageTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor automatically includes the standard "A=ok, B=cancel"
        /// usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message)
            : this(message, true) { }

        /// <summary>
        /// Constructor lets the caller specify whether to include the standard
        /// "A=ok, B=cancel" usage text prompt.
        /// </summary>
        public MessageBoxScreen(string message, bool includeUsageText) {
            // The usage lines are appended after the message on separate lines.
            if (includeUsageText)
                this.message = message + "\nA button, Space, Enter = ok" +
                                         "\nB button, Esc = cancel";
            else
                this.message = message;

            // Marked as a popup. Draw darkens the screens beneath rather than clearing them.
            IsPopup = true;

            // A short 0.2 s transition keeps the popup quick to appear and dismiss.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }
        public override void LoadContent() {
            // Loads through the game's shared ContentManager, so this screen has no UnloadContent
            // and the textures live as long as the game's content.
            ContentManager Content = ScreenManager.Game.Content;
            gradientTexture = Content.Load<Texture2D>("gradient");
            messageTexture = Content.Load<Texture2D>("exitMessage");
        }

        #endregion

        #region Handle Input
        public override void HandleInput(InputState input) {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex)) {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));

                // Handlers run before ExitScreen. Select is tested first, so if select and cancel
                // arrive together, accept wins.
                ExitScreen();
            } else if (input.IsMenuCancel(ControllingPlayer, out playerIndex)) {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));

                ExitScreen();
            }
        }


        #endregion

        #region Draw


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Fade the popup alpha during transitions.
            Color color = Color.White * TransitionAlpha;

            spriteBatch.Begin();
            // Drawn at native size, centred by placing the destination at the viewport centre with
            // the origin at half the texture. For example, a 400x200 texture on 1280x720 has its
            // top-left at (440, 260). Integer division rounds odd sizes down.
            spriteBatch.Draw(messageTexture, new Rectangle(ScreenManager.GraphicsDevice.Viewport.Width / 2,
                                                            ScreenManager.GraphicsDevice.Viewport.Height / 2,
                                                            messageTexture.Width,
                                                            messageTexture.Height),
                                                            null,
                                                            color,
                                                            0,
                                                            new Vector2(messageTexture.Width / 2, messageTexture.Height / 2),
                                                            SpriteEffects.None, 0);

            spriteBatch.End();
        }


        #endregion
    }
}
