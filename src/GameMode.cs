/*
 * Names the two play modes; Highscore.GameMode keeps them as an int, with Lives as 0 and NoLives
 * as 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Dancing
{
    public enum GameMode
    {
        Lives,
        NoLives
    }
}
