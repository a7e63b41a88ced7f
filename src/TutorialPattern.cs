using System;
using System.Collections.Generic;

/// <summary>
/// Pattern structure extension, where you can set additional fields for level pattern.
/// E.g. spawn bonus, required input, etc.
/// Used on tutorial levels
/// </summary>
[Serializable]
public class TutorialPattern :ItemPattern
{
	/// <summary>
	/// Each bonus pairs by index with bonusPositions, and each required input with
	/// requiredInputPositions; the lists must stay the same length.
	/// </summary>
	public List<Item.TypeItem> bonuses;
	public List<float> bonusPositions;

	public List<Controller.DirectionInput> requiredInputs;
	public List<float> requiredInputPositions;

	public int positionInLevel;
	public int missionIndex;
}
