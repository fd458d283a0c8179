// Writes the XACT files that World loads (Content/ZombieGameAudio.xgs, Content/Sound Bank.xsb,
// Content/Wave Bank.xwb) in the layout MonoGame 3.8.3 reads. The sounds are missing art, so every
// cue plays a silent 16-bit PCM placeholder wave.
// Run from the repository root: dotnet run --project tools/XactGen [output folder, default Content]
using System;
using System.IO;
using System.Text;

namespace XactGen
{
    static class Program
    {
        /// <summary>
        /// Samples per second for every wave; WaveBank multiplies it by each cue's seconds and by 2
        /// bytes per 16-bit sample to size the data.
        /// </summary>
        const int SampleRate = 22050;
        const uint MonoPcm16 = 0x810AC444; // PCM, 1 channel, 22050 Hz, block align 2, 16-bit

        // cue name, category index (1 Default, 2 Music), length in seconds
        static readonly (string name, ushort category, double seconds)[] Cues =
        {
            ("FirstTrack", 2, 2.0), ("ClickDrag", 1, 0.1), ("ClickDrop", 1, 0.1), ("shot", 1, 0.1),
            ("Death", 1, 0.1), ("Flesh_Hit", 1, 0.1), ("Wood_Hit", 1, 0.1), ("Ground_Hit", 1, 0.1),
            ("Alert_Basic1", 1, 0.1), ("Shotgun1", 1, 0.1), ("sniper", 1, 0.1), ("OpenContainer", 1, 0.1),
        };

