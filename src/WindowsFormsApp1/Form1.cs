/*
 * Runs one recorder and one player from a small form. Record starts a recording for the chosen
 * number of seconds, and the FinishedRecording handler loads the result into the player. Load
 * reads a file path into the player, while Play and Stop act on whichever is active.
 */
using System;
using System.Windows.Forms;
using MeldaNor.Base;

namespace WindowsFormsApp1
{
    public partial class Form1 : Form
    {
        #region property
        private MeldaNorRecorder recorder = new MeldaNorRecorder();
        private MeldaNorPlayer player = new MeldaNorPlayer();
        #endregion property

        #region function
        public Form1()
        {
            InitializeComponent();
            recorder.FinishedRecording += new EventHandler(Recorder_FinishedRecording);
            player.FinishedPlaying += new EventHandler(Player_FinishedPlaying);
        }

        /// <summary>
        /// Shows a returned message when there is one, else what happened.
        /// </summary>
        private void ShowStatus(string message, string done)
        {
            // The library returns an empty string on success, so any non-empty text is an error to
            // show.
            labelStatus.Text = message.Length > 0 ? message : done;
        }
        #endregion function

        #region event
        private void buttonRecord_Click(object sender, EventArgs e)
        {
            recorder.MeldaNorRecorderInit(44100);
            recorder.StartRecording((int)numericUpDownSeconds.Value);
            ShowStatus("", "Recording");
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            // Stopping while recording ends the recording, which runs Recorder_FinishedRecording;
            // otherwise it stops playback.
            if (recorder.IsRecording) recorder.Stop();
            else player.Stop();
        }

        private void Recorder_FinishedRecording(object sender, EventArgs e)
        {
            double[] data = recorder.GetData();
            // The recorder's own rate and bit depth are passed, so the player writes the samples
            // in the format they were captured in.
            string message = player.MeldaNorPlayerInit(data, recorder.SamplesPerSecond, recorder.BitsPerSample);
            ShowStatus(message, "Recorded " + data.Length + " samples");
        }

        private void buttonLoad_Click(object sender, EventArgs e)
        {
            ShowStatus(player.MeldaNorPlayerInit(textBoxPath.Text), "Loaded " + textBoxPath.Text);
        }

        private void buttonPlay_Click(object sender, EventArgs e)
        {
            player.Play();
            // IsPlaying stays false after Play when there is nothing to play, such as an empty
            // recording.
            ShowStatus("", player.IsPlaying ? "Playing" : "Nothing to play");
        }

        private void Player_FinishedPlaying(object sender, EventArgs e)
        {
            ShowStatus("", "Stopped");
        }
        #endregion event
    }
}
