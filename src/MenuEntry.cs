using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;

        /// <summary>
        /// Set to 0.6 in the constructor and applied both to drawing and to the sizes reported by
        /// GetHeight and GetWidth.
        /// </summary>
        float scale;

        /// <summary>
        /// Gets or sets the position at which to draw this menu entry.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        Vector2 position;

        ScreenManager.images whichImage;

        Vector2 imagePosition;

        public ScreenManager.images WhichImage
        {
            get { return whichImage; }
            set { whichImage = value; }
        }

        /// <summary>
        /// This event is raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // With no subscribers, selecting the entry does nothing.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text, ScreenManager.images whichTexture, int x, int y)
        {
            whichImage = whichTexture;
            this.text = text;
            // A 100-pixel-tall texture draws, and is measured, at 60 pixels.
            scale = 0.6f;
            imagePosition.X = x;
            imagePosition.Y = y;
        }

        #region Update and Draw


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                      GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // fadeSpeed is four times the elapsed seconds, so a full fade takes a quarter second.
            // At 33 ms per frame, each step moves about 0.13. The result is clamped to 0..1.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1f);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0f);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected,
                                                    GameTime gameTime)
        {
            // Tinting multiplies the texture colour. White leaves it unchanged, and
            // TransitionAlpha then fades it during screen transitions.
            Color color = isSelected? Color.LightSteelBlue : Color.White;

            // Modify the alpha to fade text out during transitions.
            color *= screen.TransitionAlpha;

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;
            // The vertical origin comes from the font's line spacing, not the image height, so
            // images are offset by half a text line.
            Vector2 origin = new Vector2(0f, font.LineSpacing / 2);

            // In trial mode the entry draws from the alpha texture set instead of the regular one.
            if (Guide.IsTrialMode)
            {
                // A fixed position of (0, 0) means none was given, so the layout Position is used.
                // An entry cannot be pinned to the exact top-left corner.
                if (0 == imagePosition.X && 0 == imagePosition.Y)
                {
                    spriteBatch.Draw(screenManager.GetAlphaTexture(whichImage), position, null, color, 0, origin, scale, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(screenManager.GetAlphaTexture(whichImage), imagePosition, null, color, 0, origin, scale, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (0 == imagePosition.X && 0 == imagePosition.Y)
                {
                    spriteBatch.Draw(screenManager.GetTexture(whichImage), position, null, color, 0, origin, scale, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(screenManager.GetTexture(whichImage), imagePosition, null, color, 0, origin, scale, SpriteEffects.None, 0);
                }
            }
        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // This measures the shared Texture, not this entry's own image, so every entry reports
            // the same size.
            return (int)(screen.ScreenManager.Texture.Height * scale);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)(screen.ScreenManager.Texture.Width * scale);
        }


        #endregion
    }
}
