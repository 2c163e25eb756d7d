/*
 * Holds one player's gamer tag and the level they reached as a plain record; the parameterless
 * constructor leaves GamerTag null and Level zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Dancing
{
    public class HighScore
    {
        public string GamerTag;
        public int Level;

        public HighScore(String gamerTag, int level)
        {
            GamerTag = gamerTag;
            Level = level;
        }

        public HighScore()
        {
        }
    }
}
