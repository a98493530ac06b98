/*
 * Builds save images in memory, signs them the way SaveFile expects, and checks how Load turns
 * player slots into items and how Save writes them back. Each test fills the zeroed buffer through
 * Slot, then writes and loads it through Write inside its own temporary folder, which Dispose
 * removes.
 */
using System;
using System.IO;
using Xunit;

namespace HMSaveEditor
{
	public class SaveFileTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		/// <summary>
		/// This zeroed image is what every slot is written into. xUnit builds a new instance for
		/// each test, so edits never carry over between tests.
		/// </summary>
		private byte[] data = new byte[0x6010];

		public SaveFileTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		// Fill slot of player (1 to 4) with code, ExtraFlags at 4, quantities at 8 and 10, flag at 24
		private void Slot(int player, int slot, ushort code, ushort quantity = 0, byte flag = 1)
		{
			// Players sit 0x1770 bytes apart and slots 32 bytes apart; player 2, slot 20 starts at
			// 0xE20 + 0x1770 + 0x280 = 0x2810.
			int o = 0xE20 + (player - 1) * 0x1770 + slot * 32;
			BitConverter.GetBytes(code).CopyTo(data, o);
			BitConverter.GetBytes((ushort)7).CopyTo(data, o + 4);
			BitConverter.GetBytes(quantity).CopyTo(data, o + 8);
			// The secondary quantity is always one more than the quantity, so the loaded value
			// shows it came from offset 10.
			BitConverter.GetBytes((ushort)(quantity + 1)).CopyTo(data, o + 10);
			data[o + 24] = flag;
		}

		// Data, then its signature, then the suffix; loaded with SaveFile.Load
		private SaveFile Write(string name, bool badSignature = false)
		{
			string path = Path.Combine(folder, name);
			// The signature is the HMAC of the data alone, not of the suffix.
			byte[] signature = new SaveSignature().Hmac.ComputeHash(data);
			if(badSignature)
				signature[0] ^= 0xFF;
			using(FileStream fs = File.Create(path))
			{
				fs.Write(data, 0, data.Length);
				fs.Write(signature, 0, signature.Length);
				fs.Write(new byte[] { 0x10, 0x60, 0x00, 0x00 }, 0, 4);
			}
			SaveFile save = new SaveFile();
			save.Load(path);
			return save;
		}

		[Fact]
		public void LoadReadsTheItemsOfEachPlayer()
		{
			Slot(1, 0, 2, 3);
			Slot(2, 20, 7);
			// A zero flag keeps the item present but makes it inactive.
			Slot(2, 21, 6, 0, 0);

			MList items = Write("a.sav").Items;

			Assert.Equal(3, items.Count);
			Assert.Equal(1, items[0].Page);
			Assert.Equal(2, items[0].ItemId);
			Assert.Equal("Silver Baller", items[0].ItemName);
			Assert.Equal(3, items[0].Quantity);
			Assert.Equal(4, items[0].SecondaryQuantity);
			Assert.Equal(7, items[0].ExtraFlags);
			Assert.True(items[0].IsActive);
			Assert.Equal(2, items[1].Page);
			Assert.Equal("SP12 Shotgun", items[1].ItemName);
			Assert.False(items[1].IsExtended);
			Assert.True(items[1].IsActive);
			Assert.True(items[2].IsPresent);
			Assert.False(items[2].IsActive);
		}

		[Fact]
		public void LoadRefusesABadSignatureOrATruncatedFile()
		{
			Slot(1, 0, 2, 3);
			Assert.Throws<Exception>(() => Write("bad.sav", true));

			SaveSignature signer = new SaveSignature();
			byte[] signature = signer.Hmac.ComputeHash(data);
			// A truncated signature fails to verify rather than throwing.
			Array.Resize(ref signature, 21);
			Assert.False(signer.VerifySignature(signature, data));

			// Signed, but too short to hold player 1's slots: the read throws and the file is released
			data = new byte[0x1000];
			Assert.Throws<EndOfStreamException>(() => Write("short.sav"));
			// Opening with no sharing succeeds only if Load closed its handle after throwing.
			File.Open(Path.Combine(folder, "short.sav"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}

		[Fact]
		public void SaveWritesTheEditedItemsAndSignsThem()
		{
			Slot(1, 0, 2, 3);
			Slot(1, 1, 6, 5);
			SaveFile save = Write("in.sav");
			save.Items[0].Quantity = 9;
			save.Items.RemoveAt(1);
			SaveItem added = new SaveItem();
			added.ItemId = 33;
			added.Page = 3;
			added.IsPresent = true;
			added.IsActive = true;
			added.IsExtended = true;
			added.Quantity = 4;
			save.Items.Add(added);

			string path = Path.Combine(folder, "out.sav");
			save.Save(save.Items, save.Payload, path);
			SaveFile again = new SaveFile();
			again.Load(path);

			Assert.Equal(2, again.Items.Count);
			Assert.Equal(1, again.Items[0].Page);
			Assert.Equal(9, again.Items[0].Quantity);
			Assert.Equal(3, again.Items[1].Page);
			// The name comes from the code on load, since the added item never set one.
			Assert.Equal("MP5", again.Items[1].ItemName);
			Assert.Equal(4, again.Items[1].Quantity);
			Assert.True(again.Items[1].IsActive);
			byte[] file = File.ReadAllBytes(path);
			// Each player's item count is a 16-bit value at 0x70 in its block, matching which
			// players still hold items.
			Assert.Equal(1, BitConverter.ToUInt16(file, 0x70));
			Assert.Equal(0, BitConverter.ToUInt16(file, 0x70 + 0x1770));
			Assert.Equal(1, BitConverter.ToUInt16(file, 0x70 + 2 * 0x1770));
			// The four-byte suffix is kept at the end of the written file.
			Assert.Equal(new byte[] { 0x10, 0x60, 0x00, 0x00 }, new ArraySegment<byte>(file, file.Length - 4, 4));
		}

		[Fact]
		public void SlotsUpTo16AndCode3AreReadExtended()
		{
			Slot(1, 16, 2, 3);
			Slot(1, 17, 2, 3);
			Slot(1, 18, 3, 3);

			MList items = Write("ext.sav").Items;

			// Slot 16 is still read as extended. Slot 17 is not and reads quantity 0, unless its
			// code is 3.
			Assert.True(items[0].IsExtended);
			Assert.Equal(3, items[0].Quantity);
			Assert.False(items[1].IsExtended);
			Assert.Equal(0, items[1].Quantity);
			Assert.True(items[2].IsExtended);
			Assert.Equal(3, items[2].Quantity);
		}

		[Theory]
		[InlineData(61, 0x200)]
		[InlineData(265, 1)]
		[InlineData(267, 0x20)]
		public void FixedQuantityItemsWithOtherQuantitiesAreNotPresent(ushort code, ushort quantity)
		{
			Slot(1, 0, code, quantity);
			Slot(1, 1, code, (ushort)(quantity + 1));

			MList items = Write("fixed.sav").Items;

			// Each of these codes is present only at its listed quantity; one more makes it absent
			// and inactive.
			Assert.True(items[0].IsPresent);
			Assert.True(items[0].IsActive);
			Assert.False(items[1].IsPresent);
			Assert.False(items[1].IsActive);
		}
	}
}
