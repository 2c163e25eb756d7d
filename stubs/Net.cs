// Stand-in for the console's LIVE sessions: no other console can be reached here, so a session
// holds this console's signed-in gamers, and data one of them sends reaches the others.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked
    }

    public enum SendDataOptions
    {
        None,
        Reliable,
        InOrder,
        ReliableInOrder
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }
    }

    public class NetworkGamer
    {
        internal NetworkGamer(SignedInGamer gamer)
        {
            SignedInGamer = gamer;
        }

        internal SignedInGamer SignedInGamer { get; private set; }

        public string Gamertag
        {
            get { return SignedInGamer.Gamertag; }
        }
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();
        readonly NetworkSession session;

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer gamer)
            : base(gamer)
        {
            this.session = session;
        }

        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        /// <summary>
        /// Sends the writer's data to every other gamer in the session and empties the writer.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // Ignores the options: each packet reaches every other local gamer at once, whole and
            // in order, whereas XNA uses them to choose reliable or ordered delivery.
            MemoryStream stream = (MemoryStream)data.BaseStream;
            foreach (LocalNetworkGamer gamer in session.LocalGamers)
            {
                if (gamer != this)
                    gamer.inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, stream.ToArray()));
            }
            stream.SetLength(0);
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = inbox.Dequeue();
            MemoryStream stream = (MemoryStream)data.BaseStream;
            stream.SetLength(0);
            stream.Write(packet.Value, 0, packet.Value.Length);
            stream.Position = 0;
            sender = packet.Key;
            return packet.Value.Length;
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    public class AvailableNetworkSession
    {
        internal NetworkSession Session;
    }

    public class AvailableNetworkSessionCollection : List<AvailableNetworkSession>, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class NetworkSession : IDisposable
    {
        static readonly List<NetworkSession> open = new List<NetworkSession>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly int maxLocalGamers;
        EventHandler<GamerJoinedEventArgs> gamerJoined;

        NetworkSession(int maxLocalGamers)
        {
            this.maxLocalGamers = maxLocalGamers;
            open.Add(this);
        }

        /// <summary>
        /// Ignores sessionType and maxGamers and checks no range, unlike XNA, where the type
        /// chooses local, system link or LIVE play and counts out of range throw.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            return new NetworkSession(maxLocalGamers);
        }

        /// <summary>
        /// The sessions open on this console; no other can be reached.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, object searchProperties)
        {
            // Lists every open session whatever the arguments ask for, unlike XNA, which searches
            // for sessions that match them.
            AvailableNetworkSessionCollection found = new AvailableNetworkSessionCollection();
            foreach (NetworkSession session in open)
                found.Add(new AvailableNetworkSession { Session = session });
            return found;
        }

        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            return availableSession.Session;
        }

        public IList<LocalNetworkGamer> LocalGamers
        {
            get { return localGamers.AsReadOnly(); }
        }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined
        {
            add { gamerJoined += value; }
            remove { gamerJoined -= value; }
        }

        /// <summary>
        /// Lets this console's signed-in gamers join (and signed-out ones leave) the session.
        /// </summary>
        public void Update()
        {
            localGamers.RemoveAll(gamer => Gamer.SignedInGamers[gamer.SignedInGamer.PlayerIndex] != gamer.SignedInGamer);
            foreach (SignedInGamer signedIn in Gamer.SignedInGamers)
            {
                if (localGamers.Count < maxLocalGamers && !localGamers.Exists(gamer => gamer.SignedInGamer == signedIn))
                {
                    LocalNetworkGamer gamer = new LocalNetworkGamer(this, signedIn);
                    localGamers.Add(gamer);
                    if (gamerJoined != null)
                        gamerJoined(this, new GamerJoinedEventArgs(gamer));
                }
            }
        }

        public void Dispose()
        {
            open.Remove(this);
        }
    }
}
