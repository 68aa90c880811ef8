/*
 * Writes a 44-byte WAV header and the given data bytes, then returns the path so that calls can
 * nest. Tests share file names such as tmp_player.wav, and parallel runs are switched off for the
 * assembly.
 */
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MeldaNor.Tests
{
    /// <summary>
    /// Writes test WAV files byte by byte, so reading is checked apart from AlviriaWriteWav.
    /// </summary>
    static class WavFile
    {
        #region function
        public static string Write(string path, int fs, int bits, int channels, byte[] data)
        {
            int blockAlign = channels * bits / 8;
            using (BinaryWriter writer = new BinaryWriter(File.Open(path, FileMode.Create)))
            {
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts what follows it: 4 for WAVE, 24 for the fmt chunk and 8 for
                // the data header, plus the data.
                writer.Write(36 + data.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                // Format 1 is integer PCM and 3 is IEEE float, so 32- and 64-bit data is marked
                // float.
                writer.Write((short)(bits < 32 ? 1 : 3));
                writer.Write((short)channels);
                writer.Write(fs);
                writer.Write(fs * blockAlign);
                writer.Write((short)blockAlign);
                writer.Write((short)bits);
                writer.Write("data".ToCharArray());
                writer.Write(data.Length);
                writer.Write(data);
            }
            return path;
        }
        #endregion function
    }
}
