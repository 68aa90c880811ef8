/*
 * Checks that AlviriaReadWav parses WAV headers and scales samples to doubles. It reads files
 * written byte by byte by WavFile, or tmp_player.wav as written by MeldaNorPlayerInit. Each test
 * builds its file first, then opens a reader on that path. It then checks the header properties
 * and GetArrayDouble, where 'l' and 'r' pick a channel and 'm' returns every sample frame by
 * frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MeldaNor.Base;
using Xunit;

namespace MeldaNor.Tests
{
    public class AlviriaReadWavTests
    {
        #region function
        [Fact]
        public void ReadsEachChannelOfStereoFile()
        {
            // Frames (16384, -8192) and (-16384, 8192), 16-bit little-endian.
            byte[] data = { 0x00, 0x40, 0x00, 0xE0, 0x00, 0xC0, 0x00, 0x20 };
            // The reader opens a read-only file here, so it must not need write access. The
            // attribute is cleared afterwards because File.Open with FileMode.Create fails on a
            // read-only file.
            File.SetAttributes(WavFile.Write("stereo.wav", 8000, 16, 2, data), FileAttributes.ReadOnly);
            AlviriaReadWav reader = new AlviriaReadWav("stereo.wav");
            File.SetAttributes("stereo.wav", FileAttributes.Normal);

            Assert.True(reader.IsFileValid);
            Assert.Equal(8000, reader.SamplingFrequency);
            Assert.Equal(16, reader.BitDepth);
            Assert.Equal(2, reader.NumberChannels);
            Assert.Equal(2, reader.NumberSamples);
            // 16-bit values are scaled by 32768, so 16384 gives 0.5 and -8192 gives -0.25.
            Assert.Equal(new[] { 0.5, -0.5 }, reader.GetArrayDouble('l'));
            Assert.Equal(new[] { -0.25, 0.25 }, reader.GetArrayDouble('r'));
            Assert.Equal(new[] { 0.5, -0.25, -0.5, 0.25 }, reader.GetArrayDouble('m'));
        }

        [Fact]
        public void MissingFileIsInvalidAndEmpty()
        {
            AlviriaReadWav reader = new AlviriaReadWav("missing.wav");

            Assert.False(reader.IsFileValid);
            Assert.Empty(reader.GetArrayDouble('l'));
        }

        [Fact]
        public void ReadsBackEachBitDepthWritten()
        {
            double[] samples = { 0.5, -0.25, 0 };
            foreach (int bits in new[] { 8, 16, 32, 64 })
            {
                Assert.Equal("", new MeldaNorPlayer().MeldaNorPlayerInit(samples, 8000, bits));
                AlviriaReadWav reader = new AlviriaReadWav("tmp_player.wav");

                Assert.Equal(bits, reader.BitDepth);
                Assert.Equal(samples, reader.GetArrayDouble('l'));
            }
        }

        [Fact]
        public void ReadsExtensible32BitIntegerFileWithChunkBeforeData()
        {
            // 0.5 and -0.25 as 32-bit integers, little-endian.
            List<byte> file = File.ReadAllBytes(WavFile.Write("ext.wav", 8000, 32, 1, new byte[] { 0, 0, 0, 0x40, 0, 0, 0, 0xE0 })).ToList();
            // fmt grows to 40 bytes with format 0xFFFE; its extension names integer PCM (1), and a
            // fact chunk comes before data.
            file[16] = 40;
            // Offset 16 holds the fmt chunk size and offsets 20-21 the format tag, low byte first.
            // WavFile wrote tag 3 for 32 bits, and the extension inserted below names integer PCM
            // instead, so 0x40000000 / 2^31 gives 0.5.
            file[20] = 0xFE;
            file[21] = 0xFF;
            // Offset 36 is just past the 16-byte fmt body (12 bytes of RIFF header plus 8 of fmt
            // header). 60 is 36 plus these 24 bytes, which puts the fact chunk directly before
            // data.
            file.InsertRange(36, new byte[] { 22, 0, 32, 0, 4, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0x10, 0, 0x80, 0, 0, 0xAA, 0, 0x38, 0x9B, 0x71 });
            file.InsertRange(60, new byte[] { (byte)'f', (byte)'a', (byte)'c', (byte)'t', 4, 0, 0, 0, 2, 0, 0, 0 });
            File.WriteAllBytes("ext.wav", file.ToArray());

            AlviriaReadWav reader = new AlviriaReadWav("ext.wav");
            Assert.Equal(2, reader.NumberSamples);
            Assert.Equal(new[] { 0.5, -0.25 }, reader.GetArrayDouble('l'));
        }

        [Fact]
        public void ReadsAndWrites24BitSamples()
        {
            // 0.5 is 0x400000 and -0.25 is 0xE00000, little-endian.
            byte[] data = { 0x00, 0x00, 0x40, 0x00, 0x00, 0xE0 };
            AlviriaReadWav reader = new AlviriaReadWav(WavFile.Write("s24.wav", 8000, 24, 1, data));
            Assert.Equal(new[] { 0.5, -0.25 }, reader.GetArrayDouble('l'));

            Assert.Equal("", new MeldaNorPlayer().MeldaNorPlayerInit(new[] { 0.5, -0.25 }, 8000, 24));
            // The player writes a 44-byte header, so skipping it leaves only the sample bytes,
            // which must equal the hand-built 24-bit data.
            Assert.Equal(data, File.ReadAllBytes("tmp_player.wav").Skip(44).ToArray());
        }

        [Fact]
        public void EnvelopeFadesInAndOut()
        {
            double[] ones = { 1, 1, 1, 1, 1, 1 };
            new MeldaNorPlayer().MeldaNorPlayerInit(ones, 1000, 64);
            AlviriaReadWav fadeIn = new AlviriaReadWav("tmp_player.wav");
            AlviriaReadWav fadeOut = new AlviriaReadWav("tmp_player.wav");

            // 4 ms at 1000 Hz is a ramp of 4 samples.
            fadeIn.ApplyEnvelope(4, 0);
            fadeOut.ApplyEnvelope(4, 1);

            Assert.Equal(new[] { 0, 0.25, 0.5, 0.75, 1, 1 }, fadeIn.GetArrayDouble('l'));
            // With 0 the first four samples are scaled by 0/4 up to 3/4. With 1 the last four are
            // scaled from 3/3 down to 0/3, so the fade-out reaches zero on the final sample.
            Assert.Equal(new[] { 1, 1, 1, 2 / 3.0, 1 / 3.0, 0 }, fadeOut.GetArrayDouble('l'));
        }
        #endregion function
    }
}
