/*
 * Fixed-size ring buffer of Frames. OnePastLastBufferIndex is the next slot to write,
 * LastBufferIndex holds the newest frame, and StartBufferIndex the oldest. When writing wraps onto
 * the start slot, the start moves forward, so the oldest frame is overwritten. ShifftBufferIndex
 * does the wrapping or clamped moves the other methods rely on. GetBufferIndexByFrameIndex maps
 * frame numbers to slots. Save writes the newest frames from oldest to newest, and Load rebuilds
 * them into a buffer exactly as large as the count it reads.
 */
using System.IO;


public class FrameCollection
{
    public Frame[] Frames;
    public int StartBufferIndex;
    public int LastBufferIndex;
    public int OnePastLastBufferIndex;

    public int PreviouseEvent = -1;


    public FrameCollection(int bufferSize)
    {
        Frames = new Frame[bufferSize];
    }

    /// <summary>
    /// A new collection reports empty, because both indexes start at 0.
    /// </summary>
    public bool Empty() { return OnePastLastBufferIndex == LastBufferIndex; }

    public void AddFrame(Frame frame)
    {
        Frames[OnePastLastBufferIndex] = frame;

        // When the write slot reaches the oldest frame of a non-empty buffer, that frame is being
        // overwritten, so the start advances. Example with 3 slots: after writes to slots 0, 1 and
        // 2, the next write goes to slot 0 and Start moves to 1.
        if (StartBufferIndex == OnePastLastBufferIndex && !Empty())
            StartBufferIndex = ShifftBufferIndex(StartBufferIndex, 1, true);

        LastBufferIndex = OnePastLastBufferIndex;
        // unbound is needed here because the index passed now equals LastBufferIndex, and the
        // bounded form leaves such an index unchanged.
        OnePastLastBufferIndex = ShifftBufferIndex(OnePastLastBufferIndex, 1, true);
    }

    public int LatestFrameIndex()
    {
        // Returns 0 when empty, which Record turns into frame 1 for the first frame.
        if (Empty()) return 0;
        else return Frames[LastBufferIndex].FrameIndex;
    }

    public int FirstFrameIndex()
    {
        if (Empty()) return 0;
        else return Frames[StartBufferIndex].FrameIndex;
    }

    /// <summary>
    /// Shiftss the index forwards with a positive shifftAmount and backwards when negative
    /// if unbound is true then this will loop if the new value is out of bounds otherwise the new index will be truncated by the ends of the filled frames
    /// returns the new bufferIndex
    /// </summary>
    public int ShifftBufferIndex(int index, int shifftAmount, bool unbound = false)
    {
        // The bounded moves compare raw slot numbers and clamp at LastBufferIndex going forward or
        // StartBufferIndex going backward. Example with 5 slots and Last at 3: index 1 shifted by
        // 5 stops at 3, and index 3 shifted forward stays at 3.
        if (shifftAmount > 0)
        {
            if (LastBufferIndex > index)
            {
                index += shifftAmount;
                if (index > LastBufferIndex) index = LastBufferIndex;
            }
            else if (LastBufferIndex < index || unbound)
            {
                index += shifftAmount;
                if (index >= Frames.Length) index -= Frames.Length;
            }
        }
        else
        {
            if (StartBufferIndex < index)
            {
                index += shifftAmount;
                if (index < StartBufferIndex) index = StartBufferIndex;
            }
            else if (StartBufferIndex > index || unbound)
            {
                index += shifftAmount;
                if (index < 0) index += Frames.Length;
            }
        }

        return index;
    }

    public int GetBufferIndexByFrameIndex(int frameIndex)
    {
        if (Empty()) return -1;

        // Frame numbers before the oldest or after the newest clamp to those slots; -1 comes back
        // only when the buffer is empty.
        if (Frames[StartBufferIndex].FrameIndex > frameIndex)
            return StartBufferIndex;
        if (Frames[LastBufferIndex].FrameIndex < frameIndex)
            return LastBufferIndex;

        // Example: frame 12, with the oldest frame 10 at slot 4 of an 8-slot buffer, maps to
        // (4+2)%8 = 6.
        int index = frameIndex - Frames[StartBufferIndex].FrameIndex;
        return (StartBufferIndex + index) % Frames.Length;
    }

    public void Save(BinaryWriter writer, int maxFrameCount = 0)
    {
        // A start of 0 is taken to mean the buffer has not wrapped and holds LastBufferIndex+1
        // frames; otherwise every slot counts as filled.
        int count = StartBufferIndex == 0 ? LastBufferIndex + 1 : Frames.Length;
        if (maxFrameCount != 0 && count > maxFrameCount)
            count = maxFrameCount;

        writer.Write(count);

        // Steps back count-1 slots from the newest frame, clamped at the start. The loop then
        // writes forward and ends once the bounded shift can no longer move past LastBufferIndex.
        int bufferIndex = ShifftBufferIndex(LastBufferIndex, -(count - 1));
        int nextIndex = bufferIndex;
        do
        {
            bufferIndex = nextIndex;

            Frames[bufferIndex].Save(writer);

            nextIndex = ShifftBufferIndex(bufferIndex, 1);
        } while (nextIndex != bufferIndex);
    }

    public static FrameCollection Load(BinaryReader reader)
    {
        int count = reader.ReadInt32();
        // The buffer gets exactly count slots and is filled from slot 0, so StartBufferIndex stays
        // 0 and LastBufferIndex becomes count-1.
        FrameCollection frames = new FrameCollection(count);

        for (int i = 0; i < count; ++i)
        {
            Frame frame = new Frame();
            frame.Load(reader);

            frames.Frames[i] = frame;
        }

        frames.LastBufferIndex = count - 1;

        return frames;
    }
}
