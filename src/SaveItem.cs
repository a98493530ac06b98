using System;
using System.IO;


namespace HMSaveEditor
{
	/// <summary>
	/// One inventory slot of the save game.
	/// </summary>
	public class SaveItem
	{
		// Slot holds an item
		public bool IsPresent;

		// Actual item
		public ushort ItemId;

		// Name of the item
		public string ItemName;

		// Slot uses the extended structure
		public bool IsExtended;

		// Flag byte near the end of the slot
		public bool IsActive;

		// Number of clips
		public ushort Quantity;

		// Second quantity value
		public ushort SecondaryQuantity;

		/// <summary>
		/// Page is the player number 1 to 4 set by ReadFrom. Save writes an item only under the
		/// player whose number matches Page.
		/// </summary>
		public int Page;
		public int Reserved;

		// Value read after the item code in extended slots
		public ushort ExtraFlags;

		//
		// Constructor
		//
		public SaveItem()
		{
			// Initialize to suit empty (NULL) item
			IsPresent = false;
			ItemId = 0;
			ItemName="NULL";
			IsExtended=false;
			IsActive=false;
			Quantity=0;	
			SecondaryQuantity=0;	
			Page = 0;
			Reserved=0;
			ExtraFlags=0;
		}

		//
		// Function to read an item into a "Item" structure using
		// the "input" BinaryReader object.
		//
		// reader = BinaryReader positioned on the save game
		// extended = Slot uses the extended structure
		// page = player this inventory belongs to (to get this out later)
		//
		public void ReadFrom(BinaryReader reader,bool extended,int page)
		{
			// Store player nr
			Page = page;
	
			// Assume there IS an item
			IsPresent = true;

			// Read in the item number
			ItemId = reader.ReadUInt16();

			// Slot structure
			IsExtended = extended;

			// Item 3 always uses the extended structure
			if(ItemId == 3)
				IsExtended=true;

			// Create list of items (we'll use this later)
			ItemCatalog catalog = new ItemCatalog();
			catalog.LoadWeapons();
			ItemName = catalog.GetItemName(ItemId);				

			// Temporary place holder for the flag byte
			int flagByte = 0;

			// Whether to Read the extended or the plain structure
			if(IsExtended)
			{
				// Read the stuff we expect for an extended item
				reader.BaseStream.Seek(0x02,SeekOrigin.Current);
				// Extended slot: code at 0, ExtraFlags at 4, Quantity at 8, SecondaryQuantity at
				// 10, flag byte at 24, then 7 bytes to end at 32.
				ExtraFlags=reader.ReadUInt16();
				reader.BaseStream.Seek(0x02,SeekOrigin.Current);
				Quantity=reader.ReadUInt16();
				SecondaryQuantity=reader.ReadUInt16();
				reader.BaseStream.Seek(0x0C,SeekOrigin.Current);
				flagByte = reader.ReadByte();
				reader.BaseStream.Seek(0x07,SeekOrigin.Current);
			}
			else
			{
				// Read the stuff we expect for a plain item
				reader.BaseStream.Seek(0x16,SeekOrigin.Current);		// Seek the flag byte
				// In a plain slot the flag byte also sits at offset 24 (2 + 0x16). The final seek
				// ends both layouts at 32 bytes, leaving the reader on the next slot.
				flagByte = reader.ReadByte();
				reader.BaseStream.Seek(0x07,SeekOrigin.Current);	// Complete 32 bytes structure
			}


			// Test if the item is considered "empty"
			// if so just mark this slot as empty and get out
			if(ItemId == 0x00)
			{
				// Each of these checks also clears flagByte, so a slot marked not present always
				// ends with IsActive false.
				IsPresent = false;
				flagByte = 0;
			}

			// Test for case exception item
			if((ItemId == 0x3D) && (Quantity != 0x200))
			{
				// Quantity is read only for extended slots. In a plain slot it stays 0, so codes
				// 0x3D (61), 0x109 (265) and 0x10B (267) are always marked not present there.
				IsPresent = false;
				flagByte = 0;
			}

			// Invalid painkiller clip number
			if((ItemId == 0x109) && ((Quantity != 1)))
			{
				IsPresent = false;
				flagByte = 0;
			}

			// Invalid adrenaline clip number
			if((ItemId == 0x10b) && ((Quantity != 0x20)))
			{
				IsPresent = false;
				flagByte = 0;
			}

			// Check if the flag is not set
			if(flagByte == 0)
			{
				IsActive = false;
				return;
			}

			// The flag is set
			IsActive = true;
	
			// Done...
			return;

		}

