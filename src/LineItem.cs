/*
 * One pattern line: LANES_COUNT cells, indexed by lane.
 */
using System;

[Serializable]
public class LineItem
{
	public  ItemInfo[] items = new ItemInfo[ItemPattern.LANES_COUNT];

	public ItemInfo this[int index]
	{
		get { return items[index]; }
		set { items[index] = value; }
	}
}
