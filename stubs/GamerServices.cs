// Stand-in for Microsoft.Xna.Framework.GamerServices, the console's sign-in, marketplace and
// system UI, which MonoGame does not serve. Only the members the game calls are here. There is
// no store and no licence service behind it: the game stays in trial mode unless a test's own
// call says otherwise, message boxes are written to the console and answered at once with their
// focus button, and one local profile is signed in on PlayerIndex.One.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>
        /// True (unpaid) unless a test sets it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        /// <summary>
        /// No system UI is ever shown over the game.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no store to open, so nothing is bought and the trial stays.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace for " + player + ": no store here, the trial stays.");
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons,
                                                       int focusButton, MessageBoxIcon icon,
                                                       AsyncCallback callback, object state)
        {
            Console.WriteLine(icon + ": " + title + ": " + text + " [" + string.Join(", ", buttons) + "]");
            TaskCompletionSource<int?> answer = new TaskCompletionSource<int?>(state);
            answer.SetResult(focusButton);
            if (callback != null)
                callback(answer.Task);
            return answer.Task;
        }

        /// <summary>
        /// The index of the button that closed the box.
        /// </summary>
        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        readonly GamerPrivileges privileges = new GamerPrivileges();

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer localProfile = new SignedInGamer();

        /// <summary>
        /// The local profile on PlayerIndex.One, null for nobody signed in on the others.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return index == PlayerIndex.One ? localProfile : null; }
        }
    }
}
