/*
 * Builds a fixed 1280x720 window and registers the ScreenManager as a game component, so the
 * game's own update and draw calls reach it. It seeds the stack with the backdrop under the
 * press-start screen, and each frame is cleared to black before the components draw.
 */
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    /// <summary>
    /// The game: a 1280x720 window whose screens the ScreenManager runs, starting with the
    /// backdrop and the press-start screen.
    /// </summary>
    public class GameStateManagementGame : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public GameStateManagementGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // The backdrop goes in first, so it lies under the press-start screen.
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new PressStartScreen(), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            using (GameStateManagementGame game = new GameStateManagementGame())
                game.Run();
        }
    }
}
