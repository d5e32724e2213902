namespace PrinoVex.outlook_bkf
{
    /// <summary>
    /// Type of a descriptor block: its four-character tag read as one little-endian UInt32
    /// </summary>
    public enum DataSetBlockType : uint
    {
        MTF_INVALID = 0,
        MTF_TAPE = 0x45504154,
        MTF_SSET = 0x54455353,
        MTF_VOLB = 0x424C4F56,
        MTF_DIRB = 0x42524944,
        MTF_FILE = 0x454C4946,
        MTF_CFIL = 0x4C494643,
        MTF_ESPB = 0x42505345,
        MTF_ESET = 0x54455345,
        MTF_EOTM = 0x4D544F45,
        MTF_SFMB = 0x424D4653,
        MTF_2CWC = 0x43574332,
        MTF_2CCC = 0x43434332,
        MTF_ETED = 0x44455445
    }
}
