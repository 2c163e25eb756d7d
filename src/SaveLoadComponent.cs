#region Using Statements
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace Dancing
{
    /// <summary>
    /// Handler signature; completed reports whether the save or load operation finished.
    /// </summary>
    public delegate void SaveLoadCompleteEH(SaveLoadComponent sender, bool completed);

    /// <summary>
    /// Keeps the settings and highscores: loads them from the chosen storage device, saves them
    /// on request, and shares the scores with the other gamers of a LIVE session.
    /// </summary>
    public class SaveLoadComponent : GameComponent
    {
        #region Fields

        public static SaveLoadComponent Global;
        public static float zoomLevel = 1f;
        public static Point screenResolution;
        public static GameMode gameMode;
        public static PlayerIndex? hostPlayer;
        public static float musicVolume = 1f;
        public static float sfxVolume = 1f;
        /// <summary>
        /// True when the chosen device holds no save yet.
        /// </summary>
        public static bool newUser;
        /// <summary>
        /// The storage container's name.
        /// </summary>
        public static string gameTitle = "Dancing";
        /// <summary>
        /// This console's role in the score-sharing session: Offline, Host or Client.
        /// </summary>
        public static string HostType = "Offline";

        const string saveFileName = "Settings.sav";
        /// <summary>
        /// The previous version's save: one Highscore.Encode line per score.
        /// </summary>
        const string previousSaveFileName = "Highscores.sav";

        StorageDevice device;
        bool saveRequested;
        readonly List<Highscore> localScores = new List<Highscore>();
        readonly List<Highscore> globalScores = new List<Highscore>();
        readonly List<Highscore> pendingScores = new List<Highscore>();
        NetworkSession networkSession;
        readonly PacketWriter packetWriter = new PacketWriter();
        readonly PacketReader packetReader = new PacketReader();
        /// <summary>
        /// IntroScreen loads on the Guide's thread while Update runs on the game's.
        /// </summary>
        readonly object scoresLock = new object();

        #endregion

        #region Initialization

        public SaveLoadComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Keeps the device, makes the player the host and loads the save.
        /// </summary>
        public void InitializeComponent(StorageDevice device, PlayerIndex player)
        {
            this.device = device;
            hostPlayer = player;
            using (StorageContainer container = device.OpenContainer(gameTitle))
            {
                newUser = !File.Exists(Path.Combine(container.Path, saveFileName));
                LoadSettings(false, container);
            }
        }

        /// <summary>
        /// Back to no device and no host.
        /// </summary>
        public void Reset()
        {
            device = null;
            hostPlayer = null;
        }

        #endregion

        #region Save and Load

        /// <summary>
        /// Loads the volumes and highscores; with transfer set, merges in the previous version's
        /// highscores as well, and a missing previous save throws.
        /// </summary>
        public void LoadSettings(bool transfer, StorageContainer container)
        {
            lock (scoresLock)
            {
                LoadFile(transfer, Path.Combine(container.Path, transfer ? previousSaveFileName : saveFileName));
            }
        }

        void LoadFile(bool transfer, string fileName)
        {
            if (!transfer)
            {
                localScores.Clear();
                globalScores.RemoveAll(score => score.IsLocal);
            }
            if (!transfer && !File.Exists(fileName))
                return;

            string[] lines = File.ReadAllLines(fileName);
            int first = 0;
            if (!transfer)
            {
                musicVolume = float.Parse(lines[0], CultureInfo.InvariantCulture);
                sfxVolume = float.Parse(lines[1], CultureInfo.InvariantCulture);
                first = 2;
            }
            for (int i = first; i < lines.Length; i++)
            {
                Highscore score = new Highscore();
                if (score.Decode(lines[i]))
                {
                    score.IsLocal = true;
                    AddScore(score);
                }
            }
        }

        /// <summary>
        /// Asks for a save: at once, or at the next Update.
        /// </summary>
        public void SaveRequest(bool immediate)
        {
            saveRequested = true;
            if (immediate)
                Save();
        }

        void Save()
        {
            if (device == null)
                return;
            List<string> lines = new List<string>();
            lines.Add(musicVolume.ToString(CultureInfo.InvariantCulture));
            lines.Add(sfxVolume.ToString(CultureInfo.InvariantCulture));
            foreach (Highscore score in localScores)
                lines.Add(score.Encode());
            using (StorageContainer container = device.OpenContainer(gameTitle))
            {
                File.WriteAllLines(Path.Combine(container.Path, saveFileName), lines.ToArray());
            }
            saveRequested = false;
        }

        #endregion

        #region Highscores

        public static bool IsPlayerSignedIn(PlayerIndex player)
        {
            return Gamer.SignedInGamers[player] != null;
        }

        /// <summary>
        /// The player's gamertag, or a plain name where nobody is signed in.
        /// </summary>
        public static string NameFromPlayer(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            return gamer != null ? gamer.Gamertag : "Player " + ((int)player + 1);
        }

        /// <summary>
        /// Queues a score; the next Update adds it to the lists and saves.
        /// </summary>
        public void SetNewScore(PlayerIndex player, long score, GameMode mode, string message)
        {
            Highscore highscore = new Highscore();
            highscore.When = DateTime.Now;
            highscore.Gamer = NameFromPlayer(player);
            highscore.Score = score;
            highscore.Message = message;
            highscore.GameMode = (int)mode;
            highscore.IsLiveAccount = IsPlayerSignedIn(player) && Gamer.SignedInGamers[player].IsSignedInToLive;
            highscore.IsLocal = true;
            pendingScores.Add(highscore);
        }

        /// <summary>
        /// Adds a score to the local list (if it is this console's) and to the global list, unless
        /// the same score is there already.
        /// </summary>
        bool AddScore(Highscore score)
        {
            string line = score.Encode();
            if (globalScores.Exists(other => other.Encode() == line))
                return false;
            if (score.IsLocal)
                localScores.Add(score);
            globalScores.Add(score);
            return true;
        }

        /// <summary>
        /// The best count scores of a mode, best first, from this console's list or the global
        /// one, with their places in the list and in the global list.
        /// </summary>
        public HighScoreList GetHighscores(bool local, int count, GameMode mode)
        {
            List<Highscore> global = globalScores.FindAll(score => score.GameMode == (int)mode);
            global.Sort();
            HighScoreList list = new HighScoreList();
            list.Name = local ? "Local" : "Global";
            List<Highscore> scores = global;
            if (local)
            {
                scores = localScores.FindAll(score => score.GameMode == (int)mode);
                scores.Sort();
            }
            for (int i = 0; i < scores.Count && i < count; i++)
            {
                if (local)
                    scores[i].ListPositionString = (i + 1).ToString();
                scores[i].GlobalListPositionString = (global.IndexOf(scores[i]) + 1).ToString();
                list.Add(scores[i]);
            }
            return list;
        }

        #endregion

        #region Update

        /// <summary>
        /// Takes in the queued scores, writes a requested save and runs the score sharing.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            lock (scoresLock)
            {
                if (pendingScores.Count > 0)
                {
                    foreach (Highscore score in pendingScores)
                        AddScore(score);
                    pendingScores.Clear();
                    saveRequested = true;
                }
                if (saveRequested)
                    Save();
                UpdateSession();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// While a profile that may play online is signed in, keeps a session (joins one, else
        /// creates one), and reads the scores that arrive through it.
        /// </summary>
        void UpdateSession()
        {
            if (networkSession == null)
            {
                bool online = false;
                foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                    online |= gamer.Privileges.AllowOnlineSessions;
                if (!online)
                    return;
                using (AvailableNetworkSessionCollection sessions = NetworkSession.Find(NetworkSessionType.PlayerMatch, 4, null))
                {
                    HostType = sessions.Count > 0 ? "Client" : "Host";
                    networkSession = sessions.Count > 0 ? NetworkSession.Join(sessions[0]) : NetworkSession.Create(NetworkSessionType.PlayerMatch, 4, 31);
                }
                networkSession.GamerJoined += GamerJoined;
            }
            networkSession.Update();
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    Highscore score = new Highscore();
                    if (score.Read(packetReader))
                        AddScore(score);
                }
            }
        }

        /// <summary>
        /// Sends this console's scores to the gamer who joined.
        /// </summary>
        void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            LocalNetworkGamer from = networkSession.LocalGamers[0];
            foreach (Highscore score in localScores)
            {
                if (score.Write(packetWriter))
                    from.SendData(packetWriter, SendDataOptions.ReliableInOrder);
            }
        }

        #endregion
    }
}
