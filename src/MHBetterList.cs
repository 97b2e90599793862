/// <summary>
/// 可增长的列表，size 为当前元素个数。
/// </summary>
public class MHBetterList<T>
{
    /// <summary>
    /// Backing array, null until the first Add. Its length can exceed size, and only indices below
    /// size hold items.
    /// </summary>
    private T[] mBuffer;

    public int size = 0;

    public T this[int i]
    {
        get { return mBuffer[i]; }
        set { mBuffer[i] = value; }
    }

    public void Add(T _item)
    {
        if (mBuffer == null || size == mBuffer.Length)
        {
            // Capacity starts at 8 and doubles: the ninth Add copies 8 items into a 16-slot array.
            T[] _newBuffer = new T[mBuffer == null ? 8 : mBuffer.Length * 2];
            if (mBuffer != null)
            {
                System.Array.Copy(mBuffer, _newBuffer, size);
            }
            mBuffer = _newBuffer;
        }
        mBuffer[size++] = _item;
    }

    public void Clear()
    {
        if (mBuffer != null)
        {
            // Clearing the used slots drops their references, while the array keeps its capacity
            // for reuse.
            System.Array.Clear(mBuffer, 0, size);
        }
        size = 0;
    }
}
