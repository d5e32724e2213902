using System;
using System.IO;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A data stream of a file block being recovered: the file's content (STAN) is written out,
    /// every other stream is skipped.
    /// </summary>
    public class NTBackupFileDataStream : NTBackupDataStream
    {
        /// <summary>
        /// Reads the stream at the reader's position, writes a STAN stream's bytes to
        /// TargetPath\FileName, and leaves the reader at the next stream
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="TargetPath"></param>
        /// <param name="FileName"></param>
        public NTBackupFileDataStream(NTBackupStream Reader, string TargetPath, string FileName)
        {
            Header = Reader.ReadStreamHeader();
            if (Header.StreamID == "STAN")
            {
                using (FileStream Output = new FileStream(Path.Combine(TargetPath, FileName), FileMode.Create, FileAccess.Write))
                {
                    UInt64 Left = Header.StreamLength;
                    while (Left > 0)
                    {
                        byte[] Buffer = Reader.ReadBytes((int)Math.Min(Left, (UInt64)GlobalData.BufferSize));
                        if (Buffer.Length == 0)
                            throw new EndOfStreamException();
                        Output.Write(Buffer, 0, Buffer.Length);
                        Left -= (UInt64)Buffer.Length;
                    }
                }
            }
            else
                Reader.BaseStream.Seek((long)Header.StreamLength, SeekOrigin.Current);
            SkipAlignment(Reader);
        }
    }
}
