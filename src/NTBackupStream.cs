using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Runtime.CompilerServices;
using PrinoVex.outlook_bkf;

namespace PrinoVex.Product.BKFRepair
{
	/// <summary>
	/// This class is a binary reader class optimized to read BKF files. This class will
	/// able to decode each and every block from the BKF file.
	/// </summary>
	public class NTBackupStream : BinaryReader
	{ // Class Declaration Start
		#region Events
		/// <summary>
		/// Progress is reported as an integer 0..100 while PeekNextBlockType scans a damaged
		/// region.
		/// </summary>
		public delegate void OnPercentDone ( ref int percentDone );
		private OnPercentDone m_PercentDone;
		public event OnPercentDone PercentDone {add {m_PercentDone = (OnPercentDone)System.Delegate.Combine(m_PercentDone, value);} remove {m_PercentDone = (OnPercentDone)System.Delegate.Remove(m_PercentDone, value);}}
		#endregion Events

		/// <summary>
		/// Opens the BKF file to read; other readers may open it too.
		/// </summary>
		public NTBackupStream(string Filename)
			: base(new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
		}

		/// <summary>
		/// This function will read the one specified block from the BKF file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TapeBlockData ReadPartialDBLK()
		{// Method Start
			DataSetBlockType Type = this.PeekNextBlockType();
            switch ( Type )
			{// Switch Case
				#region MTF_TAPE

				case DataSetBlockType.MTF_TAPE:
                {// Case Body
				    HeaderDescriptorBlock HDB = new HeaderDescriptorBlock(this);
                    return HDB;
				}// Case Body
				#endregion MTF_TAPE

				#region MTF_SSET

				case DataSetBlockType.MTF_SSET:
                {// Case Body
                    BODataSetBlock DSB = new BODataSetBlock(this);
                    return DSB;
				}// Case Body
				#endregion MTF_SSET

				#region MTF_VOLB

				case DataSetBlockType.MTF_VOLB:
                {// Case Body
                    VolumeBlock VOLB = new VolumeBlock(this);
                    return VOLB;
				}// Case Body
				#endregion MTF_VOLB

				#region MTF_DIRB

				case DataSetBlockType.MTF_DIRB:
                {// Case Body
                    FolderBlock DIRB = new FolderBlock(this);
                    return DIRB;
				}// Case Body
				#endregion MTF_DIRB

				#region MTF_FILE

				case DataSetBlockType.MTF_FILE:
                {// Case Body
                    FileBlock FILE = new FileBlock(this);
                    return FILE;
				}// Case Body
				#endregion MTF_FILE

				#region MTF_CFIL

				case DataSetBlockType.MTF_CFIL:
                {// Case Body
                    CorruptBlock ECFIL = new CorruptBlock(this);
                    return ECFIL;
				}// Case Body
				#endregion MTF_CFIL

				#region MTF_ESPB

				case DataSetBlockType.MTF_ESPB:
                {// Case Body
                    EOPadSetBlock ESPB = new EOPadSetBlock(this);
                    return ESPB;
				}// Case Body
				#endregion MTF_ESPB

				#region MTF_ESET

				case DataSetBlockType.MTF_ESET:
                {// Case Body
                    EODataSetBlock ESET = new EODataSetBlock(this);
                    return ESET;
				}// Case Body
				#endregion MTF_ESET

				#region MTF_EOTM

				case DataSetBlockType.MTF_EOTM:
                {// Case Body
                    EOFTapeMarkerBlock EOTM = new EOFTapeMarkerBlock(this);
                    return EOTM;
				}// Case Body
				#endregion MTF_EOTM

				#region MTF_SFMB

				case DataSetBlockType.MTF_SFMB:
                {// Case Body
                    FilemarkBlock SFMB = new FilemarkBlock(this);
                    return SFMB;
				}// Case Body
				#endregion MTF_SFMB

				}// Switch Case

            // Tags not listed, including MTF_INVALID at the end of the stream, return null, so
            // callers must check the result.
            return null;
		}// Method End

