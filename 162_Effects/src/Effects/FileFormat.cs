using System;
using System.IO;

namespace Effects
{
    /// <summary>File format.</summary>
    public abstract class FileFormat
    {
        protected const byte CCMD   = 0xe0;
        protected const byte CVAL   = 0x1f;
        protected const byte CEQU   = 0x00;
        protected const byte CSKIP  = 0x20;
        protected const byte CNNUL  = 0x40;
        protected const byte CEND   = 0x60;
        /// <summary>Get the short names of the derived image type.</summary>
        public abstract string[] ShortName { get; }
        /// <summary>Get the long names of the derived image type.</summary>
        public abstract string[] LongName { get; }
        /// <summary>Get the MIME types of the derived image type.</summary>
        public abstract string[] MimeType { get; }
        /// <summary>Get the extensions of the derived image type.</summary>
        public abstract string[] Extension { get; }
        /// <summary>Get the signature patterns of the derived image type.</summary>
        public abstract byte[][] Signatures { get; }

        /// <summary>Perform a pattern match test with the arbitrary sized file content.</summary>
        /// <param name="signatures">The array of sized byte arrays representing a file data pattern.</param>
        /// <param name="s">The byte stream to test.</param>
        /// <returns>-1 if no match was found, otherwise an index of the matching pattern returned.</returns>
        public int CheckSignature(byte[][] signatures, Stream s)
        {
            // A null table never matches, so a format without signatures, such as TgaV1, can never
            // be returned here.
            if (signatures == null) { return -1; }

            // Any exception ends testing of every remaining pattern of this format and returns -1.
            // That includes a seek before the start, an I/O error, or the "Bad signature pattern"
            // throw below.
            try
            {
                // Limitation of initial headreads or subsequent stream tests
                const int headreads = 256;

                // Buffer for the bytes read from the stream
                byte[] line = new byte[headreads];

                // Loop through all patterns
                for (int n = 0; n < signatures.Length; n++)
                {
                    // Each pattern is evaluated from the start of the stream, independent of where
                    // the previous pattern or format left the position.
                    s.Position = 0;
                    // Despite its name, this flag means "mismatch found". It stops the pattern
                    // loop, and if it stays false the pattern is accepted.
                    bool matchflag = false;
                    int m = 0;

                    // Loop through multiple start of bytearray
                    while (m < signatures[n].Length && !matchflag)
                    {
                        // Get a compound count+method value
                        byte value = signatures[n][m++];
                        // The low 5 bits hold a count from 0 to 31, so the 256-byte buffer always
                        // fits one read. For example, 0x24 is command 0x20 (skip) with a count of
                        // 4.
                        byte count = (byte)(value & CVAL);

                        // See what the other bits mean.
                        switch (value & CCMD)
                        {
                            // The command byte is followed by count literal bytes, which are
                            // compared against the next count bytes of the file. A count of 0
                            // always passes.
                            case CEQU:
                                // Read next sequence of input bytes (count in low 5 bits)
                                if (s.Read(line, 0, count) != count)
                                {
                                    // A short read, such as at the end of the file, counts as a
                                    // mismatch, so a file shorter than the pattern never matches.
                                    matchflag = true;
                                    break;
                                }

                                // Test signature against file content
                                for (int p = 0; p < count; p++)
                                {
                                    // m advances only on equal bytes. After a mismatch it is left
                                    // mid-literal, which is harmless because the while loop exits
                                    // on the flag.
                                    if (line[p] != signatures[n][m])
                                    {
                                        matchflag = true;
                                        // This exits only the for loop. The while loop then stops
                                        // because the flag is set.
                                        break;
                                    }

                                    m++;
                                }
                                break;

                            // Skipping past the end of the stream is allowed. The next read then
                            // returns 0 bytes and counts as a mismatch.
                            case CSKIP:
                                // Use low 5 bits as skip length and skip forward
                                s.Position += count;
                                break;

                            // This seeks to count bytes before the end of the file. For a file
                            // shorter than count, the negative position throws, and the catch
                            // returns -1.
                            case CEND:
                                // Use low 5 bits as skip length and skip back from the end
                                s.Position = s.Length - count;
                                break;

                            // The next count bytes must contain at least one non-zero byte. Their
                            // values are not compared, and no literal bytes follow this command in
                            // the pattern.
                            case CNNUL:
                                // Read next sequence of input bytes (count in low 5 bits)
                                if (s.Read(line, 0, count) != count)
                                {
                                    matchflag = true;
                                    // Inside the if, this break leaves the switch. The flag then
                                    // ends the while loop.
                                    break;
                                }

                                // Read the signature for a non-NULL bit pattern in the header
                                int i;
                                for (i = 0; i < count; i++)
                                {
                                    if (line[i] != 0x00) { break; }
                                }
                                // Only an all-zero run reaches count and fails.
                                if (i == count)
                                {
                                    // Flag up a type mismatch
                                    matchflag = true;
                                }
                                break;

                            default:
                                // This is caught by the catch below, so a malformed pattern
                                // silently yields -1 for this format.
                                throw new Exception("Bad signature pattern");
                        } // switch
                    } // while

                    // Did we reach the end?
                    if (!matchflag)
                    {
                        // No mismatch, so we have found an acceptable pattern, return the index
                        return n;
                    }
                } // for
            }
            catch
            {
                // We got to an unexpected end of file
            }

            // Return a mis-match result code
            return -1;
        }
    }
}
