/*
 * Holds a level pattern as a fixed grid of ITEMS_COUNT lines by LANES_COUNT lanes of ItemInfo
 * cells, each with a Type and a Height. The constructor fills every cell, so pattern[i][z] can be
 * read as soon as the pattern exists.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemInfo
{
	public int Type;
	public float Height;
}

[Serializable]
public class ItemPattern
{
	public const int ITEMS_COUNT = 32;
	public const int LANES_COUNT = 5;

	public const int MIN_DIFFICULTY = 0;
	public const int MAX_DIFFICULTY = 1000;

    public int difficulty;

	[HideInInspector]
	public string id;

	public string name;

	public LineItem[] _lines;

	public bool canBeMirrored = true;

    public ItemPattern()
	{
		if (string.IsNullOrEmpty(name))
			name = "pattern";
		
		_lines = new LineItem[ITEMS_COUNT];
		for(int i = 0; i < ITEMS_COUNT; i++)
		{
			LineItem line = new LineItem();
			for (int z = 0; z < LANES_COUNT; z++)
				line.items[z] = new ItemInfo();
			_lines[i] = line;
		}
	}
	
	public ItemPattern items {
		get { return this; }
	}
	
	public LineItem this[int index]
	{
		get { return Lines[index]; }
		set { Lines[index] = value; }
	}
	

	public LineItem[] Lines {
		get { return _lines; }
	}
	
	/// <summary>
	/// Builds a fresh grid and copies id, name, difficulty and each cell's Type and Height into it,
	/// so the copy shares no LineItem or ItemInfo objects with this pattern.
	/// </summary>
	public ItemPattern Clone()
	{
		var pattern = new ItemPattern();
		pattern.id = id;
		pattern.name = name;
		pattern.difficulty = difficulty;
		for(int i = 0; i < ITEMS_COUNT; i++)
			for (int z = 0; z < LANES_COUNT; z++)
		{
			pattern[i][z].Type = this[i][z].Type;
			pattern[i][z].Height = this[i][z].Height;
		}
		return pattern;
	}

}
