using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Dancing
{
    /// <summary>
    /// Vertex for particles, laid out by VertexElements; the field order must match the offsets.
    /// </summary>
    struct ParticleVertex
    {
        // Store the values that will be packed into our VertexDeclaration.
        public Vector3 Position;
        /// <summary>
        /// Sent in the Normal slot at offset 12.
        /// </summary>
        public Vector3 Velocity;
        /// <summary>
        /// A packed 4-byte colour at offset 24, sent in the Color slot.
        /// </summary>
        public Color Random;
        /// <summary>
        /// Sent as TextureCoordinate 0 at offset 28, which gives the total of 32 bytes.
        /// </summary>
        public float Time;

        // Describe the layout of this vertex structure.
        public readonly static VertexElement[] VertexElements =
        {
            new VertexElement(0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0),
            new VertexElement(12, VertexElementFormat.Vector3, VertexElementUsage.Normal, 0),
            new VertexElement(24, VertexElementFormat.Color, VertexElementUsage.Color, 0),
            new VertexElement(28, VertexElementFormat.Single, VertexElementUsage.TextureCoordinate, 0),
        };

        //Update SizeInBytes if you add more elements to the structure!
        public const int SizeInBytes = 32;
    }
}
