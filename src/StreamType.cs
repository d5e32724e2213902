/*
 * Maps each four-character stream ID to the UInt32 its four bytes form when read as one
 * little-endian value.
 */
namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Stream IDs: the four characters read as one little-endian UInt32
    /// </summary>
    public enum StreamType : uint
    {
        ADAT = 0x54414441,
        NACL = 0x4C43414E,
        NTEA = 0x4145544E,
        NTED = 0x4445544E,
        NTOI = 0x494F544E,
        NTPR = 0x5250544E,
        NTQU = 0x5551544E,
        NTRP = 0x5052544E,
        SPAD = 0x44415053,
        SPAR = 0x52415053,
        PNAM = 0x4D414E50,
        FNAM = 0x4D414E46,
        CSUM = 0x4D555343,
        CRPT = 0x54505243,
        TSMP = 0x504D5354,
        TFDD = 0x44444654,
        MAP2 = 0x3250414D,
        FDD2 = 0x32444446,
        CPAD = 0x44415043,
        /// <summary>
        /// For example, the bytes S, T, A, N in file order give 0x4E415453, with the first
        /// character in the lowest byte.
        /// </summary>
        STAN = 0x4E415453
    }
}
