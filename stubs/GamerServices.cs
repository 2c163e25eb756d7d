// Stand-in for the console's Guide, profiles and sign-in: no console services exist here. Local
// profiles are signed in for connected controllers, to the stand-in LIVE with both privileges;
// the marketplace answers unpaid; there is one storage device; message boxes are printed and
// answered with the controller's A or B.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public class GamerPrivileges
    {
        /// <summary>
        /// Both privileges are fixed at true in this stub, whatever the profile, unlike XNA, where
        /// they come from the signed-in profile's settings.
        /// </summary>
        public bool AllowOnlineSessions { get { return true; } }
        public bool AllowPurchaseContent { get { return true; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; protected set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedInGamer : Gamer
    {
        static EventHandler<SignedOutEventArgs> signedOut;
        readonly GamerPrivileges privileges = new GamerPrivileges();

        internal SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            Gamertag = "Player" + ((int)playerIndex + 1);
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Every profile here counts as signed in to LIVE, unlike XNA, where local profiles are
        /// not.
        /// </summary>
        public bool IsSignedInToLive { get { return true; } }

        public GamerPrivileges Privileges { get { return privileges; } }

        public static event EventHandler<SignedOutEventArgs> SignedOut
        {
            add { signedOut += value; }
            remove { signedOut -= value; }
        }

        /// <summary>
        /// Signs the player's profile out, as a person does from the Guide.
        /// </summary>
        public static void SignOut(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = SignedInGamers[playerIndex];
            if (gamer != null)
            {
                SignedInGamers.gamers[(int)playerIndex] = null;
                if (signedOut != null)
                    signedOut(null, new SignedOutEventArgs(gamer));
            }
        }
    }

    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        internal readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        public int Count
        {
            get { return ToList().Count; }
        }

        List<SignedInGamer> ToList()
        {
            return new List<SignedInGamer>(Array.FindAll(gamers, gamer => gamer != null));
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class Guide
    {
        class GuideResult : IAsyncResult
        {
            public object AsyncState { get; set; }
            /// <summary>
            /// The wait handle is null in this stub, so a caller cannot block on it, unlike an XNA
            /// Guide result.
            /// </summary>
            public WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; set; }
            public AsyncCallback Callback;
            public object Value;
            public PlayerIndex? Player;
            public int FocusButton;
        }

        static GuideResult messageBox;
        static bool[] lastA = new bool[4], lastB = new bool[4];

        /// <summary>
        /// The marketplace here answers unpaid, so the game stays a trial; only a test sets this.
        /// </summary>
        public static bool SimulateTrialMode = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return messageBox != null; }
        }

        /// <summary>
        /// Signs a profile in for each connected controller that has none, up to paneCount.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            // onlineOnly is ignored and no sign-in pane is shown in this stub, unlike XNA, which
            // shows the player a sign-in screen.
            for (int i = 0; i < 4 && paneCount > 0; i++)
            {
                if (Gamer.SignedInGamers.gamers[i] == null && GamePad.GetState((PlayerIndex)i).IsConnected)
                {
                    Gamer.SignedInGamers.gamers[i] = new SignedInGamer((PlayerIndex)i);
                    Console.WriteLine("Signed in: " + Gamer.SignedInGamers.gamers[i].Gamertag);
                    paneCount--;
                }
            }
        }

        /// <summary>
        /// Nothing can be bought here: the offer is declined and the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace: not purchased");
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return Complete(new GuideResult { Callback = callback, AsyncState = state, Value = new StorageDevice() });
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            // The player is ignored here and the one device is given at once, where XNA shows that
            // player a device selector.
            return BeginShowStorageDeviceSelector(callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((GuideResult)result).Value;
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return ShowMessageBox(null, title, text, buttons, focusButton, callback, state);
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return ShowMessageBox(player, title, text, buttons, focusButton, callback, state);
        }

        static IAsyncResult ShowMessageBox(PlayerIndex? player, string title, string text, IEnumerable<string> buttons, int focusButton, AsyncCallback callback, object state)
        {
            Console.WriteLine("[{0}] {1} [{2}] (A picks {3}, B closes)", title, text, string.Join("] [", buttons), new List<string>(buttons)[focusButton]);
            // This stub does not check IsVisible, so a new box replaces one still open, unlike
            // XNA, which throws GuideAlreadyVisibleException; the icon is dropped too.
            messageBox = new GuideResult { Player = player, FocusButton = focusButton, Callback = callback, AsyncState = state };
            return messageBox;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((GuideResult)result).Value;
        }

        static IAsyncResult Complete(GuideResult result)
        {
            result.IsCompleted = true;
            if (result.Callback != null)
                ThreadPool.QueueUserWorkItem(delegate { result.Callback(result); });
            return result;
        }

        /// <summary>
        /// Answers a shown message box: A on its player's controller picks the focused button, B
        /// closes it with no choice.
        /// </summary>
        internal static void Update()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < 4; i++)
            {
                bool a = Controllers.IsDown(i, Buttons.A, keyboard), b = Controllers.IsDown(i, Buttons.B, keyboard);
                GuideResult box = messageBox;
                if (box != null && (box.Player == null || box.Player == (PlayerIndex)i) && ((a && !lastA[i]) || (b && !lastB[i])))
                {
                    box.Value = a && !lastA[i] ? (int?)box.FocusButton : null;
                    messageBox = null;
                    Complete(box);
                }
                lastA[i] = a;
                lastB[i] = b;
            }
        }
    }

    /// <summary>
    /// The component a game adds so that these services run: it attaches the controllers, feeds
    /// them every frame and answers message boxes.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
            Controllers.Attach();
        }

        public override void Update(GameTime gameTime)
        {
            Controllers.Update();
            Guide.Update();
            base.Update(gameTime);
        }
    }
}
