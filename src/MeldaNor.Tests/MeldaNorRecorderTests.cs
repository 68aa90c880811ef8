/*
 * Records through MeldaNorRecorder while the MCI_STANDIN_INPUT environment variable names a WAV
 * file, and compares GetData against that file's samples. It also checks that the seconds limit in
 * StartRecording ends recording, and that FinishedRecording is not raised on a second, idle
 * recorder.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MeldaNor.Base;
using Xunit;

namespace MeldaNor.Tests
{
    public class MeldaNorRecorderTests
    {
        #region function
        [Fact]
        public void RecordsWhatTheInputHolds()
        {
            // One second of a 16-bit ramp that the stand-in microphone hears.
            byte[] input = new byte[16000];
            // i * 7 wraps modulo 256, so the bytes form a varied pattern rather than silence.
            for (int i = 0; i < input.Length; i++) input[i] = (byte)(i * 7);
            Environment.SetEnvironmentVariable("MCI_STANDIN_INPUT", WavFile.Write("input.wav", 8000, 16, 1, input));
            double[] heard = new AlviriaReadWav("input.wav").GetArrayDouble('l');

            MeldaNorRecorder recorder = new MeldaNorRecorder();
            int finished = 0;
            recorder.FinishedRecording += (sender, e) => finished++;
            recorder.MeldaNorRecorderInit(8000);
            // The limit is 5 s but Stop comes after 200 ms, so data holds only the start of the
            // input and must match its first samples.
            recorder.StartRecording(5);
            Thread.Sleep(200);
            recorder.Stop();

            Assert.Equal(1, finished);
            Assert.False(recorder.IsRecording);
            double[] data = recorder.GetData();
            Assert.NotEmpty(data);
            Assert.Equal(heard.Take(data.Length), data);
        }

        [Fact]
        public void MaxSecondsStopsOnlyThatRecorder()
        {
            MeldaNorRecorder recorder = new MeldaNorRecorder();
            MeldaNorRecorder idle = new MeldaNorRecorder();
            int idleFinished = 0;
            idle.FinishedRecording += (sender, e) => idleFinished++;
            recorder.MeldaNorRecorderInit(8000);

            // No FinishedRecording handler is attached to this recorder.
            recorder.StartRecording(1);
            // Polling for up to 300 × 10 ms (3 s) while pumping messages gives the 1-second limit
            // time to end the recording.
            for (int i = 0; i < 300 && recorder.IsRecording; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(recorder.IsRecording);
            Assert.Equal(0, idleFinished);
            Assert.NotEmpty(recorder.GetData());
        }
        #endregion function
    }
}
