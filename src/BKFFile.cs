/*
 * Reads a .bkf backup image through an NTBackupStream and builds a tree of TapesSection nodes from
 * its blocks: a root, then sets, volumes, folders and files. Each node carries its start offset
 * and the media name. Open must run first, because it creates mStream and sets TotalSize, and
 * every read method uses both. ReadBKFFile reads block after block, starting from the first block
 * that a byte search finds. ReadBKFFileDeepScan first runs f_AnalysingSet to collect set offsets
 * into SSETList, then reads each range between neighbouring offsets. ReadPartialBKFFile reads
 * between two percentages of the file, and all three report nodes through the count-change
 * delegates and progress through OnProgressChange.
 */
namespace PrinoVex.Product.BKFRepair
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Text;
    using System.Reflection;
	using System.Windows.Forms;
	using PrinoVex.Product.BKFRepair;
    using System.Threading;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using PrinoVex.Rapid_Scan;
	
	/// <summary>
	/// One object holds one stream plus the state its read methods share. The counters, SSETList,
	/// TotalSize and TotalDone are plain fields, and no read method resets the counters, so a
	/// second read on the same object keeps counting from where the first stopped.
	/// </summary>
	public class BKFFile
	{
		/// <summary>
		/// holds the count of total Files
		/// </summary>
		public int FileCount;
		/// <summary>
		/// holds the count of total Volumes
		/// </summary>
		public int VolumeCount;
		/// <summary>
		/// holds the count of total Folders
		/// </summary>
		public int FolderCount;
		/// <summary>
		/// holds the count of Sets
		/// </summary>
		public int setCount; // tell the count of Sets

        /// <summary>
        /// Used To know Partial scan was choosen by checking this value is greater than zero
        /// then the scanning will proceed only till the Set count mention by the user is reached
        /// </summary>
        /// <value>
        /// DEFAULT VALUE IS -1 which means Partial Scan is not enabled 
        /// </value>
        public int PartialScanValue
        {
            // What this value counts depends on the caller. ReadBKFFile compares it with the
            // percentage of the file read so far, while ReadBKFFileDeepScan and f_AnalysingSet
            // compare it with a number of sets. Any value of zero or less turns partial mode off.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_PartialScanValue;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_PartialScanValue = value;
            }
        }
		
		/// <summary>
		/// Used to hold the partial scan value
		/// </summary>
		public int m_PartialScanValue;
		
		/// <summary>
		/// Used to cancel the reading 
		/// </summary>
		public bool mCancel;
		/// <summary>
		/// object will set and reset based on the decision to stop
		/// </summary>
		public ManualResetEvent objReset;
		/// <summary>
		/// holds if to be load in quick mode
		/// </summary>
		public bool QuickLoad;
		/// <summary>
		/// Used to stop 
		/// </summary>
		public bool m_StopLoading;
		/// <summary>
		/// Used to stop the lodaing of contents of a .BKF file into nodes
		/// </summary>
        public bool StopLoading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_StopLoading;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_StopLoading = value;
            }
        }
		
		/// <summary>
		/// holds the ntbackupstream object used
		/// </summary>
		public NTBackupStream mStream;
		/// <summary>
		/// Used to get the ntbackupstream object used
		/// </summary>
        public NTBackupStream Stream
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return mStream;
            }
        }
		/// <summary>
		/// used to hold the lst postition
		/// </summary>
		public long mLastPos;
		/// <summary>
		/// used to hold the increment value
		/// </summary>
		public long mIncrement;
		/// <summary>
		/// hold the total size of the bkf file
		/// </summary>
		public ulong TotalSize;
		/// <summary>
		/// used to hold the processed size
		/// </summary>
		public ulong TotalDone;
        /// <summary>
        /// MediaCreatedOn
        /// </summary>
        public DateTime MediaCreatedOn;
        /// <summary>
        /// holds the back track offset for .bkf
        /// </summary>
        public static ArrayList BackTrackedOffset;
        /// <summary>
        /// hold the szie of file array arraylist
        /// </summary>
        public static ArrayList FileArray;
        /// <summary>
        /// SSET position array
        /// </summary>
        public ArrayList SSETList;
		/// <summary>
		/// Holds scan range from
		/// </summary>
		private int m_ScanRangeFrom = -1;
		/// <summary>
		/// Holds scan range to
		/// </summary>
		private int m_ScanRangeTo = -1;

        /// <summary>
        /// Holds scan range from
        /// </summary>
        public int ScanRangeFrom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_ScanRangeFrom;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_ScanRangeFrom = value;
            }
        }

        /// <summary>
        /// Holds scan range to
        /// </summary>
        public int ScanRangeTo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_ScanRangeTo;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_ScanRangeTo = value;
            }
        }
		
		/// <summary>
		/// OnFileCountChange
		/// </summary>
		/// <param name="fileCount"></param>
		/// <param name="node"></param>
		public delegate void OnFileCountChange(int fileCount, PrinoVex.Product.BKFRepair.TapesSection node);
        /// <summary>
        /// OnFolderCountChange
        /// </summary>
		public delegate void OnFolderCountChange(int folderCount, PrinoVex.Product.BKFRepair.TapesSection node);
        /// <summary>
        /// OnVolumeCountChange
        /// </summary>
		public delegate void OnVolumeCountChange(int volumeCount, PrinoVex.Product.BKFRepair.TapesSection node);
        /// <summary>
        /// OnSetCountChange
        /// </summary>
		public delegate void OnSetCountChange(int volumeCount, PrinoVex.Product.BKFRepair.TapesSection node);
        /// <summary>
        /// OnAnalysisingSet
        /// </summary>
		public delegate void OnAnalysisingSet(bool mode);
		/// <summary>
		/// These are public delegate fields, not events, so any caller can assign, replace or
		/// invoke them directly. Every place in this class that raises one checks it for null
		/// first.
		/// </summary>
		public OnFileCountChange FileCountChange;
		public OnFolderCountChange FolderCountChange;
		public OnVolumeCountChange VolumeCountChange;
		public OnSetCountChange SetCountChange;
		public OnAnalysisingSet AnalysingSet;
		
        /// <summary>
        /// Creates the object without opening a file
        /// </summary>
		public BKFFile()
		{
			// This constructor leaves mStream null and TotalSize zero, so Open must be called
			// before any read method, since they all use mStream without a check.
			FileCount = 0;
			VolumeCount = 0;
			FolderCount = 0;
			setCount = 0;
			m_PartialScanValue = -1;
			QuickLoad = true;
			m_StopLoading = false;
            // SSETList starts empty. ReadBKFFile and ReadBKFFileDeepScan each append TotalSize to
            // it as an end marker, so the list grows by one entry on every read.
            SSETList = new ArrayList();
		}

        /// <summary>
        /// Creates the object and opens the given file
        /// </summary>
		/// <param name="Filename"></param>
		public BKFFile(string Filename)
		{
			FileCount = 0;
			VolumeCount = 0;
			FolderCount = 0;
			setCount = 0;
			m_PartialScanValue = -1;
			QuickLoad = true;
			m_StopLoading = false;
            SSETList = new ArrayList();
            // Only this constructor hooks the ssetArray event. A list raised through it replaces
            // SSETList through BKFFile_ssetArray.
            ssetArray += new OnThreadOver(this.BKFFile_ssetArray);
			Open(Filename);
		}

        /// <summary>
        /// Used with the closing the bkf file in system, this close method will be invoked when the system call's the garbage collector to clean the memory used in this process
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        ~BKFFile()
		{
			// This runs on the finalizer thread whenever the garbage collector reclaims the
			// object, whether or not Open succeeded.
			Close();
		}

        /// <summary>
        /// This function is used to get the count of all the SSET presennt in the bkf file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void f_AnalysingSet(object p_object)
        {
            // The argument must be a SetAnalysis. Any other object makes the cast throw before the
            // scan starts.
            SetAnalysis obj = (SetAnalysis)p_object;
            ulong DoneSet = 0;
            int Increment = 1;

            // The scan always starts at offset zero, whatever position the caller left.
            // ReadBKFFileDeepScan restores its own position once this returns.
            obj.mStream.BaseStream.Position = 0;
            // The loop also stops when GlobalData.StopProcessing or StopLoading is set. Exceptions
            // inside the loop are dropped, so a bad window only skips ahead.
            while (DoneSet < obj.TotalSize && !GlobalData.StopProcessing && !StopLoading)
            {
                try
                {
                    // RefreshUI is raised on roughly every 50th window, when it has a handler.
                    // Increment wraps from 49 back to 0.
                    if (Increment == 0)
                    {
                        if (this.mRefreshUI != null)
                            this.mRefreshUI(obj.mStream.BaseStream.Length);
                        Increment++;
                    }
                    else
                    {
                        Increment++;
                        Increment = Increment % 50;
                    }

                    byte[] Data;

                    // Windows are 1024 * 6144 = 6,291,456 bytes. For a 10,485,760-byte file, the
                    // first test is 0 + 6,291,456 < 10,485,728, so a full window is read. The next
                    // test is 6,291,456 + 6,291,456 >= 10,485,728, so the tail branch reads the
                    // last 4,194,304 bytes and the method returns.
                    if (DoneSet + (1024 * 6144) >= this.TotalSize - 32)
                    {
                        Data = obj.mStream.ReadBytes((int)(this.TotalSize - DoneSet));

                        long CurrPos = obj.mStream.BaseStream.Position;
                        // The start value lies one past the buffer, so the range test below fails
                        // when the tail holds no match, and no seek happens.
                        long index = (int)(this.TotalSize - DoneSet) + 1;

                        // ASCII decoding turns each byte into exactly one character, with bytes
                        // above 127 becoming '?'. String indexes therefore equal byte offsets
                        // within the buffer.
                        string Result = System.Text.Encoding.ASCII.GetString(Data);

                        long MatchPosition = 0;
                        long MatchEnd = 0;

                        do
                        {
                            try
                            {
                                if (Result.Contains("SSET"))
                                {
                                    index = Result.IndexOf("SSET");
                                    MatchEnd = index + 4;
                                    string AfterMatch = Result.Substring((int)MatchEnd);

                                    // The match is overwritten with four other characters of the
                                    // same length. The next IndexOf then finds the following
                                    // match, and the offsets of later bytes stay valid.
                                    Result = Result.Substring(0, (int)MatchEnd - 4) + "xxxx" + AfterMatch;

                                    // Putting the stream back at the end of the buffer lets the
                                    // relative seek below reach the buffer start plus index.
                                    obj.mStream.BaseStream.Position = CurrPos;
                                }

                                if (index >= 0 && index < Data.Length + 1)
                                {
                                    // Example: with 4,194,304 bytes read and a match at index
                                    // 1,000, the seek moves back 4,193,304 bytes from the buffer
                                    // end and lands on that match.
                                    obj.mStream.BaseStream.Seek(-(Data.Length - index), SeekOrigin.Current);

                                    MatchPosition = obj.mStream.BaseStream.Position;

                                    // The four bytes at the match are read again as a block type,
                                    // so only a tag that the enum calls MTF_SSET goes on to the
                                    // next checks.
                                    PrinoVex.outlook_bkf.DataSetBlockType BlockType = (PrinoVex.outlook_bkf.DataSetBlockType)obj.mStream.ReadUInt32();

                                    if (BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET)
                                    {
                                        // Stepping back 8 bytes from just after the tag reaches
                                        // the 4 bytes before it. The next reads take that word,
                                        // skip the tag, and take the word just after the tag.
                                        obj.mStream.BaseStream.Seek(-8, System.IO.SeekOrigin.Current);
                                        UInt32 PossibleSignature = obj.mStream.ReadUInt32();
                                        obj.mStream.BaseStream.Seek(4, System.IO.SeekOrigin.Current);
                                        UInt32 PossibleStreamSignature = obj.mStream.ReadUInt32();

                                        // A candidate passes if either neighbouring word is zero
                                        // or equals the fixed constant. Otherwise the match is
                                        // dropped without a full parse.
                                        if (PossibleSignature == 0 || PossibleSignature == 0x44425453 || PossibleStreamSignature == 0 || PossibleStreamSignature == 0x44425453)
                                        {
                                            // The stream is rewound to the tag so that ReadDBLK1
                                            // parses the whole block from its start.
                                            obj.mStream.BaseStream.Position = MatchPosition;

                                            try
                                            {
                                                // The parsed block itself is not kept. Only a parse
                                                // that does not throw lets the offset be listed.
                                                BODataSetBlock Block = (BODataSetBlock)obj.mStream.ReadDBLK1();

                                                // The tail branch skips an offset that is already
                                                // listed. The full-window branch adds offsets
                                                // without this check.
                                                if (!obj.SSETList.Contains(MatchPosition))
                                                {
                                                    obj.SSETList.Add(MatchPosition);
                                                }
                                            }
                                            catch (System.Exception)
                                            { }
                                        }
                                    }
                                    // DoneSet is set from the stream position after the parse. The
                                    // seeks above measure from the buffer's length, not from
                                    // DoneSet, so every match of the tail is found.
                                    DoneSet = (ulong)obj.mStream.BaseStream.Position;
                                }
                            }
                            catch (System.Exception)
                            { }

                        } while (Result.Contains("SSET") && MatchPosition != 0);
                        // The tail is always the last window, so the method ends here whether or
                        // not any match was found.
                        return;
                    }
                    else
                    {
                        Data = obj.mStream.ReadBytes(1024 * 6144);

                        long CurrPos = obj.mStream.BaseStream.Position;
                        // As in the tail branch, this start value is one past the window, so a
                        // window with no match skips the seek.
                        long index = (1024 * 6144) + 1;

                        string Result = System.Text.Encoding.ASCII.GetString(Data);

                        long MatchEnd = 0;
                        long MatchPosition = 0;

                        do
                        {
                            try
                            {
                                if (Result.Contains("SSET"))
                                {
                                    index = Result.IndexOf("SSET");
                                    MatchEnd = index + 4;
                                    string AfterMatch = Result.Substring((int)MatchEnd);

                                    Result = Result.Substring(0, (int)MatchEnd - 4) + "xxxx" + AfterMatch;

                                    obj.mStream.BaseStream.Position = CurrPos;
                                }

                                if (index >= 0 && index < (1024 * 6144 + 1))
                                {
                                    // The seek is measured from the full window size. For a match
                                    // at index 10,000, the stream moves back 6,281,456 bytes from
                                    // the window end.
                                    obj.mStream.BaseStream.Seek(-((1024 * 6144) - index), System.IO.SeekOrigin.Current);

                                    MatchPosition = obj.mStream.BaseStream.Position;

                                    PrinoVex.outlook_bkf.DataSetBlockType BlockType = (PrinoVex.outlook_bkf.DataSetBlockType)obj.mStream.ReadUInt32();

                                    if (BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET)
                                    {
                                        obj.mStream.BaseStream.Seek(-8, System.IO.SeekOrigin.Current);
                                        UInt32 PossibleSignature = obj.mStream.ReadUInt32();
                                        obj.mStream.BaseStream.Seek(4, System.IO.SeekOrigin.Current);
                                        UInt32 PossibleStreamSignature = obj.mStream.ReadUInt32();

                                        if (PossibleSignature == 0 || PossibleSignature == 0x44425453 || PossibleStreamSignature == 0 || PossibleStreamSignature == 0x44425453)
                                        {
                                            obj.mStream.BaseStream.Position = MatchPosition;

                                            try
                                            {
                                                BODataSetBlock Block = (BODataSetBlock)obj.mStream.ReadDBLK1();

                                                // Offsets are boxed as long here.
                                                // ReadBKFFileDeepScan checks this type before
                                                // comparing an entry with TotalSize.
                                                obj.SSETList.Add(MatchPosition);

                                            }
                                            catch (System.Exception)
                                            { }

                                        }
                                    }
                                    // Clearing index stops a later pass with no new match from
                                    // seeking back to the old one.
                                    index = -1;
                                }

                                // Partial mode reads PartialScanValue sets, so the search ends once
                                // one offset more is listed, the end of the last set read. For
                                // example, a value of 5 ends it once 6 offsets are listed.
                                if (this.PartialScanValue > 0) // for partial scanning determine when the SSET count reaches the value
                                {
                                    // The count is taken on this.SSETList, while offsets are added
                                    // to obj.SSETList.
                                    if (this.SSETList.Count >= this.PartialScanValue + 1)
                                    {
                                        return;
                                    }
                                }

                            }
                            catch (System.Exception)
                            { }

                        } while (Result.Contains("SSET") && MatchPosition != 0);

                        // The next window starts wherever the last check or parse left the stream.
                        // When nothing matched, that is the end of this window.
                        DoneSet = (ulong)obj.mStream.BaseStream.Position;
                    }
                }
                catch (System.Exception)
                { }
            }
        }


		/// <summary>
		/// Used to read the scaned segment from the bkf file
		/// </summary>
		/// <param name="p_RangeFrom">Hold the percentage after which the reading has to be carried out</param>
		/// <param name="p_RangeTo">Hold the percentage till which the reading has to be carried out</param>
		/// <returns>Always null; the scanned nodes are reported through the count change events</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TapesSection ReadPartialBKFFile(int p_RangeFrom, int p_RangeTo)
		{
			int perc = 0;
			// StopLoading is cleared at entry, so an earlier CancelRead does not stop a new scan.
			StopLoading = false;
			// The range is only read when 0 <= from < to. Any other pair skips straight to
			// returning null.
			if (p_RangeFrom >= 0 && p_RangeTo > 0 && p_RangeFrom < p_RangeTo)
			{
				TapesSection root = null;
				TapeBlockData Data = null;
					
				TapesSection set = null;
				TapesSection volume = null;
				TapesSection dir = null;
				TapesSection file = null;

				try
				{
					// The tree is built under this local root, which is not returned. Callers see
					// the nodes only through the count-change delegates.
					root = new TapesSection("Recovered Folder", DataSetType.Root, 0);
					
					// Removing the handler before adding it keeps exactly one subscription,
					// however many times a read method runs.
					mStream.PercentDone-=new NTBackupStream.OnPercentDone(this.mStream_PercentDone);
					mStream.PercentDone+=new NTBackupStream.OnPercentDone(this.mStream_PercentDone);

					UInt64 ScanFrom;
					UInt64 ScanTo;

					// Example: with TotalSize 200,000,000 and a range of 25 to 50, ScanFrom is
					// 50,000,000 and ScanTo is 100,000,000.
					ScanFrom = (UInt64)((long)TotalSize * p_RangeFrom) / 100;
					ScanTo = (UInt64)((long)TotalSize * p_RangeTo) / 100;

					if (ScanFrom >= 0)
					{
						mStream.BaseStream.Seek((long)ScanFrom, System.IO.SeekOrigin.Begin);
						
						mStream.PeekNextBlockType();
						while (ScanFrom < ScanTo)
						{
							// Unlike ReadBKFFile, this loop chooses the branch from the type of
							// the block just parsed, not from a peeked type.
							Data = mStream.ReadDBLK();
							if (Data.BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET)
							{
								BODataSetBlock data = (BODataSetBlock)Data;
								MediaCreatedBy = data.UserName;
								// In these branches, volume holds the current set node, dir the
								// current volume node and file the current folder node. set is the
								// node created last.
								set = root.AddSet("Set: " + data.DataSetNumber + " - " + data.DataSetName, Data.StartPosition);
								volume = set;
								set.Name = "Set-"+setCount.ToString();
								set.MediaName = this.MediaName;
								if (SetCountChange != null)
									SetCountChange(setCount, set);
								setCount++;
							}
							else if (Data.BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_VOLB)
							{
								VolumeBlock data = (VolumeBlock)Data;
								if (volume == null)
								{
									// A volume block with no set before it in the range gets a
									// placeholder set with offset 0, so that volumes always have a
									// parent.
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								set = volume.AddVolume(data.DeviceName + " ", Data.StartPosition);
								dir = set;
								set.MediaName = this.MediaName;
								VolumeCount++;
								if (VolumeCountChange != null)
									VolumeCountChange(VolumeCount, set);
							}
							else if (Data.BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_DIRB)
							{
								FolderBlock data = null;
								if (Data.GetType().ToString().Contains("FolderBlock") == true)
									data = (FolderBlock)Data;
								else
									break;
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume " + VolumeCount + " ", 0);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}
								// When the path-in-stream bit is set, the folder name comes from
								// each PNAM stream. Otherwise it comes from DirectoryName.
								if ((data.DIRBAttributes & EDIRBAttributes.DIRB_PATH_IN_STREAM_BIT) != 0)
								{
									foreach (NTBackupDataStream dStream in data.Streams)
									{
										if (dStream.Header.StreamID == "PNAM")
										{
											if (data.StringType == StringCodeType.ANSI)
											{
												System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
												string foldername = MyASCIIEncoding.GetString(dStream.Data);
												// The last decoded character is dropped from the
												// stream name before the folder is added.
												foldername = foldername.Substring(0, foldername.Length - 1);
												set = dir.AddFolder(foldername, Data.StartPosition);
												set.MediaName = this.MediaName;
											}
											else if (data.StringType == StringCodeType.Unicode && dStream.Data != null)
											{
												UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
												string foldername = MyUnicodeEncoding.GetString(dStream.Data);
												foldername = foldername.Substring(0, foldername.Length - 1);
												set = dir.AddFolder(foldername, Data.StartPosition);
												set.MediaName = this.MediaName;
											}
											// FolderCount rises once per PNAM stream, including a
											// stream whose encoding neither branch above handles.
											FolderCount++;
											if (FolderCountChange != null && set != null)
												FolderCountChange(FolderCount, set);
										}
									}
								}
								else
								{
									if (data.DirectoryName.Length > 0)
									{
										// The last character of DirectoryName is dropped. An empty
										// name falls back to a numbered placeholder folder.
										set = dir.AddFolder(data.DirectoryName.Substring(0, data.DirectoryName.Length - 1), Data.StartPosition);
									}
									else
									{
										set = dir.AddFolder("Recovered Folder " + FolderCount, Data.StartPosition);
									}
									set.MediaName = this.MediaName;
									FolderCount++;
									if (FolderCountChange != null)
										FolderCountChange(FolderCount, set);
								}
								// The new folder becomes the parent for the files that follow,
								// until the next folder block.
								if (set != null)
								{
									file = set;
								}
							}
							else if (Data.BlockType == PrinoVex.outlook_bkf.DataSetBlockType.MTF_FILE)
							{
								FileBlock data = (FileBlock)Data;
								// set is cleared so that a file block adds under the current
								// folder. When none exists, a placeholder chain of set, volume and
								// folder is created first.
								set = null;
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume ", Data.StartPosition);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}
								if (file == null)
								{
									file = dir.AddFolder("Recovered Folder", Data.StartPosition);
									FolderCount++;
									if (FolderCountChange != null && file != null)
										FolderCountChange(FolderCount, file);
								}
								// When the name-in-stream bit is set, each FNAM stream adds one
								// file node. Otherwise FileName is used.
								if ((data.FileAttributes & EFileAttributes.FILE_NAME_IN_STREAM_BIT) != 0)
								{
									foreach (NTBackupDataStream dStream in data.Streams)
									{
										if (dStream.Header.StreamID == "FNAM")
										{
											if (data.StringType == StringCodeType.ANSI)
											{
												System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
												string filename2 = MyASCIIEncoding.GetString(dStream.Data);
												set = file.AddFile(filename2, Data.StartPosition, data.DisplayableSize, data.LastModificationDate);
												set.MediaName = this.MediaName;
												set.BackupDate = data.BackupDate;
												set.CreationDate = data.CreationDate;
												set.FileAttributes = data.FileAttributes;
												set.LastAccessDate = data.LastAccessDate;
												FileCount++;
												if (FileCountChange != null)
													FileCountChange(FileCount, set);
											}
											else if (data.StringType == StringCodeType.Unicode)
											{
												UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
												string filename = MyUnicodeEncoding.GetString(dStream.Data);
												set = file.AddFile(filename, Data.StartPosition, data.DisplayableSize, data.LastModificationDate);
												set.BackupDate = data.BackupDate;
												set.CreationDate = data.CreationDate;
												set.FileAttributes = data.FileAttributes;
												set.LastAccessDate = data.LastAccessDate;
												set.MediaName = this.MediaName;
												FileCount++;
												if (FileCountChange != null && set != null)
													FileCountChange(FileCount, set);
											}
										}

									}
								}
								else
								{
									set = file.AddFile(data.FileName, Data.StartPosition, data.DisplayableSize, data.LastModificationDate);
									set.BackupDate = data.BackupDate;
									set.CreationDate = data.CreationDate;
									set.FileAttributes = data.FileAttributes;
									set.LastAccessDate = data.LastAccessDate;
									set.MediaName = this.MediaName;
									FileCount++;
									if (FileCountChange != null)
										FileCountChange(FileCount, set);
								}
							}
							mStream.PeekNextBlockType();
							// Progress is the stream position as a share of ScanTo, not of the
							// range. Example: at 75,000,000 with ScanTo 100,000,000, it reports 75
							// although half the range is done.
							ScanFrom = (ulong)mStream.BaseStream.Position;
							perc = (int)((float)ScanFrom / (float)ScanTo * 100);
							// Values outside 0 to 100 are not reported.
							if (perc >= 0 && perc <= 100)
								mProgressChange(perc, ScanFrom, ScanTo);
							if (StopLoading == true)
							{
								break;
							}
						}
					}
				}
				catch (Exception)
				{ 
					
				}
			}
			return null;
		}
		
		/// <summary>
		/// Read the BKF file into nodes
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual TapesSection ReadBKFFile()
		{
			// GlobalData.Corrupted is cleared here and again before every block read.
			GlobalData.Corrupted = false;
			int perc = 0;
			FilemarkBlock Footer = null;
			HeaderDescriptorBlock Header = null;
			
			mCancel = false;
			StopLoading = false;
			
			//-----checking header first----------
			object obj = mStream.ReadDBLK();
			
			//-----checking for footer if header not found----------
			bool isFooter = false;
			
			// The test matches any runtime type whose full name contains this text, not only the
			// exact type.
			if (obj.GetType().ToString().Contains("HeaderDescriptorBlock") == true)
			{
				Header = (HeaderDescriptorBlock) obj;

                // Without a header, MediaName keeps its earlier value, which is null on a new
                // object, and every node created below gets that value.
                this.DisplayMediaName = Header.MediaName;
                this.MediaName = Header.MediaName;
                this.MediaCreatedOn = Header.MediaDate;
			}
			else if (obj.GetType().ToString().Contains("FilemarkBlock") == true)
			{
				Footer = (FilemarkBlock) obj;
				isFooter = true;
			}


			if(isFooter == false)
			{
				//-----reading the next block if no footer was found----------
				obj = mStream.ReadDBLK();
                    // The second block is checked only for a footer. A header found in second
                    // place is not used.
                    if (obj.GetType().ToString().Contains("FilemarkBlock") == true)
                    {
                        Footer = (FilemarkBlock)obj;
                    }
            }

			TapesSection root = null;

			if(Header == null)
			{
				 // The root is named after the header's media name when there is one, and
				 // "Recovered Tape" otherwise.
				 root = new TapesSection ("Recovered Tape",DataSetType.Root,0);
			}
			else
			{
				root = new TapesSection (Header.MediaName,DataSetType.Root,0);
			}
			
			TapesSection set = null;
			TapesSection volume = null;
			TapesSection dir = null;
			TapesSection file = null;

			long CurPosOfMainStream = mStream.BaseStream.Position;

			SetAnalysis analyz = new SetAnalysis(TotalSize, mStream, SSETList);

			mStream.BaseStream.Position = CurPosOfMainStream;

			// TotalDone starts at the position just after the header blocks. The search loop below
			// does not change it.
			TotalDone = (UInt64)CurPosOfMainStream;
			PrinoVex.outlook_bkf.DataSetBlockType BlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
			TapeBlockData Data = new TapeBlockData();
			mStream.PercentDone -= new NTBackupStream.OnPercentDone(this.mStream_PercentDone);
			mStream.PercentDone += new NTBackupStream.OnPercentDone(this.mStream_PercentDone);

			// TotalSize is appended as the end marker. Here the list is only used for the
			// duplicate test after the search.
			SSETList.Add(TotalSize);

			PrinoVex.outlook_bkf.DataSetBlockType FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
			bool HeaderFound = false;
			// The first-block search restarts from offset zero, whatever the header reads
			// consumed.
			mStream.BaseStream.Position = 0;

			while (TotalDone < TotalSize && mStream.BaseStream.Position < mStream.BaseStream.Length)
			{
				byte[] DataToRead = null;
				long GlobalBlockSize = 1024 * 1024;

				// Because TotalDone stays fixed, every window gets the same size. For a file under
				// 1 MiB the difference is negative and wraps as an unsigned value, so the 1 MiB
				// path runs and ReadBytes returns fewer bytes.
				if (TotalDone < (ulong)(mStream.BaseStream.Length - GlobalBlockSize))
				{
					DataToRead = new byte[GlobalBlockSize];
				}
				else
				{
					DataToRead = new byte[mStream.BaseStream.Length];
					GlobalBlockSize = mStream.BaseStream.Length;
				}
				// The start value is larger than any index in the window, so the first successful
				// parse always wins the Math.Min below.
				int LocalIndex = Convert.ToInt32(GlobalBlockSize + 1);
				DataToRead = mStream.ReadBytes((int)GlobalBlockSize);
				// GlobalBlockSize takes the count that ReadBytes actually returned. With only 300
				// bytes read and a tag at index 40, the backward seek of 260 still lands on the
				// tag.
				GlobalBlockSize = DataToRead.Length;
				string Result = Encoding.ASCII.GetString(DataToRead);

				long CurrPos = mStream.BaseStream.Position;

				if (Result.Contains("DIRB") == true)
				{
					// IndexOf finds only the first DIRB in the window, so a later DIRB in the same
					// window is never tried.
					int FoundIndex = Result.IndexOf("DIRB");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						FolderBlock data = (FolderBlock) mStream.ReadDBLK1();
						// A DIRB that does not parse sets neither the start offset nor the type.
						LocalIndex = FoundIndex;
						FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_DIRB;
						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("VOLB") == true)
				{
					int FoundIndex = Result.IndexOf("VOLB");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						VolumeBlock data = (VolumeBlock) mStream.ReadDBLK1();
						// Tags are tried in a fixed order, and each one that parses lowers
						// LocalIndex. Example: a VOLB at 1,024 and an SSET at 4,096 that both
						// parse leave LocalIndex 1,024 and type MTF_VOLB.
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_VOLB;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("FILE") == true)
				{
					int FoundIndex = Result.IndexOf("FILE");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						FileBlock data = (FileBlock) mStream.ReadDBLK1();
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_FILE;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("SSET") == true)
				{
					int FoundIndex = Result.IndexOf("SSET");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						BODataSetBlock data = (BODataSetBlock) mStream.ReadDBLK1();
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				
				// The search stops at the first window with any tag that parses. If none parses,
				// the next window is read from wherever the stream was left.
				if (HeaderFound == true)
				{
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - LocalIndex), SeekOrigin.Current);
					// Offsets are boxed as long, so only long entries, such as those from
					// f_AnalysingSet, can match. The ulong end marker never matches.
					if (SSETList.Contains(mStream.BaseStream.Position) == false)
					{
						// The first block's offset goes to the head of the list, so in the deep
						// scan it starts the first range ahead of the offsets collected by
						// f_AnalysingSet.
						SSETList.Insert(0, mStream.BaseStream.Position);
					}
					else
					{
						// The offset is already a listed set start, so the read starts with the
						// default MTF_SSET type instead.
						HeaderFound = false;
					}
					
					break;
				}
			}

			while (TotalDone < TotalSize && !GlobalData.StopProcessing)
			{
				if (HeaderFound == true)
				{
					// The first pass uses the type the search found. Every later pass uses the
					// type peeked after the previous block.
					BlockType = FirstBlockType;
					HeaderFound = false;
				}

				try
				{
					try
					{
						GlobalData.Corrupted = false;
						Data = mStream.ReadDBLK();
					}
					catch (Exception)
					{
						// A block that fails to read adds no node: it is passed over as a corrupt
						// block, and the next type is peeked from where the read stopped.
						BlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_CFIL;
					}

					set = null;
					// The branch is chosen by the peeked BlockType, not by Data's own type. A cast
					// that fails because the two differ reaches the outer catch and discards the
					// whole tree.
					switch (BlockType)
					{
						#region "SSET"
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET:

							BODataSetBlock data = (BODataSetBlock)Data;
							// Each set block overwrites MediaCreatedBy, so after the read it holds
							// the user name of the last set.
							MediaCreatedBy = data.UserName;

							set = root.AddSet("Set: " + data.DataSetNumber + " - " + data.DataSetName, Data.StartPosition);
							// Only volume moves to the new set. dir and file still point to the
							// previous set's nodes until a volume or folder block replaces them.
							volume = set;
							set.Name = "Set-"+setCount.ToString();
							set.MediaName = this.MediaName;
							if (SetCountChange != null)
								SetCountChange(setCount, set);
							setCount++;

							break;
						#endregion
						#region "VOLB"
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_VOLB:

							VolumeBlock VolumeData = (VolumeBlock)Data;

							if (volume == null)
							{
								set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
								volume = set;
								set.Name = "Set-"+setCount.ToString();
								set.MediaName = this.MediaName;
								if (SetCountChange != null)
									SetCountChange(setCount, set);
								setCount++;
							}

							// The device name becomes the volume's label, with a space appended,
							// and this volume becomes the parent for later folders.
							set = volume.AddVolume(VolumeData.DeviceName + " ", Data.StartPosition);
							dir = set;
							set.MediaName = this.MediaName;
							VolumeCount++;
							if (VolumeCountChange != null)
								VolumeCountChange(VolumeCount, set);

							break;
						#endregion
						#region "DIRB"
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_DIRB:

							FolderBlock FolderData = null;

							// A DIRB whose parsed block is not a FolderBlock is skipped. This
							// break leaves only the switch.
							if (Data.GetType().ToString().Contains("FolderBlock") == true)
								FolderData = (FolderBlock)Data;
							else
								break;

							if ((FolderData.DIRBAttributes & EDIRBAttributes.DIRB_PATH_IN_STREAM_BIT) != 0)
							{
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume " + VolumeCount + " ", 0);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}

								foreach (NTBackupDataStream dStream in FolderData.Streams)
								{
									if (dStream.Header.StreamID == "PNAM")
									{
										if (FolderData.StringType == StringCodeType.ANSI)
										{
											System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
											string foldername = MyASCIIEncoding.GetString(dStream.Data);
											foldername = foldername.Substring(0, foldername.Length - 1);

											set = dir.AddFolder(foldername, Data.StartPosition);
											set.MediaName = this.MediaName;
										}
										else if (FolderData.StringType == StringCodeType.Unicode && dStream.Data != null)
										{
											UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
											string foldername = MyUnicodeEncoding.GetString(dStream.Data);
											foldername = foldername.Substring(0, foldername.Length - 1);

											set = dir.AddFolder(foldername, Data.StartPosition);
											set.MediaName = this.MediaName;
										}
										FolderCount++;
										if (FolderCountChange != null && set != null)
											FolderCountChange(FolderCount, set);
									}
								}
							}
							else
							{
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume " + VolumeCount + " ", 0);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}
								if (FolderData.DirectoryName.Length > 0)
								{
									set = dir.AddFolder(FolderData.DirectoryName.Substring(0, FolderData.DirectoryName.Length - 1), Data.StartPosition);
								}
								else
								{
									set = dir.AddFolder("Recovered Folder " + FolderCount, Data.StartPosition);
								}
								set.MediaName = this.MediaName;
								FolderCount++;
								if (FolderCountChange != null)
									FolderCountChange(FolderCount, set);
							}

							// set was cleared before the switch, so a path-in-stream folder with
							// no PNAM stream leaves file on the previous folder.
							if (set != null)
							{
								file = set;
							}

							break;
						#endregion
						#region "FILE"
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_FILE:

							FileBlock FileData = (FileBlock)Data;
							set = null;

							if ((FileData.FileAttributes & EFileAttributes.FILE_NAME_IN_STREAM_BIT) != 0)
							{
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume ", Data.StartPosition);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}
								if (file == null)
								{
									file = dir.AddFolder("Recovered Folder", Data.StartPosition);
									FolderCount++;
									if (FolderCountChange != null && file != null)
										FolderCountChange(FolderCount, file);
								}

								foreach (NTBackupDataStream dStream in FileData.Streams)
								{
									if (dStream.Header.StreamID == "FNAM")
									{
										if (FileData.StringType == StringCodeType.ANSI)
										{
											System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
											string filename2 = MyASCIIEncoding.GetString(dStream.Data);

											set = file.AddFile(filename2, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
											set.MediaName = this.MediaName;
											set.BackupDate = FileData.BackupDate;
											set.CreationDate = FileData.CreationDate;
											set.FileAttributes = FileData.FileAttributes;
											set.LastAccessDate = FileData.LastAccessDate;
											FileCount++;
											if (FileCountChange != null)
												FileCountChange(FileCount, set);
										}
										else if (FileData.StringType == StringCodeType.Unicode)
										{
											UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
											string filename = MyUnicodeEncoding.GetString(dStream.Data);
											set = file.AddFile(filename, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
											set.BackupDate = FileData.BackupDate;
											set.CreationDate = FileData.CreationDate;
											set.FileAttributes = FileData.FileAttributes;
											set.LastAccessDate = FileData.LastAccessDate;
											set.MediaName = this.MediaName;
											FileCount++;
											if (FileCountChange != null && set != null)
												FileCountChange(FileCount, set);
										}
									}

								}
							}
							else
							{
								if (volume == null)
								{
									set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;
								}
								if (dir == null)
								{
									set = volume.AddVolume("Recovered Volume ", Data.StartPosition);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);
								}
								if (file == null)
								{
									file = dir.AddFolder("Recovered Folder", Data.StartPosition);
									FolderCount++;
									if (FolderCountChange != null && file != null)
										FolderCountChange(FolderCount, file);
								}
								set = file.AddFile(FileData.FileName, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
								set.BackupDate = FileData.BackupDate;
								set.CreationDate = FileData.CreationDate;
								set.FileAttributes = FileData.FileAttributes;
								set.LastAccessDate = FileData.LastAccessDate;
								set.MediaName = this.MediaName;
								FileCount++;
								// Progress and the StopLoading check run here only when a file
								// handler is attached. If StopLoading is already set, this file's
								// event is skipped, and the check after the switch ends the loop.
								if (FileCountChange != null)
								{
									mLastPos = mStream.BaseStream.Position;
									TotalDone = (ulong)mStream.BaseStream.Position;
									perc = (int)((float)mLastPos / (float)mStream.BaseStream.Length * 100);
									if (perc >= 0 && perc <= 100)
										mProgressChange(perc, TotalDone, TotalSize);
									if (StopLoading == true)
									{
										break;
									}
									FileCountChange(FileCount, set);
								}
							}

							break;
						#endregion
						// The listed block types add no nodes. The block read has already moved
						// the stream past them.
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_SFMB:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ESPB:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_2CCC:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_2CWC:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ETED:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_TAPE:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_CFIL:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_EOTM:
							break;
						case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ESET:
							break;
						// Any other peeked type reports 100 percent and sets StopLoading, so the
						// check after the switch ends the read.
						default:

							mProgressChange(100, TotalDone, TotalSize);

							StopLoading = true;
							break;
					}
					// The next type is peeked before the next pass, so the next ReadDBLK parses a
					// block whose kind is already known.
					BlockType = mStream.PeekNextBlockType();
					mLastPos = mStream.BaseStream.Position;
					TotalDone = (ulong)mStream.BaseStream.Position;
					// Example: at position 30,000,000 in a 200,000,000-byte stream, perc is 15, so
					// a PartialScanValue of 15 stops the read here.
					perc = (int)((float)mLastPos / (float)mStream.BaseStream.Length * 100);
					if (perc >= 0 && perc <= 100)
						mProgressChange(perc, TotalDone, TotalSize);
					if (PartialScanValue > 0 && perc >= PartialScanValue)
						break;
					if (StopLoading == true)
					{
						break;
					}
				}
				catch (Exception)
				{
					// Any exception outside the block read returns null, and the tree built so far
					// is dropped.
					return null;
				}
			}

			return root;
		}
	
		/// <summary>
		/// Read the bkf file into nodes with deep scan
		/// </summary>
		/// <returns>Treeview tapesection node list</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual TapesSection ReadBKFFileDeepScan()
		{
			GlobalData.Corrupted = false;
			int perc = 0;
			FilemarkBlock Footer = null;
			HeaderDescriptorBlock Header = null;

			mCancel = false;
			StopLoading = false;

			//-----checking header first----------
			object obj = mStream.ReadDBLK();

			//-----checking for footer if header not found----------
			bool isFooter = false;

			// Header and footer handling matches ReadBKFFile: the media name and date come from a
			// header, and a footer stops the second block read.
			if (obj.GetType().ToString().Contains("HeaderDescriptorBlock") == true)
			{
				Header = (HeaderDescriptorBlock)obj;

                this.DisplayMediaName = Header.MediaName;
                this.MediaName = Header.MediaName;
                this.MediaCreatedOn = Header.MediaDate;
			}
			else if (obj.GetType().ToString().Contains("FilemarkBlock") == true)
			{
				Footer = (FilemarkBlock)obj;
				isFooter = true;
			}


			if (isFooter == false)
			{
				//-----reading the next block if no footer was found----------
				obj = mStream.ReadDBLK();
				if (obj.GetType().ToString().Contains("FilemarkBlock") == true)
				{
					Footer = (FilemarkBlock)obj;
				}
			}

			TapesSection root = null;

			if (Header == null)
			{
				root = new TapesSection("Recovered Tape", DataSetType.Root, 0);
			}
			else
			{
				root = new TapesSection(Header.MediaName, DataSetType.Root, 0);
			}

			TapesSection set = null;
			TapesSection volume = null;
			TapesSection dir = null;
			TapesSection file = null;

				// The position after the header blocks is saved because f_AnalysingSet rewinds to
				// zero and runs through the file.
				long CurPosOfMainStream = mStream.BaseStream.Position;

				// The AnalysingSet bracket is raised with false even when the analysis throws,
				// since that exception is swallowed and the read goes on with whatever offsets
				// were collected.
				if (this.AnalysingSet != null)
					this.AnalysingSet(true);

				SetAnalysis analyz = new SetAnalysis(TotalSize, mStream, SSETList);
				try
				{
					// The analysis runs on the caller's thread and finishes before any node is
					// built.
					f_AnalysingSet(analyz);
				}
				catch (Exception)
				{ }

				if (this.AnalysingSet != null)
					this.AnalysingSet(false);

			mStream.BaseStream.Position = CurPosOfMainStream;

			TotalDone = (UInt64)CurPosOfMainStream;
			PrinoVex.outlook_bkf.DataSetBlockType BlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
			TapeBlockData Data = new TapeBlockData();
			mStream.PercentDone -= new NTBackupStream.OnPercentDone(this.mStream_PercentDone);
			mStream.PercentDone += new NTBackupStream.OnPercentDone(this.mStream_PercentDone);

			// Added after the analysis, TotalSize is the last entry and marks the end of the last
			// range. Example list: 512, 4,096, 9,000,000, TotalSize.
			SSETList.Add(TotalSize);

			PrinoVex.outlook_bkf.DataSetBlockType FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
			bool HeaderFound = false;
			mStream.BaseStream.Position = 0;

			while (TotalDone < TotalSize && mStream.BaseStream.Position < mStream.BaseStream.Length)
			{
				byte[] DataToRead = null;
				long GlobalBlockSize = 1024 * 1024;

				if (TotalDone < (ulong)(mStream.BaseStream.Length - GlobalBlockSize))
				{
					DataToRead = new byte[GlobalBlockSize];
				}
				else
				{
					DataToRead = new byte[mStream.BaseStream.Length];
					GlobalBlockSize = mStream.BaseStream.Length;
				}

				int LocalIndex = Convert.ToInt32(GlobalBlockSize + 1);
				DataToRead = mStream.ReadBytes((int)GlobalBlockSize);
				GlobalBlockSize = DataToRead.Length;
				string Result = Encoding.ASCII.GetString(DataToRead);

				long CurrPos = mStream.BaseStream.Position;

				if (Result.Contains("DIRB") == true)
				{
					int FoundIndex = Result.IndexOf("DIRB");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						FolderBlock data = (FolderBlock) mStream.ReadDBLK1();
						LocalIndex = FoundIndex;
						FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_DIRB;
						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("VOLB") == true)
				{
					int FoundIndex = Result.IndexOf("VOLB");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						VolumeBlock data = (VolumeBlock) mStream.ReadDBLK1();
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_VOLB;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("FILE") == true)
				{
					int FoundIndex = Result.IndexOf("FILE");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						FileBlock data = (FileBlock) mStream.ReadDBLK1();
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_FILE;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				if (Result.Contains("SSET") == true)
				{
					int FoundIndex = Result.IndexOf("SSET");
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - FoundIndex), SeekOrigin.Current);
					try
					{
						BODataSetBlock data = (BODataSetBlock) mStream.ReadDBLK1();
						if (FoundIndex < LocalIndex)
							FirstBlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;
						
						LocalIndex = Math.Min(LocalIndex, FoundIndex);

						HeaderFound = true;
					}
					catch (System.Exception)
					{ }
				}

				
				if (HeaderFound == true)
				{
					mStream.BaseStream.Position = CurrPos;
					mStream.BaseStream.Seek(-(GlobalBlockSize - LocalIndex), SeekOrigin.Current);
					if (SSETList.Contains(mStream.BaseStream.Position) == false)
					{
						SSETList.Insert(0, mStream.BaseStream.Position);
					}
					else
					{
						HeaderFound = false;
					}
					break;
				}
			}

			// i indexes SSETList. Each pass of the outer loop reads the range from entry i up to
			// entry i + 1.
			int i = 0;
			while (TotalDone < TotalSize && !GlobalData.StopProcessing && !StopLoading)
			{
				if (i >= SSETList.Count)
				{
					break;
				}

				mStream.BaseStream.Position = Convert.ToInt64(SSETList[i]);
				// Range starts are taken to be set blocks, except the first range when the search
				// found a different first block type.
				BlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET;

				if (HeaderFound == true)
				{
					BlockType = FirstBlockType;
					HeaderFound = false;
				}

				mStream.BaseStream.Position = Convert.ToInt64(SSETList[i]);

				bool process = false;
				// The last entry only ends a range, so reaching it ends the read.
				if (i < SSETList.Count - 1)
				{
					// Entries from the searches are boxed long values, while TotalSize is a boxed
					// ulong. Unboxing needs the exact type, so the type is checked before
					// comparing.
					if(SSETList[i].GetType().ToString().Equals("System.Int64"))
					{
						if ((long)SSETList[i] <= (long)TotalSize)
						{
							process = true;
						}
					}
					else//ulong
					{
						if ((ulong)SSETList[i] <= TotalSize)
						{
							process = true;
						}
					}
				}
				else
				{
					break;
				}
				
				if (process == true)
				{
					// Convert.ToUInt64 accepts both boxed types. For the example list, the first
					// range reads blocks from 512 until the position reaches 4,096.
					while (TotalDone < TotalSize && !GlobalData.StopProcessing && (ulong)mStream.BaseStream.Position < Convert.ToUInt64(SSETList[i + 1]))
					{
						try
						{
							try
							{
								GlobalData.Corrupted = false;
								Data = mStream.ReadDBLK();
							}
							catch (Exception)
							{
								BlockType = PrinoVex.outlook_bkf.DataSetBlockType.MTF_CFIL;
							}

							set = null;

							switch (BlockType)
							{
								#region "SSET"
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_SSET:

									BODataSetBlock data = (BODataSetBlock)Data;
									MediaCreatedBy = data.UserName;

									set = root.AddSet("Set: " + data.DataSetNumber + " - " + data.DataSetName, Data.StartPosition);
									volume = set;
									set.Name = "Set-"+setCount.ToString();
									set.MediaName = this.MediaName;
									if (SetCountChange != null)
										SetCountChange(setCount, set);
									setCount++;

									break;
								#endregion
								#region "VOLB"
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_VOLB:

									VolumeBlock VolumeData = (VolumeBlock)Data;

									if (volume == null)
									{
										set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
										volume = set;
										set.Name = "Set-"+setCount.ToString();
										set.MediaName = this.MediaName;
										if (SetCountChange != null)
											SetCountChange(setCount, set);
										setCount++;
									}

									set = volume.AddVolume(VolumeData.DeviceName + " ", Data.StartPosition);
									dir = set;
									set.MediaName = this.MediaName;
									VolumeCount++;
									if (VolumeCountChange != null)
										VolumeCountChange(VolumeCount, set);

									break;
								#endregion
								#region "DIRB"
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_DIRB:

									FolderBlock FolderData = null;

									if (Data.GetType().ToString().Contains("FolderBlock") == true)
										FolderData = (FolderBlock)Data;
									else
										break;

									if (volume == null)
									{
										set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
										volume = set;
										set.Name = "Set-"+setCount.ToString();
										set.MediaName = this.MediaName;
										if (SetCountChange != null)
											SetCountChange(setCount, set);
										setCount++;
									}
									if (dir == null)
									{
										set = volume.AddVolume("Recovered Volume " + VolumeCount + " ", 0);
										dir = set;
										set.MediaName = this.MediaName;
										VolumeCount++;
										if (VolumeCountChange != null)
											VolumeCountChange(VolumeCount, set);
									}

									if ((FolderData.DIRBAttributes & EDIRBAttributes.DIRB_PATH_IN_STREAM_BIT) != 0)
									{
										foreach (NTBackupDataStream dStream in FolderData.Streams)
										{
											if (dStream.Header.StreamID == "PNAM")
											{
												if (FolderData.StringType == StringCodeType.ANSI)
												{
													System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
													string foldername = MyASCIIEncoding.GetString(dStream.Data);
													foldername = foldername.Substring(0, foldername.Length - 1);

													set = dir.AddFolder(foldername, Data.StartPosition);
													set.MediaName = this.MediaName;
												}
												else if (FolderData.StringType == StringCodeType.Unicode && dStream.Data != null)
												{
													UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
													string foldername = MyUnicodeEncoding.GetString(dStream.Data);
													foldername = foldername.Substring(0, foldername.Length - 1);

													set = dir.AddFolder(foldername, Data.StartPosition);
													set.MediaName = this.MediaName;
												}
												FolderCount++;
												if (FolderCountChange != null && set != null)
													FolderCountChange(FolderCount, set);
											}
										}
									}
									else
									{
										if (FolderData.DirectoryName.Length > 0)
										{
											set = dir.AddFolder(FolderData.DirectoryName.Substring(0, FolderData.DirectoryName.Length - 1), Data.StartPosition);
										}
										else
										{
											set = dir.AddFolder("Recovered Folder " + FolderCount, Data.StartPosition);
										}
										set.MediaName = this.MediaName;
										FolderCount++;
										if (FolderCountChange != null)
											FolderCountChange(FolderCount, set);
									}

									if (set != null)
									{
										file = set;
									}

									break;
								#endregion
								#region "FILE"
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_FILE:

									FileBlock FileData = (FileBlock)Data;
									set = null;

									if (volume == null)
									{
										set = root.AddSet("Recovered Set" + setCount + " -  ", 0);
										volume = set;
										set.Name = "Set-"+setCount.ToString();
										set.MediaName = this.MediaName;
										if (SetCountChange != null)
											SetCountChange(setCount, set);
										setCount++;
									}
									if (dir == null)
									{
										set = volume.AddVolume("Recovered Volume " + VolumeCount + " ", 0);
										dir = set;
										set.MediaName = this.MediaName;
										VolumeCount++;
										if (VolumeCountChange != null)
											VolumeCountChange(VolumeCount, set);
									}
									if (file == null)
									{
										// Files with no folder before them in a range get a
										// placeholder folder, numbered by FolderCount.
										set = dir.AddFolder("Recovered Dir " + FolderCount + " ", Data.StartPosition);
										file = set;
										set.MediaName = this.MediaName;
										FolderCount++;
										if (FolderCountChange != null)
											FolderCountChange(FolderCount, set);
									}

									if ((FileData.FileAttributes & EFileAttributes.FILE_NAME_IN_STREAM_BIT) != 0)
									{
										foreach (NTBackupDataStream dStream in FileData.Streams)
										{
											if (dStream.Header.StreamID == "FNAM")
											{
												if (FileData.StringType == StringCodeType.ANSI)
												{
													System.Text.ASCIIEncoding MyASCIIEncoding = new System.Text.ASCIIEncoding();
													string filename2 = MyASCIIEncoding.GetString(dStream.Data);

													set = file.AddFile(filename2, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
													set.MediaName = this.MediaName;
													set.BackupDate = FileData.BackupDate;
													set.CreationDate = FileData.CreationDate;
													set.FileAttributes = FileData.FileAttributes;
													set.LastAccessDate = FileData.LastAccessDate;
													FileCount++;
													if (FileCountChange != null)
														FileCountChange(FileCount, set);
												}
												else if (FileData.StringType == StringCodeType.Unicode)
												{
													UnicodeEncoding MyUnicodeEncoding = new UnicodeEncoding();
													string filename = MyUnicodeEncoding.GetString(dStream.Data);
													set = file.AddFile(filename, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
													set.BackupDate = FileData.BackupDate;
													set.CreationDate = FileData.CreationDate;
													set.FileAttributes = FileData.FileAttributes;
													set.LastAccessDate = FileData.LastAccessDate;
													set.MediaName = this.MediaName;
													FileCount++;
													if (FileCountChange != null && set != null)
														FileCountChange(FileCount, set);
												}
											}

										}
									}
									else
									{
										set = file.AddFile(FileData.FileName, Data.StartPosition, FileData.DisplayableSize, FileData.LastModificationDate);
										set.BackupDate = FileData.BackupDate;
										set.CreationDate = FileData.CreationDate;
										set.FileAttributes = FileData.FileAttributes;
										set.LastAccessDate = FileData.LastAccessDate;
										set.MediaName = this.MediaName;
										FileCount++;
										if (FileCountChange != null)
										{
											mLastPos = mStream.BaseStream.Position;
											TotalDone = (ulong)mStream.BaseStream.Position;
											perc = (int)((float)mLastPos / (float)mStream.BaseStream.Length * 100);
											if (perc >= 0 && perc <= 100)
												mProgressChange(perc, TotalDone, TotalSize);
											if (StopLoading == true)
											{
												break;
											}
											FileCountChange(FileCount, set);
										}
									}

									break;
								#endregion
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_SFMB:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ESPB:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_2CCC:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_2CWC:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ETED:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_TAPE:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_CFIL:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_EOTM:
									break;
								case PrinoVex.outlook_bkf.DataSetBlockType.MTF_ESET:
									break;
								default:

									mProgressChange(100, TotalDone, TotalSize);

									StopLoading = true;
									break;
							}
							BlockType = mStream.PeekNextBlockType();
							mLastPos = mStream.BaseStream.Position;
							TotalDone = (ulong)mStream.BaseStream.Position;
							perc = (int)((float)mLastPos / (float)mStream.BaseStream.Length * 100);
							if (perc >= 0 && perc <= 100)
								mProgressChange(perc, TotalDone, TotalSize);
							// The partial limit is a set count here, checked below after each set.
							if (StopLoading == true)
							{
								break;
							}
						}
						catch (Exception)
						{
							// As in ReadBKFFile, an exception here discards the whole tree and
							// returns null.
							return null;
						}
					}//while

					// i advances only after a range is processed. The partial test therefore
					// counts ranges read, and the first range may begin at a non-set block.
					i++;
					if (m_PartialScanValue > 0)
					{
						// Partial mode stops after PartialScanValue sets.
						if (i == m_PartialScanValue)
						{
							break;
						}
					}
				}//if process
			}
			// The tree is returned after the last range, after a stop request, or when
			// GlobalData.StopProcessing is set.
			return root;

		}

        /// <summary>
        /// Used to cancel the reading operation, the stream reading is cancelled from the UI
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CancelRead()
		{
			// The read loops check StopLoading, so setting it ends the scan after the block being read.
			mCancel = true;
			StopLoading = true;
		}
		
		/// <summary>
		/// Used to open the bkf file localy
		/// </summary>
		/// <param name="Filename">.bkf file path</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Open(string Filename)
		{
			// Each call makes a new stream. All read methods then work on it.
			mStream = new NTBackupStream(Filename);
			
			// mIncrement is one hundredth of the stream length. Example: 500,000,000 bytes gives
			// 5,000,000.
			mIncrement = mStream.BaseStream.Length / 100;
			mLastPos = 0;
			mCancel = false;
			// TotalSize is fixed at the length seen at open time. Every read loop stops on
			// reaching it.
			TotalSize = (UInt64)mStream.BaseStream.Length;
		}

        /// <summary>
        /// Used to close the bkf file stream
        /// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Close()
		{
			// The finalizer calls this too, so it runs even when Open was never called or threw,
			// and there is no stream to close.
			if (mStream != null)
				mStream.Close();
		}

        /// <summary>
        /// Write message to the log file
        /// </summary>
        /// <param name="Message">Message to be written down</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WriteLog(string Message)
		{
			// The log always lies beside the executing assembly, whatever the current directory.
			string logfile = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ErrorWarnings.log";
			// Append mode creates the file if needed. Opening and closing on each call means the
			// file is not held open between calls that succeed.
			StreamWriter writer = new StreamWriter(logfile, true);
			writer.WriteLine (Message);
			writer.Close();
		}

        /// <summary>
        /// RefreshUI
        /// </summary>
		public delegate void OnRefreshUI(long size);
		
		/// <summary>
		/// Holds the MediaName
		/// </summary>
		public string MediaName;
		/// <summary>
		/// Holds the MediaDescription
		/// </summary>
		public string MediaDescription;
		/// <summary>
		/// Holds the NTBackupVersion
		/// </summary>
		public string NTBackupVersion;
		/// <summary>
		/// Holds the Creator of this Backup
		/// </summary>
		public string MediaCreatedBy;

		/// <summary>
		/// Holds Display Medianame
		/// </summary>
		public string DisplayMediaName;
		/// <summary>
		/// OnExchangeBackup
		/// </summary>
		public delegate void OnExchangeBackup();
		#region EventHandling
		/// <summary>
		/// This backing delegate is raised only by f_AnalysingSet, with the stream's length rather
		/// than a position.
		/// </summary>
		private OnRefreshUI mRefreshUI;
        /// <summary>
        /// RefreshUI
        /// </summary>
		public event OnRefreshUI RefreshUI
		{
			// Synchronized makes each accessor lock on this instance, so concurrent subscribe and
			// unsubscribe calls do not lose handlers. The raise sites read the field without that
			// lock.
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			add	
			{
				mRefreshUI = (OnRefreshUI) System.Delegate.Combine(mRefreshUI, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove
			{
				mRefreshUI = (OnRefreshUI) System.Delegate.Remove(mRefreshUI, value);
			}
		}

		private OnExchangeBackup mExchangeBackup;
        /// <summary>
        /// ExchangeBackup
        /// </summary>	
        public event OnExchangeBackup ExchangeBackup
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			add
			{
				mExchangeBackup = (OnExchangeBackup) System.Delegate.Combine(mExchangeBackup, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove
			{
				mExchangeBackup = (OnExchangeBackup) System.Delegate.Remove(mExchangeBackup, value);
			}
		}

		/// <summary>
		/// Used to show the Progressbar
		/// </summary>
		/// <param name="Progress"></param>
		/// <param name="TotalDone"></param>
		/// <param name="TotalSize"></param>
		public delegate void ProgressChange(int Progress, UInt64 TotalDone, UInt64 TotalSize);
		/// <summary>
		/// This one delegate is called by the read loops directly and by mStream_PercentDone for
		/// the stream's own reports.
		/// </summary>
		private ProgressChange mProgressChange;
        /// <summary>
        /// OnProgressChange
        /// </summary>	
        public event ProgressChange OnProgressChange
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			add
			{
				mProgressChange = (ProgressChange) System.Delegate.Combine(mProgressChange, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove
			{
				mProgressChange = (ProgressChange) System.Delegate.Remove(mProgressChange, value);
			}
		}

		public delegate void OnThreadOver(System.Collections.ArrayList ssetArray);
		private OnThreadOver mThreadOver;
        /// <summary>
        /// ssetArray
        /// </summary>

        public event OnThreadOver ssetArray
		{
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			add
			{
				mThreadOver = (OnThreadOver)System.Delegate.Combine(mThreadOver, value);
			}
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
			remove
			{
				mThreadOver = (OnThreadOver)System.Delegate.Remove(mThreadOver, value);
			}
		}
        #endregion




        /// <summary>
        /// BKFFile_ssetArray
        /// </summary>
        /// <param name="ssetArray"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BKFFile_ssetArray(System.Collections.ArrayList ssetArray)
        {
            // The list passed in replaces SSETList by reference. Later offsets and end markers go
            // into that caller's list.
            this.SSETList = ssetArray;
        }




        /// <summary>
        /// mStream_PercentDone
        /// </summary>
        /// <param name="percentDone"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void mStream_PercentDone(ref int percentDone)
        {
            // This is the one place that checks for a progress handler before raising it.
            if (mProgressChange != null)
            {
                // The stream's percentage is passed on with its current position and length as the
                // done and total figures.
                mProgressChange(percentDone, (ulong)this.mStream.BaseStream.Position, (ulong)this.mStream.BaseStream.Length);
            }
        }
		#region For Tracking Backwards
		/// <summary>
		/// The static lists are shared by every BKFFile instance and are created once, before the
		/// type is first used.
		/// </summary>
		static BKFFile()
		{
            BackTrackedOffset = new System.Collections.ArrayList();
            FileArray = new System.Collections.ArrayList();
		}
		#endregion

	}
}
