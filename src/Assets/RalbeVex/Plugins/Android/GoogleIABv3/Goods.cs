/*
 * Holds one goods entry: its id, IAP flag, and source and destination items with counts.
 */
using UnityEngine;

namespace RalbeVex.Public
{
	public static partial class AY_ItemMgr
	{
		private class Goods
		{
			public string goodsId;
			public int isIAP;
			public string sourceItem;
			public string destItem;
			public int sourceCount;
			public int destCount;
		}
	}
}
