using System.Collections.Generic;

namespace SegaSaturnPatcher
{
    /// <summary>
    /// A disc seen as tracks of sectors. A track is named by its place on the disc
    /// (0 for the first, as GetTracks lists them); sectors by their LBA, where 0 is MSF 00:02:00.
    /// </summary>
    public interface ICD
    {
        List<int> GetTracks();
        int GetStartSector(int trackNum);
        /// <summary>The last sector of the track, inclusive.</summary>
        int GetEndSector(int trackNum);
        /// <summary>Reads sectors of the track that starts at actualTrackStart: 2048 bytes of user data
        /// each for sectorSize 2048, the whole raw sector for 2352 or an audio track.</summary>
        byte[] ReadSectors(int sector, int numberOfSectors, int sectorSize, int actualTrackStart, bool isAudio);
        bool IsAudioTrack(int trackNum);
    }
}
