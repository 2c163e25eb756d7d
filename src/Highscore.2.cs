/*
 * Holds one highscore and turns it into a semicolon-separated text line and back, or writes it to
 * and reads it from packets with the fields in a fixed order. Decode and Read fill the fields in
 * place and return false when parsing fails, logging the error. CompareTo orders scores best
 * first, so a plain List.Sort puts the highest score at index 0.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
#endregion

namespace Dancing
{
    public class Highscore : IComparable<Highscore>
    {
        public DateTime When;
        public String Gamer;
        public long Score;
        public String Message;
        public int GameMode; // enum: Lives, NoLives
        public bool IsLiveAccount;
        public bool IsLocal;
        public String ListPositionString;
        public String GlobalListPositionString;
        
        /// <summary>
        /// Null until the first read; the getter then caches Score's text, so a later change to
        /// Score doesn't show here until this is set to null again.
        /// </summary>
        private String scoreString = null;
        public String ScoreString { 
            get {
                if (scoreString == null)
                {
                    scoreString = Score.ToString();
                }
                return scoreString;
            }
            set
            {
                scoreString = value;
            }
        }

        /// <summary>
        /// Field order here must match the indices Decode reads. A semicolon in the gamer or the
        /// message is written as %3B, and a percent sign as %25, so the fields split apart again.
        /// </summary>
        public string Encode()
        {
            return string.Format("{0};{1};{2};{3};{4};{5}", When.Ticks, Escape(Gamer), Score, Escape(Message), GameMode, IsLiveAccount);
        }

        static string Escape(string text)
        {
            // Null passes through as null, which string.Format writes as an empty field.
            return text == null ? null : text.Replace("%", "%25").Replace(";", "%3B");
        }

        static string Unescape(string text)
        {
            // Undoes Escape in reverse order, so an escaped %3B text survives: Escape turns the
            // name a%3B into a%253B, and that comes back as a%3B.
            return text.Replace("%3B", ";").Replace("%25", "%");
        }

        public bool Decode(string str)
        {
            try {
                if (str == null)
                    return false;
                string [] tmp = str.Split(';');
                if(tmp.Length < 4)
                    return false;
                // Fields parsed before a failure stay assigned, so after a false return this
                // object can hold part of the line.
                When = new DateTime(long.Parse(tmp[0]));
                Gamer = Unescape(tmp[1]);
                Score = long.Parse(tmp[2]);
                Message = Unescape(tmp[3]);
                // Parsed as a short, matching the short that Write sends for the mode.
                GameMode = short.Parse(tmp[4]);
                IsLiveAccount = Boolean.Parse(tmp[5]);
            } catch (Exception e) {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", SaveLoadComponent.HostType, e.Message));
                return false;
            }
            return true;
        }
        public bool Write(PacketWriter wr)
        {
            try
            {
                // Gamer and Message are cut to at most 32 characters on this object itself, not
                // only in the packet; a null name or message throws and the method returns false.
                if (Gamer.Length > 32)
                {
                    Gamer = Gamer.Substring(0, 32);
                }
                if (Message.Length > 32) {
                    Message = Message.Substring(0, 32);
                }
                wr.Write(When.Ticks);
                wr.Write(Gamer);
                wr.Write(Score);
                wr.Write(Message);
                wr.Write((short)GameMode);
                wr.Write(IsLiveAccount);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", SaveLoadComponent.HostType, e.Message));
                return false;
            }
            return true;
        }

        public bool Read(PacketReader rd)
        {
            try
            {
                // Reads in the order Write writes: ticks, gamer, score, message, mode as a short,
                // then the LIVE flag.
                When = new DateTime(rd.ReadInt64());
                Gamer = rd.ReadString();
                Score = rd.ReadInt64();
                Message = rd.ReadString();
                GameMode = rd.ReadInt16();
                IsLiveAccount = rd.ReadBoolean();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(String.Format("{0}: {1}", SaveLoadComponent.HostType, e.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sorts best first: with scores 500 and 300, the 500 returns -1 against the 300 and so
        /// comes before it. Ties go by gamer name in reverse, then the later When first; a null
        /// other sorts after.
        /// </summary>
        public int CompareTo(Highscore other)
        {
            if (other == null)
            {
                return -1;
            }
            if (other.Score > Score)
            {
                return 1;
            }
            else if (other.Score < Score)
            {
                return -1;
            }
            int cmp = other.Gamer.CompareTo(Gamer);
            if (cmp != 0)
            {
                return cmp;
            }
            if (other.When > When)
            {
                return 1;
            }
            else if (other.When < When)
            {
                return -1;
            }
            return 0;
        }
    }
}
