/*
 * Builds a 19-line by 5-lane transition grid whose default heights rise and then fall along its
 * length.
 */
using System;

[Serializable]
public class TransitionPattern
{
	public const int ITEMS_COUNT = 19;
	public const int LANES_COUNT = 5;


	public string name;

	public LineItem[] _lines;

	private float[] defaultHeight = new float[] {0f, 0.2f, 0.75f, 1.35f, 1.85f, 2.35f, 2.5f, 2.5f, 2.5f, 2.5f, 2.5f, 
		2.5f, 2.35f, 2.1f, 1.9f, 1.75f, 1.4f, 0.85f, 0.3f}; //reverse


	public TransitionPattern()
	{
		if (string.IsNullOrEmpty(name))
			name = "t_pattern";
		
		_lines = new LineItem[ITEMS_COUNT];
		for(int i = 0; i < ITEMS_COUNT; i++)
		{
			LineItem line = new LineItem();
			for (int z = 0; z < LANES_COUNT; z++)
				line.items[z] = new ItemInfo(){Height = defaultHeight[ITEMS_COUNT-i-1]};
			_lines[i] = line;
		}
	}
	
	public TransitionPattern items {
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
}