		[MethodImpl(MethodImplOptions.NoInlining)]
        public TapeBlockData ReadDBLK()
		{// Method Start
    		DataSetBlockType Type = this.PeekNextBlockType();
            switch ( Type )
			{// Switch Case
				#region MTF_TAPE

				case DataSetBlockType.MTF_TAPE:
                {// Case Body
				    HeaderDescriptorBlock HDB = new HeaderDescriptorBlock(this);
					return HDB;
				}// Case Body
				#endregion MTF_TAPE

				#region MTF_SSET

				case DataSetBlockType.MTF_SSET:
                {// Case Body
                    BODataSetBlock DSB = new BODataSetBlock(this);
                    return DSB;
				}// Case Body
				#endregion MTF_SSET

				#region MTF_VOLB

				case DataSetBlockType.MTF_VOLB:
                {// Case Body
                    VolumeBlock VOLB = new VolumeBlock(this);
                    return VOLB;
				}// Case Body
				#endregion MTF_VOLB

				#region MTF_DIRB

				case DataSetBlockType.MTF_DIRB:
                {// Case Body
                    FolderBlock DIRB = new FolderBlock(this);
                    return DIRB;
				}// Case Body
				#endregion MTF_DIRB

				#region MTF_FILE

				case DataSetBlockType.MTF_FILE:
                {// Case Body
                    FileBlock FILE = new FileBlock(this);
                    return FILE;
				}// Case Body
				#endregion MTF_FILE

				#region MTF_CFIL

				case DataSetBlockType.MTF_CFIL:
                {// Case Body
                    CorruptBlock ECFIL = new CorruptBlock(this);
                    return ECFIL;
				}// Case Body
				#endregion MTF_CFIL

				#region MTF_ESPB

				case DataSetBlockType.MTF_ESPB:
                {// Case Body
                    EOPadSetBlock ESPB = new EOPadSetBlock(this);
                    return ESPB;
				}// Case Body
				#endregion MTF_ESPB

				#region MTF_ESET

				case DataSetBlockType.MTF_ESET:
                {// Case Body
                    EODataSetBlock ESET = new EODataSetBlock(this);
                    return ESET;
				}// Case Body
				#endregion MTF_ESET

				#region MTF_EOTM

				case DataSetBlockType.MTF_EOTM:
                {// Case Body
                    EOFTapeMarkerBlock EOTM = new EOFTapeMarkerBlock(this);
                    return EOTM;
				}// Case Body
				#endregion MTF_EOTM

				#region MTF_SFMB

				case DataSetBlockType.MTF_SFMB:
                {// Case Body
                    FilemarkBlock SFMB = new FilemarkBlock(this);
                    return SFMB;
				}// Case Body
				#endregion MTF_SFMB

				#region MTF_2CWC

				// Unlike ReadPartialDBLK, this variant also handles the 2CWC and 2CCC tags as file
				// blocks and ETED as a volume block.
				case DataSetBlockType.MTF_2CWC:
                {// Case Body
                    FileBlock SUPERFILE = new FileBlock(this);
                    return SUPERFILE;
				}// Case Body
				#endregion MTF_2CWC

				#region MTF_2CCC

				case DataSetBlockType.MTF_2CCC:
                {// Case Body
                    FileBlock SUPERBLOCK = new FileBlock(this);
                    return SUPERBLOCK;
				}// Case Body
				#endregion MTF_2CCC

				#region MTF_ETED

				case DataSetBlockType.MTF_ETED:
                {// Case Body
                    VolumeBlock VOLB = new VolumeBlock(this);
                    return VOLB;
				}// Case Body
				#endregion MTF_ETED

				}// Switch Case

            return null;
		}// Method End
		/// <summary>
		/// This function will read the one specified block from the BKF file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public TapeBlockData ReadFileDBLK(string TargetPath,TapesSection.OnSave FileSave)
		{// Method Start
			DataSetBlockType Type = this.PeekNextBlockType();
            switch ( Type )
			{// Switch Case
				#region MTF_TAPE

				case DataSetBlockType.MTF_TAPE:
                {// Case Body
				    HeaderDescriptorBlock HDB = new HeaderDescriptorBlock(this);
					return HDB;
				}// Case Body
				#endregion MTF_TAPE

				#region MTF_SSET

				case DataSetBlockType.MTF_SSET:
                {// Case Body
                    BODataSetBlock DSB = new BODataSetBlock(this);
                    return DSB;
				}// Case Body
				#endregion MTF_SSET

				#region MTF_VOLB

				case DataSetBlockType.MTF_VOLB:
                {// Case Body
                    VolumeBlock VOLB = new VolumeBlock(this);
                    return VOLB;
				}// Case Body
				#endregion MTF_VOLB

				#region MTF_DIRB

				case DataSetBlockType.MTF_DIRB:
                {// Case Body
                    FolderBlock DIRB = new FolderBlock(this);
                    return DIRB;
				}// Case Body
				#endregion MTF_DIRB

				#region MTF_FILE

				case DataSetBlockType.MTF_FILE:
                {// Case Body
                    // Only FILE blocks receive the target path and save callback. Every other type
                    // is parsed the same way as in ReadDBLK.
                    FileBlock FILE = new FileBlock(this,TargetPath,FileSave);
				    return FILE;
				}// Case Body
				#endregion MTF_FILE

				#region MTF_CFIL

				case DataSetBlockType.MTF_CFIL:
                {// Case Body
                    CorruptBlock ECFIL = new CorruptBlock(this);
                    return ECFIL;
				}// Case Body
				#endregion MTF_CFIL

				#region MTF_ESPB

				case DataSetBlockType.MTF_ESPB:
                {// Case Body
                    EOPadSetBlock ESPB = new EOPadSetBlock(this);
                    return ESPB;
				}// Case Body
				#endregion MTF_ESPB

				#region MTF_ESET

				case DataSetBlockType.MTF_ESET:
                {// Case Body
                    EODataSetBlock ESET = new EODataSetBlock(this);
                    return ESET;
				}// Case Body
				#endregion MTF_ESET

				#region MTF_EOTM

				case DataSetBlockType.MTF_EOTM:
                {// Case Body
                    EOFTapeMarkerBlock EOTM = new EOFTapeMarkerBlock(this);
                    return EOTM;
				}// Case Body
				#endregion MTF_EOTM

				#region MTF_SFMB

				case DataSetBlockType.MTF_SFMB:
                {// Case Body
                    FilemarkBlock SFMB = new FilemarkBlock(this);
                    return SFMB;
				}// Case Body
				#endregion MTF_SFMB

				}// Switch Case

            return null;
		}// Method End

