using System;

namespace HMSaveEditor
{
	/// <summary>
	/// Lists the items of a save, or gives a player a weapon from the menu and writes a new save.
	/// </summary>
	public class Program
	{
		// Usage: Example SAVE
		//        Example SAVE OUT PLAYER INDEX QUANTITY
		public static int Main(string[] args)
		{
			if(args.Length != 1 && args.Length != 5)
			{
				Console.WriteLine("Usage: Example SAVE [OUT PLAYER INDEX QUANTITY]");
				return 2;
			}
			try
			{
				// Read and check the save
				SaveFile save = new SaveFile();
				save.Load(args[0]);
				if(args.Length == 1)
				{
					Print(save.Items);
					return 0;
				}

				// Build the weapon choice menu and take the weapon at INDEX
				ItemCatalog menu = new ItemCatalog();
				menu.LoadEditorWeapons();
				int index = int.Parse(args[3]);
				SaveItem item = new SaveItem();
				item.ItemName = menu.GetNameAt(index);
				item.ItemId = menu.EntryList[index].Index;
				item.Page = int.Parse(args[2]);
				item.IsPresent = true;
				item.IsActive = true;
				item.IsExtended = true;
				item.Quantity = ushort.Parse(args[4]);
				save.Items.Add(item);

				// Write and sign OUT, then read it back
				save.Save(save.Items, save.Payload, args[1]);
				SaveFile written = new SaveFile();
				written.Load(args[1]);
				Print(written.Items);
				return 0;
			}
			catch(Exception e)
			{
				Console.WriteLine(e.Message);
				return 1;
			}
		}

		// One line per item: player, code, name, quantities, present and active
		private static void Print(MList items)
		{
			foreach(SaveItem m in items)
			{
				Console.WriteLine("player {0}  code {1,3}  {2,-20} quantity {3,5} {4,5}  {5} {6}",
					m.Page, m.ItemId, m.ItemName, m.Quantity, m.SecondaryQuantity,
					m.IsPresent ? "present" : "absent", m.IsActive ? "active" : "inactive");
			}
		}
	}
}
