/*
 * Decodes the whole MP3 up front into 16-bit PCM and wraps it in memory as a WAV with a 44-byte
 * header, exposed through Stream.
 */
namespace TELLERIO.Common.Imaging
{
    using System;
    using System.IO;
    using NLayer;

    /// <summary>
    /// Decodes an MP3 stream into a 16 bit PCM WAV stream as SoundPlayer plays it.
    /// </summary>
    public class MP3Decoder
    {
        public Stream Stream { get; private set; }

        public MP3Decoder(MemoryStream mp3)
        {
            // Decoding starts from the first byte, whatever the caller's position.
            mp3.Position = 0;
            var file = new MpegFile(mp3);
            var pcm = new MemoryStream();
            var buffer = new float[4096];
            int n;
            while ((n = file.ReadSamples(buffer, 0, buffer.Length)) > 0)
                for (int i = 0; i < n; i++)
                {
                    // Samples are clamped to [-1, 1] and scaled, so 0.5 becomes 16383, then
                    // written low byte first.
                    short s = (short)(Math.Max(-1f, Math.Min(1f, buffer[i])) * short.MaxValue);
                    pcm.WriteByte((byte)s);
                    pcm.WriteByte((byte)(s >> 8));
                }

            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            int blockAlign = file.Channels * 2;
            w.Write(new[] { 'R', 'I', 'F', 'F' });
            // The RIFF size counts everything after this field: 36 header bytes plus the data.
            w.Write((int)(36 + pcm.Length));
            w.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            w.Write(16);
            w.Write((short)1);
            w.Write((short)file.Channels);
            w.Write(file.SampleRate);
            // The byte rate is rate × channels × 2, so 44100 Hz stereo gives 176400.
            w.Write(file.SampleRate * blockAlign);
            w.Write((short)blockAlign);
            w.Write((short)16);
            w.Write(new[] { 'd', 'a', 't', 'a' });
            w.Write((int)pcm.Length);
            pcm.WriteTo(wav);
            wav.Position = 0;
            Stream = wav;
        }
    }
}
