/*
 * Runs queued calls one at a time. AddItem wraps a delegate and its arguments in a
 * MessageQueueItem and wakes a monitor thread. That thread dequeues items, starts a new worker
 * thread for each one and waits on that item's signal before taking the next. Start must run
 * before AddItem, because it creates the queue, the wake-up event and the monitor thread. Stop
 * drains the queue and joins the threads, giving each two seconds before aborting it.
 */
using System;
using System.Collections;
using System.Diagnostics;

using System.Threading;
using NDP = System.Diagnostics.Debug;

using Jalvinor.CF.IO;

namespace Jalvinor.CF.Instrument.Logic
{
  /// <summary>
  /// Allows placing calls to functions from one thread into a "queue" for handling on another thread.
  /// </summary>
	public class MessageQueue
  {
    #region Member Variables (5)

	  volatile Queue mQueue;
	  volatile Thread mMonitorThread;
	  volatile Thread mWorkerThread;
	  volatile AutoResetEvent mWaitForWork;
	  volatile bool mbThreadsRunning;
	  /// <summary>
	  /// Starts true, so the queue counts as not running until Start clears it.
	  /// </summary>
	  volatile bool mbDone = true;

    #endregion Member Variables 

    #region Constructors (1) 

	  public MessageQueue()
	  {
	  }

    #endregion Constructors 

    #region Properties (3) 

    public bool Done
	  {
	    get
	    {return mbDone;}
	    set
	    {
	      mbDone = value;
	      // Setting Done to true also signals the wake-up event, so a monitor blocked waiting for
	      // work rechecks the flag and leaves its loop.
	      if (mbDone && (mWaitForWork != null))
	        mWaitForWork.Set();
	    }
	  }

    public int MessageCount
    {
      get
      {
        return mQueue.Count;
      }
    }

    public bool ThreadsRunning
    {
      get
      {
        return mbThreadsRunning;
      }
    }

    #endregion Properties 

    #region Methods (13) 

    // Private Methods (8) 

    private void MonitorQueue()
    {
      try
      {
        while (!mbDone)
        {
          mbThreadsRunning = true;
          MessageQueueItem Message = Dequeue();
          if (Message == null)
          {
            mbThreadsRunning = false;
            // When nothing is queued, the monitor blocks until AddItem, Done or Stop signals the
            // event.
            mWaitForWork.WaitOne();
          }
          else
          {
            // The worker's DoWork sets this signal in its finally block. Waiting on it below keeps
            // exactly one item running, and the monitor resumes even if the call threw.
            Message.mThreadAvailSignal = new AutoResetEvent(false);
            Message.mThreadAvailSignal.Reset();
            mWorkerThread = new Thread(new ThreadStart(Message.DoWork));
            mWorkerThread.Name = string.Format("MessageQueue: {0}",Message.GetType().ToString());
            mWorkerThread.Start();
            mbThreadsRunning = true;
            Message.mThreadAvailSignal.WaitOne();
            Message = null;
            mbThreadsRunning = false;
          }
        }
      }
      catch (ThreadAbortException)
      {
        // Ignore this exception.  Expected when shutting down app.
      }
      catch (Exception Exc)
      {
        // Log any other type of exception.
        ExceptionLogger.AddToDefLog(Exc, "Exception occurred in MessageQueue.MonitorQueue()", true); 
      }
      finally
      {
        // On exit, a worker that is still running gets two seconds to finish before it is aborted.
        if (mWorkerThread != null)
        {
          if (!mWorkerThread.Join(2000))
            mWorkerThread.Abort();
          mWorkerThread = null;
        }
      }

    }

    private void Enqueue(MessageQueueItem item)
    {
      // Locks the monitor thread object, so AddItem throws if Start has not created that thread
      // yet.
      lock (this.mMonitorThread)
      {
        lock (mQueue)
        {
          mQueue.Enqueue(item);
        }
      }
    }

    private MessageQueueItem Dequeue()
    {
      MessageQueueItem Item = null;

      // Returns null when the queue is empty, which MonitorQueue takes as the cue to wait.
      if (MessageCount > 0)
      {
        lock (mQueue)
        {
          Item = (MessageQueueItem)mQueue.Dequeue();
        }
      }

      return Item;
    }

    // Public Methods (5) 

    public void AddItem(MessageQueueTarget1 target, object param1)
    {
      MessageQueueItem Item = new MessageQueueItem(target, param1);
      Enqueue(Item);
      mWaitForWork.Set();

    }