        /// <summary>
        /// Writes the three banks into the folder given as the first argument, or into Content
        /// under the working directory; existing files are overwritten.
        /// </summary>
        static void Main(string[] args)
        {
            string dir = args.Length > 0 ? args[0] : "Content";
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "ZombieGameAudio.xgs"), Settings());
            File.WriteAllBytes(Path.Combine(dir, "Sound Bank.xsb"), SoundBank());
            File.WriteAllBytes(Path.Combine(dir, "Wave Bank.xwb"), WaveBank());
        }

        /// <summary>
        /// Builds the global settings: a 77-byte header, a 10-byte record per category, a 13-byte
        /// record per variable, then the null-terminated category and variable names, each at the
        /// offset the header records.
        /// </summary>
        static byte[] Settings()
        {
            string[] categories = { "Global", "Default", "Music" };
            string[] variables = { "Distance", "OrientationAngle" };
            float[] maxima = { float.MaxValue, 180f };
            // The header fields written below add up to exactly 77 bytes, so changing any field
            // width shifts every offset and this constant must change with it.
            const int header = 77;
            // Offsets count from the start of the file: with three categories and two variables,
            // categories are at 77, variables at 107, category names at 133 and, after the 21
            // bytes of the category names, variable names at 154.
            int catOffset = header, varOffset = catOffset + 10 * categories.Length;
            int catNames = varOffset + 13 * variables.Length;
            int varNames = catNames + Names(categories).Length;

            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("XGSF"));
            w.Write((ushort)0);
            w.Write((ushort)42);
            w.Write(new byte[11]);
            w.Write((ushort)categories.Length);
            w.Write((ushort)variables.Length);
            w.Write(new byte[4]);
            w.Write((ushort)0); // RPC curves
            w.Write((ushort)0); // DSP presets
            w.Write((ushort)0); // DSP params
            w.Write(catOffset);
            w.Write(varOffset);
            w.Write(new byte[16]);
            w.Write(catNames);
            w.Write(varNames);
            w.Write(new byte[12]);
            // Each category record is 10 bytes (1+2+2+1+2+1+1), matching the stride used for
            // varOffset; Music, at index 2, differs only in its last byte.
            for (int i = 0; i < categories.Length; i++)
            {
                w.Write((byte)0xFF);   // max instances
                w.Write((ushort)0);    // fade in
                w.Write((ushort)0);    // fade out
                w.Write((byte)0);      // flags
                w.Write((ushort)0);
                w.Write((byte)0xB4);   // 0 dB
                w.Write((byte)(i == 2 ? 3 : 2)); // public, music
            }
            // Each variable record is a flag byte and three floats, 13 bytes, matching the stride
            // used for catNames.
            for (int i = 0; i < variables.Length; i++)
            {
                w.Write((byte)0x0D);   // public, per-cue
                w.Write(0f);
                w.Write(0f);
                w.Write(maxima[i]);
            }
            w.Write(Names(categories));
            w.Write(Names(variables));
            return ms.ToArray();
        }

        /// <summary>
        /// Builds a sound bank with one simple cue per Cues entry, each pointing to its own simple
        /// sound, which plays wave i of the single wave bank.
        /// </summary>
        static byte[] SoundBank()
        {
            // 74 bytes of fields plus this bank's own 64-byte padded name make the 138-byte
            // header, so bankNames points at the padded wave bank name written right after it.
            const int header = 138;
            byte[] names = Names(Array.ConvertAll(Cues, c => c.name));
            int bankNames = header, cueTable = bankNames + 64;
            // Cue records are 5 bytes (a flag plus a sound offset) and sound records are 12; with
            // twelve cues, that puts the cue table at 202, the sounds at 262 and the cue names at
            // 406.
            int sounds = cueTable + 5 * Cues.Length;
            int cueNames = sounds + 12 * Cues.Length;

            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("SDBK"));
            w.Write((ushort)0);
            w.Write((ushort)43);
            w.Write(new byte[11]);
            w.Write((ushort)Cues.Length); // simple cues
            w.Write((ushort)0);           // complex cues
            w.Write(new byte[4]);
            w.Write((byte)1);             // wave banks
            w.Write((ushort)Cues.Length); // sounds
            w.Write((ushort)names.Length);
            w.Write((ushort)0);
            w.Write(cueTable);
            w.Write(0);
            w.Write(cueNames);
            w.Write(new byte[12]);
            w.Write(bankNames);
            w.Write(new byte[12]);
            w.Write(Padded("Sound Bank"));
            w.Write(Padded("Wave Bank"));
            for (int i = 0; i < Cues.Length; i++)
            {
                w.Write((byte)0);
                // The sound offset for cue i is computed, not taken from the written sound, so cue
                // order, sound order and wave order must all stay the same as in Cues.
                w.Write(sounds + 12 * i);
            }
            for (int i = 0; i < Cues.Length; i++)
            {
                w.Write((byte)0);             // simple sound
                // Indexes the categories array written by Settings (1 Default, 2 Music), so both
                // lists must keep the same order.
                w.Write(Cues[i].category);
                w.Write((byte)0xB4);          // 0 dB
                w.Write((short)0);            // pitch
                w.Write(new byte[3]);
                w.Write((ushort)i);           // wave index
                w.Write((byte)0);             // wave bank index
            }
            w.Write(names);
            return ms.ToArray();
        }

        /// <summary>
        /// Builds the wave bank: a 52-byte header of region offsets and sizes, a 96-byte bank data
        /// region, one 24-byte entry per cue, then all the sample data.
        /// </summary>
        static byte[] WaveBank()
        {
            const int header = 52, bankData = 96, entry = 24;
            int metadata = header + bankData;
            // With twelve entries, the metadata region starts at 148 and the data at 436.
            int data = metadata + entry * Cues.Length;
            // Each length is whole samples times 2 bytes: 2.0 s gives 44100 samples (88200 bytes),
            // 0.1 s gives 2205 samples (4410 bytes), and the twelve cues total 136710 bytes.
            int[] lengths = Array.ConvertAll(Cues, c => (int)(c.seconds * SampleRate) * 2);
            int total = 0;
            foreach (int l in lengths)
                total += l;

            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("WBND"));
            w.Write(46);
            w.Write(44);
            w.Write(header); w.Write(bankData);
            w.Write(metadata); w.Write(entry * Cues.Length);
            w.Write(0); w.Write(0);
            w.Write(0); w.Write(0);
            w.Write(data); w.Write(total);
            w.Write(0);                       // flags
            w.Write(Cues.Length);
            w.Write(Padded("Wave Bank"));
            w.Write(entry);
            // The entry size plus 20 zero bytes complete the 96-byte bank data region after the
            // 4-byte flags, 4-byte count and 64-byte name.
            w.Write(new byte[20]);
            int offset = 0;
            foreach (int l in lengths)
            {
                w.Write(0);
                w.Write(MonoPcm16);
                // Offsets are relative to the start of the data region and run back to back, so
                // the first wave is at 0 and the second at 88200.
                w.Write(offset);
                w.Write(l);
                w.Write(0);
                w.Write(0);
                offset += l;
            }
            // All waves share one block of zero bytes, which 16-bit PCM plays as silence.
            w.Write(new byte[total]);         // silence
            return ms.ToArray();
        }

        /// <summary>
        /// Joins the names with a null byte after each one, the last included; these block lengths
        /// feed the name offsets computed above.
        /// </summary>
        static byte[] Names(string[] names)
        {
            return Encoding.ASCII.GetBytes(string.Join("\0", names) + "\0");
        }

        static byte[] Padded(string name)
        {
            var bytes = new byte[64];
            // Copies the ASCII name into a zeroed 64-byte field, leaving the rest zero; a name
            // longer than 64 characters makes GetBytes throw.
            Encoding.ASCII.GetBytes(name, 0, name.Length, bytes, 0);
            return bytes;
        }
    }
}
