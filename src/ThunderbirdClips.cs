/*
 * Fills a fixed table of seven named clips with ids 0 to 6. Their third and fourth numbers follow
 * on without gaps (0–392, 393–512, and so on up to 1633). The Data override returns this table in
 * place of the base null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;


public class ThunderbirdClips : SegmentData
{
    public Dictionary<string, CreatureClipData> data;

    public ThunderbirdClips()
    {
        var d = new Dictionary<string, CreatureClipData>();
        d.Add("beckon", new CreatureClipData("beckon", 0, 0, 392));
        d.Add("idle1", new CreatureClipData("idle1", 1, 393, 512));
        d.Add("idle2", new CreatureClipData("idle2", 2, 513, 632));
        d.Add("idle3", new CreatureClipData("idle3", 3, 633, 753));
        d.Add("idle4", new CreatureClipData("idle4", 4, 754, 953));
        d.Add("feed", new CreatureClipData("feed", 5, 954, 1286));
        d.Add("plummage", new CreatureClipData("plummage", 6, 1287, 1633));
        data = d;
    }

    public override Dictionary<string, CreatureClipData> Data { get { return data; } }
}
