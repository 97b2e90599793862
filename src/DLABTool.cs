/*
 * Compresses and decompresses whole files with the SevenZip LZMA coder. The compressed layout is
 * the coder properties, then the uncompressed length as 8 bytes in the machine's byte order, then
 * the LZMA stream. DecompressFileLZMA reads back that same header that CompressFileLZMA writes. A
 * helper also returns a fixed build folder prefix.
 */
using System;
using System.IO;
using UnityEngine;

public class DLABTool
{
    /// <summary>
    /// 文件lzma压缩
    /// </summary>
    /// <param name="inFile">输入文件路径</param>
    /// <param name="outFile">输出文件路径</param>
    public static void CompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
        FileStream input = new FileStream(inFile, FileMode.Open);
        FileStream output = new FileStream(outFile, FileMode.Create);
        coder.WriteCoderProperties(output);
        // The length goes out through BitConverter, so its byte order follows the machine;
        // DecompressFileLZMA reads it back with ToInt64 in the same order.
        output.Write(BitConverter.GetBytes(input.Length), 0, 8);

        coder.Code(input, output, input.Length, -1, null);
        output.Flush();
        output.Close();
        input.Close();
    }
    /// <summary>
    /// 文件lzma解压缩
    /// </summary>
    /// <param name="inFile">输入文件路径</param>
    /// <param name="outFile">输出文件路径</param>
    public static void DecompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
        // Both files are closed even when a corrupt or truncated file makes the decoder throw.
        using (FileStream input = new FileStream(inFile, FileMode.Open))
        using (FileStream output = new FileStream(outFile, FileMode.Create))
        {
            //获取属性
            byte[] properties = new byte[5];
            // Properties are read as 5 bytes and the length as the next 8, so the stream is
            // positioned at the compressed data when decoding starts.
            input.Read(properties, 0, 5);

            //获取文件大小
            byte[] fileLengthBytes = new byte[8];
            input.Read(fileLengthBytes, 0, 8);
            //获取解压文件大小
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);

            //解压
            coder.SetDecoderProperties(properties);
            // The decoder is given the stored uncompressed length, which bounds how many bytes it
            // writes to the output.
            coder.Code(input, output, input.Length, fileLength, null);
            output.Flush();
            output.Close();
            input.Close();
        }
    }

    /// <summary>
    /// Always returns "Android/" whatever platform is running.
    /// </summary>
    public static string GetBuildTargetPath()
    {
        string path = "Android";
        return path + "/";
    }
}
