/*
 * Persists analytics events to an encrypted file and sends them one at a time, oldest first, with
 * every buffer change passing through task queues. Public calls enqueue ADD, PERSIST and SEND
 * tasks. A background thread runs processNextTask, which applies ADD, REMOVE_HEAD and PERSIST to
 * m_buffer and turns SEND into the m_processSendEvent flag. A coroutine on the adapter polls that
 * flag each frame and starts the HTTP send. While a send is in flight, new tasks wait in
 * waitTaskQueue until the success or failure callback moves them back.
 */
using BrataRen.Framework.Collections.Concurrent;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Threading;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/**
	*	Buffer will persist event type objects to local system. It is backed by a queue ensuring First In First Out ordering for events.
	*	BufferAsync processes everything asynchronously, events are added to a queue when BufferAsync receives them.
	*	Events are then moved to a buffer and then written to a local system specified during creation.
	*	HTTP request attempts are made simultaneously as events are processed.
	*	HTTP request process runs in unity thread.
	*	Internal classes and variables are handled in different thread.
	*	Be wary if altering the code.
	*/
	internal class BufferAsync : IBuffer
	{
		#region Private static variables

		static readonly string encryptionkey = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
		static readonly byte[] encryptioniv = {0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

		#endregion

		#region Private variables
		private LogWriter logger = GGLogger.GetLogWriter(typeof(BufferAsync), false);

		private string m_filename;

		/// <summary>
		/// Unsent events in send order; index 0 is the event SendFirstInQueue sends.
		/// </summary>
		[System.NonSerialized]
		private volatile List<Event> m_buffer = new List<Event>();
		readonly object syncLock = new object(); // for m_buffer and File Io
		/// <summary>
		/// Set while an HTTP send is outstanding; it blocks a second send and routes newly created
		/// tasks to waitTaskQueue.
		/// </summary>
		private bool m_isInProgress;

		private SceneAdapter m_adapter;
		private GAConfig m_config;

		/// <summary>
		/// taskQueue feeds the worker thread, waitTaskQueue holds tasks created during a send, and
		/// priorityTaskQueue is always drained before taskQueue.
		/// </summary>
		private volatile ConcurrentQueue<BufferTask> taskQueue;
		private volatile ConcurrentQueue<BufferTask> waitTaskQueue;
		private volatile ConcurrentQueue<BufferTask> priorityTaskQueue; // if events required to be added at head of taskquee
		private Thread taskQueueThread;
		private bool m_queueRunning; // processTaskQueue internal
		private bool m_isWriteFileInProgress;
		/// <summary>
		/// Set by a SEND task and cleared by the coroutine or a callback; while it is true,
		/// processNextTask takes no tasks, so the worker pauses.
		/// </summary>
		private bool m_processSendEvent;

		#endregion
            
		#region Public functions
		public BufferAsync(string i_bufferFile, GAConfig i_config, SceneAdapter i_adapter)
		{
			logger.Info("Buffer created");

			m_filename = Application.persistentDataPath + "/" + i_bufferFile;
			m_adapter = i_adapter;
			m_config = i_config;

			// init thread related vars and start process running in background
			taskQueue = new ConcurrentQueue<BufferTask>();
			waitTaskQueue = new ConcurrentQueue<BufferTask>();
			priorityTaskQueue = new ConcurrentQueue<BufferTask>();
			// The file is loaded before the worker starts, so no task can touch m_buffer while
			// earlier events are being read back.
			LoadFromFile();
			startProcessingTaskQueue();
			// Must follow startProcessingTaskQueue: the coroutine loops only while m_queueRunning
			// is true, and that call sets it.
			startProcessingSendTasksInQueue();
		}

		public void Send(Event anEvent) // logger interface
		{
			// The three tasks are queued in this order so the worker adds the event, writes the
			// buffer including it, and then requests a send.
			enqueueAddEventToBufferTask(anEvent);
			enqueuePersistBufferTask();
			enqueueSendFirstOneInQueueTask();
		}

		public void Persist() // logger interface
		{
			enqueuePersistBufferTask();
		}

		public void KickQueue()
		{
			// Requests a send only when buffered events exist, for example events loaded from the
			// file at startup.
			if (m_buffer.Count > 0)
				enqueueSendFirstOneInQueueTask();
		}
		#endregion

		#region Private functions (affect buffer)
		private void SendFirstInQueue()
		{
			// Runs on the Unity thread from the coroutine. If a send is already outstanding or the
			// buffer is empty, the request is dropped and the flag is cleared so the worker
			// resumes.
			lock (syncLock)
			{
				if (!m_isInProgress && m_buffer.Count > 0)
				{
					m_isInProgress = true;
					// Only the head event is sent; its removal waits for OnSuccess, so after a
					// failed send it stays at index 0 for the next attempt.
					HTTPAdapter.SendEvent(m_adapter, m_config, m_buffer[0], OnSuccess, OnFailure);
				} else
				{
					m_processSendEvent = false;
				}
			}
		}

		private void OnSuccess()
		{
			m_isInProgress = false;
			m_processSendEvent = false;
			// These go to the priority queue so the sent event is removed and the file rewritten
			// before any parked task runs. With one event buffered, Count below is still 1, so a
			// SEND is queued; once REMOVE_HEAD has run, SendFirstInQueue finds the buffer empty
			// and just clears the flag.
			priorityTaskQueue.Enqueue(new BufferTask(BufferTaskType.REMOVE_HEAD, null));
			priorityTaskQueue.Enqueue(new BufferTask(BufferTaskType.PERSIST, null));
			moveWaitTaskQueueToTaskQueue();
			if (m_buffer.Count > 0)
				enqueueSendFirstOneInQueueTask();
		}

		private void OnFailure()
		{
			// Nothing is removed on failure; parked tasks are released, and the event is retried
			// only when a later SEND arrives from Send or KickQueue.
			m_isInProgress = false;
			m_processSendEvent = false;
			moveWaitTaskQueueToTaskQueue();
		}

		private void LoadFromFile()
		{
			// LocalFileReader creates a missing file empty, so a first run loads nothing. A read
			// or parse error is logged, and events read before the error stay in the buffer.
			lock (syncLock)
			{
				try
				{
					EncryptedLocalReader reader = new EncryptedLocalReader(m_filename, encryptionkey, encryptioniv);
					var line = reader.ReadLine();
					while (line != null)
					{
						// Each line holds one JSON-serialised Event, matching what WriteToFile
						// writes.
						Event anEvent = JsonConvert.DeserializeObject<Event>(line);
						m_buffer.Add(anEvent);
						line = reader.ReadLine();
					}
					reader.Close();
				} catch (Exception e)
				{
					logger.Critical("Failed to load from buffer: " + e);
				}
			}
		}

		private void WriteToFile()
		{
			lock (syncLock)
			{
				// This flag lets DestroyBuffer wait for a write running on the worker thread.
				m_isWriteFileInProgress = true;
				// The writer truncates the file, so each call rewrites the whole buffer; three
				// buffered events give a three-line file.
				EncryptedLocalWriter writer = new EncryptedLocalWriter(m_filename, encryptionkey, encryptioniv);
				for (int i = 0; i < m_buffer.Count; i++)
				{
					writer.WriteLine(JsonConvert.SerializeObject(m_buffer[i]));
				}
				writer.Close();
				m_isWriteFileInProgress = false;
			}
		}
		#endregion

		#region SceneAdapter functions
		public void DestroyBuffer()
		{
			// Shutdown stops the worker, releases parked tasks, and applies the remaining tasks on
			// the calling thread with per-task writes skipped. It then writes the buffer once.
			m_isInProgress = false;
			stopProcessingTaskQueue();
			moveWaitTaskQueueToTaskQueue();
			while (taskQueue.Count > 0)
			{
				// The flag is cleared on every pass so a queued SEND cannot stall the drain; SEND
				// tasks here are consumed without sending.
				m_processSendEvent = false;
				processNextTask(true);
			}

			int ticks = 0;
			while (true)
			{
				// Spins until no write is in progress, then performs the single final write; ticks
				// counts the spins for the log.
				if (!m_isWriteFileInProgress)
				{
					WriteToFile();
					logger.Info("BufferTaskQueue destroyed after ticks: " + ticks);
					break;
				} else
				{
					ticks++;
				}
			}
		}
		#endregion

		#region Thread related functions
		private void enqueuePersistBufferTask()
		{
			// All enqueue helpers follow this rule: while a send is outstanding, the task is
			// parked in waitTaskQueue until OnSuccess or OnFailure moves it back.
			if (!m_isInProgress)
				taskQueue.Enqueue(new BufferTask(BufferTaskType.PERSIST, null));
			else
				waitTaskQueue.Enqueue(new BufferTask(BufferTaskType.PERSIST, null));
		}

		private void enqueueAddEventToBufferTask(Event i_event)
		{
			if (!m_isInProgress)
				taskQueue.Enqueue(new BufferTask(BufferTaskType.ADD, i_event));
			else
				waitTaskQueue.Enqueue(new BufferTask(BufferTaskType.ADD, i_event));
		}

		private void enqueueRemoveHeadFromBufferTask()
		{
			if (!m_isInProgress)
				taskQueue.Enqueue(new BufferTask(BufferTaskType.REMOVE_HEAD, null));
			else
				waitTaskQueue.Enqueue(new BufferTask(BufferTaskType.REMOVE_HEAD, null));
		}

		private void enqueueSendFirstOneInQueueTask()
		{
			if (!m_isInProgress)
				taskQueue.Enqueue(new BufferTask(BufferTaskType.SEND, null));
			else
				waitTaskQueue.Enqueue(new BufferTask(BufferTaskType.SEND, null));
		}

		private void moveWaitTaskQueueToTaskQueue()
		{
			// Parked tasks are appended behind anything already in taskQueue, oldest first, so
			// their order is kept.
			while (waitTaskQueue.Count > 0)
				taskQueue.Enqueue(waitTaskQueue.Dequeue());
		}

		private void processTaskQueue()
		{
			// Busy loop on the worker thread that polls the queues without waiting; it ends once
			// stopProcessingTaskQueue clears m_queueRunning.
			while (m_queueRunning)
			{
				processNextTask();

				if (!m_queueRunning)
				{
					return;
				}
			}
		}

		private void processNextTask(bool i_destroyProcessInAction = false)
		{
			if (!m_processSendEvent)
			{
				// Priority tasks come first, so the REMOVE_HEAD and PERSIST queued by OnSuccess
				// run before the next ordinary task.
				if (taskQueue.Count > 0 || priorityTaskQueue.Count > 0)
				{
					BufferTask bufferTask;
					if (priorityTaskQueue.Count > 0)
						bufferTask = priorityTaskQueue.Dequeue();
					else
						bufferTask = taskQueue.Dequeue();
                    
					switch (bufferTask.type)
					{
						case BufferTaskType.ADD:
							m_processSendEvent = false;
							lock (syncLock) m_buffer.Add(bufferTask.taskEvent);
							break;

						case BufferTaskType.REMOVE_HEAD:
							m_processSendEvent = false;
							// REMOVE_HEAD is queued from OnSuccess after the head event was sent,
							// so that event is still at index 0 here.
							lock (syncLock) m_buffer.RemoveAt(0);
							break;

						case BufferTaskType.PERSIST:
							m_processSendEvent = false;
							// During shutdown the drain skips per-task writes, because
							// DestroyBuffer writes once at the end.
							if (!i_destroyProcessInAction)
								WriteToFile();
							break;

						case BufferTaskType.SEND:
							// SEND leaves the buffer alone; it hands off to the Unity-thread
							// coroutine and pauses this worker until the flag is cleared.
							m_processSendEvent = true;
							break;
                        
						default:
							break;
					}
				}
			}
		}

		private void startProcessingTaskQueue()
		{
			m_queueRunning = true;
			taskQueueThread = ThreadUtils.runOnThread(() => processTaskQueue());
		}

		private void stopProcessingTaskQueue()
		{
			m_queueRunning = false;
			// The loop also exits at its next check of m_queueRunning; Interrupt affects the
			// thread only if it blocks.
			taskQueueThread.Interrupt();
		}

		private void startProcessingSendTasksInQueue()
		{
			m_adapter.AttachCoroutine(processSendTasksInQueue());
		}

		IEnumerator processSendTasksInQueue()
		{
			while (m_queueRunning)
			{
				if (m_processSendEvent)
				{
					// Polled once per frame; the flag is cleared before SendFirstInQueue so the
					// worker can go on taking tasks.
					m_processSendEvent = false;
					SendFirstInQueue();
				}
				yield return null;
			}
		}
		#endregion
	}
}
