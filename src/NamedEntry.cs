/*
 * Pairs a ushort index with a name, then keeps such pairs in a typed list that can point to a
 * further list, and in a dictionary keyed by ushort.
 */
using System;
using System.Collections;

namespace HMSaveEditor
{
	public class NamedEntry
	{
		private ushort index;
		private string name;
		
		public NamedEntry(ushort index, string name)
		{
			this.index=index;
			this.name=name;
		}
		public string Name{
			get{return name;}
			set{name=value;}
		}
		public ushort Index
		{
			get{return index;}
			set{index=value;}
		}
	}
	public class NamedEntryList:CollectionBase
	{
		/// <summary>
		/// Next reads and writes this same field.
		/// </summary>
		public NamedEntryList NextBlock;
		public NamedEntryList Next
		{
			get{return NextBlock;}
			set{NextBlock=value;}
		}
		public NamedEntry this[int index]
		{
			get {return (NamedEntry) List[index];}
			set {List[index] = value;}
		}
		public void Add(NamedEntry entry)
		{
			List.Add(entry);
		}
	}
	public class NamedEntryDictionary:DictionaryBase
	{
		public NamedEntry this[ushort key]
		{
			// A missing key gives null rather than an exception.
			get{return (NamedEntry) Dictionary[key];}
			set{Dictionary[key] = value;}
		}
		public void Add(ushort key, NamedEntry entry)
		{
			// A duplicate key throws here, while the indexer setter replaces the entry.
			Dictionary.Add(key, entry);
		}
		public bool Contains(ushort key)
		{
			return Dictionary.Contains(key);
		}
		public ICollection Keys
		{
			get{return Dictionary.Keys;}
		}
	}
}
