using UnityEngine;
using UnityEngine.Events;

public class ErumpentPlayer : MonoBehaviour
{
	private void Start()
	{
	}

	/// <summary>
	/// Only a frame that equals a clip's start fires the event. If a clip's first frame is skipped,
	/// its sequence is never reported.
	/// </summary>
	private void updateSequenceNumber(int frame)
	{
		foreach (string key in this.video.creatureData.Data.Keys)
		{
			// This compares the frame with the previous frame. Frame going lower than lastFrame,
			// such as a loop back to 0, lets the same start fire again.
			if (this.video.creatureData.Data[key].start == frame && (this.lastFrame != frame || frame < this.lastFrame))
			{
				this.currentSequenceNumber = this.video.creatureData.Data[key].id;
				this.OnSequenceChange.Invoke(this.currentSequenceNumber);
				break;
			}
		}
		this.lastFrame = frame;
	}

	private void Update()
	{
		int frameNumber = this.video.GetFrameNumber();
		this.updateSequenceNumber(frameNumber);
	}

	public FxPlayer video;

	public int currentSequenceNumber;

	public SequenceChangeEvent OnSequenceChange = new SequenceChangeEvent();

	private int lastFrame = -1;

	public class SequenceChangeEvent :  UnityEvent<int>
	{
	}
}
