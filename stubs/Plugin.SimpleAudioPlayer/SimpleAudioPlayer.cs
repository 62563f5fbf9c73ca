// Stand-in for Plugin.SimpleAudioPlayer (Xam.Plugin.SimpleAudioPlayer): loads the sound's bytes and records each play on the device's speaker log.
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer : IDisposable
    {
        bool Load(Stream audioStream);
        void Play();
        void Stop();
        bool IsPlaying { get; }
    }

    public static class CrossSimpleAudioPlayer
    {
        static readonly Lazy<ISimpleAudioPlayer> current = new Lazy<ISimpleAudioPlayer>(CreateSimpleAudioPlayer);
        public static ISimpleAudioPlayer Current => current.Value;
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new SpeakerPlayer();
    }

    // Device side (stand-in only): what the phone's speaker played, e.g. "play mp3 1532 bytes".
    public static class StandInSpeaker
    {
        static readonly List<string> played = new List<string>();
        public static IReadOnlyList<string> Played { get { lock (played) return played.ToArray(); } }
        public static void Clear() { lock (played) played.Clear(); }
        internal static void Add(string line) { lock (played) played.Add(line); }
    }

    class SpeakerPlayer : ISimpleAudioPlayer
    {
        byte[] sound;
        string name;

        public bool IsPlaying { get; private set; }

        public bool Load(Stream audioStream)
        {
            sound = null;
            if (audioStream == null) return false;
            using (var ms = new MemoryStream())
            {
                audioStream.CopyTo(ms);
                sound = ms.ToArray();
            }
            name = audioStream is FileStream fs ? Path.GetFileName(fs.Name) : Kind(sound);
            return sound.Length > 0;
        }

        static string Kind(byte[] b)
        {
            if (b.Length >= 4 && b[0] == 'R' && b[1] == 'I' && b[2] == 'F' && b[3] == 'F') return "wav";
            if (b.Length >= 3 && ((b[0] == 'I' && b[1] == 'D' && b[2] == '3') || (b[0] == 0xFF && (b[1] & 0xE0) == 0xE0))) return "mp3";
            return "audio";
        }

        /// <summary>
        /// Adds a line to StandInSpeaker and is no longer playing when it returns. The plugin's
        /// player keeps playing after Play and reports IsPlaying as true until it stops.
        /// </summary>
        public void Play()
        {
            if (sound == null || sound.Length == 0) return;
            IsPlaying = true;
            StandInSpeaker.Add($"play {name} {sound.Length} bytes");
            IsPlaying = false;
        }

        public void Stop() { IsPlaying = false; }
        public void Dispose() { sound = null; }
    }
}
