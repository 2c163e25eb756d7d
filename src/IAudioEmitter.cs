/*
 * Exposes the position, forward, up and velocity vectors that place an object as a 3D sound
 * source.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Dancing
{
    public interface IAudioEmitter
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Up { get; }
        Vector3 Velocity { get; }
        
    }
}
