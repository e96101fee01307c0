using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SegaSaturnPatcher.CueSheet
{
    public class CueTrack
    {
        public int TrackNumber { get; set; }
        /// <summary>AUDIO, MODE1 or MODE2.</summary>
        public string Mode { get; set; }
        public string FilePath { get; set; }
        public int SectorSize { get; set; }
        /// <summary>Where INDEX 00 and INDEX 01 stand in the track's file, in sectors.</summary>
        public int? PregapFileSector { get; set; }
        public int FileSector { get; set; }
        /// <summary>The LBA of INDEX 01.</summary>
        public int StartSector { get; set; }
        public int Length { get; set; }
    }

    /// <summary>
    /// The tracks of a disc image: a CUE sheet with its BIN files, a CloneCD .ccd with its .img,
    /// or a bare .iso (one track of 2048-byte sectors). A track is named by its place on the disc.
    /// </summary>
    public class CueSheet
    {
        public List<CueTrack> Tracks { get; } = new List<CueTrack>();

        public CueSheet(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException($"File not found: {file}", file);
            var extension = Path.GetExtension(file).ToLower();
            if (extension == ".iso")
                Tracks.Add(new CueTrack { TrackNumber = 1, Mode = "MODE1", FilePath = file, SectorSize = 2048 });
            else if (extension == ".ccd")
                ParseCCD(file);
            else
                ParseCue(file);
            if (Tracks.Count == 0)
                throw new InvalidDataException($"No tracks in {file}");
            Tracks.Sort((a, b) => a.TrackNumber.CompareTo(b.TrackNumber));
            SetLengths();
        }

        private void ParseCue(string file)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(file));
            string path = null;
            int fileStart = 0, pregaps = 0;
            CueTrack track = null;
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()))
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2)
                    continue;
                switch (words[0].ToUpper())
                {
                    case "FILE":
                        if (path != null)
                            fileStart += (int)(new FileInfo(path).Length / (track?.SectorSize ?? 2352));
                        var start = line.IndexOf('"');
                        var name = start >= 0 ? line.Substring(start + 1, line.IndexOf('"', start + 1) - start - 1) : words[1];
                        path = Path.Combine(folder, name);
                        break;
                    case "TRACK":
                        var type = words[2].ToUpper().Split('/');
                        track = new CueTrack
                        {
                            TrackNumber = int.Parse(words[1]),
                            Mode = type[0],
                            FilePath = path,
                            SectorSize = type.Length > 1 ? int.Parse(type[1]) : 2352
                        };
                        Tracks.Add(track);
                        break;
                    case "PREGAP":
                        pregaps += ParseMSF(words[1]);
                        break;
                    case "INDEX" when track != null:
                        var sector = ParseMSF(words[2]);
                        if (int.Parse(words[1]) == 0)
                            track.PregapFileSector = sector;
                        else if (int.Parse(words[1]) == 1)
                        {
                            track.FileSector = sector;
                            track.StartSector = fileStart + sector + pregaps;
                        }
                        break;
                }
            }
        }

        private void ParseCCD(string file)
        {
            var img = Path.ChangeExtension(file, ".img");
            CueTrack track = null;
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()))
            {
                if (line.StartsWith("[TRACK ", StringComparison.OrdinalIgnoreCase))
                {
                    track = new CueTrack { TrackNumber = int.Parse(line.Substring(7).TrimEnd(']')), FilePath = img, SectorSize = 2352 };
                    Tracks.Add(track);
                    continue;
                }
                if (line.StartsWith("["))
                    track = null;
                var pair = line.Split('=', 2);
                if (track == null || pair.Length < 2)
                    continue;
                var value = int.Parse(pair[1].Trim());
                switch (pair[0].Trim().ToUpper())
                {
                    case "MODE":
                        track.Mode = value == 0 ? "AUDIO" : $"MODE{value}";
                        break;
                    case "INDEX 0":
                        track.PregapFileSector = value;
                        break;
                    case "INDEX 1":
                        track.FileSector = value;
                        track.StartSector = value;
                        break;
                }
            }
        }

        private void SetLengths()
        {
            for (int i = 0; i < Tracks.Count; i++)
            {
                var track = Tracks[i];
                var next = i + 1 < Tracks.Count ? Tracks[i + 1] : null;
                var end = next != null && next.FilePath == track.FilePath
                    ? next.PregapFileSector ?? next.FileSector
                    : (int)(new FileInfo(track.FilePath).Length / track.SectorSize);
                track.Length = end - track.FileSector;
            }
        }

        /// <summary>mm:ss:ff, 75 frames a second.</summary>
        public static int ParseMSF(string msf)
        {
            var parts = msf.Split(':').Select(p => int.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return (parts[0] * 60 + parts[1]) * 75 + parts[2];
        }

        public int GetStartSector(int trackNum) => Tracks[trackNum].StartSector;

        public int GetEndSector(int trackNum) => Tracks[trackNum].StartSector + Tracks[trackNum].Length - 1;

        public bool IsAudioTrack(int trackNum) => Tracks[trackNum].Mode == "AUDIO";

        public byte[] ReadSectors(int sector, int numberOfSectors, int sectorSize, int actualTrackStart, bool isAudio)
        {
            var track = Tracks.FirstOrDefault(t => t.StartSector == actualTrackStart)
                ?? Tracks.Last(t => t.StartSector <= sector);
            bool raw = isAudio || sectorSize == 2352;
            int size = raw ? 2352 : 2048;
            int offset = raw || track.SectorSize == 2048 ? 0 : track.Mode == "MODE2" ? 24 : 16;
            var result = new byte[numberOfSectors * size];
            using var stream = new FileStream(track.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            for (int i = 0; i < numberOfSectors; i++)
            {
                stream.Position = (long)(track.FileSector + sector - track.StartSector + i) * track.SectorSize + offset;
                stream.ReadBytes(Math.Min(size, track.SectorSize)).CopyTo(result, i * size);
            }
            return result;
        }
    }
}
