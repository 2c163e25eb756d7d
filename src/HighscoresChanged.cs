/*
 * Declares the callback for a change in the highscores, carrying the SaveLoadComponent that raised
 * it and the highest score.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
#endregion

namespace Dancing
{
    public delegate void HighscoresChanged(SaveLoadComponent sender, Highscore highestScore);
}
