/*
 * Shows the legal text as a full-screen image that one gamepad can pan, zoom and page through.
 * Each frame HandleInput reads the controlling player's pad. The left stick moves Position, and
 * the right stick and triggers change scale. While zooming, it then moves origin to the point at
 * the screen centre, so the zoom pivots around the middle of the view. Draw uses only Position,
 * origin, scale and pageNumber. LoadContent must run first to fill comicImage and set the start
 * position.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement {
    class LegalMenuScreen : MenuScreen {
        ContentManager content;
        Texture2D legalTexture;
        Vector2 Position;
        Vector2 origin;
        Vector2 previousPagePosition;
        Vector2 previousPageOrigin;
        /// <summary>
        /// With one image, every wrap in the shoulder handlers lands back on page 0.
        /// </summary>
        int numberOfImages = 1;
        int pageNumber = 0;
        Texture2D[] comicImage;
        /// <summary>
        /// Starts at 0. The clamp in HandleInput raises it to 0.5 the first time input is handled.
        /// </summary>
        float scale;
        /// <summary>
        /// These flags remember that a button is still held, so each press acts once until the
        /// button is released.
        /// </summary>
        bool rightThumbDown = false;
        bool rightShoulderDown;
        bool leftShoulderDown;
        bool lastStateFullWidth = false;

        public LegalMenuScreen()
            : base("Legal") {
                this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
                this.TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void HandleInput(InputState input) {
            if (input == null)
                throw new ArgumentNullException("input");

            // Requires a controlling player, and only that player's pad is read.
            int playerIndex = (int)ControllingPlayer.Value;

            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            Vector2 amount = gamePadState.ThumbSticks.Left;
            // Stick right moves the image left and stick up moves it down, at up to 4 pixels per
            // frame.
            Position.X -= amount.X * 4;
            Position.Y += amount.Y * 4;
            amount = gamePadState.ThumbSticks.Right;
            // Each right-stick axis and each trigger adds at most 1/15 per frame; for example, a
            // full right trigger alone takes scale from 1 to about 1.067.
            scale += amount.X / 15;
            scale += amount.Y / 15;
            scale -= gamePadState.Triggers.Left / 15;
            scale += gamePadState.Triggers.Right / 15;
            // Keep scale within 0.5 to 6.
            if (.5f > scale)
                scale = .5f;
            else if (6 < scale)
                scale = 6;
            // Only a new press closes the viewer, so the A that opened it does not.
            if (gamePadState.IsButtonDown(Buttons.A) && input.LastGamePadStates[playerIndex].IsButtonUp(Buttons.A)) {
                ExitScreen();
            }
            if (gamePadState.IsButtonDown(Buttons.RightStick) && !rightThumbDown) {
                rightThumbDown = true;
                if (!lastStateFullWidth) {
                    // Fits 80% of the viewport width; with a 1280-wide viewport and a 2048-wide
                    // image, scale is 1024/2048 = 0.5. The next click fits 80% of the height, so
                    // clicks alternate between the two fits.
                    scale = (float)(ScreenManager.GraphicsDevice.Viewport.Width * .8) / comicImage[pageNumber].Width;
                    Position.X = 128;
                    origin.X = 0;
                    lastStateFullWidth = true;
                } else {
                    scale = (float)(ScreenManager.GraphicsDevice.Viewport.Height * .8) / comicImage[pageNumber].Height;
                    Position.X = 128;
                    Position.Y = 72;
                    origin.X = 0;
                    origin.Y = 0;

                    lastStateFullWidth = false;
                }
            } else if (gamePadState.IsButtonUp(Buttons.RightStick) && rightThumbDown) {
                rightThumbDown = false;
            }

            if (gamePadState.IsButtonDown(Buttons.LeftShoulder) && !leftShoulderDown) {
                leftShoulderDown = true;

                // Going back restores the view saved by the last forward flip, not a view
                // belonging to the page reached.
                pageNumber--;
                if (numberOfImages <= pageNumber) {
                    pageNumber = 0;
                } else if (0 > pageNumber) {
                    pageNumber = numberOfImages - 1;
                }
                Position = previousPagePosition;
                origin = previousPageOrigin;

                ScreenManager.playFlip();
            } else if (gamePadState.IsButtonUp(Buttons.LeftShoulder) && leftShoulderDown) {
                leftShoulderDown = false;
            }
            if (gamePadState.IsButtonDown(Buttons.RightShoulder) && !rightShoulderDown) {
                rightShoulderDown = true;

                pageNumber++;
                if (numberOfImages <= pageNumber) {
                    pageNumber = 0;
                } else if (0 > pageNumber) {
                    pageNumber = numberOfImages - 1;
                }
                // Save the current view for the next back flip, then reset to the top-left start.
                previousPagePosition = Position;
                previousPageOrigin = origin;
                Position.X = 128;
                Position.Y = 72;
                origin.X = 0;
                origin.Y = 0;
                ScreenManager.playFlip();
            } else if (gamePadState.IsButtonUp(Buttons.RightShoulder) && rightShoulderDown) {
                rightShoulderDown = false;
            }
            // amount now holds the right stick, so this block runs only while the view is being
            // zoomed.
            if (0 < amount.X || 0 > amount.X || 0 < amount.Y || 0 > amount.Y || 0 < gamePadState.Triggers.Left || 0 < gamePadState.Triggers.Right) {
                float fractionOfSize;
                Vector2 oldOrigin;
                oldOrigin = origin;
                // The image's left edge on screen is Position.X - origin.X*scale. Both branches
                // divide the distance from that edge to the screen centre by the scaled width,
                // which gives the fraction of the image under the centre. Beyond 640 the fraction
                // is 0.
                if (Position.X - origin.X * scale < 0) {
                    fractionOfSize = (Math.Abs(Position.X - origin.X * scale) + ScreenManager.GraphicsDevice.Viewport.Width / 2) / (comicImage[pageNumber].Width * scale);
                } else if (Position.X - origin.X * scale < 640) {
                    fractionOfSize = (ScreenManager.GraphicsDevice.Viewport.Width / 2 - Math.Abs(Position.X - origin.X * scale)) / (comicImage[pageNumber].Width * scale);
                } else {
                    fractionOfSize = 0;
                }
                // origin becomes the texel under the screen centre, so later zooming pivots there.
                origin.X = comicImage[pageNumber].Width * fractionOfSize;
                if (Position.Y - origin.Y * scale < 0) {
                    fractionOfSize = (Math.Abs(Position.Y - origin.Y * scale) + ScreenManager.GraphicsDevice.Viewport.Height / 2) / (comicImage[pageNumber].Height * scale);
                } else if (Position.Y - origin.Y * scale < 360) {
                    fractionOfSize = (ScreenManager.GraphicsDevice.Viewport.Height / 2 - Math.Abs(Position.Y - origin.Y * scale)) / (comicImage[pageNumber].Height * scale);
                } else {
                    fractionOfSize = 0;
                }
                origin.Y = comicImage[pageNumber].Height * fractionOfSize;
                // Moving Position by the origin change times scale keeps the image in place.
                // Example: viewport 1280, Position.X 128, origin.X 0, scale 1, image width 1024
                // give fraction (640-128)/1024 = 0.5. Then origin.X is 512 and Position.X is 640,
                // so the edge stays at 128.
                Vector2 change = origin - oldOrigin;
                Position.X += (change.X) * scale;
                Position.Y += (change.Y) * scale;
            }
        }
        public override void LoadContent() {
            // With its own ContentManager, UnloadContent frees only this screen's texture.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            comicImage = new Texture2D[numberOfImages];
            comicImage[0] = content.Load<Texture2D>("legalTexture");
            Position.X = 128;
            Position.Y = 72;
            previousPagePosition.X = 128;
            previousPagePosition.Y = 72;
            previousPageOrigin.X = 0;
            previousPageOrigin.Y = 0;
        }
        public override void UnloadContent() {
            content.Unload();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {
            // false is passed for coveredByOtherScreen whatever the caller gave, so the base
            // update never treats this screen as covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime) {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // The viewer fills the screen, so the screen is cleared to black before drawing.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            spriteBatch.Begin();
            // The grey tint comes from TransitionAlpha, so the image fades in and out through
            // black.
            spriteBatch.Draw(comicImage[pageNumber], Position, null, new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha), 0, origin, scale, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
