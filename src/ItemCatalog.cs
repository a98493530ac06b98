/*
 * Builds and queries a catalog of named item entries, each with a numeric id. AddEntry puts every
 * new entry into both an ordered list and an id-keyed dictionary. LoadWeapons and
 * LoadEditorWeapons each replace both collections with a fixed set of entries. GetItemName looks
 * up by id and falls back to "UNKNOWN_WEAPON". GetNameAt reads by position. SaveItem.ReadFrom
 * builds a catalog with LoadWeapons for each slot it reads and names the slot through GetItemName.
 */
using System;
using System.Collections;
using System.IO;

namespace HMSaveEditor
{
	/// <summary>
	/// List and dictionary of known items.
	/// </summary>
	public class ItemCatalog:ArrayList
	{
		// Actual member variable
		private ItemCatalog parent;

		/// <summary>
		/// Set by AddEntry, so after a load method it holds the last entry added.
		/// </summary>
		private NamedEntry currentEntry;
		/// <summary>
		/// AddEntry fills this and Entries together, so the two stay in step as long as entries are
		/// only added through AddEntry.
		/// </summary>
		public NamedEntryDictionary EntriesById;
		/// <summary>
		/// Keeps insertion order, which is the order GetNameAt indexes.
		/// </summary>
		public NamedEntryList Entries;

		public  ItemCatalog Parent
        {
            get { return parent; }
            set { parent = value; }
        }

		public  NamedEntry CurrentEntry
        {
			get { return currentEntry; }
			set { currentEntry = value; }
        }

		/// <summary>
		/// Wraps the same field as EntriesById, so setting either one replaces what the other
		/// returns.
		/// </summary>
		public  NamedEntryDictionary EntryDictionary
        {
			get { return EntriesById; }
			set { EntriesById = value; }
        }

		public  NamedEntryList EntryList
        {
            get { return Entries; }
            set { Entries = value; }
        }

		// Local function to create this items information
		public void AddEntry(ushort id, string name)
		{
			// Create item object
			currentEntry = new NamedEntry(id,name);

			// Add to this items list
			Entries.Add(currentEntry);

			// Add to items dictionary
			EntriesById.Add(id,currentEntry);
		}

		// Function to create the items list and dictionary
		public void LoadWeapons()
		{
			// Fresh collections keep a second call from adding every entry twice.
			Entries = new NamedEntryList();
			EntriesById = new NamedEntryDictionary();
		
			// Listing id 0 lets an empty slot read as "No Weapon" instead of "UNKNOWN_WEAPON".
			AddEntry(0,"No Weapon");
			// List positions follow call order, not id: GetNameAt(1) is "Silver Baller" (id 2),
			// and GetNameAt(6) is "W2000 Sniper" (id 4).
			AddEntry(2,"Silver Baller");
			// SaveItem.ReadFrom forces id 3 to the extended slot structure.
			AddEntry(3,"Dual Silver Ballers");
			AddEntry(7,"SP12 Shotgun");
			AddEntry(5,"SMG Tactical");
			AddEntry(6,"M4");
			AddEntry(4,"W2000 Sniper");
			// 265 is 0x109, which SaveItem.ReadFrom treats as present only when its quantity is 1.
			AddEntry(265,"Painkillers");
			AddEntry(266,"Binoculars");
			AddEntry(1,"Lockpick");
			AddEntry(174,"Vest");
			AddEntry(9,"Detonator");
			// 267 is 0x10b, which ReadFrom treats as present only when its quantity is 0x20.
			AddEntry(267,"Adrenaline");
			AddEntry(8,"Mine");
			// 61 is 0x3D, which ReadFrom treats as present only when its quantity is 0x200.
			AddEntry(61,"Foil Padded Case");
			AddEntry(38,"Fibre Wire");
			AddEntry(51,"Sedative Syringe");
			AddEntry(54,"Poison Syringe");
			AddEntry(300,"Coin");
			AddEntry(10,"Bullseye .22");
			AddEntry(11,"Desert Eagle");
			AddEntry(12,"SLP .40 Pistol");
			AddEntry(13,"SLP .40 .S");
			AddEntry(14,"Real WWI Gun");
			AddEntry(15,"Prop WWI Gun");
			AddEntry(16,"Nailer");
			AddEntry(17,"Six Shooter");
			AddEntry(18,"Snub Nosed");
			AddEntry(19,"Bull .480");
			AddEntry(20,"Custom 1911");
			AddEntry(22,"Air Rifle");
			AddEntry(23,"Mark III");
			AddEntry(24,"FN-2000");
			AddEntry(25,"M14");
			AddEntry(26,"Shotgun");
			AddEntry(27,"SG552");
			AddEntry(29,"Elephant Rifle");
			AddEntry(30,"Dragunov");
			AddEntry(31,"Kazo TRG");
			AddEntry(32,"SAF SMG");
			AddEntry(33,"MP5");
			AddEntry(34,"MP7");
			AddEntry(35,"MP9");
			AddEntry(36,"TMP");
			AddEntry(37,"Baseball Bat");
			AddEntry(39,"Fire Extinguisher");
			AddEntry(40,"Bowie Knife");
			AddEntry(42,"Kitchen Knife");
			AddEntry(43,"Throwing Knife");
			AddEntry(44,"Nail File");
			AddEntry(47,"Stun Gun");
			AddEntry(48,"Cane Sword");
			AddEntry(55,"Hedge Cutter");
			AddEntry(188,"Stilleto");
			AddEntry(200,"Meat Cleaver");
			AddEntry(201,"Hammer");
			AddEntry(202,"Shovel");
			AddEntry(235,"Screwdriver");
			AddEntry(296,"Replica Mark III");
		}

