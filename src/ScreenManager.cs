using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameStateManagement
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains the stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        /// <summary>
        /// Declaration order is the texture array index, so inserting or reordering names moves
        /// every lookup. CONTROLS is 0, I1 is 11 and I10 is 20.
        /// </summary>
        public enum images
        {
            CONTROLS, LEGAL, EXIT, OPTIONS, BACK,
            RESUME, TUTORIAL, SOUNDON, SOUNDOFF, PRESSSTART,
            REWARDS, I1, I2, I3, I4, I5, I6, I7, I8, I9, I10,
            I1A, I2A, I3A, I4A, I5A, I6A, I7A, I8A, I9A, I10A,
            BACKA, CONTROLSA, EXITA, LEGALA, OPTIONSA, RESUMEA, TUTORIALA
        }

        /// <summary>
        /// Both texture arrays have this many slots, one for each images name, indexed by its
        /// integer value.
        /// </summary>
        const int NUMBER_OF_IMAGES = 38;

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;
        Texture2D[] buttonTextures;
        Texture2D[] alphaButtonTextures;
        SoundEffect changeMenuSelection;
        SoundEffect selectMenuItem;
        SoundEffect flipPage;
        SoundEffect openBook;

        bool isInitialized;

        bool traceEnabled;


        #region Properties


        /// <summary>
        /// A default SpriteBatch shared by all the screens. This saves
        /// each screen having to bother creating their own local instance.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// The first button texture, used to size the menu entries.
        /// </summary>
        public Texture2D Texture
        {

            // Every menu entry is sized by the controls image.
            get { return buttonTextures[(int)images.CONTROLS]; }
        }

        public Texture2D GetTexture(images image)
        {
            // A name with no content loaded for it in LoadContent returns null here.
            return buttonTextures[(int)image];
        }

        public Texture2D GetAlphaTexture(images image)
        {
            return alphaButtonTextures[(int)image];
        }



        /// <summary>
        /// A default font shared by all the screens. This saves
        /// each screen having to bother loading their own local copy.
        /// </summary>
        public SpriteFont Font
        {
            get { return font; }
        }


        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new screen manager component.
        /// </summary>
        public ScreenManager(Game game): base(game)
        {
            // run this code to initialize gesture input
            TouchPanel.EnabledGestures = GestureType.None;
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            // In XNA, base.Initialize runs LoadContent, so the flag is still false during that
            // load. Screens added before this point load their content in LoadContent's loop.
            // Screens added later load it in AddScreen.
            base.Initialize();

            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("menufont");
            blankTexture = content.Load<Texture2D>("blank");

            changeMenuSelection = content.Load<SoundEffect>("clickGood");
            selectMenuItem = content.Load<SoundEffect>("yeahGood");
            flipPage = content.Load<SoundEffect>("flipGood");
            openBook = content.Load<SoundEffect>("openGood");

            buttonTextures = new Texture2D[NUMBER_OF_IMAGES];
            // loadthemenus
            buttonTextures[(int)images.LEGAL] = content.Load<Texture2D>("legal");
            buttonTextures[(int)images.CONTROLS] = content.Load<Texture2D>("controls");
            buttonTextures[(int)images.I1] = content.Load<Texture2D>("mci1");
            buttonTextures[(int)images.I2] = content.Load<Texture2D>("mci2");
            buttonTextures[(int)images.I3] = content.Load<Texture2D>("mci3");
            buttonTextures[(int)images.I4] = content.Load<Texture2D>("mci4");
            buttonTextures[(int)images.I5] = content.Load<Texture2D>("mci5");
            buttonTextures[(int)images.I6] = content.Load<Texture2D>("mci6");
            buttonTextures[(int)images.I7] = content.Load<Texture2D>("mci7");
            buttonTextures[(int)images.I8] = content.Load<Texture2D>("mci8");
            buttonTextures[(int)images.I9] = content.Load<Texture2D>("mci9");
            buttonTextures[(int)images.I10] = content.Load<Texture2D>("mci10");
          

            buttonTextures[(int)images.OPTIONS] = content.Load<Texture2D>("options");
            buttonTextures[(int)images.EXIT] = content.Load<Texture2D>("exit");
            buttonTextures[(int)images.BACK] = content.Load<Texture2D>("back");

            buttonTextures[(int)images.LEGAL] = content.Load<Texture2D>("legal");
            buttonTextures[(int)images.CONTROLS] = content.Load<Texture2D>("controls");
            buttonTextures[(int)images.RESUME] = content.Load<Texture2D>("resume");
            buttonTextures[(int)images.TUTORIAL] = content.Load<Texture2D>("tutorial");
            buttonTextures[(int)images.SOUNDON] = content.Load<Texture2D>("soundOn");
            buttonTextures[(int)images.SOUNDOFF] = content.Load<Texture2D>("soundOff");
            buttonTextures[(int)images.PRESSSTART] = content.Load<Texture2D>("pressStart");
            buttonTextures[(int)images.REWARDS] = content.Load<Texture2D>("rewards");

            alphaButtonTextures = new Texture2D[NUMBER_OF_IMAGES];
           
            alphaButtonTextures[(int)images.LEGAL] = content.Load<Texture2D>("legal");
            alphaButtonTextures[(int)images.CONTROLS] = content.Load<Texture2D>("controls");
            alphaButtonTextures[(int)images.I1] = content.Load<Texture2D>("mci1");
            alphaButtonTextures[(int)images.I2] = content.Load<Texture2D>("mci2");
            alphaButtonTextures[(int)images.I3] = content.Load<Texture2D>("mci3");
            alphaButtonTextures[(int)images.I4] = content.Load<Texture2D>("mci4");
            alphaButtonTextures[(int)images.I5] = content.Load<Texture2D>("mci5");
            alphaButtonTextures[(int)images.I6] = content.Load<Texture2D>("mci6");
            alphaButtonTextures[(int)images.I7] = content.Load<Texture2D>("mci7");
            alphaButtonTextures[(int)images.I8] = content.Load<Texture2D>("mci8");
            alphaButtonTextures[(int)images.I9] = content.Load<Texture2D>("mci9");
            alphaButtonTextures[(int)images.I10] = content.Load<Texture2D>("mci10");
          

            alphaButtonTextures[(int)images.OPTIONS] = content.Load<Texture2D>("options");
            alphaButtonTextures[(int)images.EXIT] = content.Load<Texture2D>("exit");
            alphaButtonTextures[(int)images.BACK] = content.Load<Texture2D>("back");
            alphaButtonTextures[(int)images.LEGAL] = content.Load<Texture2D>("legal");
            alphaButtonTextures[(int)images.CONTROLS] = content.Load<Texture2D>("controls");
            alphaButtonTextures[(int)images.RESUME] = content.Load<Texture2D>("resume");
            alphaButtonTextures[(int)images.TUTORIAL] = content.Load<Texture2D>("tutorial");
            alphaButtonTextures[(int)images.SOUNDON] = content.Load<Texture2D>("soundOn");
            alphaButtonTextures[(int)images.SOUNDOFF] = content.Load<Texture2D>("soundOff");
            alphaButtonTextures[(int)images.PRESSSTART] = content.Load<Texture2D>("pressStart");
            alphaButtonTextures[(int)images.REWARDS] = content.Load<Texture2D>("rewards");

            // Covers screens added before the graphics device was ready, which skipped LoadContent
            // in AddScreen.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }           
        }
        public void playClick()
        {
            // The flag is read on every call, so switching sound off takes effect from the next
            // click.
            if (Global.soundsOn)
                changeMenuSelection.Play();
        }
        public void playOpen()
        {
            if (Global.soundsOn)
                openBook.Play();
        }
        public void playSelect()
        {
            if (Global.soundsOn)
                selectMenuItem.Play();
        }
        public void playFlip()
        {
            if (Global.soundsOn)
                flipPage.Play();
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }


        #endregion

        #region Update and Draw
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            // Copy the list so a screen can add or remove screens during its own Update without
            // disturbing this loop.
            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // Starting as true while the game is deactivated means no screen receives input that
            // frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Screens are popped from the end, so the topmost screen is updated first.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only screens that are active or fading in can take input or cover the screens
                // beneath them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);

                        // Only the first such screen from the top handles input. Every screen
                        // below it is updated as not having focus.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            // Print debug trace?
            if (traceEnabled)
                TraceScreens();
        }


        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
                screenNames.Add(screen.GetType().Name);

            Debug.WriteLine(string.Join(", ", screenNames.ToArray()));
        }


        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw runs from the bottom of the list up, so the topmost screen is painted last and
            // appears in front.
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }


        #endregion

        #region Public Methods


        /// <summary>
        /// Adds a new screen to the screen manager.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                // Before Initialize has finished, content loading is deferred to LoadContent.
                screen.LoadContent();
            }

            screens.Add(screen);
            // Gestures follow the newest screen, which is now topmost.
            TouchPanel.EnabledGestures = screen.EnabledGestures;
        }


        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also drop the screen from this frame's pending updates, so a screen removed
            // mid-Update is not updated again.
            screensToUpdate.Remove(screen);

            // if there is a screen still in the manager, update TouchPanel
            // to respond to gestures that screen is interested in.
            if (screens.Count > 0)
            {
                // If the last screen was removed, the gestures stay as that screen set them.
                TouchPanel.EnabledGestures = screens[screens.Count - 1].EnabledGestures;
            }
        }


        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }


        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            // This starts its own batch, so call it only when the shared SpriteBatch is not
            // already between Begin and End.
            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             Color.Black * alpha);

            spriteBatch.End();
        }


        #endregion
    }
}
