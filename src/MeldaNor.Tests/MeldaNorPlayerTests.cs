/*
 * Exercises MeldaNorPlayer. MeldaNorPlayerInit takes sample arrays or a file path, returns an
 * empty string on success or a message otherwise, and sets IsValid. The tests then use Play, Stop
 * and the FinishedPlaying event. Sample inits are checked by reading tmp_player.wav back through
 * AlviriaReadWav.
 */
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MeldaNor.Base;
using Xunit;

namespace MeldaNor.Tests
{
    public class MeldaNorPlayerTests
    {
        #region function
        [Fact]
        public void InitFromSamplesWritesPlayerFile()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();

            Assert.Equal("", player.MeldaNorPlayerInit(new[] { 0.5, -0.25 }, 8000, 16));
            Assert.True(player.IsValid);
            Assert.Equal(new[] { 0.5, -0.25 }, new AlviriaReadWav("tmp_player.wav").GetArrayDouble('l'));

            // A two-dimensional array holds one frame per row. Rows (0.5, -0.25) and (-0.5, 0.25)
            // therefore read back over two channels as 0.5, -0.25, -0.5, 0.25.
            Assert.Equal("", player.MeldaNorPlayerInit(new[,] { { 0.5, -0.25 }, { -0.5, 0.25 } }, 8000, 16));
            Assert.True(player.IsValid);
            AlviriaReadWav reader = new AlviriaReadWav("tmp_player.wav");
            Assert.Equal(2, reader.NumberChannels);
            Assert.Equal(new[] { 0.5, -0.25, -0.5, 0.25 }, reader.GetArrayDouble('m'));
        }

        [Fact]
        public void InitFromSamplesReportsBadBitsAndClipping()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();

            // 12 bits is refused and leaves IsValid false, and a value beyond 1.0 is reported as
            // clipping.
            Assert.Equal("Invalid bitsPerSample.  Must be 8, 16, 24, 32, or 64", player.MeldaNorPlayerInit(new[] { 0.5 }, 8000, 12));
            Assert.False(player.IsValid);
            Assert.Equal("Clipping occurred", player.MeldaNorPlayerInit(new[] { 1.5 }, 8000, 16));
        }

        [Fact]
        public void InitFromPathAcceptsWav()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();

            // Four zero bytes are two silent 16-bit mono samples.
            Assert.Equal("", player.MeldaNorPlayerInit(WavFile.Write("path.wav", 8000, 16, 1, new byte[4])));
            Assert.True(player.IsValid);
        }

        [Fact]
        public void InitFromPathReportsWhatIsWrong()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();
            File.WriteAllText("notes.txt", "not sound");
            File.WriteAllBytes("short.wav", new byte[10]);

            // Each bad path returns its own message, matched exactly: an empty path, a missing
            // file, a text file and a 10-byte file.
            Assert.Equal("Path is null or empty", player.MeldaNorPlayerInit(""));
            Assert.Equal("Can't find file", player.MeldaNorPlayerInit("missing.wav"));
            Assert.Equal("Unkown format", player.MeldaNorPlayerInit("notes.txt"));
            Assert.Equal("Invalid Data", player.MeldaNorPlayerInit("short.wav"));
            Assert.False(player.IsValid);
        }

        [Fact]
        public void PlayThenStop()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();
            MeldaNorPlayer idle = new MeldaNorPlayer();
            int finished = 0, idleFinished = 0;
            player.FinishedPlaying += (sender, e) => finished++;
            idle.FinishedPlaying += (sender, e) => idleFinished++;
            player.MeldaNorPlayerInit(new double[800], 8000, 16);

            player.Play();
            Assert.True(player.IsPlaying);

            player.Stop();
            Assert.Equal(1, finished);
            Assert.False(player.IsPlaying);

            // 800 samples at 8000 Hz last 100 ms, after which the timer stops this player alone.
            player.Play();
            // Application.DoEvents processes pending window messages on this thread so that a
            // timer ticking through them can end playback. The loop gives up after 200 × 10 ms,
            // about 2 s.
            for (int i = 0; i < 200 && player.IsPlaying; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(player.IsPlaying);
            Assert.Equal(2, finished);
            // The idle player's handler never runs, so one player's end raises only its own event.
            Assert.Equal(0, idleFinished);
        }

        [Fact]
        public void StopsWithoutHandlerAndPlaysNothingEmpty()
        {
            MeldaNorPlayer player = new MeldaNorPlayer();

            // Stop before any init and with no handler attached must not throw, and an empty
            // sample array leaves nothing to play.
            player.Stop();
            player.MeldaNorPlayerInit(new double[0], 8000, 16);
            player.Play();
            Assert.False(player.IsPlaying);
        }
        #endregion function
    }
}
