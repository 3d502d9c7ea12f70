/*
 * Fills WinForms combo boxes with serial-port choices, selects entries by value, checks values
 * against the same fixed sets, and parses a text settings file into a SerialComStatus plus message
 * tables. Ports come from a WMI query of Plug and Play devices, while baud rates, data bits,
 * parity, stop bits, handshake and frame control codes are fixed lists of UsualItem entries. Each
 * Set* filler must run before its matching Set*Index, because the index methods search the box's
 * items and cast each one to the filler's item type. ReadText uses the Check* methods to drop
 * unsupported values from the file, leaving the earlier Status value in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BradeRo;

public static class Utility_SerialCom
{
	/// <summary>
	/// Builds a fresh list from the WMI query and loads it into the box; when no port is found
	/// SetPortName returns early and the box keeps its old items.
	/// </summary>
	public static void GetPortName(ComboBox CbxPort)
	{
		var Table = new List<UsualSerilizeItem<string>>();
		GetPortName(Table);
		SetPortName(Table, CbxPort);
	}

	/// <summary>
	/// A null Table returns before any WMI query is made; otherwise matching devices are appended,
	/// so entries already in Table stay.
	/// </summary>
	public static void GetPortName(List<UsualSerilizeItem<string>> Table)
	{
		if (Table == null) return;
		// The pattern is unanchored, so it matches "COM" followed by one to three digits anywhere
		// in the device name, such as "USB Serial Port (COM3)".
		var regex = new Regex("COM[1-9][0-9]?[0-9]?");
		using var mcPorts = new ManagementClass("Win32_PnPEntity");
		using var mocColPorts = mcPorts.GetInstances();
		foreach (ManagementObject port in mocColPorts)
		{
			string str = port.GetPropertyValue("Name")?.ToString() ?? "";
			if (regex.IsMatch(str))
			{
				// Name takes what Utility.GetBetweenStrings returns for the parentheses, and Value
				// keeps the full device name; CheckPortName compares against Name.
				var t = new UsualSerilizeItem<string>
				{
					Name = Utility.GetBetweenStrings("(", ")", str),
					Value = str,
				};
				Table.Add(t);
			}
		}
	}

	/// <summary>
	/// A null or empty table or a null box returns early and leaves the box untouched; otherwise
	/// the box is cleared, refilled from the copy made by Utility_List.Copy, and its first entry
	/// selected.
	/// </summary>
	public static void SetPortName(List<UsualSerilizeItem<string>> Table, ComboBox CbxPort)
	{
		if (Table == null || Table.Count == 0 || CbxPort == null) return;
		var BackupTab = Utility_List<UsualSerilizeItem<string>>.Copy(Table)!;

		CbxPort.Items.Clear();
		for (int loop = 0; loop < BackupTab.Count; loop++)
		{
			CbxPort.Items.Add(BackupTab[loop]);
		}
		CbxPort.SelectedIndex = 0;
	}

	/// <summary>
	/// Returns true when some item's Name equals PortName exactly, including case; every item must
	/// be a UsualSerilizeItem&lt;string&gt;, or the cast throws.
	/// </summary>
	public static bool CheckPortName(ComboBox CbxPort, string PortName)
	{
		if (CbxPort == null || PortName == "") return false;

		for (int loop = 0; loop < CbxPort.Items.Count; loop++)
		{
			string str = ((UsualSerilizeItem<string>)CbxPort.Items[loop]).Name;
			if (PortName == str)
			{
				return true;
			}
		}
		return false;
	}

	//========================================================================================

	public static void SetBaudrate(ComboBox Cmbo)
	{
		// Seven rates from 4800 to 230400 are listed, each Value in bits per second, with 4800
		// selected; CheckBaudRate accepts exactly these values, so a change to one list needs the
		// same change to the other.
		Cmbo.Items.Clear();
		UsualItem<int> uitem = new UsualItem<int> { Name = "4800bps", Value = 4800 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "9600bps", Value = 9600 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "19200bps", Value = 19200 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "38400bps", Value = 38400 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "57600bps", Value = 57600 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "115200bps", Value = 115200 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = "230400bps", Value = 230400 };
		Cmbo.Items.Add(uitem);
		Cmbo.SelectedIndex = 0;
	}

	/// <summary>
	/// Linear search by Value; a rate that is not listed leaves the current selection unchanged.
	/// </summary>
	public static void SetBaudrateIndex(ComboBox Cmbo, int BaudRate)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<int>)Cmbo.Items[i]).Value == BaudRate)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// ReadText calls this to drop rates the box cannot show: "Baud 1200" parses as a number but
	/// fails here.
	/// </summary>
	public static bool CheckBaudRate(int Data)
	{
		if (Data == 4800) return true;
		if (Data == 9600) return true;
		if (Data == 19200) return true;
		if (Data == 38400) return true;
		if (Data == 57600) return true;
		if (Data == 115200) return true;
		if (Data == 230400) return true;
		return false;
	}

	//========================================================================================

	public static void SetDataBits(ComboBox Cmbo)
	{
		Cmbo.Items.Clear();
		// Two entries, 7 and 8, with the CommonText.Bit label appended; 7 is selected.
		UsualItem<int> uitem = new UsualItem<int> { Name = $"7 {CommonText.Bit}", Value = 7 };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<int> { Name = $"8 {CommonText.Bit}", Value = 8 };
		Cmbo.Items.Add(uitem);
		Cmbo.SelectedIndex = 0;
	}

	public static void SetDataBitsIndex(ComboBox Cmbo, int DataBits)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<int>)Cmbo.Items[i]).Value == DataBits)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// ReadText repeats this 7-or-8 test inline instead of calling it, so both places need the same
	/// change.
	/// </summary>
	public static bool CheckDataBits(int DataBits)
	{
		if (DataBits == 7) return true;
		if (DataBits == 8) return true;
		return false;
	}

	//========================================================================================

	public static void SetParity(ComboBox Cmbo)
	{
		Cmbo.Items.Clear();
		// All five Parity members are listed, with None selected.
		UsualItem<Parity> uitem = new UsualItem<Parity> { Name = "None", Value = Parity.None };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Parity> { Name = "Even", Value = Parity.Even };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Parity> { Name = "Odd", Value = Parity.Odd };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Parity> { Name = "Mark", Value = Parity.Mark };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Parity> { Name = "Space", Value = Parity.Space };
		Cmbo.Items.Add(uitem);
		Cmbo.SelectedIndex = 0;
	}

	public static void SetParityIndex(ComboBox Cmbo, Parity Parity)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<Parity>)Cmbo.Items[i]).Value == Parity)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	/// <summary>
	/// Enum.TryParse also succeeds on numeric text, so "9" becomes an unnamed Parity value; this
	/// check rejects it, and the same reasoning holds for CheckStopBits and CheckHandshake.
	/// </summary>
	public static bool CheckParity(Parity Data)
	{
		if (Data == Parity.None) return true;
		if (Data == Parity.Even) return true;
		if (Data == Parity.Odd) return true;
		if (Data == Parity.Mark) return true;
		if (Data == Parity.Space) return true;
		return false;
	}

	//========================================================================================

	public static void SetStopBits(ComboBox Cmbo)
	{
		Cmbo.Items.Clear();
		// StopBits.None is listed first and is the default selection.
		UsualItem<StopBits> uitem = new UsualItem<StopBits> { Name = "None", Value = StopBits.None };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<StopBits> { Name = $"1 {CommonText.Bit}", Value = StopBits.One };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<StopBits> { Name = $"1.5 {CommonText.Bit}", Value = StopBits.OnePointFive };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<StopBits> { Name = $"2 {CommonText.Bit}", Value = StopBits.Two };
		Cmbo.Items.Add(uitem);
		Cmbo.SelectedIndex = 0;
	}

	public static void SetStopBitsIndex(ComboBox Cmbo, StopBits StopBits)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<StopBits>)Cmbo.Items[i]).Value == StopBits)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	public static bool CheckStopBits(StopBits Data)
	{
		if (Data == StopBits.None) return true;
		if (Data == StopBits.One) return true;
		if (Data == StopBits.OnePointFive) return true;
		if (Data == StopBits.Two) return true;
		return false;
	}

	//========================================================================================

	public static void SetHandshake(ComboBox Cmbo)
	{
		Cmbo.Items.Clear();
		// Handshake.None is labelled "--" rather than "None".
		UsualItem<Handshake> uitem = new UsualItem<Handshake> { Name = "--", Value = Handshake.None };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Handshake> { Name = "XON/XOFF", Value = Handshake.XOnXOff };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Handshake> { Name = "RTS/CTS", Value = Handshake.RequestToSend };
		Cmbo.Items.Add(uitem);
		uitem = new UsualItem<Handshake> { Name = "XON/XOFF+RTS/CTS", Value = Handshake.RequestToSendXOnXOff };
		Cmbo.Items.Add(uitem);
		Cmbo.SelectedIndex = 0;
	}

	public static void SetHandshakeIndex(ComboBox Cmbo, Handshake Handshake)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<Handshake>)Cmbo.Items[i]).Value == Handshake)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	public static bool CheckHandshake(Handshake Data)
	{
		if (Data == Handshake.None) return true;
		if (Data == Handshake.XOnXOff) return true;
		if (Data == Handshake.RequestToSend) return true;
		if (Data == Handshake.RequestToSendXOnXOff) return true;
		return false;
	}

	//========================================================================================

	public static void SetFrameControlCode(int StartCode, ComboBox Cmbo)
	{
		// Items are appended without clearing the box, with one entry per code from StartCode
		// through 0xFF; -1 is labelled "--" and the rest as two-digit uppercase hex. StartCode -1
		// gives 257 entries, "--" then "00" to "FF", and StartCode 0 gives 256.
		for (int i = StartCode; i <= 0xff; i++)
		{
			var uitem = new UsualItem<int>();
			if (i == -1)
			{
				uitem.Name = "--";
			}
			else
			{
				uitem.Name = i.ToString("X2");
			}
			uitem.Value = i;
			Cmbo.Items.Add(uitem);
		}
		Cmbo.SelectedIndex = 0;
	}

	/// <summary>
	/// Passing -1 selects the "--" entry when the box was filled with StartCode -1.
	/// </summary>
	public static void SetFrameControlCodeIndex(ComboBox Cmbo, int Code)
	{
		for (int i = 0; i < Cmbo.Items.Count; i++)
		{
			if (((UsualItem<int>)Cmbo.Items[i]).Value == Code)
			{
				Cmbo.SelectedIndex = i;
				break;
			}
		}
	}

	public static bool CheckFrameControlCode(int Data)
	{
		// The range starts at -1, the value ReadText stores for "NON", and ends at 0xFF, one byte.
		if (Data >= -1 && Data <= 0xff) return true;
		return false;
	}

	//========================================================================================

	private enum FileState
	{
		/// <summary>
		/// enNon waits for a keyword; every other state consumes the word or words that follow its
		/// keyword and then returns to enNon.
		/// </summary>
		enNon,
		enFrameType,
		enBaud,
		enParity,
		enDataBits,
		enStopBits,
		enHandshake,
		enAck,
		enNack,
		enStx,
		enEtx,
		enDle,
		enDeviceName,
		enSndMes,
		enRcvMes,
		enRcvStatus,
		enRcvError,
	}

	/// <summary>
	/// Parses the file word by word with one state machine that runs across line breaks, filling
	/// Status, DeviceName and four tables; it returns false with default or null outputs when the
	/// path is empty or missing, or when any exception occurs.
	/// </summary>
	public static bool ReadText(string FilePath, string Encording, out SerialComStatus Status, out string DeviceName,
		out List<SerialComPort.FrameLength>? SndTable,
		out List<SerialComPort.FrameLength>? RcvTable,
		out List<UsualSerilizeItem<int>>? RcvStatusTable,
		out List<UsualSerilizeItem<int>>? RcvErrorTable)
	{
		FileState state = FileState.enNon;
		StreamReader? r = null;
		try
		{
			if (FilePath == "" || !File.Exists(FilePath))
			{
				Status = new SerialComStatus();
				DeviceName = "";
				SndTable = null;
				RcvTable = null;
				RcvStatusTable = null;
				RcvErrorTable = null;
				return false;
			}

			// An empty Encording uses StreamReader's default; otherwise the name goes to
			// Encoding.GetEncoding, and an unknown name throws into the catch, giving false.
			if (Encording == "")
			{
				r = new StreamReader(FilePath);
			}
			else
			{
				r = new StreamReader(FilePath, Encoding.GetEncoding(Encording));
			}
			string read = r.ReadToEnd();
			// Only "\r\n" splits lines: a file with bare "\n" endings stays one line, and a "//"
			// anywhere then cuts off the rest of the file.
			var lines = Regex.Split(read, "\r\n");

			int loop = 0;
			// mcnt counts the words already taken by the current multi-word record.
			int mcnt = 0;
			DeviceName = "";
			SndTable = new List<SerialComPort.FrameLength>();
			RcvTable = new List<SerialComPort.FrameLength>();
			RcvStatusTable = new List<UsualSerilizeItem<int>>();
			RcvErrorTable = new List<UsualSerilizeItem<int>>();
			// fl and check are replaced at each record keyword, so every table entry is a separate
			// object even though the same variables are reused.
			SerialComPort.FrameLength fl = new SerialComPort.FrameLength();
			UsualSerilizeItem<int> check = new UsualSerilizeItem<int>();
			Status = new SerialComStatus();
			while (loop < lines.Length)
			{
				//Comment ------------------------
				int index = lines[loop].IndexOf("//");
				if (index >= 0)
				{
					lines[loop] = lines[loop].Substring(0, index);
				}
				index = lines[loop].IndexOf("/*");
				if (index >= 0)
				{
					lines[loop] = lines[loop].Substring(0, index);
				}
				//--------------------------------

				string[] words = Utility.GetWords(lines[loop]);
				// state and mcnt persist between lines, so a keyword and its values may sit on
				// different lines: "SendMessage Req 05" followed by "10 2" completes one record.
				foreach (string word in words)
				{
					switch (state)
					{
					case FileState.enNon:
						// Keywords must match exactly, including the spellings "RecieveMessage",
						// "RecieveStatus" and "RecieveError"; any other word in this state is
						// skipped.
						switch (word)
						{
						case "FrameType":
							state = FileState.enFrameType;
							break;

						case "Baud":
							state = FileState.enBaud;
							break;

						case "Parity":
							state = FileState.enParity;
							break;

						case "DataBits":
							state = FileState.enDataBits;
							break;

						case "StopBits":
							state = FileState.enStopBits;
							break;

						case "Handshake":
							state = FileState.enHandshake;
							break;

						case "Ack":
							state = FileState.enAck;
							break;

						case "Nack":
							state = FileState.enNack;
							break;

						case "Stx":
							state = FileState.enStx;
							break;

						case "Etx":
							state = FileState.enEtx;
							break;

						case "Dle":
							state = FileState.enDle;
							break;

						case "DeviceName":
							state = FileState.enDeviceName;
							break;

						case "SendMessage":
							state = FileState.enSndMes;
							mcnt = 0;
							fl = new SerialComPort.FrameLength();
							break;

						case "RecieveMessage":
							state = FileState.enRcvMes;
							mcnt = 0;
							fl = new SerialComPort.FrameLength();
							break;

						case "RecieveStatus":
							state = FileState.enRcvStatus;
							mcnt = 0;
							check = new UsualSerilizeItem<int>();
							break;

						case "RecieveError":
							state = FileState.enRcvError;
							mcnt = 0;
							check = new UsualSerilizeItem<int>();
							break;
						}
						break;

					case FileState.enFrameType:
						if (Enum.TryParse(word, true, out SerialComFrame stx))
						{
							Status.FrameType = stx;
						}
						// Whether or not the value parses, the state returns to enNon, so a bad
						// value uses up one word and is ignored; the other single-value keywords
						// behave the same way.
						state = FileState.enNon;
						break;


					case FileState.enBaud:
						// "Baud 9600" sets 9600; "Baud 1200" is skipped and keeps the earlier
						// rate.
						if (int.TryParse(word, out int bdr))
						{
							if (CheckBaudRate(bdr))
							{
								Status.BaudRate = bdr;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enParity:
						if (Enum.TryParse(word, true, out Parity prt))
						{
							if (CheckParity(prt))
							{
								Status.Parity = prt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enDataBits:
						if (int.TryParse(word, out int data))
						{
							if (data == 7 || data == 8)
							{
								Status.DataBits = data;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enStopBits:
						if (Enum.TryParse(word, true, out StopBits stpb))
						{
							if (CheckStopBits(stpb))
							{
								Status.StopBits = stpb;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enHandshake:
						if (Enum.TryParse(word, true, out Handshake hndk))
						{
							if (CheckHandshake(hndk))
							{
								Status.Handshake = hndk;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enAck:
						// "NON" must be uppercase and stores -1 for no control code; any other
						// word is stored only when Utility.HexStringToByte succeeds, and Nack,
						// Stx, Etx and Dle follow the same rule.
						if (word == "NON")
						{
							Status.Ack = -1;
						}
						else
						{
							if (Utility.HexStringToByte(word, out byte dt))
							{
								Status.Ack = dt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enNack:
						if (word == "NON")
						{
							Status.Nack = -1;
						}
						else
						{
							if (Utility.HexStringToByte(word, out byte dt))
							{
								Status.Nack = dt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enStx:
						if (word == "NON")
						{
							Status.Stx = -1;
						}
						else
						{
							if (Utility.HexStringToByte(word, out byte dt))
							{
								Status.Stx = dt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enEtx:
						if (word == "NON")
						{
							Status.Etx = -1;
						}
						else
						{
							if (Utility.HexStringToByte(word, out byte dt))
							{
								Status.Etx = dt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enDle:
						if (word == "NON")
						{
							Status.Dle = -1;
						}
						else
						{
							if (Utility.HexStringToByte(word, out byte dt))
							{
								Status.Dle = dt;
							}
						}
						state = FileState.enNon;
						break;

					case FileState.enDeviceName:
						// Only the next single word is kept, and a later DeviceName keyword
						// overwrites it.
						DeviceName = word;
						state = FileState.enNon;
						break;

					case FileState.enSndMes:
					case FileState.enRcvMes:
						// A message record takes four words: name, message byte in hex, length,
						// and sum length. For "SendMessage Req 05 10 2", fl gets Name "Req",
						// Message from "05", Length 10 and SumLength 2, and is added to SndTable.
						// A word that fails to parse does not advance mcnt, so the parser keeps
						// waiting and also tries the following words, keywords included.
						switch (mcnt)
						{
						case 0:
							fl.Name = word;
							mcnt++;
							break;

						case 1:
							if (Utility.HexStringToByte(word, out byte msg))
							{
								fl.Message = msg;
								mcnt++;
							}
							break;

						case 2:
							if (int.TryParse(word, out int dt))
							{
								fl.Length = dt;
								mcnt++;
							}
							break;

						case 3:
							if (int.TryParse(word, out int dt2))
							{
								fl.SumLength = dt2;
								if (state == FileState.enSndMes)
								{
									SndTable.Add(fl);
								}
								else
								{
									RcvTable.Add(fl);
								}
								mcnt = 0;
								state = FileState.enNon;
							}
							break;
						}
						break;

					case FileState.enRcvStatus:
					case FileState.enRcvError:
						// A status or error record is a name followed by a hex byte; once the byte
						// parses, the entry is added to RcvStatusTable or RcvErrorTable.
						switch (mcnt)
						{
						case 0:
							check.Name = word;
							mcnt++;
							break;

						case 1:
							if (Utility.HexStringToByte(word, out byte dt))
							{
								check.Value = dt;
								if (state == FileState.enRcvStatus)
								{
									RcvStatusTable.Add(check);
								}
								else
								{
									RcvErrorTable.Add(check);
								}
								mcnt = 0;
								state = FileState.enNon;
							}
							break;
						}
						break;

					default:
						DeviceName = "";
						SndTable = null;
						RcvTable = null;
						RcvStatusTable = null;
						RcvErrorTable = null;
						return false;
					}
				}
				loop++;
			}

			// Empty tables become null, and a record left unfinished at end of file is dropped;
			// null is returned both for an absent section and on failure, so only the return value
			// tells the two apart.
			if (SndTable.Count == 0) SndTable = null;
			if (RcvTable.Count == 0) RcvTable = null;
			if (RcvStatusTable.Count == 0) RcvStatusTable = null;
			if (RcvErrorTable.Count == 0) RcvErrorTable = null;
		}
		catch
		{
			// Any exception, such as a bad encoding name or a read error, resets every output
			// before returning false.
			Status = new SerialComStatus();
			DeviceName = "";
			SndTable = null;
			RcvTable = null;
			RcvStatusTable = null;
			RcvErrorTable = null;
			return false;
		}
		finally
		{
			// The reader is closed on every exit path, including the returns inside try.
			r?.Close();
		}

		return true;
	}
}
