// Stand-in for System.Speech.AudioFormat (the Windows speech platform); not the real library.
// The recognizer stand-in takes the format and does not look at it.
namespace System.Speech.AudioFormat
{
    // Values come from casts of ints.
    public enum AudioBitsPerSample { }

    public enum AudioChannel { }

    public class SpeechAudioFormatInfo
    {
        public SpeechAudioFormatInfo(int samplesPerSecond, AudioBitsPerSample bitsPerSample, AudioChannel channel)
        {
        }
    }
}
