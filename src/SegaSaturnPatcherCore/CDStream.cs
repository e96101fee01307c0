/*
 * Builds a VCDStream over either a physical drive, opened by its drive name, or a cue sheet file;
 * the constructors are protected, so callers use the ToCDStream factories.
 */
using SegaSaturnPatcher.Helpers;
using System.IO;

namespace SegaSaturnPatcher
{
    public class CDStream : VCDStream
    {
        protected CDStream(DriveInfo driveInfo) : base(new CDDrive(driveInfo.Name)) { }

        protected CDStream(string filename) : base(new CDCue(filename)) { }

        public static CDStream ToCDStream(DriveInfo driveInfo)
        {
            return new CDStream(driveInfo);
        }

        public static CDStream ToCDStream(string cuesheet)
        {
            return new CDStream(cuesheet);
        }
    }
}
