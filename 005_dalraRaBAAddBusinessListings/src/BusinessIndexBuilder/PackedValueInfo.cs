/*
 * Marks a byte range within a shared buffer by its start offset and length in bytes.
 */
using System;
using dalraRa.Common;

namespace dalraRa.BAAddBusinessListings.BusinessIndexBuilder
{
    public struct PackedValueInfo
    {
        public byte[] Buffer;
        public int StartIndex;
        public int LengthInBytes;
    }
}
