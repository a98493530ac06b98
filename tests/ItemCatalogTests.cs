/*
 * Checks catalog lookups: the weapon table names known codes and falls back for unknown ones,
 * while the editor menu is indexed by position and starts with a placeholder.
 */
using System;
using Xunit;

namespace HMSaveEditor
{
	public class ItemCatalogTests
	{
		[Fact]
		public void GetItemNameNamesListedCodes()
		{
			ItemCatalog catalog = new ItemCatalog();
			catalog.LoadWeapons();

			Assert.Equal("Desert Eagle", catalog.GetItemName(11));
			Assert.Equal("UNKNOWN_WEAPON", catalog.GetItemName(999));
		}

		[Fact]
		public void WeaponMenuStartsWithThePlaceholder()
		{
			ItemCatalog catalog = new ItemCatalog();
			catalog.LoadEditorWeapons();

			Assert.Equal("Choose Weapon", catalog.GetNameAt(0));
			Assert.Equal("SP12 Shotgun", catalog.GetNameAt(2));
			Assert.Equal(7, catalog.EntryList[2].Index);
			// One past the last menu position throws a plain Exception.
			Assert.Throws<Exception>(() => catalog.GetNameAt(catalog.EntryList.Count));
		}
	}
}