		//
		// Function to write an item structure using supplied stream
		//
		public void WriteTo(BinaryWriter writer)
		{
			// Convert this item to byte array
			byte[] idBytes = BitConverter.GetBytes(ItemId);
			// All four arrays are 2 bytes because each comes from a ushort.
			byte[] quantityBytes = BitConverter.GetBytes(Quantity);
			byte[] quantity2Bytes = BitConverter.GetBytes(SecondaryQuantity);
			byte[] flagsBytes = BitConverter.GetBytes(ExtraFlags);

			// Print this items information if applicable
			if(IsPresent || IsExtended)
			{
				// Look for extended items first
				if(IsExtended)
				{
					// Standard first 2 bytes
					writer.BaseStream.Write(idBytes,0,idBytes.Length);

					// Print the extra value
					writer.BaseStream.Seek(2,SeekOrigin.Current);
					// Gaps are skipped with Seek, not written, so they keep whatever bytes the
					// stream already holds there.
					writer.BaseStream.Write(flagsBytes,0,flagsBytes.Length);

					// Spacer
					writer.BaseStream.Seek(2,SeekOrigin.Current);
			
					// 1st Magazines
					writer.BaseStream.Write(quantityBytes,0,quantityBytes.Length);
					// This mirrors ReadFrom's layout. Both quantities go at offset 8 and again at
					// 16, the flag at 24, 32 bytes in total; ReadFrom reads only the pair at 8.
					writer.BaseStream.Write(quantity2Bytes,0,quantity2Bytes.Length);
		
					// Spacer
					writer.BaseStream.Seek(4,SeekOrigin.Current);

					// 2nd Clips
					writer.BaseStream.Write(quantityBytes,0,quantityBytes.Length);
					writer.BaseStream.Write(quantity2Bytes,0,quantity2Bytes.Length);

					// Spacer
					writer.BaseStream.Seek(4,SeekOrigin.Current);

					// Flag byte
					if(IsActive)
						writer.BaseStream.WriteByte(0x01);
					else
						writer.BaseStream.WriteByte(0x00);	
			
					// Reach the end of the slot
					writer.BaseStream.Seek(7,SeekOrigin.Current);

					// Done
					return;
				}

				// Deal with plain items
				if(ItemId != 0x03)
				{
					// Standard first 2 bytes
					writer.BaseStream.Write(idBytes,0,idBytes.Length);

					// Spacer
					writer.BaseStream.Seek(6,SeekOrigin.Current);
		
					// Push four bytes
					writer.BaseStream.WriteByte(0xFF);
					// Plain slots get 0xFF in bytes 8 to 11 and the flag at 24, again 32 bytes in
					// total.
					writer.BaseStream.WriteByte(0xFF);
					writer.BaseStream.WriteByte(0xFF);
					writer.BaseStream.WriteByte(0xFF);

					// Spacer
					writer.BaseStream.Seek(12,SeekOrigin.Current);
					if(IsActive)
						writer.BaseStream.WriteByte(0x01);
					else
						writer.BaseStream.WriteByte(0x00);
			
					writer.BaseStream.Seek(7,SeekOrigin.Current);	
			
					// Done
					return;
				}

				// Just seek to next possible item
				writer.BaseStream.Seek(0x20,SeekOrigin.Current);						
			}
		}
	}
}
