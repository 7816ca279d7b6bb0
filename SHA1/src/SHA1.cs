/*
 * Computes a SHA-1 digest of a string and returns it as five hex-formatted 32-bit words separated
 * by spaces. SHA1son pads the message with SHA1_preprocessMessage into a COM scripting dictionary
 * of Int32C words keyed from 1. For each 16-word block it builds an 80-entry schedule with
 * SHA1_prepareW, which reads block words through SHA1_M. It then runs 80 rounds that combine
 * SHA1_f and SHA1_K. All 32-bit addition, rotation and bitwise logic is delegated to Int32C,
 * mostly through late binding, so member names are resolved only at run time.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace IXLAVO
{
    public static class SHA1
    {
        /// <summary>
        /// LateGet with an argument array calls the method or property named by name on target at
        /// run time, so a misspelt name fails only when the call runs.
        /// </summary>
        private static object LateInvoke(object target, string name, params object[] args)
        {
            return NewLateBinding.LateGet(target, null, name, args, null, null, null);
        }

        private static object Item(object dict, object key)
        {
            // Reads dict(key) through the late-bound default indexer; both the padded message and
            // the schedule dictionaries are read this way.
            return NewLateBinding.LateIndexGet(dict, new object[] { key }, null);
        }

        public static object SHA1son(object msg)
        {
            object l_paddedMessage;
            int numBlocks;
            object l_Wt;
            Int32C[] h = new Int32C[5];
            Int32C A, B, C, D, e, tmp;
            l_paddedMessage = SHA1_preprocessMessage(Conversions.ToString(msg));
            // The padded length is always a multiple of 512 bits, so count is a multiple of 16
            // words. A 3-character message gives 16 words and one block.
            numBlocks = Conversions.ToInteger(Operators.DivideObject(LateInvoke(l_paddedMessage, "count"), 16));
            // These are the standard SHA-1 initial hash values, written as signed 32-bit integers.
            h[0] = Int32C.createInt32(1732584193);
            h[1] = Int32C.createInt32(-271733879);
            h[2] = Int32C.createInt32(-1732584194);
            h[3] = Int32C.createInt32(271733878);
            h[4] = Int32C.createInt32(-1009589776);
            // Blocks are numbered from 1 because SHA1_M turns the block number into a 1-based
            // dictionary key.
            for (int i = 1; i <= numBlocks; i++)
            {
                l_Wt = SHA1_prepareW(l_paddedMessage, i);
                // The working variables start each block from the hash state left by the previous
                // block, while h keeps that state for the additions after the rounds.
                A = (Int32C)h[0].clone();
                B = (Int32C)h[1].clone();
                C = (Int32C)h[2].clone();
                D = (Int32C)h[3].clone();
                e = (Int32C)h[4].clone();
                for (int t = 0; t <= 79; t++)
                {
                    // The round value is ROTL5(A) + f_t(B,C,D) + e + K_t + W_t, built one plus32
                    // call at a time.
                    object sum = LateInvoke(A.ROTL32(5), "plus32", SHA1_f(t, B, C, D));
                    sum = LateInvoke(sum, "plus32", e);
                    sum = LateInvoke(sum, "plus32", SHA1_K(t));
                    tmp = (Int32C)LateInvoke(sum, "plus32", Item(l_Wt, t));
                    // The order matters: e must take D before D is overwritten, and C must take
                    // the rotated B before B is replaced by A.
                    e = D;
                    D = C;
                    C = B.ROTL32(30);
                    B = A;
                    A = tmp;
                }
                // Each block's result is added word by word into the running hash, which the next
                // block or the final output then uses.
                h[0] = h[0].plus32(A);
                h[1] = h[1].plus32(B);
                h[2] = h[2].plus32(C);
                h[3] = h[3].plus32(D);
                h[4] = h[4].plus32(e);
            }
            return h[0].formatHex() + " " + h[1].formatHex() + " " + h[2].formatHex() + " " + h[3].formatHex() + " " + h[4].formatHex();
        }

        // K_0..79 = round constants 0x5a827999, 0x6ed9eba1, 0x8f1bbcdc, 0xca62c1d6
        public static object SHA1_K(object t)
        {
            object result;
            // When t is outside 0 to 79 no branch matches, and the plain integer -1 is returned
            // rather than an Int32C.
            result = -1;
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 0, false), Operators.CompareObjectLessEqual(t, 19, false))))
                result = Int32C.createInt32(1518500249);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 20, false), Operators.CompareObjectLessEqual(t, 39, false))))
                result = Int32C.createInt32(1859775393);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 40, false), Operators.CompareObjectLessEqual(t, 59, false))))
                result = Int32C.createInt32(-1894007588);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 60, false), Operators.CompareObjectLessEqual(t, 79, false))))
                result = Int32C.createInt32(-899497514);
            return result;
        }

        // f_0..79 = array of functions
        public static object SHA1_f(object t, object x, object y, object z)
        {
            object ret;
            ret = Int32C.createInt32(-1);
            // Rounds 0-19 use Ch, 20-39 use Parity, 40-59 use Maj and 60-79 use Parity again.
            if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 0, false), Operators.CompareObjectLessEqual(t, 19, false))))
                ret = SHA1_Ch(x, y, z);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 20, false), Operators.CompareObjectLessEqual(t, 39, false))))
                ret = SHA1_Parity(x, y, z);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 40, false), Operators.CompareObjectLessEqual(t, 59, false))))
                ret = SHA1_Maj(x, y, z);
            else if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(t, 60, false), Operators.CompareObjectLessEqual(t, 79, false))))
                ret = SHA1_Parity(x, y, z);
            return ret;
        }

        public static object SHA1_Ch(object x, object y, object z)
        {
            // (x and y) xor (not x and z) takes each bit from y where x is 1 and from z where x is
            // 0. For example, x=0, y=1, z=1 gives 1.
            return LateInvoke(LateInvoke(x, "and32", y), "xor32", LateInvoke(LateInvoke(x, "not32"), "and32", z));
        }

        public static object SHA1_Maj(object x, object y, object z)
        {
            // XOR of the three pairwise ANDs gives the majority bit. Bits 1,1,0 give 1 xor 0 xor 0
            // = 1, and bits 1,1,1 give 1 xor 1 xor 1 = 1.
            return LateInvoke(LateInvoke(LateInvoke(x, "and32", y), "xor32", LateInvoke(x, "and32", z)), "xor32", LateInvoke(y, "and32", z));
        }

        // Parity / XOR
        public static object SHA1_Parity(object x, object y, object z)
        {
            return LateInvoke(LateInvoke(x, "xor32", y), "xor32", z);
        }

        // Step 1: Prepare message
        public static object SHA1_preprocessMessage(string msg)
        {
            int l_msgLength, l_dataBits, l_bitPad, l_paddedLength, c1, c2, c3, c4, index;
            double l_curWord;
            object l_paddedMessage;
            // Each character becomes one byte through Asc below, so the data length in bits is the
            // character count times 8.
            l_msgLength = Strings.Len(msg);
            l_dataBits = l_msgLength * 8;
            // bitPad is the number of zero bits that makes data + 1 + bitPad equal 448 mod 512.
            // The C# remainder can be negative, which is why 512 is added. With 56 characters,
            // (448 - 449) % 512 = -1 becomes 511, and the padded length is 1024 bits, or two
            // blocks.
            l_bitPad = (448 - (l_dataBits + 1)) % 512;
            if (l_bitPad < 0)
                l_bitPad += 512;
            l_paddedLength = l_dataBits + 1 + l_bitPad + 64; // in bits
            // Every word from 1 to paddedLength/32 starts as zero, so any word not written below
            // stays zero padding.
            l_paddedMessage = Interaction.CreateObject("scripting.dictionary", "");
            for (l_curWord = 1; l_curWord <= l_paddedLength / 32.0; l_curWord++)
                NewLateBinding.LateCall(l_paddedMessage, null, "add", new object[] { l_curWord, Int32C.createInt32(0) }, null, null, null, true);
            // Each full group of 4 characters is packed into one word, with the first character
            // passed as the first byte argument.
            for (l_curWord = 1; l_curWord <= Conversion.Int(l_msgLength / 4.0); l_curWord++)
            { // split every 4 characters
                c1 = Strings.Asc(Strings.Mid(msg, (int)Math.Round((l_curWord - 1) * 4.0 + 1), 1));
                c2 = Strings.Asc(Strings.Mid(msg, (int)Math.Round((l_curWord - 1) * 4.0 + 2), 1));
                c3 = Strings.Asc(Strings.Mid(msg, (int)Math.Round((l_curWord - 1) * 4.0 + 3), 1));
                c4 = Strings.Asc(Strings.Mid(msg, (int)Math.Round((l_curWord - 1) * 4.0 + 4), 1));
                NewLateBinding.LateIndexSet(l_paddedMessage, new object[] { l_curWord, Int32C.createInt32Bytes(c1, c2, c3, c4) }, null);
            }
            c1 = 0;
            c2 = 0;
            c3 = 0;
            c4 = 0;
            // index is the word after the last full group. It holds the 0 to 3 leftover characters
            // followed by the 128 marker byte. With 5 characters, index is 2, c1 is the fifth
            // character and c2 is 128.
            index = (int)Math.Round(Conversion.Int(l_msgLength / 4.0) + 1);
            if (l_msgLength % 4 > 0)
            { // still left bits to add
                c1 = Strings.Asc(Strings.Mid(msg, (index - 1) * 4 + 1, 1));
                if (l_msgLength % 4 > 1)
                {
                    c2 = Strings.Asc(Strings.Mid(msg, (index - 1) * 4 + 2, 1));
                    if (l_msgLength % 4 > 2)
                        c3 = Strings.Asc(Strings.Mid(msg, (index - 1) * 4 + 3, 1));
                }
            }
            // When the length is a multiple of 4, the marker byte opens a fresh word.
            if (l_msgLength % 4 == 0)
                c1 = 128;
            else if (l_msgLength % 4 == 1)
                c2 = 128;
            else if (l_msgLength % 4 == 2)
                c3 = 128;
            else if (l_msgLength % 4 == 3)
                c4 = 128;
            NewLateBinding.LateIndexSet(l_paddedMessage, new object[] { index, Int32C.createInt32Bytes(c1, c2, c3, c4) }, null);
            // The last word receives the bit length. The word before it keeps its initial zero.
            NewLateBinding.LateIndexSet(l_paddedMessage, new object[] { l_paddedLength / 32.0, Int32C.createInt32(l_dataBits) }, null);
            return l_paddedMessage;
        }

        // 16 words from original message: M(i)_(16-(32)bits)
        public static object SHA1_M(object l_paddedMessage, object i, object k)
        {
            // Maps block i (from 1) and word k (from 0) to the key 16*(i-1)+k+1. For example, i=2
            // and k=0 gives key 17.
            return Item(l_paddedMessage, Operators.AddObject(Operators.AddObject(Operators.MultiplyObject(16, Operators.SubtractObject(i, 1)), k), 1));
        }

        // Step 2: Message Schedule
        public static object SHA1_prepareW(object l_paddedMessage, object l_i)
        {
            object l_W_dict, l_W_t;
            // W (array of 32-bit)
            l_W_dict = Interaction.CreateObject("scripting.dictionary", "");
            // t must run in ascending order, because entries from 16 on read earlier schedule
            // entries.
            for (int t = 0; t <= 79; t++)
            {
                if (t <= 15)
                    NewLateBinding.LateIndexSet(l_W_dict, new object[] { t, SHA1_M(l_paddedMessage, l_i, t) }, null); // M(i)_t
                else
                { // (t >= 16)
                    // W_t = ROTL1(W_{t-3} xor W_{t-8} xor W_{t-14} xor W_{t-16}). The rotation by
                    // 1 is applied on the next line, before the value is stored.
                    l_W_t = LateInvoke(LateInvoke(LateInvoke(Item(l_W_dict, t - 3), "xor32", Item(l_W_dict, t - 8)), "xor32", Item(l_W_dict, t - 14)), "xor32", Item(l_W_dict, t - 16));
                    NewLateBinding.LateIndexSet(l_W_dict, new object[] { t, LateInvoke(l_W_t, "ROTL32", 1) }, null);
                }
            }
            return l_W_dict;
        }
    }
}
