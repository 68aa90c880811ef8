using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace MeldaNor.Base
{
    /// <summary>
    /// Records from the default input through an MCI "capture" alias and saves it to
    /// "tmp_recorded.wav"; a timer enforces the maximum length.
    /// </summary>
    public class MeldaNorRecorder
    {
        #region function
        /// <summary>
        /// Each instance has its own timer, so a tick stops only the recorder that started it.
        /// </summary>
        private Timer myTimer = new Timer();

        public int SamplesPerSecond;
        public int BitsPerSample = 16;
        private int Channels = 1;

        #region property    
        public bool IsRecording { get; set; }
        #endregion property

        #region event

        public event EventHandler FinishedRecording;
        #endregion event

        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            Stop();
        }
        /// <summary>
        /// Recording
        /// </summary>
        public MeldaNorRecorder()
        {
            myTimer.Tick += new EventHandler(TimerEventProcessor);
        }

        /// <summary>
        /// Must be called before StartRecording; SamplesPerSecond defaults to 0 and goes into the
        /// capture format unchecked.
        /// </summary>
        public void MeldaNorRecorderInit(int fs)
        {
            SamplesPerSecond = fs;
        }
        /// <summary>
        ///     Record sound
        /// </summary>
        /// <param name="maxSeconds">The number of maximum seconds to record</param>
        public void StartRecording(int maxSeconds)
        {
            if (IsRecording) return;
            // set the wave library audio capture properties
            int nAvgBytesPerSec = (BitsPerSample * Channels * SamplesPerSecond) / 8;
            int blockAlign = BitsPerSample * Channels / 8;
            string captureCommand = string.Format("set capture bitspersample {0} channels {1}", BitsPerSample, Channels);
            captureCommand += string.Format(" alignment {0} samplespersec {1} bytespersec {2}", blockAlign, SamplesPerSecond, nAvgBytesPerSec);
            captureCommand += " format tag pcm wait";
            // Closing first clears any capture alias left open, so the open below does not fail on
            // a name already in use.
            mciSendString("close capture", null, 0, IntPtr.Zero);
            mciSendString("open new type waveaudio alias capture", null, 0, IntPtr.Zero);
            // The format must be set after open and before record; "wait" makes the call return
            // only when the setting is done.
            mciSendString(captureCommand, null, 0, IntPtr.Zero);
            mciSendString("record capture", null, 0, IntPtr.Zero);
            IsRecording = true;
            // Set the timer interval in milliseconds and start
            myTimer.Interval = maxSeconds * 1000;
            myTimer.Start();
        }
        /// <summary>
        ///     Stop recording
        /// </summary>
        public void Stop()
        {
            mciSendString("stop capture", null, 0, IntPtr.Zero);
            // Saving must come after stop and before close, because closing discards the unsaved
            // buffer; the file is overwritten each time.
            mciSendString("save capture tmp_recorded.wav", null, 0, IntPtr.Zero);
            mciSendString("close capture", null, 0, IntPtr.Zero);
            IsRecording = false;
            myTimer.Stop();

            FinishedRecording?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        ///     Get recorded data
        /// </summary>
        public double[] GetData()
        {
            AlviriaReadWav reader = new AlviriaReadWav("tmp_recorded.wav");
            // 'l' picks channel 0; this recorder always records mono.
            return reader.GetArrayDouble('l');
        }

        #endregion function

        #region dll
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);
        #endregion dll
    }
}
