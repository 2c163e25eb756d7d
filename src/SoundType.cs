/*
 * Marks a sound as a sound effect or as music; SFX is first, so it is 0 and the default.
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
    public enum SoundType
    {
        SFX,
        Music
    }
}
