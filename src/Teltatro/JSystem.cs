/*
 * Swaps the byte order of a 32-bit value, e.g. 0x11223344 becomes 0x44332211.
 */
namespace Teltatro
{
    public static class JSystem
    {
        public static uint ReverseBytes(uint Value)
        {
            return (Value & 0x000000FFU) << 24 | (Value & 0x0000FF00U) << 8 |
                   (Value & 0x00FF0000U) >> 8 | (Value & 0xFF000000U) >> 24;
        }
    }
}