		[MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteLog(string Message)
		{
			// Messages are appended to ErrorWarnings.log beside the running assembly. The file is
			// created if absent and reopened on every call.
			string ExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)+"\\ErrorWarnings.log";
			StreamWriter Sw = new StreamWriter(ExePath,true);
			Sw.WriteLine(Message);
			Sw.Close();
		}
		/// <summary>
		/// This function will read the one specified block from the BKF file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public TapeBlockData ReadVolumneDBLK(string TargetPath)
		{// Method Start
			DataSetBlockType Type = this.PeekNextBlockType();
            switch ( Type )
			{// Switch Case
				#region MTF_TAPE

				case DataSetBlockType.MTF_TAPE:
                {// Case Body
				    HeaderDescriptorBlock HDB = new HeaderDescriptorBlock(this);
					return HDB;
				}// Case Body
				#endregion MTF_TAPE

				#region MTF_SSET

				case DataSetBlockType.MTF_SSET:
                {// Case Body
                    BODataSetBlock DSB = new BODataSetBlock(this);
                    return DSB;
				}// Case Body
				#endregion MTF_SSET

				#region MTF_VOLB

				case DataSetBlockType.MTF_VOLB:
                {// Case Body
                    // This switch has no FILE case, so a FILE tag makes this method return null.
                    VolumeBlock VOLB = new VolumeBlock(this,false);
                    return VOLB;
				}// Case Body
				#endregion MTF_VOLB

				#region MTF_DIRB

				case DataSetBlockType.MTF_DIRB:
                {// Case Body
                    FolderBlock DIRB = new FolderBlock(this);
                    return DIRB;
				}// Case Body
				#endregion MTF_DIRB

				#region MTF_CFIL

				case DataSetBlockType.MTF_CFIL:
                {// Case Body
                    CorruptBlock ECFIL = new CorruptBlock(this);
                    return ECFIL;
				}// Case Body
				#endregion MTF_CFIL

				#region MTF_ESPB

				case DataSetBlockType.MTF_ESPB:
                {// Case Body
                    EOPadSetBlock ESPB = new EOPadSetBlock(this);
                    return ESPB;
				}// Case Body
				#endregion MTF_ESPB

				#region MTF_ESET

				case DataSetBlockType.MTF_ESET:
                {// Case Body
                    EODataSetBlock ESET = new EODataSetBlock(this);
                    return ESET;
				}// Case Body
				#endregion MTF_ESET

				#region MTF_EOTM

				case DataSetBlockType.MTF_EOTM:
                {// Case Body
                    EOFTapeMarkerBlock EOTM = new EOFTapeMarkerBlock(this);
                    return EOTM;
				}// Case Body
				#endregion MTF_EOTM

				#region MTF_SFMB

				case DataSetBlockType.MTF_SFMB:
                {// Case Body
                    FilemarkBlock SFMB = new FilemarkBlock(this);
                    return SFMB;
				}// Case Body
				#endregion MTF_SFMB

				}// Switch Case

            return null;
		}// Method End

