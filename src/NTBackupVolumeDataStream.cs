namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A data stream of a volume block
    /// </summary>
    public class NTBackupVolumeDataStream : NTBackupDataStream
    {
        public NTBackupVolumeDataStream(NTBackupStream Reader) : base(Reader)
        {
        }
    }
}
