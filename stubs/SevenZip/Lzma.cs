// Stand-in for the LZMA SDK coder (SevenZip.Compression.LZMA); the work is done by SharpCompress's LzmaStream.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        // No end marker: the reader is told the unpacked size.
        private readonly LzmaEncoderProperties mProperties = new LzmaEncoderProperties(false);

        /// <summary>Writes the 5 property bytes (lc/lp/pb byte + dictionary size).</summary>
        public void WriteCoderProperties(Stream outStream)
        {
            using (LzmaStream lzma = new LzmaStream(mProperties, false, new MemoryStream()))
            {
                outStream.Write(lzma.Properties, 0, lzma.Properties.Length);
            }
        }

        /// <summary>Packs inSize bytes from inStream's position into outStream.</summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long done = 0;
            LzmaStream lzma = new LzmaStream(mProperties, false, outStream);
            byte[] buffer = new byte[81920];
            while (done < inSize)
            {
                int read = inStream.Read(buffer, 0, (int)System.Math.Min(buffer.Length, inSize - done));
                if (read == 0)
                    break;
                lzma.Write(buffer, 0, read);
                done += read;
            }
            // Disposing flushes the last bytes; it does not close outStream.
            lzma.Dispose();
        }
    }

    public class Decoder
    {
        private byte[] mProperties;

        public void SetDecoderProperties(byte[] properties)
        {
            mProperties = (byte[])properties.Clone();
        }

        /// <summary>
        /// Unpacks from inStream's current position into outStream until outSize bytes are written.
        /// inSize is not trusted: the packed data is what is left of inStream.
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            long packed = inStream.CanSeek ? inStream.Length - inStream.Position : -1;
            // Not disposed: disposing would close inStream, which belongs to the caller.
            LzmaStream lzma = new LzmaStream(mProperties, inStream, packed, outSize);
            byte[] buffer = new byte[81920];
            long done = 0;
            while (done < outSize)
            {
                int read = lzma.Read(buffer, 0, (int)System.Math.Min(buffer.Length, outSize - done));
                if (read == 0)
                    throw new InvalidDataException("LZMA data ends after " + done + " of " + outSize + " bytes");
                outStream.Write(buffer, 0, read);
                done += read;
            }
        }
    }
}