		/// <summary>
		///  This function will read the Current Stream Header Block from the BKF File.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public NTBackupDataStream.BackupStreamHeader ReadStreamHeader()
		{
			// The header is parsed from the current position, which must already be at a stream
			// header.
			NTBackupDataStream.BackupStreamHeader SH = new NTBackupDataStream.BackupStreamHeader(this);
			return SH;
		}
		/// <summary>
		/// This function will find the Next DB Block type from the current position of the stream
		/// without seeking the file pointer.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DataSetBlockType PeekNextBlockType()
		{//
			bool IsCorrupted = false;
			if ( (BaseStream.Position+4) >= BaseStream.Length )
			{
				return DataSetBlockType.MTF_INVALID;
			}

			// Reads the four-byte block tag, then seeks back so the block constructor starts from
			// the tag itself. Fewer than five remaining bytes count as the end, so exactly four
			// trailing bytes give MTF_INVALID.
			DataSetBlockType DBType = (DataSetBlockType)ReadUInt32();
			BaseStream.Seek(-4,SeekOrigin.Current);

			switch( DBType )
			{//Switch
				#region Known block tags
				case DataSetBlockType.MTF_VOLB:
			    case DataSetBlockType.MTF_SFMB:
			    case DataSetBlockType.MTF_ESET:
                case DataSetBlockType.MTF_ESPB:
			    case DataSetBlockType.MTF_DIRB:
				case DataSetBlockType.MTF_2CCC:
				case DataSetBlockType.MTF_2CWC:
				case DataSetBlockType.MTF_SSET:
				case DataSetBlockType.MTF_FILE:
				case DataSetBlockType.MTF_TAPE:
				case DataSetBlockType.MTF_CFIL:
				case DataSetBlockType.MTF_EOTM:
			    {//Block Body
					return DBType;
				}//Block Body
				#endregion Known block tags
				// An unknown tag means the stream is in a damaged region. It is scanned forward in
				// chunks of GlobalData.BufferSize bytes for the next recognisable block tag, and the
				// position is left on that tag.
				default :
				{//Default Case Body
					byte[] ActualRead = new byte[GlobalData.BufferSize];
					// Count is what the read gave, less than BufferSize at the end of the file; only
					// that much of the chunk is searched. A read of three bytes or fewer holds only the
					// overlap kept from the chunk before, so the last chunk is searched too.
					Int32 Count = BaseStream.Read( ActualRead, 0, GlobalData.BufferSize );
					while ( Count > 3 )
					{
						if ( GlobalData.StopProcessing == true )
						{
							IsCorrupted = false;
							break;
						}
						Int32 StartFile = -1;
						Int32 StartSSET = -1;
						Int32 StartDIRB = -1;
						Int32 StartVOLB = -1;
						// BufferSize + 1 is the "nothing found" value. Any real match lies below it, so
						// only a found tag passes the range check below.
						Int32 StartMin = GlobalData.BufferSize + 1;
						// ASCII decoding gives one char per byte, so an IndexOf result is also the
						// byte offset inside the chunk.
						String ActualString = Encoding.ASCII.GetString(ActualRead, 0, Count);
						if ( ActualString.Contains( "FILE" ) == true )
						{
							StartFile = ActualString.IndexOf( "FILE" );
							StartMin = StartFile ;
                        }
						if ( ActualString.Contains( "VOLB" ) == true )
						{
							StartVOLB = ActualString.IndexOf( "VOLB" );
							StartMin = System.Math.Min( StartMin, StartVOLB );
                        }
						if ( ActualString.Contains( "DIRB" ) == true )
						{
							StartDIRB = ActualString.IndexOf( "DIRB" );
							StartMin = System.Math.Min( StartMin, StartDIRB );
                        }
						if ( ActualString.Contains( "SSET" ) == true )
						{
							StartSSET = ActualString.IndexOf( "SSET" );
							StartMin = System.Math.Min( StartMin, StartSSET );
                        }

						if ( ActualString.Contains( "SFMB" ) == true )
						{
							Int32 iSFMB = ActualString.IndexOf( "SFMB" );
							StartMin = System.Math.Min( StartMin, iSFMB );
						}

						if ( ActualString.Contains( "SFMB" ) == true )
						{
							Int32 iSFMB = ActualString.IndexOf( "SFMB" );
							StartMin = System.Math.Min( StartMin, iSFMB );
						}

						// An ETED match that comes before the other tags in the chunk returns at
						// once, with the position left on it.
						if ( ActualString.Contains( "ETED" ) == true )
						{
							Int32 iETED = ActualString.IndexOf( "ETED" );
							if ( iETED < StartMin )
							{
								BaseStream.Seek(-(Count-iETED),SeekOrigin.Current);
								return DataSetBlockType.MTF_ETED;
							}
						}

						// IndexOf gives only the first occurrence of each tag, so the earliest of
						// those first hits wins. For example, DIRB at 100 and FILE at 300 give
						// StartMin 100.
						if ( StartMin >=0 && StartMin < GlobalData.BufferSize + 1 )
						{
							IsCorrupted = true;
							GlobalData.Corrupted = true;
							// After the read the position is at the chunk end, so going back
							// Count - StartMin lands on the tag. For a full chunk and StartMin 100
							// that is a seek of -3996.
							BaseStream.Seek(-(Count-StartMin),SeekOrigin.Current);
							break;
						}
						// Stepping back three bytes overlaps consecutive chunks. A four-byte tag
						// split across a chunk boundary is therefore still found whole in the next
						// chunk.
						BaseStream.Seek(-3,SeekOrigin.Current);
						Count = BaseStream.Read( ActualRead, 0, GlobalData.BufferSize );
                        if ( m_PercentDone != null )
                        {
                            ulong Position = ( ulong )BaseStream.Position;
                            ulong Length = ( ulong )BaseStream.Length;
    						// The percentage is the share of the file already scanned. For
    						// example, 512 MB read of 2048 MB gives 0.25 and reports 25.
    						float Value = ( float ) Position / ( float ) Length;
    						int DoneValue = ( int ) ( Value * 100 );
			    			// The handler receives the value by ref, but any change it makes is
			    			// not read back.
			    			this.m_PercentDone.Invoke( ref DoneValue );
                        }
					}
				}//Default Case Body
				break;
			}//Switch
			// After resyncing, the method peeks again from the tag so that it is validated through
			// the normal switch.
			if ( IsCorrupted == true )
			{
				return PeekNextBlockType();
			}
			else
			{
				// Both the end of the stream and a stop request land here. The stream is parked at
				// the end so that any later peek also returns MTF_INVALID.
				this.BaseStream.Seek(0,SeekOrigin.End);
	    		return DataSetBlockType.MTF_INVALID;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DataSetBlockType ReadAfterCorrupt()
		{
			// This is a plain peek of the next tag with no resync scan. Whatever four bytes are
			// there are returned as the block type.
			if ((BaseStream.Position + 4) >= BaseStream.Length)
			{
				return DataSetBlockType.MTF_INVALID;
			}
			else
			{
				DataSetBlockType DBType = ( DataSetBlockType )ReadUInt32();
				BaseStream.Seek(-4,SeekOrigin.Current);
				return DBType;
			}
		}
		/// <summary>
		///  This function will read the Next DataStream Type Block from the BKF File.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public String GetNextDataStreamType()
		{
			// This returns an empty string when fewer than five bytes remain. Unlike
			// PeekNextBlockType, it advances the stream by the four bytes it reads.
			if (( BaseStream.Position + 4 ) >= BaseStream.Length)
			{
				return "";
			}
			return ReadFixedSizeString( 4, StringCodeType.ANSI );
		}
		/// <summary>
		/// Function to read Operating system specific data.
		/// Should be called as soon as Class object is OSdata
		/// This function will read the OS Specific Data from the File Based on the OSFormatID
		/// and OSFormatVersion
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public OSBaseData ReadOsSpecificData( Int64 StartPosition, OSData OSID, Byte OSVersion, DataSetBlockType Type )
		{//
			// The current position holds a four-byte descriptor: a UInt16 size and then a UInt16
			// offset. The offset is relative to StartPosition, the block's start.
			Int64 OldPosition  = BaseStream.Position;

			UInt16 SIZE = this.ReadUInt16();
			UInt16 OFFS =  this.ReadUInt16();

			// The OS data is read at its offset; on every path, a matching OS/version/type
			// combination too, the finally below puts the stream back just past the descriptor.
			BaseStream.Seek(StartPosition+OFFS,SeekOrigin.Begin);
			try
			{
			if (OSID == OSData.NetWare && OSVersion == 0 )
			{//NetWare
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new NetwareDirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new NetwareFile(this);
				}
			}//NetWare
			else if (OSID == OSData.NetWare_SMS && OSVersion == 1 )
			{//Netware SMS
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new NetwareSMSDirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new NetwareSMSFile(this);
				}
			}//Netware SMS
			else if (OSID == OSData.NetWare_SMS && OSVersion == 2 )
			{//SMS
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new NetwareSMEDirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new NetwareSMEFile(this);
				}
			}//SMS
			else if (OSID == OSData.Windows_NT && OSVersion == 0 )
			{//NT
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new WindowsNT0DirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new WindowsNT0File(this);
				}
			}//NT
			else if (OSID == OSData.Windows_NT && OSVersion == 1 )
			{//NT 5.0
				if (Type == DataSetBlockType.MTF_VOLB)
				{
					return new WindowsNT1VolB(this);
				}
				else if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new WindowsNT1DirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new WindowsNT1File(this);
				}
			}//NT 5.0
			else if (OSID == OSData.OS_2 && OSVersion == 0 )
			{// OS/2
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new OS2DirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new OS2File(this);
				}
			}// OS/2
			else if (OSID == OSData.Windows_95 && OSVersion == 0 )
			{// Windows 95
				if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new Windows95DirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new Windows95File(this);
				}
			}// Windows 95
			else if (OSID == OSData.Macintosh && OSVersion == 0 )
			{// Macintosh OS
				if (Type == DataSetBlockType.MTF_VOLB)
				{
					return new MacintoshVolB(this);
				}
				else if (Type == DataSetBlockType.MTF_DIRB)
				{
					return new MacintoshDirB(this);
				}
				else if (Type == DataSetBlockType.MTF_FILE)
				{
					return new MacintoshFile(this);
				}
			}// Macintosh OS

			// With no matching combination, reading resumes just past the four-byte descriptor and
			// an empty OSBaseData is returned.
			BaseStream.Seek(OldPosition+4,SeekOrigin.Begin);
			return new OSBaseData();
			}
			finally
			{
				BaseStream.Seek(OldPosition+4,SeekOrigin.Begin);
			}

		}//
		/// <summary>
		/// This method is used to read and decode the strings based on the string type that is passed
		/// as string type argument. and the will return the actual string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public String ReadString( Int64  StartPosition, StringCodeType Type )
		{//
			// This uses the same size/offset descriptor as the OS data. The text lies at
			// StartPosition + OFFS.
			Int64 OldPosition =  BaseStream.Position;

			UInt16 SIZE =  this.ReadUInt16();
			Int64 OFFS = this.ReadUInt16();

			BaseStream.Seek(StartPosition + OFFS,SeekOrigin.Begin);

			// A size over 50000 is treated as a damaged descriptor. The stream is moved to
			// StartPosition + 8 and an exception is thrown, so callers must catch it.
			if(SIZE > 50000)
			{
				BaseStream.Seek(StartPosition + 8 ,SeekOrigin.Begin);
				throw new System.Exception();
			}
			String Data;

			if (Type == StringCodeType.ANSI)
			{//ANSI
				Byte[] BytesRead = this.ReadBytes(SIZE);
				ASCIIEncoding Encoder = new ASCIIEncoding();
				Data = Encoder.GetString(BytesRead);
			}//ANSI
			else if (Type == StringCodeType.Unicode)
			{//Unicode
				// UnicodeEncoding here is UTF-16 little-endian and SIZE counts bytes. A size of 10
				// therefore yields 5 characters.
				Byte[] BytesRead = this.ReadBytes(SIZE);
				UnicodeEncoding Encoder = new UnicodeEncoding();
				Data = Encoder.GetString(BytesRead);
			}//Unicode
			else
			{//Invalid
				Data = "";
			}//Invalid

			// The stream always returns to just after the descriptor, so consecutive descriptors
			// can be read in order. This also happens for an unknown string type, which yields an
			// empty string.
			BaseStream.Seek(OldPosition +4,SeekOrigin.Begin);

			return Data;


		}//
		/// <summary>
		/// This method is used to read the fixed size string based on the string type that is passed
		/// as string type argument. and the will return the actual string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public String ReadFixedSizeString(int Size, StringCodeType Type)
		{//
			String Data;

			if (Type == StringCodeType.ANSI)
			{//ANSI
				Byte[] BytesRead = this.ReadBytes(Size);
				ASCIIEncoding Encoder = new ASCIIEncoding();
				Data = Encoder.GetString(BytesRead);
			}//ANSI
			else if (Type == StringCodeType.Unicode)
			{//Unicode
				Byte[] BytesRead = this.ReadBytes(Size);
				UnicodeEncoding Encoder = new UnicodeEncoding();
				Data = Encoder.GetString(BytesRead);
			}//Unicode
			else
			{//Invalid
				// An unknown type returns an empty string without consuming any bytes, unlike the
				// two branches above.
				Data = "";
			}//Invalid

			return Data;

		}//
		/// <summary>
		/// This function will read the next 5 bytes and decode the time and date from the
		/// bytes read from the file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime ReadDate()
		{//
			Byte InitialByte	= this.ReadByte();
			Byte SecondByte		= this.ReadByte();
			Byte ThirdByte		= this.ReadByte();
			Byte FourthByte		= this.ReadByte();
			Byte FifthByte		= this.ReadByte();

			// All five bytes zero means "no date" and gives default(DateTime), 0001-01-01
			// 00:00:00. Five bytes are consumed in every case.
			if (InitialByte == 0x00 && SecondByte == 0x00 && ThirdByte == 0x00 && FourthByte == 0x00 && FifthByte  == 0x00)
			{
				return default(DateTime);
			}

			try
			{
				// The five bytes form a 40-bit big-endian field: year 14 bits, month 4, day 5,
				// hour 5, minute 6, second 6. For example, 1F 50 DE A7 AD decodes to 2004-03-15
				// 10:30:45.
				Int32 Year		= (InitialByte << 6) | (SecondByte>>2);
				Int32 Month		= ((SecondByte & 0x03) << 2) | (ThirdByte>>6);
				Int32 Day		= (ThirdByte & 0x3e)>>1;
				Int32 Hour		= ((ThirdByte & 0x01) << 4) | (FourthByte >> 4);
				Int32 Minute	= ((FourthByte & 0x0f)  << 2)  | (FifthByte >> 6);
				Int32 Second	= FifthByte & 0x3f;

				return new DateTime(Year,Month,Day,Hour,Minute,Second);
			}
			catch (System.Exception )
			{
                // Field values that DateTime rejects, such as month 0 or 31 February, produce this
                // fixed 1901-01-01 01:01:01 value instead of an exception.
                return new DateTime( 1901, 01, 01, 01, 01, 01 );
            }
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        ~NTBackupStream()
        {
            // Closing the reader also closes the underlying stream when the object is collected.
            Close();
        }
        #region Versioning Code
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal TapeBlockData ReadDBLK1()
        {
            // Only SSET, VOLB, DIRB and FILE are handled here, each through its constructor
            // overload taking 0. Every other tag returns null.
            DataSetBlockType Type = this.PeekNextBlockType();
            switch (Type)
            {
                #region MTF_SSET

                case DataSetBlockType.MTF_SSET:
                    {
                        BODataSetBlock DSB = new BODataSetBlock(this, 0);
                        return DSB;
                    }
                #endregion MTF_SSET

                #region MTF_VOLB

                case DataSetBlockType.MTF_VOLB:
                    {// Case Body
                        VolumeBlock VOLB = new VolumeBlock(this, 0);
                        return VOLB;
                    }// Case Body
                #endregion MTF_VOLB

                #region MTF_DIRB

                case DataSetBlockType.MTF_DIRB:
                    {// Case Body
                        FolderBlock DIRB = new FolderBlock(this, 0);
                        return DIRB;
                    }// Case Body
                #endregion MTF_DIRB

                #region MTF_FILE

                case DataSetBlockType.MTF_FILE:
                    {// Case Body
                        FileBlock FILE = new FileBlock(this, 0);
                        return FILE;
                    }// Case Body
                #endregion MTF_FILE
                default:
                    break;
            }
            return null;
        }
        #endregion
    }//
}
