using System;
using System.IO;

namespace MeldaNor.Base
{
    /// <summary>
    /// Reads a whole PCM or float wave file into memory as doubles, one row per sample frame and
    /// one column per channel.
    /// </summary>
    public class AlviriaReadWav
    {
        #region property

        public bool IsFileValid = false;
        public bool IsFileValidWav = false;

        public int SamplingFrequency = 0;
        public int BitDepth = 0;
        public int NumberChannels = 0;
        public int NumberSamples = 0;

        /// <summary>
        /// File Information (Private Property)
        /// </summary>
        private string mFileName = "";
        private double[,] mWavData = new double[0, 0];
        #endregion property
        #region function


        /// <summary>
        /// Read WAV file
        /// </summary>
        /// <param name="fileName">Wav filename</param>
        public AlviriaReadWav(string fileName)
        {
            //Check f it is valid            
            mFileName = fileName;
            // A missing file is not returned early; File.Open then throws, and the catch leaves
            // both flags false.
            if (!File.Exists(mFileName))
            {
                IsFileValid = false;
                IsFileValidWav = false;
            }

            //Read WAV
            try
            {
                using (FileStream fs = File.Open(mFileName, FileMode.Open, FileAccess.Read))
                using (BinaryReader reader = new BinaryReader(fs))
                {
                    //Wav Format
                    int ChunkID = reader.ReadInt32();
                    int ChunkSize = reader.ReadInt32();
                    int Format = reader.ReadInt32();

                    int Subchunk1ID = reader.ReadInt32();
                    int Subchunk1Size = reader.ReadInt32();

                    int AudioFormat = reader.ReadInt16();
                    int NumChannels = reader.ReadInt16();
                    NumberChannels = NumChannels;

                    int SampleRate = reader.ReadInt32();
                    SamplingFrequency = SampleRate;
                    int ByteRate = reader.ReadInt32();

                    int BlockAlign = reader.ReadInt16();
                    int BitsPerSample = reader.ReadInt16();
                    BitDepth = BitsPerSample;

                    // A fmt chunk longer than 16 bytes ends with an extension and its size.
                    if (Subchunk1Size > 16)
                    {
                        int NumExtraParam = reader.ReadInt16();
                        byte[] ExtraParam = reader.ReadBytes(NumExtraParam);
                        // WAVE_FORMAT_EXTENSIBLE (0xFFFE) keeps the real format code at the start
                        // of its sub-format GUID.
                        if (AudioFormat == -2 && NumExtraParam >= 22) AudioFormat = BitConverter.ToInt16(ExtraParam, 6);
                    }

                    int Subchunk2ID = reader.ReadInt32();
                    int Subchunk2Size = reader.ReadInt32();
                    // Chunks such as "fact" or "LIST" before "data" (0x61746164) are skipped,
                    // with their pad byte.
                    while (Subchunk2ID != 0x61746164)
                    {
                        reader.ReadBytes(Subchunk2Size + Subchunk2Size % 2);
                        Subchunk2ID = reader.ReadInt32();
                        Subchunk2Size = reader.ReadInt32();
                    }

                    // For 16-bit stereo and a 4000-byte data chunk: 2 bytes per sample, 4000/(2*2)
                    // = 1000 frames.
                    int BytesPerSample = (int)Math.Ceiling(BitsPerSample / 8.0);
                    NumberSamples = Subchunk2Size / (BytesPerSample * NumChannels);
                    mWavData = new double[NumberSamples, NumChannels];

                    int nValue = 0;
                    IsFileValidWav = true;
                    // Integer samples are scaled to about -1..1; for 16 bits the divisor is 32768,
                    // so -32768 becomes -1.0.
                    double dbFullScale = Math.Pow(2, BitsPerSample - 1);
                    // 8-bit wave data is unsigned with silence at 128, so it is re-centred before
                    // scaling; the other widths are signed.
                    double nMidVal = (BitsPerSample == 8) ? 128 : 0;

                    for (int i = 0; i < NumberSamples; i++)
                    {
                        for (int j = 0; j < NumChannels; j++)
                        {
                            switch (BitsPerSample)
                            {
                                case 8: //unsigned 8-bit integer
                                    nValue = reader.ReadByte();
                                    mWavData[i, j] = (nValue - nMidVal) / dbFullScale;
                                    break;
                                case 16: // signed 16-bit integer
                                    nValue = reader.ReadInt16();
                                    mWavData[i, j] = (nValue - nMidVal) / dbFullScale;
                                    break;
                                case 24: //signed 24-bit integer
                                    byte[] int24Bytes = reader.ReadBytes(3);
                                    // The three bytes fill the top of a 32-bit int so its sign
                                    // comes from the 24-bit value; shifting right by 8 gives the
                                    // sample.
                                    byte[] int32Bytes = { 0x00, int24Bytes[0], int24Bytes[1], int24Bytes[2] };
                                    nValue = BitConverter.ToInt32(int32Bytes, 0) >> 8;
                                    mWavData[i, j] = (nValue - nMidVal) / dbFullScale;
                                    break;
                                case 32: //32-bit integer or floating point
                                    // Integer PCM (format 1) is scaled like the other integers;
                                    // 32- and 64-bit float samples are kept unscaled.
                                    mWavData[i, j] = (AudioFormat == 1) ? reader.ReadInt32() / dbFullScale : reader.ReadSingle();
                                    break;
                                case 64: //64-bit floating point
                                    mWavData[i, j] = reader.ReadDouble();
                                    break;
                                default:
                                    // An unsupported width leaves the file marked as not valid WAV.
                                    IsFileValidWav = false;
                                    break;
                            }
                        }
                    }
                }
                // Reached only if every read succeeded; a header or data shorter than expected
                // throws and lands in the catch.
                IsFileValid = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                IsFileValid = false;
                IsFileValidWav = false;
            }
        }