    public void AddItem(MessageQueueTarget2 target, object param1, object param2)
    {
      MessageQueueItem Item = new MessageQueueItem(target, param1, param2);
      Enqueue(Item);
      mWaitForWork.Set();
    }

    public void Start()
    {
      try
      {
        if (mQueue == null)
        {
          mQueue = new Queue();
          // Created only on the first Start. Later calls keep the same queue, so items added
          // before a restart still run.
          mWaitForWork = new AutoResetEvent(true);
        }
        // A restart first stops any existing monitor, giving it two seconds before aborting it.
        if (mMonitorThread != null)
        {
          Done = true;
          if (!mMonitorThread.Join(2000))
            mMonitorThread.Abort();
          mMonitorThread = null;
        }
        mMonitorThread = new Thread(this.MonitorQueue);
        mMonitorThread.Name = "MessageQueue Monitor";
        mbDone = false;
        mMonitorThread.Start();
        mWaitForWork.Reset();
      }
      catch (Exception Exc)
      {
        NDP.IndentLevel++;
        NDP.IndentLevel--;
        ExceptionLogger.AddToDefLog(Exc, "Exception occurred while starting MessageQueue monitor", false);
      }
    }

    public void Stop()
    {
      try
      {
        // Keeps signalling the monitor and joining the current worker until every queued item has
        // been taken off the queue.
        while (MessageCount > 0)
        {
          mWaitForWork.Set();
          if (mWorkerThread != null)
          {
            if (!mWorkerThread.Join(2000))
              mWorkerThread.Abort();
            mWorkerThread = null;
          }
        }
        if (mMonitorThread != null)
        {
          Done = true;
          if (!mMonitorThread.Join(2000))
            mMonitorThread.Abort();
          mMonitorThread = null;
        }
      }
      catch (Exception Exc)
      {
        NDP.IndentLevel++;
        NDP.IndentLevel--;
        ExceptionLogger.AddToDefLog(Exc, "Exception occurred while stopping MessageQueue monitor", false);
      }
    }

    public void StopNow()
    {
      // Drops every queued item first, so Stop only waits for the call already running.
      lock (mQueue)
      {
        mQueue.Clear();
      }
      mWaitForWork.Set();
      Stop();

    }

    public void WaitUntilDone()
    {
      // Loops until the queue is empty and no worker is running. It sleeps 10 ms only while items
      // wait with no worker active.
      while ((MessageCount > 0) || ThreadsRunning)
      {
        if ((MessageCount > 0) && (!ThreadsRunning))
        {
          Thread.Sleep(10);
        }
      }
    }

    #endregion Methods
  }

  public delegate void MessageQueueTarget1(object param1);
  public delegate void MessageQueueTarget2(object param1, object param2);

  /// <summary>
  /// Holds one queued call: either the one-parameter or the two-parameter target, with its
  /// arguments and the signal that MonitorQueue waits on.
  /// </summary>
  public class MessageQueueItem
  {
    #region Member Variables (4) 

    MessageQueueTarget1 mTarget1;
    MessageQueueTarget2 mTarget2;

    object mParam1;
    object mParam2;

    public AutoResetEvent mThreadAvailSignal; 

    #endregion Member Variables 

    #region Constructors (2) 

    public MessageQueueItem(MessageQueueTarget1 target, object param1)
    {
      mTarget1 = target;
      mParam1 = param1;
    }

    public MessageQueueItem(MessageQueueTarget2 target, object param1, object param2)
    {
      mTarget2 = target;
      mParam1 = param1;
      mParam2 = param2;
    }

    #endregion Constructors 
  
    #region Methods (2) 

    /// <summary>
    /// Matches the WaitCallback signature and ignores the state argument.
    /// </summary>
    public void DoWork(object stateInfo)
    {
      DoWork();
    }

    public void DoWork()
    {
      try
      {
        // A null second argument selects the one-parameter target, so two-parameter items need a
        // non-null param2.
        if (mParam2 != null)
        {
          mTarget2(mParam1, mParam2);
        }
        else
        {
          mTarget1(mParam1);
        }
      }
      catch (ThreadAbortException)
      {
      }
      catch (Exception Exc)
      {
        ExceptionLogger.AddToDefLog(Exc, "Exception occurred in MessageQueueItem.DoWork()", true);
      }
      finally
      {
        mThreadAvailSignal.Set();
      }

    }

    #endregion Methods 
  }
}
