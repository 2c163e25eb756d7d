/*
 * Lists the moves that can be made: tilting left or right, spinning, jumping and falling, with
 * none for no move.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Dancing
{
    public enum Action
    {
        tiltLeft,
        tiltRight,
        spin,
        jump,
        fall,
        none,
        /// <summary>
        /// Declared after none, so none is 5 and tilt is 6.
        /// </summary>
        tilt
    }
}
