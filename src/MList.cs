/*
 * ArrayList whose indexer returns each element cast to SaveItem.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace HMSaveEditor
{
	public class MList:ArrayList
	{
		public SaveItem this[int Index]
		{
			get{return (SaveItem)base[Index];}
		}	
	}
}
