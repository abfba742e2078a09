/*
 * Holds named frame ranges of a creature video and a table of ten of them, served through the
 * overridden SegmentData Data property. FxPlayer looks clips up by these keys, and ErumpentPlayer
 * matches video frames against their start values.
 */
using System.Collections.Generic;

public class CreatureClipData
{
	public CreatureClipData(string _clipName, int _id, int _start, int _end)
	{
		this.clipName = _clipName;
		this.id = _id;
		this.start = _start;
		this.end = _end;
		// -1 marks a range not yet registered; FxPlayer.Awake overwrites it with the handle
		// returned by CreateSegment.
		this.devicePointer = -1;
	}

	public string clipName;

	public int start;

	public int end;

	public int id;

	public int devicePointer;
}

public class ErumpentClips : SegmentData
{
	public override Dictionary<string, CreatureClipData> Data
	{
		get { return data; }
	}

	/// <summary>
	/// ErumpentPlayer reports a clip's id when the current frame equals its start, so each start
	/// value here acts as a trigger frame.
	/// </summary>
	public Dictionary<string, CreatureClipData> data = new Dictionary<string, CreatureClipData>
		{
			{
				"idle_far1",
				new CreatureClipData("idle_far1", 0, 0, 89)
			},
			{
				"idle_far2",
				new CreatureClipData("idle_far2", 1, 90, 179)
			},
			{
				"idle_far3",
				new CreatureClipData("idle_far3", 2, 180, 269)
			},
			{
				"approach",
				new CreatureClipData("approach", 3, 270, 629)
			},
			{
				"idle_close1",
				new CreatureClipData("idle_close1", 4, 630, 720)
			},
			{
				"idle_close2",
				new CreatureClipData("idle_close2", 5, 720, 810)
			},
			{
				"idle_close3",
				new CreatureClipData("idle_close3", 6, 810, 899)
			},
			{
				"wiggle",
				new CreatureClipData("wiggle", 7, 900, 1054)
			},
			{
				"beckon",
				new CreatureClipData("beckon", 8, 1055, 1424)
			},
			{
				"roll",
				new CreatureClipData("roll", 9, 1425, 1886)
			}
		}
	;
}
