/*
 * Serializable ARGB color with one byte per channel, packed into an int with A in the top byte and
 * B in the low byte. ToString, GetHashCode and Equals all go through that packed value, so
 * instances with the same four channels compare and hash alike. It is exported as a TypeScript
 * interface.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using T4TS;

namespace BelraRia.EDiscovery.Review.Shared.Contracts.Common
{
    [TypeScriptInterface]
    [DataContract]
    public class ColorDto
    {
        [DataMember]
        public byte A { get; set; }
        [DataMember]
        public byte R { get; set; }
        [DataMember]
        public byte G { get; set; }
        [DataMember]
        public byte B { get; set; }

        [XmlText]
        public string Value { get; set; }

        public int ToArgb()
        {
            // Bytes widen to int before shifting, so A=0xFF, R=0x10, G=0x20, B=0x30 gives
            // 0xFF102030, which is negative as an int.
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public static ColorDto FromArgb(byte a, byte r, byte g, byte b)
        {
            return new ColorDto
            {
                A = a,
                R = r,
                G = g,
                B = b,
            };
        }

        public static ColorDto FromArgb(int argb)
        {
            // This reverses ToArgb: 0x80FF4010 yields A=0x80, R=0xFF, G=0x40, B=0x10, so
            // FromArgb(x).ToArgb() returns x for any int.
            byte A = (byte)((argb >> 24) & 0xFF);
            byte R = (byte)((argb >> 16) & 0xFF);
            byte G = (byte)((argb >> 8) & 0xFF);
            byte B = (byte)(argb & 0xFF);

            return new ColorDto
            {
                A = A,
                R = R,
                G = G,
                B = B,
            };
        }


        public override string ToString()
        {
            // Format "X" prints hex without leading zeros, so a packed value of 0x0000000A becomes
            // "A".
            return this.ToArgb().ToString("X");
        }

        public override int GetHashCode()
        {
            // Equal packed values give equal hex strings, which keeps the hash consistent with
            // Equals.
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var dto = obj as ColorDto;
            if (dto == null)
            {
                return false;
            }

            // Equal exactly when the packed ARGB values match.
            return ToArgb() == dto.ToArgb();
        }
    }
}
