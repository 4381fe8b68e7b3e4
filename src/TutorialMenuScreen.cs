/*
 * A menu with no entries that takes over input and drawing: it stretches one texture across the
 * whole viewport, fades it with the transition, and closes on select or cancel. HandleInput skips
 * the base, whose wrapping arithmetic divides by the entry count, which is zero here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Shows the tutorial image full screen until select or cancel closes it.
    /// </summary>
    class TutorialMenuScreen : MenuScreen
    {
        Texture2D tutorialTexture;

        public TutorialMenuScreen()
            : base("Tutorial")
        {
        }

        public override void LoadContent()
        {
            // Loaded here and not in the constructor, because ScreenManager is not yet set when
            // the screen is built.
            tutorialTexture = ScreenManager.Game.Content.Load<Texture2D>("tutorialScreen");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex) ||
                input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin();
            spriteBatch.Draw(tutorialTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.White * TransitionAlpha);
            spriteBatch.End();
        }
    }
}
