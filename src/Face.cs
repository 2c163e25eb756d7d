/*
 * Lists the faces that can be shown, from happy and sad to blinks and faces for jumping or looking
 * left or right.
 */
#region Using Statements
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
    public enum Face
    {
        /// <summary>
        /// First in the list, so a new or zeroed Face is none.
        /// </summary>
        none,
        happy,
        jump,
        left,
        right,
        sad,
        blink,
        blinkSmile
    }
}
