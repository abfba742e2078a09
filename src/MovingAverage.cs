/*
 * Fixed-size ring buffer of Vector3 samples: Push overwrites the oldest slot, and Average returns
 * the mean of all n slots, counting zero-filled or initial slots that were never pushed.
 */
using UnityEngine;

public class MovingAverage
{
    private Vector3[] data;    // the actual values
    private int n;              // total
    private int position = 0;   // pointer

    public MovingAverage(int n)
    {
        this.n = n;
        data = new Vector3[n];
        for (int i = 0; i < n; i++)
        {
            data[i] = Vector3.zero;
        }
    }

    public MovingAverage(Vector3[] data)
    {
        // The given array is used as the buffer itself, with writing starting at index 0.
        this.data = data;
        n = data.Length;
    }

    public void Push(Vector3 datum)
    {
        data[position] = datum;
        position = (position + 1) % n;
    }

    // Averages the samples currently stored.
    public Vector3 Average()
    {
        Vector3 sum = Vector3.zero;
        int temp = position;
        for (int i = 0; i < n; i++)
        {
            float scale = 1.0f / n;
            sum += data[temp] * scale;
            temp = (temp + 1) % n;
        }
        return sum;
    }
}
