/*
 * Base for named clip tables. Subclasses override Data; this base version returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;


public class SegmentData : MonoBehaviour
{
    Dictionary<string, CreatureClipData> data;
    public virtual Dictionary<string, CreatureClipData> Data { get { return null; } }
}
