/*
 * Shows the pages of one comic issue as a gamepad-driven reader: the left stick pans, the right
 * stick and triggers zoom, and the shoulder buttons turn pages. LoadContent sets page counts,
 * loads every page texture and, when a storage device is connected and the player is signed in,
 * restores that issue's page, position and origin from an XML save file. UnloadContent writes the
 * current view back into the issue's slot and saves the file. HandleInput changes Position,
 * origin, scale and pageNumber, and Draw renders the current page from them. In trial mode, issues
 * other than the first show two pages, the second being a purchase page. Update reruns LoadContent
 * when the trial status changes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using GameDataClass;
using Microsoft.Xna.Framework.GamerServices;
using System.Xml.Serialization;
using System.IO;

namespace GameStateManagement
{
    class GameplayScreen : GameScreen
    {
        // constant variables
        private const int MAXISSUES = 10;
        // private variables
        private ContentManager content;

        /// <summary>
        /// Holds ten slots of position, origin and page; issue n maps to slot n-1 in SetSavedData
        /// and GetSavedData.
        /// </summary>
        private SaveGameData savedGameData;
        /// <summary>
        /// One texture per page of the loaded issue, indexed by pageNumber.
        /// </summary>
        private Texture2D[] comicImage;
        /// <summary>
        /// Page count per issue, indexed by issue - 1.
        /// </summary>
        private int[] numberOfImages;
        // are we moving a page?
        private bool leftShoulderDown = false;
        /// <summary>
        /// These flags record that a button is held, so each press acts once, not on every update
        /// while it stays down.
        /// </summary>
        private bool rightShoulderDown = false;
        private bool rightThumbDown = false;
        private bool aButtonDown = false;

        /// <summary>
        /// Trial status at the last LoadContent, compared in Update to notice a change.
        /// </summary>
        private bool wasInTrialMode;

        private int pageNumber = 0;//which page gets drawn

        private Vector2 origin = new Vector2(0, 0);

        /// <summary>
        /// Issue numbers are 1-based; every array lookup uses issue - 1.
        /// </summary>
        private int issue = 0; //which issue is loaded

        //Comic position vector
        private Vector2 Position = new Vector2(128, 72);

        /// <summary>
        /// Clamped to 0.5 to 6 in HandleInput, and the pivot for scaling is origin.
        /// </summary>
        private float scale = 1.0f;

        /// <summary>
        /// Chooses which fit the right stick click applies next: false fits the page to the width,
        /// true fits it to the height.
        /// </summary>
        private bool lastStateFullWidth = false;

        //last page variables
        private Vector2 previousPagePosition = new Vector2();
        /// <summary>
        /// Turning to the next page stores the current view here, and turning back restores it;
        /// only one view is kept, so stepping back several pages reuses the same one.
        /// </summary>
        private Vector2 previousPageOrigin = new Vector2();

        private Random random = new Random();
        /// <summary>
        /// Ramps between 0 and 1 while another screen covers this one, and darkens the page in
        /// Draw.
        /// </summary>
        float pauseAlpha;
        /// <summary>
        /// issueArg must be from 1 to MAXISSUES, because it is used as issue - 1 to index the page
        /// counts.
        /// </summary>
        public GameplayScreen(int issueArg)
        {
            issue = issueArg;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {

            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            // Every issue has 17 pages in the full version.
            numberOfImages = new int[MAXISSUES];
            numberOfImages[0] = 17;
            numberOfImages[1] = 17;
            numberOfImages[2] = 17;
            numberOfImages[3] = 17;
            numberOfImages[4] = 17;
            numberOfImages[5] = 17;
            numberOfImages[6] = 17;
            numberOfImages[7] = 17;
            numberOfImages[8] = 17;
            numberOfImages[9] = 17;


            // In trial mode every issue except the first is cut to two pages: the first page and
            // the purchase page.
            if (Guide.IsTrialMode)
            {
                numberOfImages[1] = 2;
                numberOfImages[2] = 2;
                numberOfImages[3] = 2;
                numberOfImages[4] = 2;
                numberOfImages[5] = 2;
                numberOfImages[6] = 2;
                numberOfImages[7] = 2;
                numberOfImages[8] = 2;
                numberOfImages[9] = 2;
            }
            // Input flags are cleared because Update can run LoadContent again while a button is
            // still held.
            leftShoulderDown = false;
            rightShoulderDown = false;
            rightThumbDown = false;
            aButtonDown = false;
            lastStateFullWidth = false;
            wasInTrialMode = Guide.IsTrialMode;

            // An issue outside 1 to 10 would throw here when indexing the page counts.
            comicImage = new Texture2D[numberOfImages[issue - 1]];

            for (int i = 0; i < numberOfImages[issue - 1]; i++)
            {
                // The asset name is built from the issue and page, e.g. issue 3, page 0 gives
                // issue3\gd3-0.
                comicImage[i] = content.Load<Texture2D>("issue" + issue + "\\gd" + issue + "-" + i);
            }

            // Resets the view to the default corner first, so it stands when no save can be read.
            Position.X = 128;
            Position.Y = 72;
            previousPagePosition.X = 128;
            previousPagePosition.Y = 72;
            previousPageOrigin.X = 0;
            previousPageOrigin.Y = 0;

            // Load the player's data
            if (Global.theStorageDevice != null && Global.theStorageDevice.IsConnected && (Gamer.SignedInGamers[ControllingPlayer.Value]) != null)
            {
                // DoLoadGame replaces savedGameData only when the save file exists and
                // deserializes; otherwise it stays as it was.
                DoLoadGame(Global.theStorageDevice, issue, ref savedGameData);
                // Copies this issue's slot into the live position, origin and page fields.
                GetSavedData(issue, ref Position, ref origin, ref pageNumber);
            }


            // The page is forced to 0 in trial mode even after a restore, as a saved page from the
            // full version may be past the two trial pages.
            if (Guide.IsTrialMode)
            {
                pageNumber = 0;
                if (issue != 1)
                {
                    // Page 1 becomes the purchase page, which HandleInput checks for with
                    // pageNumber 1 and issue not 1.
                    comicImage[1] = content.Load<Texture2D>("Demo_Purchase_page");
                }
            }
            ScreenManager.playOpen();
            // Stops the game loop from trying to catch up on the time spent loading textures.
            ScreenManager.Game.ResetElapsedTime();
        }
        /// <summary>
        /// The slot is filled before saving so the file holds the view the player left.
        /// </summary>
        public override void UnloadContent()
        {
            //save the data for this instance
            SetSavedData();
            if (Global.theStorageDevice != null && Global.theStorageDevice.IsConnected && (Gamer.SignedInGamers[ControllingPlayer.Value]) != null)
            {
                DoSaveGame(Global.theStorageDevice, issue, savedGameData);
            }
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                               bool coveredByOtherScreen)
        {
            // Passing false keeps the base class from treating this screen as covered; the real
            // covered flag only drives pauseAlpha below.
            base.Update(gameTime, otherScreenHasFocus, false);


            // Steps of 1/32 mean 32 updates take pauseAlpha from 0 to 1 or back.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + 1f / 32, 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - 1f / 32, 0);

            if (IsActive)
            {
                // The tutorial opens once in trial mode; clearing the global flag stops it being
                // added again.
                if (Global.showTutorial && Guide.IsTrialMode)
                {
                    Global.showTutorial = false;
                    this.ScreenManager.AddScreen(new TutorialMenuScreen(), ControllingPlayer);
                }
                // If the trial status changes, e.g. after a purchase, LoadContent runs again to
                // rebuild the page counts and textures and to restore the saved view.
                if (wasInTrialMode != Guide.IsTrialMode)
                {
                    LoadContent();
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // Look up inputs for the active player profile.
            int playerIndex = (int)ControllingPlayer.Value;

            // All controls below read only the controlling player's gamepad.
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses either if the user presses the pause button, or if
            // they unplug the active gamepad. This requires us to keep track of
            // whether a gamepad was ever plugged in, because we don't want to pause
            // on PC if they are playing with a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                       input.GamePadWasConnected[playerIndex];

            // Pausing skips the rest of the input for this update.
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
            }
            else
            {
                //Right Stick allows you to zoom the page from .5x to 6x
                Vector2 movement = gamePadState.ThumbSticks.Left;
                // At full tilt the left stick moves the page 4 pixels per update; X is subtracted
                // and Y added, so the page moves against the stick.
                Position.X -= movement.X * 4;
                Position.Y += movement.Y * 4;
                // From here on, movement holds the right stick, and the zoom-centre check below
                // uses it.
                movement = gamePadState.ThumbSticks.Right;
                // Each stick axis and trigger changes the scale by up to 1/15 per update, e.g. a
                // fully pressed right trigger alone adds about 0.067.
                scale += (movement.X / 15);
                scale += (movement.Y / 15);
                scale -= gamePadState.Triggers.Left / 15;
                scale += gamePadState.Triggers.Right / 15;
                if (0.5f > scale)
                {
                    scale = 0.5f;
                }
                else if (6f < scale)
                {
                    scale = 6f;
                }

                // A click of the right stick switches between fitting 80% of the viewport width
                // and 80% of its height.
                if (gamePadState.IsButtonDown(Buttons.RightStick) && !rightThumbDown)
                {
                    rightThumbDown = true;
                    if (!lastStateFullWidth)
                    {

                        // E.g. a 1280-wide viewport and an 800-wide page give 1280 * 0.8 / 800 =
                        // 1.28; Y position and origin stay as they were.
                        scale = (ScreenManager.GraphicsDevice.Viewport.Width * 0.8f) / comicImage[pageNumber].Width;
                        Position.X = 128;
                        origin.X = 0;
                        lastStateFullWidth = true;
                    }
                    else
                    {
                        // Fitting to height also resets the vertical position and origin to the
                        // default corner.
                        scale = (ScreenManager.GraphicsDevice.Viewport.Height * 0.8f) / comicImage[pageNumber].Height;
                        Position.X = 128;
                        Position.Y = 72;
                        origin.X = 0;
                        origin.Y = 0;
                        lastStateFullWidth = false;
                    }
                }
                else if (gamePadState.IsButtonUp(Buttons.RightStick) && rightThumbDown)
                {
                    rightThumbDown = false;
                }

                //Left Shoulder pages to Previous Page
                if (gamePadState.IsButtonDown(Buttons.LeftShoulder) && !leftShoulderDown)
                {
                    leftShoulderDown = true;
                    // Moving back from page 0 wraps to the last page.
                    pageNumber--;
                    if (numberOfImages[issue - 1] <= pageNumber)
                    {
                        pageNumber = 0;
                    }
                    else if (0 > pageNumber)
                    {
                        pageNumber = numberOfImages[issue - 1] - 1;
                    }
                    // Restores the view saved when the player last turned forward.
                    Position = previousPagePosition;
                    origin = previousPageOrigin;
                    this.ScreenManager.playFlip();
                }
                else if (gamePadState.IsButtonUp(Buttons.LeftShoulder) && leftShoulderDown)
                {
                    leftShoulderDown = false;
                }

                //Right Shoulder pages to Next Page
                if (gamePadState.IsButtonDown(Buttons.RightShoulder) && !rightShoulderDown)
                {
                    rightShoulderDown = true;
                    // Moving forward from the last page wraps to page 0.
                    pageNumber++;
                    if (numberOfImages[issue - 1] <= pageNumber)
                    {
                        pageNumber = 0;
                    }
                    else if (0 > pageNumber)
                    {
                        pageNumber = numberOfImages[issue - 1] - 1;
                    }
                    // Stores the current view for the next backward turn, then resets to the
                    // default corner with zero origin.
                    previousPagePosition = Position;
                    previousPageOrigin = origin;
                    Position.X = 128;
                    Position.Y = 72;
                    origin.X = 0;
                    origin.Y = 0;
                    this.ScreenManager.playFlip();
                }
                else if (gamePadState.IsButtonUp(Buttons.RightShoulder) && rightShoulderDown)
                {
                    rightShoulderDown = false;
                }

                // After any zoom input, the origin is moved to the texture point under the screen
                // centre, so later scaling grows from the middle of the screen and not from the
                // page corner.
                if (movement.X != 0 || movement.Y != 0 || gamePadState.Triggers.Left != 0 || gamePadState.Triggers.Right != 0)
                {
                    // The old origin is kept so Position can be shifted by the same change below.
                    Vector2 oldOrg = origin;
                    //Left Hand Side
                    if (Position.X - (origin.X * scale) < 0.0)
                    {
                        // The page's left edge is off screen: the origin becomes the distance from
                        // that edge to the screen centre, in texture pixels.
                        origin.X = ((Math.Abs(Position.X - (origin.X * scale)) + ScreenManager.GraphicsDevice.Viewport.Width / 2) / (comicImage[pageNumber].Width * scale)) * comicImage[pageNumber].Width;
                    }
                    //Middle X
                    else if (Position.X - (origin.X * scale) < 640.0)
                    {
                        // The left edge is on the left half of the screen: the origin is the
                        // texture x under the centre, e.g. width 1280, scale 2, Position.X 128,
                        // origin 0 gives (640 - 128) / 2 = 256.
                        origin.X = ((ScreenManager.GraphicsDevice.Viewport.Width / 2 - Math.Abs(Position.X - (origin.X * scale))) / (comicImage[pageNumber].Width * scale)) * comicImage[pageNumber].Width;
                    }
                    else
                    {
                        // The left edge is right of the centre, so no page pixel lies under the
                        // centre and the origin drops to the corner.
                        origin.X = 0;
                    }
                    //Top
                    if (Position.Y - (origin.Y * scale) < 0.0)
                    {
                        // Same rule as for X, using the viewport height. The Y threshold is half
                        // the height, 360.
                        origin.Y = ((Math.Abs(Position.Y - (origin.Y * scale)) + ScreenManager.GraphicsDevice.Viewport.Height / 2) / (comicImage[pageNumber].Height * scale)) * comicImage[pageNumber].Height;
                    }
                    //Middle Y
                    else if (Position.Y - (origin.Y * scale) < 360.0)
                    {
                        // The top edge is on the upper half: the origin is the texture y under the
                        // centre.
                        origin.Y = ((ScreenManager.GraphicsDevice.Viewport.Height / 2 - Math.Abs(Position.Y - (origin.Y * scale))) / (comicImage[pageNumber].Height * scale)) * comicImage[pageNumber].Height;
                    }
                    else
                    {
                        origin.Y = 0;
                    }
                    // Moving Position by the origin change times the scale keeps the drawn
                    // top-left corner where it was; in the example above Position.X becomes 128 +
                    // 256 * 2 = 640, and 640 - 256 * 2 is still 128.
                    Vector2 change = origin - oldOrg;
                    Position.X += change.X * scale;
                    Position.Y += change.Y * scale;
                }

                //On the purchase page, A opens the marketplace
                if (Guide.IsTrialMode == true && 1 == pageNumber && issue != 1)
                {
                    if (gamePadState.IsButtonDown(Buttons.A) && !aButtonDown)
                    {
                        aButtonDown = true;
                        SignedInGamer signedInGamer = Gamer.SignedInGamers[ControllingPlayer.Value];
                        // A signed-in player without purchase privilege gets no response; a
                        // message box is shown only when no one is signed in and the guide is
                        // closed.
                        if (signedInGamer != null)
                        {
                            if (signedInGamer.Privileges.AllowPurchaseContent)
                            {
                                Guide.ShowMarketplace(ControllingPlayer.Value);
                            }
                        }
                        else
                        {
                            if (!Guide.IsVisible)
                            {
                                IList<string> buttons = new List<string>();
                                buttons.Add("OK");


                                Guide.BeginShowMessageBox("Privledges",
                                       "You are either not logged in or don't have the proper privileges to purchase this game.",
                                       buttons, 0, MessageBoxIcon.Warning, null, null);
                            }
                        }
                    }
                    else if (gamePadState.IsButtonUp(Buttons.A) && aButtonDown)
                    {
                        // The A flag is only cleared while on the purchase page, so it stays set
                        // after leaving that page with A held.
                        aButtonDown = false;
                    }
                }



            }//end if IsActive
        }

        public override void Draw(GameTime gameTime)
        {
            // Clearing to black fills the area around the page, which rarely covers the whole
            // screen.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0f, 0);
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                spriteBatch.Begin();


                // The page is drawn with origin as its pivot, so Position marks where the origin
                // pixel lands on screen.
                spriteBatch.Draw(comicImage[pageNumber], Position, null, Color.White, 0f, origin, scale, SpriteEffects.None, 0);

                // If the game is transitioning on or off, fade it out to black.

                spriteBatch.End();
            }
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Fully on with no pause gives alpha 0; fully on with pauseAlpha 1 gives Lerp(0,
                // 1, 0.5) = 0.5, half black.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, pauseAlpha / 2);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }
        // saving
        #region Storage Save Game
        /// <summary>
        /// Saves the specified game to the storage device.
        /// </summary>
        static private void DoSaveGame(StorageDevice device, int issue, SaveGameData data)
        {
            // begin opening the storage device.   
            IAsyncResult result = device.BeginOpenContainer("StorageDemo", null, null);
            // Waiting on the handle makes the container open block, so the save ends before
            // UnloadContent goes on.
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            // Add the saved data to the container.
            string filename = Global.saveFileName;
            // An existing file is deleted first so the new XML replaces it fully.
            if (container.FileExists(filename))
                container.DeleteFile(filename);


            // Create the file.
            Stream stream = container.CreateFile(filename);

            // Convert the object to XML data and put it in the stream.
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            // All ten slots are written, so other issues' saved views are kept.
            serializer.Serialize(stream, data);

            stream.Close();
            container.Dispose();
        }
        #endregion

        /// <summary>
        /// Issue n writes slot n-1; an issue outside 1 to 10 writes nothing.
        /// </summary>
        void SetSavedData()
        {
            switch (issue)
            {
                case 1: savedGameData.position0 = Position;
                    savedGameData.origin0 = origin;
                    savedGameData.page0 = pageNumber;
                    break;
                case 2: savedGameData.position1 = Position;
                    savedGameData.origin1 = origin;
                    savedGameData.page1 = pageNumber;
                    break;
                case 3: savedGameData.position2 = Position;
                    savedGameData.origin2 = origin;
                    savedGameData.page2 = pageNumber;
                    break;
                case 4: savedGameData.position3 = Position;
                    savedGameData.origin3 = origin;
                    savedGameData.page3 = pageNumber;
                    break;
                case 5: savedGameData.position4 = Position;
                    savedGameData.origin4 = origin;
                    savedGameData.page4 = pageNumber;
                    break;
                case 6: savedGameData.position5 = Position;
                    savedGameData.origin5 = origin;
                    savedGameData.page5 = pageNumber;
                    break;
                case 7: savedGameData.position6 = Position;
                    savedGameData.origin6 = origin;
                    savedGameData.page6 = pageNumber;
                    break;
                case 8: savedGameData.position7 = Position;
                    savedGameData.origin7 = origin;
                    savedGameData.page7 = pageNumber;
                    break;
                case 9: savedGameData.position8 = Position;
                    savedGameData.origin8 = origin;
                    savedGameData.page8 = pageNumber;
                    break;
                case 10: savedGameData.position9 = Position;
                    savedGameData.origin9 = origin;
                    savedGameData.page9 = pageNumber;
                    break;
            }
        }
        /// <summary>
        /// The issue parameter hides the field of the same name; an issue outside 1 to 10 leaves
        /// the ref arguments unchanged.
        /// </summary>
        void GetSavedData(int issue, ref Vector2 pos, ref Vector2 org, ref int page)
        {
            switch (issue)
            {
                case 1: pos = savedGameData.position0;
                    org = savedGameData.origin0;
                    page = savedGameData.page0;
                    break;
                case 2: pos = savedGameData.position1;
                    org = savedGameData.origin1;
                    page = savedGameData.page1;
                    break;
                case 3: pos = savedGameData.position2;
                    org = savedGameData.origin2;
                    page = savedGameData.page2;
                    break;
                case 4: pos = savedGameData.position3;
                    org = savedGameData.origin3;
                    page = savedGameData.page3;
                    break;
                case 5: pos = savedGameData.position4;
                    org = savedGameData.origin4;
                    page = savedGameData.page4;
                    break;
                case 6: pos = savedGameData.position5;
                    org = savedGameData.origin5;
                    page = savedGameData.page5;
                    break;
                case 7: pos = savedGameData.position6;
                    org = savedGameData.origin6;
                    page = savedGameData.page6;
                    break;
                case 8: pos = savedGameData.position7;
                    org = savedGameData.origin7;
                    page = savedGameData.page7;
                    break;
                case 9: pos = savedGameData.position8;
                    org = savedGameData.origin8;
                    page = savedGameData.page8;
                    break;
                case 10: pos = savedGameData.position9;
                    org = savedGameData.origin9;
                    page = savedGameData.page9;
                    break;
            }
        }

        #region Storage Load Game
        /// <summary>
        /// Loads the saved game from the specified storage device.
        /// </summary>
        static private void DoLoadGame(StorageDevice device, int issue, ref SaveGameData data)
        {
            // open the storage device
            IAsyncResult result = device.BeginOpenContainer("StorageDemo", null, null);
            // The container name matches DoSaveGame, so both open the same container.
            result.AsyncWaitHandle.WaitOne();
            StorageContainer container = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            string filename = Global.saveFileName;

            // With no save file, data is left as passed in, keeping the default view.
            if (!container.FileExists(filename))
            {
                container.Dispose();
            }
            else
            {
                // read from the save file
                Stream stream = container.OpenFile(filename, FileMode.Open);
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    // The whole object with all ten slots is replaced by what the file holds.
                    data = (SaveGameData)serializer.Deserialize(stream);
                }
                catch (InvalidOperationException)
                {
                    // A save file that can't be read leaves data unchanged, as a missing one does.
                }
                finally
                {
                    // Close the file.
                    stream.Close();
                    // The container is disposed whether or not the read worked.
                    container.Dispose();
                }
            }
        }
        #endregion
    }
}
