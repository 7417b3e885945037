using System;

namespace esriBA.GeographyDirectory
{
    /// <summary>
    /// Bits of the layer kinds of the geography directory that advanced layer choosers filter
    /// by. The pages give it as a named value or as its number, so it converts both ways.
    /// </summary>
    public struct future1Layers : IEquatable<future1Layers>
    {
        public static readonly future1Layers flyr_none = new future1Layers(0);
        public static readonly future1Layers flyr_isroadlineNetwork = new future1Layers(2048);

        private readonly long m_bits;

        public future1Layers(long bits)
        {
            m_bits = bits;
        }

        public static implicit operator long(future1Layers value)
        {
            return value.m_bits;
        }

        public static implicit operator future1Layers(long bits)
        {
            return new future1Layers(bits);
        }

        public bool Equals(future1Layers other)
        {
            return m_bits == other.m_bits;
        }

        public override bool Equals(object obj)
        {
            return obj is future1Layers && Equals((future1Layers)obj);
        }

        public override int GetHashCode()
        {
            return m_bits.GetHashCode();
        }

        public override string ToString()
        {
            return m_bits.ToString();
        }
    }
}