        /// <summary>
        /// Return double array of selected channel
        /// </summary>
        /// <param name="cChannel">Selected channel r:right; otherwise, left </param>
        public double[] GetArrayDouble(char cChannel)
        {
            if (!IsFileValid || !IsFileValidWav) return new double[0];


            //Get wav
            int nChannel = 0;

            //Select Channel
            if (NumberChannels > 1 && cChannel.Equals('r'))
            {
                nChannel = 1;
            }

            if (NumberChannels > 1 && cChannel.Equals('m'))
            {
                // 'm' copies only channels 0 and 1, so extra channels in a file with more than two
                // are dropped.
                double[] temp = new double[NumberSamples * 2];

                for (int i = 0; i < NumberSamples; i++)
                {
                    temp[i * 2 + 0] = mWavData[i, 0];
                    temp[i * 2 + 1] = mWavData[i, 1];
                }

                return temp;
            }


            //Delivery Data
            double[] data = new double[NumberSamples];
            for (int i = 0; i < NumberSamples; i++)
            {
                data[i] = mWavData[i, nChannel];
            }
            return data;
        }


        /// <summary>
        /// Scales the in-memory samples in place; fadeType 0 ramps up from the start, any other
        /// value ramps down to the end. Only later reads see the change.
        /// </summary>
        public void ApplyEnvelope(double milliseconds, int fadeType)
        {
            if (!IsFileValid || !IsFileValidWav) return;
            // Ramp length in samples; 10 ms at 44100 Hz gives 441. A ramp longer than the data is
            // cut to the sample count.
            int n = (int)(milliseconds * SamplingFrequency / 1000);
            int nSamples = mWavData.GetLength(0);
            if (n > nSamples) n = nSamples;


            if (fadeType == 0)
            {
                for (int i = 0; i < n; i++)
                {
                    // Rises linearly from 0 at the first sample to (n-1)/n, so the gain reaches
                    // full only after the ramp.
                    double scalar = (double)i / n;
                    for (int j = 0; j < NumberChannels; j++)
                    {
                        mWavData[i, j] = mWavData[i, j] * scalar;
                    }
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    int iV = nSamples - 1 - i;
                    // Equals i/(n-1) with the loop counting back from the last sample, so the last
                    // sample gets 0 and sample n-1 from the end keeps 1; a one-sample ramp gives 0.
                    double scalar = ((double)iV - nSamples + 1) / Math.Min(1 - n, -1);
                    for (int j = 0; j < NumberChannels; j++)
                    {
                        mWavData[iV, j] = mWavData[iV, j] * scalar;
                    }
                }
            }
        }
        #endregion function

    }
}
