/*
 * Builds the options menu from five image entries placed 75 pixels apart and handles each choice.
 * Legal, Tutorial and Rewards open a new screen for the player who chose them. Back uses the base
 * class's OnCancel. Sound toggles in place. The sound entry's image and Global.soundsOn are set
 * together, so the picture shows the setting made here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace GameStateManagement {
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen {
        MenuEntry legalMenuEntry;
        MenuEntry tutorialMenuEntry;
        MenuEntry soundMenuEntry;
        public OptionsMenuScreen()
            : base("Options") {
            // Create our menu entries.
            legalMenuEntry = new MenuEntry("Legal", ScreenManager.images.LEGAL, 287, 275);
            tutorialMenuEntry = new MenuEntry("Tutorial", ScreenManager.images.TUTORIAL, 287, 350);
            // The sound image starts from the shared flag, so the two agree when the menu opens.
            if (Global.soundsOn) {
                soundMenuEntry = new MenuEntry("Sound", ScreenManager.images.SOUNDON, 287, 425);
            } else {
                soundMenuEntry = new MenuEntry("Sound", ScreenManager.images.SOUNDOFF, 287, 425);
            }
            MenuEntry rewardMenuEntry = new MenuEntry("Rewards", ScreenManager.images.REWARDS, 287, 500);
            MenuEntry cancelMenuEntry = new MenuEntry("Back", ScreenManager.images.BACK, 287, 575);

            legalMenuEntry.Selected += LegalMenuEntrySelected;
            tutorialMenuEntry.Selected += TutorialMenuEntrySelected;
            soundMenuEntry.Selected += SoundMenuEntrySelected;
            rewardMenuEntry.Selected += RewardsMenuEntrySelected;
            // Back has no handler of its own and reuses the base class's OnCancel.
            cancelMenuEntry.Selected += OnCancel;
            // Entries are added from top to bottom, in the same order as their y coordinates.
            MenuEntries.Add(legalMenuEntry);
            MenuEntries.Add(tutorialMenuEntry);
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(rewardMenuEntry);
            MenuEntries.Add(cancelMenuEntry);
        }

        void LegalMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            // The new screen gets the index of the player who made the choice.
            ScreenManager.AddScreen(new LegalMenuScreen(), e.PlayerIndex);
        }

        void RewardsMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            ScreenManager.AddScreen(new RewardsMenuScreen(), e.PlayerIndex);
        }

        void TutorialMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            ScreenManager.AddScreen(new TutorialMenuScreen(), e.PlayerIndex);
        }

        void SoundMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            // The current image stands for the state: SOUNDON switches to off and any other image
            // switches to on. Global.soundsOn is set to match.
            if (soundMenuEntry.WhichImage == ScreenManager.images.SOUNDON) {
                soundMenuEntry.WhichImage = ScreenManager.images.SOUNDOFF;
                Global.soundsOn = false;
            } else {
                soundMenuEntry.WhichImage = ScreenManager.images.SOUNDON;
                Global.soundsOn = true;
            }
        }
    }
}
