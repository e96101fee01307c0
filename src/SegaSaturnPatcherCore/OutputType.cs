namespace SegaSaturnPatcher
{
    public enum OutputType
    {
        ISO,
        BIN,
        CCD,
        SSCD
    }
}