		// Function to create the weapon choice menu list
		public void LoadEditorWeapons()
		{
			// Replaces whatever a previous load put in, so a catalog holds one set at a time.
			Entries = new NamedEntryList();
			EntriesById = new NamedEntryDictionary();
		
			// Id 999 exists only in this set, so after LoadWeapons GetItemName(999) returns
			// "UNKNOWN_WEAPON". It fills index 0, so weapons start at index 1: GetNameAt(2) is
			// "SP12 Shotgun".
			AddEntry(999,"Choose Weapon");
			AddEntry(2,"Silver Baller");
			AddEntry(7,"SP12 Shotgun");
			AddEntry(5,"SMG Tactical");
			AddEntry(6,"M4");
			AddEntry(4,"W2000 Sniper");
			AddEntry(10,"Bullseye .22");
			AddEntry(11,"Desert Eagle");
			AddEntry(12,"SLP .40 Pistol");
			AddEntry(13,"SLP .40 .S");
			AddEntry(14,"Real WWI Gun");
			AddEntry(15,"Prop WWI Gun");
			AddEntry(16,"Nailer");
			AddEntry(17,"Six Shooter");
			AddEntry(18,"Snub Nosed");
			AddEntry(19,"Bull .480");
			AddEntry(20,"Custom 1911");
			AddEntry(22,"Air Rifle");
			AddEntry(23,"Mark III");
			AddEntry(24,"FN-2000");
			AddEntry(25,"M14");
			AddEntry(26,"Shotgun");
			AddEntry(27,"SG552");
			AddEntry(29,"Elephant Rifle");
			AddEntry(30,"Dragunov");
			AddEntry(31,"Kazo TRG");
			AddEntry(32,"SAF SMG");
			AddEntry(33,"MP5");
			AddEntry(34,"MP7");
			AddEntry(35,"MP9");
			AddEntry(36,"TMP");
			AddEntry(37,"Baseball Bat");
			AddEntry(39,"Fire Extinguisher");
			AddEntry(40,"Bowie Knife");
			AddEntry(42,"Kitchen Knife");
			AddEntry(43,"Throwing Knife");
			AddEntry(44,"Nail File");
			AddEntry(47,"Stun Gun");
			AddEntry(48,"Cane Sword");
			AddEntry(55,"Hedge Cutter");
			AddEntry(188,"Stilleto");
			AddEntry(200,"Meat Cleaver");
			AddEntry(201,"Hammer");
			AddEntry(202,"Shovel");
			AddEntry(235,"Screwdriver");
			AddEntry(296,"Replica Mark III");
		}

		// Constructor
		public ItemCatalog()
		{
			// Gives AddEntry and the lookups collections to work on before any load method runs.
			Entries = new NamedEntryList();
			EntriesById = new NamedEntryDictionary();
		}

		// Get item name
		// id = This items code
		public string GetItemName(ushort id)
		{
			// Both branches below assign s, so the null start value is never returned.
			string s = null;

			// If item is listed...
			if(EntriesById.Contains(id))
			{
				// The name
				s = EntriesById[id].Name;
			}
			else
			{
				// Unknown item
				s = "UNKNOWN_WEAPON";
			}

			// Done
			return(s);
		}

		// Get item by index
		public string GetNameAt(int Index)
		{
			// Make sure our index is valid
			if(Index < Entries.Count)
				return(Entries[Index].Name);
			else
				throw(new Exception(String.Format("Invalid m g: {0}",Index)));
		}
	}
}
