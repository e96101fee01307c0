/*
 * Adapts a cue sheet to the ICD interface by forwarding sector, track and audio queries to a
 * CueSheet built from the given file; Dispose only drops that reference.
 */
using SegaSaturnPatcher.CueSheet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SegaSaturnPatcher
{
    class CDCue : ICD, IDisposable
    {
        protected CueSheet.CueSheet Sheet;

        public CDCue(string filename)
        {
            Sheet = new CueSheet.CueSheet(filename);
        }

        public List<int> GetTracks()
        {
            // Yields positions, not track numbers: tracks are sorted by TrackNumber and each is
            // replaced by its index, so tracks numbered 1, 2 and 3 give [0, 1, 2].
            return Sheet.Tracks.OrderBy(o => o.TrackNumber).Select((s, i) => i). ToList();
        }

        public int GetStartSector(int trackNum)
        {
            return Sheet.GetStartSector(trackNum);
        }

        public int GetEndSector(int trackNum)
        {
            return Sheet.GetEndSector(trackNum);
        }

        public byte[] ReadSectors(int sector, int numberOfSectors, int sectorSize, int actualTrackStart, bool isAudio)
        {
            return Sheet.ReadSectors(sector, numberOfSectors, sectorSize, actualTrackStart, isAudio);
        }

        public bool IsAudioTrack(int trackNum)
        {
            return Sheet.IsAudioTrack(trackNum);
        }

        public void Dispose()
        {
            Sheet = null;
        }
    }
}
