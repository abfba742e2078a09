/*
 * Supplies seven named clip frame ranges, ids 0 to 6, through the overridden SegmentData Data
 * property. FxPlayer.Awake registers each range as a native segment, and later lookups use these
 * keys.
 */
using System.Collections.Generic;

public class GraphornClips : SegmentData
{
	public override Dictionary<string, CreatureClipData> Data
	{
		get { return data; }
	}

	public Dictionary<string, CreatureClipData> data = new Dictionary<string, CreatureClipData>
		{
			{
				"idle1",
				new CreatureClipData("idle1", 0, 0, 88)
			},
			{
				"idle2",
				new CreatureClipData("idle2", 1, 89, 177)
			},
			{
				"idle3",
				new CreatureClipData("idle3", 2, 178, 266)
			},
			{
				"sneeze",
				new CreatureClipData("sneeze", 3, 267, 507)
			},
			{
				"lean",
				new CreatureClipData("lean", 4, 508, 946)
			},
			{
				"feed",
				new CreatureClipData("feed", 5, 948, 1453)
			},
			{
				"potion",
				new CreatureClipData("potion", 6, 1463, 1847)
			}
		}
	;
}
