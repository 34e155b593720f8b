/*
 * Wraps SoundPlayer so it can be built from an in-memory WAV or MP3 clip, attaching the audio only
 * when it is under a size limit, and releases that stream on disposal.
 */
namespace TELLERIO.Common.Imaging
{
    using System;
    using System.IO;
    using System.Media;

    public class AudioPlayer : System.Media.SoundPlayer
    {
        //Constructors
        public AudioPlayer(MemoryStream msInStream, string mediaType)
        {
            // 20971520 bytes is 20 × 1024 × 1024; a clip at or above it, or any media type other
            // than wav or mp3, leaves Stream unset.
            int MaxAudioLength = 20971520;//20MB
            if (mediaType.ToLower().Equals("wav"))
            {
                if (msInStream.Length < MaxAudioLength)
                {
                    this.Stream = msInStream;
                }
            }
            else if (mediaType.ToLower().Equals("mp3"))
            {
                MP3Decoder mp3 = new MP3Decoder(msInStream);
                if (mp3.Stream.Length < MaxAudioLength)
                {
                    this.Stream = mp3.Stream;
                }
            }
        }
        public void Dispose()
        {
            if (base.Stream != null)
            {
                // The stream is disposed and cleared before the player itself is disposed, then a
                // full collection is forced.
                base.Stream.Dispose();
                base.Stream = null;
            }
            base.Dispose();
            System.GC.Collect();
        }
    }
}
