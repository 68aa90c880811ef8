/*
 * Plays a WAV file through the Windows MCI string interface under the fixed alias "audiofile". An
 * Init overload must run first: it either checks a file path, or writes the given samples to
 * "tmp_player.wav", and sets IsValid. Play opens the file, reads its length in milliseconds,
 * starts playback and arms a WinForms timer for that length. When the timer ticks, or when Stop is
 * called directly, the alias is closed and FinishedPlaying is raised.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace MeldaNor.Base
{
    public class MeldaNorPlayer
    {
        #region property
        /// <summary>
        /// Play sets this flag and Stop clears it; the timer does not change it directly.
        /// </summary>
        public bool IsPlaying { get; set; }
        private string Filename = "";
        public bool IsValid = false;

        /// <summary>
        /// Each instance has its own timer, so a tick stops only the player that started it.
        /// </summary>
        private Timer myTimer = new Timer();

        #endregion property

        #region Event

        /// <summary>
        /// Raised from Stop, when a handler is attached.
        /// </summary>
        public event EventHandler FinishedPlaying;
        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            Stop();
        }
        #endregion event

        #region function
        public MeldaNorPlayer()
        {
            // A WinForms timer raises Tick through the message loop, so the automatic stop needs a
            // running UI thread.
            myTimer.Tick += new EventHandler(TimerEventProcessor);
        }
        public string MeldaNorPlayerInit(string filePath)
        {
            // Stopping first closes the alias before the file behind it is replaced or validated
            // again.
            if (IsPlaying) Stop();
            IsValid = false;
            Filename = filePath;

            string strInvalidMessage = CheckValidation();
            if (strInvalidMessage.Length > 0) return strInvalidMessage;
            else IsValid = true;
            return "";
        }

        public string MeldaNorPlayerInit(double[] wavData, int nfs, int nBitsPerSample)
        {
            if (IsPlaying) Stop();
            IsValid = false;
            Filename = "";

            // Every instance writes the same relative file name, and any non-empty result,
            // including "Clipping occurred", leaves IsValid false.
            string strInvalidMessage = AlviriaWriteWav.WriteWav("tmp_player.wav", nfs, nBitsPerSample, wavData);
            if (strInvalidMessage.Length > 0) return strInvalidMessage;

            Filename = "tmp_player.wav";
            IsValid = true;

            return "";
        }

        public string MeldaNorPlayerInit(double[,] wavData, int nfs, int nBitsPerSample)
        {
            if (IsPlaying) Stop();
            IsValid = false;
            Filename = "";

            string strInvalidMessage = AlviriaWriteWav.WriteWav("tmp_player.wav", nfs, nBitsPerSample, wavData);
            if (strInvalidMessage.Length > 0) return strInvalidMessage;

            Filename = "tmp_player.wav";
            IsValid = true;

            return "";
        }

        private string CheckValidation()
        {
            // The checks run in order, and the first failure's text is returned; only when all
            // pass does the header parse below take place.
            if (String.IsNullOrEmpty(Filename)) return "Path is null or empty";

            if (!System.IO.File.Exists(Filename)) return "Can't find file";

            // Only the last three characters are checked, case-insensitively, so "x.WAV" passes,
            // while the header is checked separately by AlviriaReadWav.
            string Extension = Filename.SafeRight(3).ToLower();
            if (!Extension.Equals("wav")) return "Unkown format";

            AlviriaReadWav reader = new AlviriaReadWav(Filename);
            if (!reader.IsFileValid || !reader.IsFileValidWav) return "Invalid Data";

            return "";
        }
        /// <summary>
        ///     Play sound
        /// </summary>
        public void Play()
        {
            if (IsPlaying) Stop();

            if (IsValid)
            {
                IsPlaying = true;
                StringBuilder lengthBuf = new StringBuilder(32);
                // Return codes are ignored, so a failed open is seen only through the length query
                // below.
                mciSendString("open \"" + Filename + "\" type waveaudio alias audiofile", null, 0, IntPtr.Zero);
                // For waveaudio the default time format is milliseconds, so the returned text is
                // the duration used for the timer.
                mciSendString("status audiofile length", lengthBuf, lengthBuf.Capacity, IntPtr.Zero);
                mciSendString("play audiofile from 0", null, 0, IntPtr.Zero);

                int milliseconds = 0;
                int.TryParse(lengthBuf.ToString(), out milliseconds);

                // A failed open or status, or an empty file, leaves no length to play; a zero
                // interval would make the Timer throw.
                if (milliseconds <= 0)
                {
                    Stop();
                    return;
                }
                // The timer fires once the playback length has elapsed, and its handler calls Stop
                // to close the device.
                myTimer.Interval = milliseconds;
                myTimer.Start();
            }
        }
        /// <summary>
        ///     Stop sound
        /// </summary>
        public void Stop()
        {
            // Stop can run when nothing is open; the MCI commands then fail without effect because
            // their results are not checked.
            IsPlaying = false;
            myTimer.Stop();
            mciSendString("stop audiofile", null, 0, IntPtr.Zero);
            mciSendString("close audiofile", null, 0, IntPtr.Zero);

            // The event is raised on every Stop, including the one Play or Init makes before
            // restarting.
            FinishedPlaying?.Invoke(this, EventArgs.Empty);
        }
        #endregion function
        #region dll
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, IntPtr hwndCallback);
        #endregion dll
    }
}
