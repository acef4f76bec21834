using System.Collections.Generic;

/// <summary>
/// 线程安全的queue，每次只允许一个线程进行操作。
/// </summary>
/// <remarks>
/// 这个类的实现中，大量调用Count属性。对于Queue来说，这个属性是个直接var，
/// 对于list等链表来说，这个属性可能会每次遍历一次全表(foreach使用的IEnumerator不是
/// 严格线程安全的)。
/// 所以，如果Count不够快，性能可能会很差。
/// </remarks>
public class ConCurrentQueue<T>
{
    #region 构造

    /// <summary>
    /// Each method holds the lock only for its own call; a Peek followed by a Dequeue from another
    /// thread is not atomic.
    /// </summary>
    public ConCurrentQueue()
    {
        queue = new Queue<T>();
        lockVal = new byte[0];
    }

    #endregion 构造

    #region 方法

    public void Clear()
    {
        lock (lockVal)
        {
            queue.Clear();
        }
    }

    /// <summary>
    /// Returns default(T) when empty. For reference types this cannot be told apart from an
    /// enqueued null, and for value types from a stored zero.
    /// </summary>
    public T Dequeue()
    {
        lock (lockVal)
        {
            if (queue.Count > 0)
            {
                return queue.Dequeue();
            }
    		return default(T);
        }
    }

    public void Enqueue(T item)
    {
        lock (lockVal)
        {
            queue.Enqueue(item);
        }
    }

    public T Peek()
    {
        lock (lockVal)
        {
            if (queue.Count > 0)
            {
                return queue.Peek();
            }
    		return default(T);
        }
    }

    #endregion 方法

    #region 字段

    /// <summary>
    /// Used only as the lock target, and never exposed outside the class.
    /// </summary>
    private byte[] lockVal;
    private Queue<T> queue;

    #endregion 字段
}
