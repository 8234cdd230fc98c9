/*
 * A grid index with integer X, Y and Z, where Y is the height. Unit direction vectors, addition
 * and value equality let cells step to their neighbours and be compared or hashed by value.
 */
using System;

namespace DRARITEC.Cubes.Cells
{
    /// <summary>
    /// The index of a cell in the grid; Y is the height.
    /// </summary>
    public struct IntVector3 : IEquatable<IntVector3>
    {
        public int X, Y, Z;

        public IntVector3(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Each direction property returns a new value on every read.
        /// </summary>
        public static IntVector3 Up => new IntVector3(0, 1, 0);
        public static IntVector3 Down => new IntVector3(0, -1, 0);
        public static IntVector3 Right => new IntVector3(1, 0, 0);
        public static IntVector3 Left => new IntVector3(-1, 0, 0);
        public static IntVector3 Forward => new IntVector3(0, 0, 1);
        public static IntVector3 Back => new IntVector3(0, 0, -1);

        /// <summary>
        /// A copy with another height.
        /// </summary>
        public IntVector3 SetY(int y)
        {
            return new IntVector3(X, y, Z);
        }

        /// <summary>
        /// Addition is componentwise, so (1, 0, 2) + Up gives (1, 1, 2).
        /// </summary>
        public static IntVector3 operator +(IntVector3 a, IntVector3 b) => new IntVector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        /// <summary>
        /// Equality compares the three fields, so two separately built vectors with the same
        /// numbers are equal.
        /// </summary>
        public static bool operator ==(IntVector3 a, IntVector3 b) => a.Equals(b);
        public static bool operator !=(IntVector3 a, IntVector3 b) => !a.Equals(b);

        public bool Equals(IntVector3 other) => X == other.X && Y == other.Y && Z == other.Z;
        public override bool Equals(object obj) => obj is IntVector3 other && Equals(other);
        /// <summary>
        /// The hash comes from the same three fields, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode() => (X, Y, Z).GetHashCode();
        public override string ToString() => $"({X}, {Y}, {Z})";
    }
}
