// Stand-in for the lzma plug-in that packs ghost-track data: the work is handed on to SharpCompress's LzmaStream.
// A buffer with a header starts as an .lzma file does: the 5 property bytes, then the unpacked size in 8 bytes.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

public static class lzma
{
    public static bool compressBuffer(byte[] inBuffer, ref byte[] outBuffer, bool makeHeader)
    {
        var output = new MemoryStream();
        using (var stream = new LzmaStream(new LzmaEncoderProperties(), false, output))
        {
            if (makeHeader)
            {
                output.Write(stream.Properties, 0, stream.Properties.Length);
                output.Write(BitConverter.GetBytes((long)inBuffer.Length), 0, 8);
            }
            stream.Write(inBuffer, 0, inBuffer.Length);
        }
        outBuffer = output.ToArray();
        return true;
    }

    // 0 when the buffer was unpacked
    public static int decompressBuffer(byte[] inBuffer, ref byte[] outBuffer, bool hasHeader)
    {
        if (!hasHeader || inBuffer == null || inBuffer.Length < 13)
        {
            return 1;
        }
        byte[] properties = new byte[5];
        Array.Copy(inBuffer, properties, 5);
        long size = BitConverter.ToInt64(inBuffer, 5);
        try
        {
            using (var stream = new LzmaStream(properties, new MemoryStream(inBuffer, 13, inBuffer.Length - 13), inBuffer.Length - 13, size))
            {
                byte[] result = new byte[size];
                int read = 0, n;
                while (read < size && (n = stream.Read(result, read, (int)size - read)) > 0)
                {
                    read += n;
                }
                if (read < size)
                {
                    return 1;
                }
                outBuffer = result;
            }
        }
        catch (Exception)
        {
            return 1;
        }
        return 0;
    }
}
