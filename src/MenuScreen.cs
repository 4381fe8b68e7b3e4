using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Base of the menus: a list of entries, one of them selected. Up and down move the selection
    /// with the click sound, select raises the entry's Selected event with the select sound, and
    /// cancel calls OnCancel.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// The title names the menu; the menus show their entries' images and no title text.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input)
        {
            // The selection wraps at both ends.
            if (input.IsMenuUp(ControllingPlayer))
            {
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
                ScreenManager.playClick();
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
                ScreenManager.playClick();
            }

            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ScreenManager.playSelect();
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Cancel closes the menu unless a menu says otherwise.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// For entries such as Back and Exit that take the cancel path.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Update(this, IsActive && (i == selectedEntry), gameTime);
            }
        }

        /// <summary>
        /// Entries with no fixed place of their own are stacked in a column at the screen's centre.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            int height = 0;
            foreach (MenuEntry entry in menuEntries)
                height += entry.GetHeight(this);

            Vector2 position = new Vector2(0, (viewport.Height - height) / 2);
            foreach (MenuEntry entry in menuEntries)
            {
                position.X = (viewport.Width - entry.GetWidth(this)) / 2;
                entry.Position = position;
                position.Y += entry.GetHeight(this);
            }

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Draw(this, IsActive && (i == selectedEntry), gameTime);
            }

            spriteBatch.End();
        }
    }
}
