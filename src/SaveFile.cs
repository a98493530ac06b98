using System;
using System.IO;

namespace HMSaveEditor
{
	/// <summary>
	/// Reads and writes the save game file.
	/// </summary>
	public class SaveFile
	{
		// Main items list
		private MList items;
		private SaveSignature signer;

		// Save game data
		private byte[] payload;

		public MList Items
        {
            get { return items; }
            set { items = value; }
        }
		public SaveSignature Signer
        {
            get { return signer; }
            set { signer = value; }
        }
		public byte[] Payload
        {
            get { return payload; }
            set { payload=value; }
        }

		// Code for reading savegame
		// fileName = Filename
		public void Load(string fileName)
		{
			// Create items list object
			items = new MList();
            
			// Initialize
			FileStream fs = new 
				FileStream(fileName,
				FileMode.Open,
				FileAccess.Read,
				FileShare.None);

			BinaryReader r =
				new BinaryReader(fs);

			try
			{
				// The signature is 20 bytes followed by a 4 byte suffix at the end of the file
				//
				// The file is signed data, then a 20-byte HMAC-SHA1 signature, then a 4-byte suffix. A
				// file under 24 bytes gives ReadBytes a negative count, which throws.
				int length = (int)r.BaseStream.Length;

				// The data - the file less the signature and the suffix
				payload = r.ReadBytes(length-20-4);

				// Signature follows the data
				byte[] signature = r.ReadBytes(20);

				// Roll back to beginning (of file)
				r.BaseStream.Seek(0,SeekOrigin.Begin);

				// Initialize signature object (so we can match signature)
				signer=new SaveSignature();

				// Perform signature+data match
				//
				bool matches = signer.VerifySignature(signature,payload);
		
				// Throw an exception if there was NO match
				if(!matches)
				{
					// The finally below closes the reader and the stream
					throw(new Exception("Signature does NOT t the data..."));
				}
	
				// Loop each player
				for (int i=1;i<5;i++)
				{
					// Go to start of player data
					ushort offset = 3616;
					// Player blocks are 6000 bytes apart. 3616 is 0xE20, the first item offset Save
					// writes to, and each later player adds 6000. Each block holds 64 slots of 32
					// bytes, and slots 0 to 16 are read as extended.
					switch(i)
					{
						case 1:
							offset = 3616;
							break;
						case 2:
							offset = 9616;
							break;
						case 3:
							offset = 15616;
							break;
						case 4:
							offset = 21616;
							break;
					}
					// Position on this players data
					r.BaseStream.Seek(offset,SeekOrigin.Begin);

					// For each player loop each item
					for(int j=0;j<64;j++)
					{
						// Create temporary item
						SaveItem m = new SaveItem();

						// Read from save into item structure
						m.ReadFrom(r,(j<=16),i);

						// Add to master items list
						if(m.ItemId!=0)
							items.Add(m);
					}
				}
			}
			finally
			{
				// Close the reader, also when a read throws
				r.Close();
				fs.Close();
			}

			// Done...
			return;
		}

		// Code for writing savegame
		// itemList = Items list we want to print to file
		// data = The savegames data (to reproduce sig)
		// fileName = Filename
		public void Save(MList itemList,byte[] data,string fileName)
		{
			// Create/Open File
			FileInfo f = new FileInfo(fileName);
			FileStream fs = f.Open(FileMode.Create);
			BinaryWriter w = new BinaryWriter(fs);

			// Write the "precursor" to file
			int dataLength = data.Length;
			// The data is copied whole first, so bytes that WriteTo skips with Seek keep their
			// original values. It must reach past the last player's slots (0x5470 + 64*32 =
			// 0x5C70) for those slots to fall inside the signed range.
			w.BaseStream.Write(data,0,dataLength);

			// Offsets of the item count and of the first item slot of each player
			ushort countOffset = 0x70;
			ushort itemsOffset = 0xE20;

			// Loop each player
			for(int i=1;i<5;i++)
			{
				// Go to start of player data
				switch(i)
				{
					// Count and item offsets both step by 0x1770 (6000) per player. The item
					// offsets are the same ones Load reads from.
					case 1:
						countOffset = 0x70;
						itemsOffset = 0xE20;
						break;
					case 2:
						countOffset = 0x17E0;
						itemsOffset = 0x2590;
						break;
					case 3:
						countOffset = 0x2F50;
						itemsOffset = 0x3D00;
						break;
					case 4:
						countOffset = 0x46C0;
						itemsOffset = 0x5470;
						break;
				}
				// Only items whose Page is 1 to 4 are ever written. A SaveItem left at its
				// constructor Page of 0 is dropped.
				w.BaseStream.Seek(itemsOffset,SeekOrigin.Begin);

				// Items counter 
				ushort c = 0;

				// Do items list (for this player)
				foreach(SaveItem m in itemList)
				{
					// Only consider items for this player
					if(m.Page == i)
					{			
						// Present item
						if(m.IsPresent)
							c++;

						// Extended item
						if((m.IsPresent==false) && (m.IsExtended==true))
							c++;

						// Print this item to file
						m.WriteTo(w);
					}
				}

				// Write remaining items to achieve a list
				// of 64 items (including NULL)

				// Set to value = 0
				byte[] null32 = new byte[32];
				for(int j=0;j<32;j++)
				{null32[j]=0x00;}
		
				// Loop remaining slots
				for(int k=0;k<64-c;k++)
				{
					// c must equal the number of slots WriteTo filled, so padding brings each
					// player to exactly 64 slots (2048 bytes). Items that are neither present nor
					// extended write nothing and are not counted.
					w.BaseStream.Write(null32,0,32);
				}

				// Write the item count
				w.BaseStream.Seek(countOffset,SeekOrigin.Begin);
				// The count goes in last because it is known only after the loop. It is written as
				// a 2-byte little-endian ushort.
				w.Write(c);
			}

			// Sign the file
			//
			// Read in the data
			BinaryReader rout = new BinaryReader(fs);
			// The hash covers the data as patched above, read back from the same stream, not the
			// data array passed in.
			rout.BaseStream.Seek(0,SeekOrigin.Begin);
			byte[] r = rout.ReadBytes(dataLength);

			// Create a new signature object
			signer = new SaveSignature();

			// Compute the sig
			byte[] s = signer.Hmac.ComputeHash(r);

			// Go to the END of the data
			w.BaseStream.Seek(dataLength,SeekOrigin.Begin);

			// Append sig
			w.BaseStream.Write(s,0,20);

			// Append suffix
			w.BaseStream.WriteByte(0x10);
			w.BaseStream.WriteByte(0x60);
			w.BaseStream.WriteByte(0x00);
			w.BaseStream.WriteByte(0x00);
			
			// Close writer
			w.Close();
			fs.Close();

			// Done
			return;
		}
	}
}
