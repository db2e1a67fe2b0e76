/*
 * Captures microphone audio with NAudio and feeds it to a System.Speech recognition engine that
 * matches spoken voice commands and the numbers 0 to 150, passing recognized text to
 * CommandManager. SetInputDevice builds the chain: WaveInEvent buffers reach
 * WaveInStream_DataAvailable, go into a BufferedWaveProvider, are read back as floats through a
 * metering provider that raises InputVolume, and are converted to 16-bit bytes written to the
 * SpeechStreamer the engine reads. All state is static and shared, so one chain exists at a time,
 * and rebuilding disposes the previous one first. Callers initialize, then start and stop
 * recognition, while grammar reloads wait for a recognizer update. EnableVoiceRecognition tells
 * listeners when recognition becomes unavailable or available again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Speech.Recognition;
using System.Windows.Forms;
using BrineRa.Audio;
using BrineRa.Data;
using BrineRa.Helpers;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using NAudio.Wave.SampleProviders;
using System.Speech.AudioFormat;

namespace BrineRa.Managers
{
    public class VoiceRecognitionManager
    {
        #region VARIABLES

        private static SpeechRecognitionEngine _speechEngine;
        private static CultureInfo _cultureInfo;
        private static SpeechStreamer _speechStreamer;
        private static WaveInEvent _inputStream;
        private static EvbenorMeteringSampleProvider _inputPeakMeter;
        private static BufferedWaveProvider _bufferedWaveProvider;

        /// <summary>
        /// Set by SetVoiceCommands so that the next RecognizerUpdateReached reloads the grammars;
        /// other update requests, such as those from StopRecognition, leave it false and skip the
        /// reload.
        /// </summary>
        private static bool _changeGrammar;
        /// <summary>
        /// True from SpeechDetected until RecognizeCompleted; StartRecognition will not start while
        /// it is set.
        /// </summary>
        private static bool _isSpeaking;
        private static bool _recognitionIsEnabled;

        public static bool Initialized;
        private static string _language;
        public static List<InputAudioDeviceInfo> InputAudioDevices;
        private static string _selectedInputAudioDeviceId;

        public static event EventHandler<InputVolumeEventArgs> InputVolume;
        /// <summary>
        /// One shared instance is mutated and reused for every InputVolume event, so subscribers
        /// should copy the value rather than keep the object.
        /// </summary>
        public static readonly InputVolumeEventArgs InputVolumeArgs = new InputVolumeEventArgs();

        public static event EventHandler<EnableVoiceRecognitionEventArgs> EnableVoiceRecognition;

        #endregion

        #region PROPERTIES

        private static bool IsSpeaking
        {
            get => _isSpeaking;
            set => _isSpeaking = value;
        }

        public static bool EnabledRecognition
        {
            get => _recognitionIsEnabled;
            private set => _recognitionIsEnabled = value;
        }

        public static string Language
        {
            get => _language;
            set => _language = value;
        }

        public static string SelectedInputAudioDeviceId
        {
            get => _selectedInputAudioDeviceId;
            set => _selectedInputAudioDeviceId = value;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Tears down any existing chain, re-enumerates devices and rebuilds for the configured
        /// device. The result is false when no device matches or no recognizer is installed.
        /// </summary>
        public static bool InitializeSpeechRecognitionEngine()
        {
            DisposeSpeechRecognitionEngine();
            Initialized = false;

            InputAudioDevices = GetInputDevices();
            Initialized = SetInputDevice(ConfigHelper.WaveInDevice);

            return Initialized;
        }

        /// <summary>
        /// When the same device is requested and an engine already exists, only the meter floor is
        /// updated, to -80 dB in microphone-test mode. Otherwise listeners are told recognition is
        /// off, the old chain is disposed and a new one is wired up; Enabled = true is raised only
        /// after the grammars and audio input are set. An empty device list returns false before
        /// any change.
        /// </summary>
        public static bool SetInputDevice(string deviceId, bool testMicrophone = false)
        {
            if (!InputAudioDevices.Any())
                return false;

            if (deviceId != null && deviceId == SelectedInputAudioDeviceId && _speechEngine != null)
            {
                if (_inputPeakMeter != null) _inputPeakMeter.MinDb = testMicrophone ? -80 : ConfigHelper.WaveInMinDb;

                return true;
            }

            EnableVoiceRecognition?.Invoke(null, new EnableVoiceRecognitionEventArgs { Enabled = false });
            SelectedInputAudioDeviceId = deviceId;
            // Disposal clears Initialized, so it stays false until the final line succeeds.
            DisposeSpeechRecognitionEngine();

            // An unknown or null id falls back to the default device, then to device 0.
            var inputDeviceNumber = GetInputDeviceNumber(deviceId);

            _inputStream = new WaveInEvent();
            // The WaveFormat constructor with only a rate and channel count gives 16-bit PCM, the
            // layout ConvertFloatToByte produces and GetSpeechAudioFormatInfo reports to the
            // engine.
            _inputStream.WaveFormat = new WaveFormat(22000, WaveIn.GetCapabilities(inputDeviceNumber).Channels);
            _inputStream.DeviceNumber = inputDeviceNumber;
            _inputStream.BufferMilliseconds = 25;
            _inputStream.NumberOfBuffers = 3;

            _speechStreamer = new SpeechStreamer(48000);

            _inputStream.DataAvailable += WaveInStream_DataAvailable;
            _inputStream.RecordingStopped += WaveSource_RecordingStopped;

            _bufferedWaveProvider = new BufferedWaveProvider(_inputStream.WaveFormat);
            // ReadFully makes Read return the full requested count, padding with silence when
            // fewer bytes are buffered, so the meter always hands back whole blocks.
            _bufferedWaveProvider.ReadFully = true;
            _bufferedWaveProvider.DiscardOnBufferOverflow = true;

            _inputPeakMeter = new EvbenorMeteringSampleProvider(_bufferedWaveProvider.ToSampleProvider());
            _inputPeakMeter.MinDb = testMicrophone ? -80 : ConfigHelper.WaveInMinDb;
            _inputPeakMeter.StreamVolume += InputPeakMeter_StreamVolume;

            var recognizer = GetRecognizerInfo();
            if (recognizer == null)
                return false;

            _cultureInfo = recognizer.Culture;
            _speechEngine = new SpeechRecognitionEngine(recognizer);
            // A zero timeout keeps the engine from ending recognition when a session opens with
            // silence.
            _speechEngine.InitialSilenceTimeout = TimeSpan.Zero;
            _speechEngine.RecognizerUpdateReached += _speechEngine_RecognizerUpdateReached;
            _speechEngine.SpeechRecognized += SpeechEngine_SpeechRecognized;
            _speechEngine.SpeechRecognitionRejected += SpeechEngine_SpeechRecognitionRejected;
            _speechEngine.RecognizeCompleted += SpeechEngine_RecognizeCompleted;
            _speechEngine.SpeechDetected += SpeechEngine_SpeechDetected;

            LoadVoiceCommands();
            // Grammars are loaded before the input stream is attached, so the engine has something
            // to match once StartRecognition runs.
            _speechEngine.SetInputToAudioStream(_speechStreamer, GetSpeechAudioFormatInfo(_inputStream.WaveFormat));

            EnableVoiceRecognition?.Invoke(null, new EnableVoiceRecognitionEventArgs { Enabled = true });

            return Initialized = true;
        }

        private static void SpeechEngine_SpeechDetected(object sender, SpeechDetectedEventArgs e)
        {
            IsSpeaking = true;
        }

        private static void SpeechEngine_RecognizeCompleted(object sender, RecognizeCompletedEventArgs e)
        {
            IsSpeaking = false;
        }

        /// <summary>
        /// Fires once the engine pauses for a requested update, the only point where grammars are
        /// safely swapped while recognition may be running. Listeners are told recognition is
        /// enabled again after every update, whether or not a reload happened.
        /// </summary>
        private static void _speechEngine_RecognizerUpdateReached(object sender, RecognizerUpdateReachedEventArgs e)
        {
            if (_changeGrammar)
            {
                LoadVoiceCommands();
                _changeGrammar = false;
            }

            EnableVoiceRecognition?.Invoke(null, new EnableVoiceRecognitionEventArgs { Enabled = true });
        }

        private static void InputPeakMeter_StreamVolume(object sender, StreamVolumeEventArgs e)
        {
            EventHandler<InputVolumeEventArgs> volumeEvent = InputVolume;
            // Make a temporary copy of the event to avoid possibility of
            // a race condition if the last subscriber unsubscribes
            // immediately after the null check and before the event is raised.
            if (volumeEvent != null)
            {
                // Only the first channel's peak is reported, even for multi-channel devices.
                InputVolumeArgs.MaxSampleValue = e.MaxSampleValues[0];
                volumeEvent(null, InputVolumeArgs);
            }
        }

        /// <summary>
        /// Describes the raw stream to the engine using the capture format's rate, bit depth and
        /// channel count, cast straight to the System.Speech enums.
        /// </summary>
        private static SpeechAudioFormatInfo GetSpeechAudioFormatInfo(WaveFormat waveFormat)
        {
            return new SpeechAudioFormatInfo(
                waveFormat.SampleRate,
                (AudioBitsPerSample)waveFormat.BitsPerSample,
                (AudioChannel)waveFormat.Channels);
        }

        private static void SpeechEngine_SpeechRecognitionRejected(
            object sender,
            SpeechRecognitionRejectedEventArgs e)
        {
        }

        private static void SpeechEngine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            // The matched phrase text is passed as is; a dial number arrives as its digits, for
            // example "42".
            CommandManager.ProcessVoiceCommand(e.Result.Text);
        }

        /// <summary>
        /// Replaces all grammars with two: the command list from CommandManager, and a number
        /// grammar of 151 choices, "0" through "150". Both use the recognizer's culture, which
        /// SetInputDevice sets before the first call.
        /// </summary>
        private static void LoadVoiceCommands()
        {
            _speechEngine.UnloadAllGrammars();

            var choices = new Choices();

            choices.Add(CommandManager.GetVoiceCommands());
            var grammarBuilder = new GrammarBuilder(choices) { Culture = _cultureInfo };
            var grammar = new Grammar(grammarBuilder);
            _speechEngine.LoadGrammar(grammar);

            var dial = new Choices();

            for (var i = 0; i <= 150; i++)
                dial.Add(new[] { i.ToString() });

            Grammar dialGrammar = new Grammar(new GrammarBuilder(dial) { Culture = _cultureInfo });
            // 127 is the highest Grammar priority, so when a phrase fits both grammars the engine
            // prefers the number reading.
            dialGrammar.Priority = 127;
            _speechEngine.LoadGrammar(dialGrammar);

            _changeGrammar = false;
        }

        /// <summary>
        /// Does nothing before initialization. Recognition is stopped and the reload is deferred to
        /// RecognizerUpdateReached, which re-raises Enabled = true when it finishes, so callers
        /// must call StartRecognition again themselves.
        /// </summary>
        public static void SetVoiceCommands()
        {
            if (!Initialized)
                return;

            EnableVoiceRecognition?.Invoke(null, new EnableVoiceRecognitionEventArgs { Enabled = false });
            StopRecognition();
            _changeGrammar = true;

            _speechEngine.RequestRecognizerUpdate();
        }

        /// <summary>
        /// Runs on NAudio's capture thread. The streamer is copied to a local and locked so a
        /// concurrent dispose that nulls the field does not switch objects mid-write.
        /// </summary>
        private static void WaveInStream_DataAvailable(object sender, WaveInEventArgs e)
        {
            var speechStreamer = _speechStreamer;
            if (speechStreamer == null)
                return;

            lock (speechStreamer)
            {
                _bufferedWaveProvider.AddSamples(e.Buffer, 0, e.BytesRecorded);
                // Turns the byte count into a sample count for the meter: with 25 ms buffers at
                // 22000 Hz, 16-bit mono, 1100 bytes × 8 / 16 gives 550 samples.
                var sampleCount = e.BytesRecorded * 8 / _bufferedWaveProvider.WaveFormat.BitsPerSample;
                var floatArray = new float[sampleCount];
                // Reading through the meter is what raises StreamVolume, so level events arrive
                // only while recording delivers data.
                var read = _inputPeakMeter.Read(floatArray, 0, sampleCount);
                var buffer = ConvertFloatToByte(floatArray, read);
                speechStreamer.Write(buffer, 0, buffer.Count());
            }
        }

        /// <summary>
        /// Packs floats in -1..1 into 16-bit little-endian PCM, two bytes per sample. For example,
        /// 0.5 × 32767 truncates to 16383 (0x3FFF), written as 0xFF then 0x3F.
        /// </summary>
        private static byte[] ConvertFloatToByte(float[] src, int lengthSamples)
        {
            var dst = new byte[lengthSamples * 2];
            for (var i = 0; i < lengthSamples; i++)
            {
                var sample = (short)(src[i] * 32767);
                var index = i + i;
                dst[index + 0] = (byte)((sample >> 0) & 0xFF);
                dst[index + 1] = (byte)((sample >> 8) & 0xFF);
            }

            return dst;
        }

        private static void WaveSource_RecordingStopped(object sender, StoppedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when uninitialized, already running, or while speech is being detected, so
        /// a call during speech is dropped rather than queued. The flag is set before recording
        /// starts so a repeated call returns early.
        /// </summary>
        public static void StartRecognition()
        {
            if (!Initialized)
                return;

            if (EnabledRecognition)
                return;

            if (!IsSpeaking)
                EnabledRecognition = true;
            else
                return; //if speaking, don't enable it for now...

            _inputStream.StartRecording();
            // Multiple mode keeps recognizing phrase after phrase until it is stopped, instead of
            // ending after the first result.
            _speechEngine.RecognizeAsync(RecognizeMode.Multiple);
        }

        /// <summary>
        /// Does nothing when uninitialized or not running. RecognizeAsyncStop lets the current
        /// phrase finish before stopping, and capture stops only after that request.
        /// </summary>
        public static void StopRecognition()
        {
            if (!Initialized)
                return;

            if (!EnabledRecognition)
                return;

            _speechEngine.RequestRecognizerUpdate();
            _speechEngine.RecognizeAsyncStop();

            _inputStream.StopRecording();
            EnabledRecognition = false;
        }

        /// <summary>
        /// Stops recognition, releases the engine, capture device and streamer, and clears
        /// Initialized. The guard still lets a half-built chain be disposed, one with an input
        /// stream but no successful initialization.
        /// </summary>
        public static void DisposeSpeechRecognitionEngine()
        {
            if (!Initialized && _inputStream == null)
                return;

            if (_speechEngine != null)
            {
                // Cancel is issued before stop so an in-progress recognition ends at once instead
                // of completing.
                _speechEngine.RecognizeAsyncCancel();
                _speechEngine.RecognizeAsyncStop();
                EnabledRecognition = false;
                _speechEngine.RequestRecognizerUpdate();

                _speechEngine.Dispose();
                _speechEngine = null;
            }

            _inputStream?.Dispose();
            _inputStream = null;

            _speechStreamer?.Dispose();
            _speechStreamer = null;

            Initialized = false;
        }

        /// <summary>
        /// Lists the cultures of all installed recognizers, for choosing a value for Language.
        /// </summary>
        public static List<CultureInfo> GetLanguages()
        {
            return SpeechRecognitionEngine.InstalledRecognizers().Select(c => c.Culture).ToList();
        }

        /// <summary>
        /// Shows a message and returns null when no recognizer is installed or the lookup throws.
        /// An empty Language is first filled from the current culture's parent, so "en-US" gives
        /// "en", which matches recognizers named "en" or with parent "en", such as "en-GB",
        /// ignoring case. With no match, the first installed recognizer is used.
        /// </summary>
        private static RecognizerInfo GetRecognizerInfo()
        {
            try
            {
                if (SpeechRecognitionEngine.InstalledRecognizers().Any().Equals(false))
                {
                    MessageBox.Show("iRacing Fuel could not find any speech recognizers.\r\n A speech recognizer is necessary to use the voice control features.\r\n You can use native Windows speech recognition in Windows Vista and above, download the Microsoft SpeechRecognition API SDK, or use any other compatible speech recognizer.");
                    return null;
                }

                if (string.IsNullOrEmpty(Language))
                    Language = CultureInfo.CurrentCulture.Parent != null
                        ? CultureInfo.CurrentCulture.Parent.Name
                        : CultureInfo.CurrentCulture.Name;

                //if ( selected language recognizer doesn't exist, use the first one that does...
                var recognizer = SpeechRecognitionEngine.InstalledRecognizers()
                    .Where(c => c.Culture.Name.Equals(Language, StringComparison.InvariantCultureIgnoreCase) || c.Culture.Parent.Name.Equals(Language, StringComparison.InvariantCultureIgnoreCase))
                    .FirstOrDefault();

                if (recognizer != null)
                    return recognizer;

                return SpeechRecognitionEngine.InstalledRecognizers().FirstOrDefault();
            }
            catch (Exception ex)
            {
                MessageBox.Show("iRacing Fuel could not find any speech recognizers." + Environment.NewLine + Environment.NewLine + " If voice control is important to you try installing one: \n\n" + ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Pairs each WaveIn device index with an active capture endpoint whose friendly name
        /// begins with that device's product name, taking the first such endpoint. Indexes with no
        /// matching endpoint are skipped, so the list can be shorter than WaveIn.DeviceCount. A
        /// device is flagged as default when its endpoint id equals the default console capture
        /// endpoint.
        /// </summary>
        private static List<InputAudioDeviceInfo> GetInputDevices()
        {
            var enumerator = new MMDeviceEnumerator();
            var inputDevices = new List<InputAudioDeviceInfo>();

            var defaultDeviceId = string.Empty;
            if (enumerator.HasDefaultAudioEndpoint(DataFlow.Capture, Role.Console))
            {
                var defaultDevice = enumerator.GetDefaultAudioEndpoint(DataFlow.Capture, Role.Console);
                if (defaultDevice != null)
                    defaultDeviceId = defaultDevice.ID;
            }

            var deviceCount = WaveIn.DeviceCount;
            for (var i = 0; i < deviceCount; i++)
            {
                var capabilities = WaveIn.GetCapabilities(i);
                foreach (var device in
                    enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active))
                {
                    if (!device.FriendlyName.StartsWith(capabilities.ProductName))
                        continue;

                    inputDevices.Add(new InputAudioDeviceInfo(i, device, device.ID == defaultDeviceId));
                    break;
                }
            }

            return inputDevices;
        }

        private static int GetInputDeviceNumber(string deviceId)
        {
            var inputDevice = InputAudioDevices.FirstOrDefault(c => c.Id == deviceId);
            if (inputDevice == null)
                inputDevice = InputAudioDevices.FirstOrDefault(c => c.IsDefault);

            if (inputDevice != null)
                return inputDevice.Number;

            return 0;
        }

        /// <summary>
        /// Returns the selected device, else the default device, else a fixed name string. ToString
        /// puts "* " before the default device's name.
        /// </summary>
        public static string GetInputDeviceName()
        {
            return (InputAudioDevices.FirstOrDefault(c => c.Id == SelectedInputAudioDeviceId)
                    ?? InputAudioDevices.FirstOrDefault(c => c.IsDefault))?.ToString() ?? "Sound Blaster Play! 3";
        }

        #endregion
    }

    /// <summary>
    /// Links a WaveIn device number, used to open capture, to the endpoint id and name stored in
    /// settings and shown to users.
    /// </summary>
    public class InputAudioDeviceInfo
    {
        #region PROPERTIES

        public string Id { get; set; }
        public int Number { get; set; }
        public string FriendlyName { get; set; }
        public bool IsDefault { get; set; }

        #endregion

        #region METHODS

        public override string ToString()
        {
            return (IsDefault ? "* " : "") + FriendlyName;
        }

        public InputAudioDeviceInfo(int number, MMDevice device, bool isDefault)
        {
            Id = device.ID;
            FriendlyName = device.FriendlyName;
            Number = number;
            IsDefault = isDefault;
        }

        #endregion
    }

    public class InputVolumeEventArgs : EventArgs
    {
        #region PROPERTIES

        public float MaxSampleValue { get; set; }

        #endregion
    }

    public class EnableVoiceRecognitionEventArgs : EventArgs
    {
        #region PROPERTIES

        /// <summary>
        /// False means recognition is unavailable while devices or grammars change; true means it
        /// can be started again.
        /// </summary>
        public bool Enabled { get; set; }

        #endregion
    }
}
