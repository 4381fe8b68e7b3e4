/*
 * Static state shared across screens: storage device, save file name, sound and tutorial flags.
 */
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement {
    public class Global {
        public static StorageDevice theStorageDevice;

        public static string saveFileName = "TELTAVIK.sav";
        public static bool soundsOn = true;
        public static bool showTutorial = true;
    }
}
