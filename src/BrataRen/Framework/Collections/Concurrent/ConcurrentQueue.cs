/*
 * Wraps a generic Queue so that every operation, including Count, takes the same private lock,
 * which lets one thread enqueue while another dequeues. Each call locks separately, so reading
 * Count and then calling Dequeue are not a single atomic step. InitFromArray builds a queue from
 * any sequence and treats null as empty.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Collections.Concurrent
{
	/// <summary>
	/// Basic cncQueue class for thread synchronisation.
	/// </summary>
	public class ConcurrentQueue<T>
	{
		// the underlying queue
		private System.Collections.Generic.Queue<T> queue; 
		/// <summary>
		/// The single lock guarding the inner queue; every member holds it for its whole operation.
		/// </summary>
		readonly object syncLock = new object();
		public ConcurrentQueue()
		{
			this.queue = new System.Collections.Generic.Queue<T>();
		}

		/// <summary>
		/// Clears the queue
		/// </summary>
		public void Clear()
		{
			lock (syncLock)
			{
				this.queue.Clear();	
			}
		}

		/// <summary>
		/// Gets a copy of the items in the queue as a plain regular old array.  In a case where the queue
		/// has no elements this method will return a new array of size zero.
		/// This method is threadsafe, and synchronizes internally.
		/// </summary>
		public T[] CopyToArray()
		{
			lock (syncLock)
			{
				// An empty queue yields a fresh zero-length array rather than null, so callers can
				// iterate the result without checking.
				if (this.queue.Count == 0)
				{
					return new T[0];
				}
				else
				{
					// The array is sized and filled under the same lock, so the count cannot
					// change between allocation and copy; three queued items give a length-3 array
					// in dequeue order.
					T[] items = new T[this.queue.Count];
					this.queue.CopyTo(items, 0);
					return items;
				}	
			}
		}

		/// <summary>
		/// Number of items in the queue
		/// </summary>
		public int Count
		{
			get
			{
				lock (syncLock)
				{
					return this.queue.Count;	
				}
			}
		}

		/// <summary>
		/// Retrieves the next in line to be dequeued.  Does not remove the item from the queue.
		/// </summary>
		public T Peek()
		{
			lock (syncLock)
			{
				// Throws InvalidOperationException when the queue is empty, as the underlying
				// Queue does.
				return this.queue.Peek();	
			}
		}

		/// <summary>
		/// Enqueues object to the back of the queue.
		/// </summary>
		public void Enqueue(T obj)
		{	
			lock (syncLock)
			{
				this.queue.Enqueue(obj);	
			}
		}

		/// <summary>
		/// Dequeues the object at the front of the queue.  Throws InvalidOperationException if queue is empty.
		/// </summary>
		public T Dequeue()
		{
			lock (syncLock)
			{
				return this.queue.Dequeue();	
			}
		}

		/// <summary>
		/// Static initialization function.
		/// </summary>
		public static ConcurrentQueue<T> InitFromArray(IEnumerable<T> initValues)
		{
			ConcurrentQueue<T> queue = new ConcurrentQueue<T>();
			// A null sequence yields an empty queue instead of throwing.
			if (initValues == null)
			{
				return queue;
			}
			// Each value goes through Enqueue, so the first value in the sequence is the first one
			// dequeued.
			foreach (T val in initValues)
			{
				queue.Enqueue(val);
			}
			return queue;
		}
	}
}
