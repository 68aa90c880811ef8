/*
 * Writes samples in the range -1 to 1 to a RIFF/WAVE file with a 16-byte fmt chunk. The
 * one-dimensional overload turns its array into a single-channel matrix and hands it to the
 * two-dimensional overload, which does all the work. That overload checks the bit width, computes
 * the header sizes, scales integer widths into their stored range with clipping, and then writes
 * the samples interleaved frame by frame. The result is an empty string on success, otherwise the
 * clipping notice or an exception message.
 */
using System;
using System.IO;

namespace MeldaNor.Base
{
    class AlviriaWriteWav
    {
        /// <summary>
        /// The samples are copied into an n-by-1 matrix, so the file is mono; an empty array gives
        /// a file with a header and a zero-length data chunk.
        /// </summary>
        public static string WriteWav(string filename, int fs, int bitsPerSample, double[] wavData)
        {
            //convert to two dimensional array
            int nVals = wavData.Length;
            double[,] mWavData = new double[nVals, 1];
            for (int i = 0; i < nVals; i++) mWavData[i, 0] = wavData[i];

            //write the wavdata
            return WriteWav(filename, fs, bitsPerSample, mWavData);
        }
        public static string WriteWav(string filename, int fs, int bitsPerSample, double[,] wavData)
        {
            //VERIFY ALLOWED BITSPERSAMPLE
            string msg = "";
            // Any other width returns at once, before a file is created or touched.
            if (bitsPerSample != 8 && bitsPerSample != 16 && bitsPerSample != 24 &&
                bitsPerSample != 32 && bitsPerSample != 64)
            {
                msg = "Invalid bitsPerSample.  Must be 8, 16, 24, 32, or 64";
                return msg;
            }

            //VERIFY FILE EXTENSION IS .WAV
            string ext = Path.GetExtension(filename);
            // The extension is added only when there is none, so a name such as "a.txt" is written
            // as it stands.
            if (ext == "") filename += ".wav";

            //INITIALIZE SOME VARIABLES TYPE CONVERSION AND RIFF CLASS VARIABLE NAMES
            int bytesPerSample = (int)Math.Ceiling(bitsPerSample / 8.0);
            int nChannels = wavData.GetLength(1);
            int nSamples = wavData.GetLength(0);
            long sampleLength = nSamples * nChannels;
            long dataSize = sampleLength * bytesPerSample;
            // The 36 bytes are "WAVE" (4), the fmt chunk header and body (8 + 16) and the data
            // chunk header (8), which all follow the RIFF size field.
            long chunkSize = 36 + dataSize;
            int subchunk1Size = 16;
            // An odd data size gets one zero pad byte, which is counted in the RIFF size but not
            // in the data size; three 8-bit mono samples give dataSize 3, pad 1 and chunkSize 40.
            int pad = (int)(dataSize % 2);
            chunkSize += pad;

            //WRITE FILE
            try
            {
                // FileMode.Create replaces any existing file of that name.
                using (FileStream fileStream = File.Open(filename, FileMode.Create))
                using (BinaryWriter writer = new BinaryWriter(fileStream))
                {
                    writer.Write("RIFF".ToCharArray());
                    writer.Write((uint)chunkSize);
                    writer.Write("WAVE".ToCharArray());
                    writer.Write("fmt ".ToCharArray());
                    writer.Write((uint)subchunk1Size);
                    // The 32- and 64-bit widths are tagged as IEEE float and written unscaled, so
                    // their values reach the file exactly as passed in.
                    int audioFormat = (bitsPerSample < 32) ? 1 : 3;   //1-integer values, 3-floating point values
                    writer.Write((ushort)audioFormat);
                    writer.Write((ushort)nChannels);
                    writer.Write((uint)fs);
                    // The byte rate is channels times bytes per sample times rate, for example 2 ×
                    // 2 × 44100 = 176400 for 16-bit stereo.
                    writer.Write((uint)(nChannels * bytesPerSample * fs));
                    writer.Write((ushort)(nChannels * bytesPerSample));	//blockAlign
                    writer.Write((ushort)bitsPerSample);
                    writer.Write("data".ToCharArray());
                    writer.Write((uint)dataSize);
                    if (bitsPerSample < 32)
                    {
                        // For 16 bits the stored range is -32768 to 32767; for unsigned 8 bits it
                        // is 0 to 255 around a midpoint of 128.
                        double dataMax = Math.Pow(2, (bitsPerSample - 1));
                        double dataMid = (bitsPerSample == 8) ? 128 : 0;
                        double xMin = -1 * dataMax + dataMid;
                        double xMax = dataMax + dataMid - 1;
                        // The scaled values go into a copy, so the caller's samples stay as given.
                        wavData = (double[,])wavData.Clone();
                        for (int j = 0; j < nSamples; j++)
                        {
                            for (int k = 0; k < nChannels; k++)
                            {
                                // Math.Round rounds halves to even by default; at 16 bits an input
                                // of 1.0 gives 32768, which is clipped to 32767.
                                double x = Math.Round(wavData[j, k] * dataMax + dataMid);
                                if (x < xMin)
                                {
                                    x = xMin;
                                    // Clipping does not stop the write, but this message is
                                    // returned unless a later exception replaces it.
                                    msg = "Clipping occurred";
                                    Console.WriteLine("x is less than xMin");
                                }
                                if (x > xMax)
                                {
                                    x = xMax;
                                    msg = "Clipping occurred";
                                    Console.WriteLine("x is greater than xMax");
                                }
                                wavData[j, k] = x;
                            }
                        }
                    }
                    for (int j = 0; j < nSamples; j++)
                    {
                        for (int k = 0; k < nChannels; k++)
                        {
                            double x = wavData[j, k];
                            switch (bitsPerSample)
                            {
                                case 8: //unsigned 8-bit integer
                                    writer.Write((byte)x);
                                    break;
                                case 16: // signed 16-bit integer
                                    writer.Write((short)x);
                                    break;
                                case 24: //signed 24-bit integer
                                         // http://stackoverflow.com/questions/12537829/cast-an-int-to-3-bytes
                                         // http://stackoverflow.com/questions/29401417/selecting-merging-bytes-from-one-byte-array-to-another-in-c-sharp
                                    byte[] bytes = BitConverter.GetBytes((int)x);
                                    // The three low bytes of the int are written; on a
                                    // little-endian machine these are least significant first, so
                                    // -1 becomes FF FF FF.
                                    writer.Write(bytes[0]);
                                    writer.Write(bytes[1]);
                                    writer.Write(bytes[2]);
                                    break;
                                case 32: //32-bit floating point
                                    writer.Write((float)x);
                                    break;
                                case 64: //64-bit floating point
                                    writer.Write(x);
                                    break;
                            }
                        }
                    }
                    if (pad == 1) writer.Write((Byte)0x0);
                }
            }
            catch (Exception ex)
            {
                // A failed open or write returns the exception text in place of any clipping
                // notice.
                msg = ex.Message;
            }

            //RETURN ERROR MESSAGE IF THERE IS ONE
            return msg;
        }
    }
}
