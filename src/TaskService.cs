/*
 * Runs coroutine-based tasks, with pause, resume and stop, on the TaskService component that last
 * ran Awake. A Task wraps a TaskHandle that produces an IEnumerator, and Start launches
 * CallWrapper on that component. CallWrapper steps the enumerator itself, so a paused task only
 * waits out frames, and it raises Finished once when the run ends. Finished receives true when the
 * run was stopped or replaced by a newer Start, and false when the enumerator ran out.
 */
using System.Collections;
using UnityEngine;

public class TaskService : MonoBehaviour
{
    public static TaskService Instance;
    private void Awake()
    {
        Instance = this;
    }

    public Task CreateTask(TaskHandle handle, bool auto_start = true)
    {
        Task task = new Task(handle, auto_start);
        return task;
    }

    public Task CreateTask(TaskHandle handle, TaskFinished handler, bool auto_start = true)
    {
        Task task = new Task(handle, auto_start);
        task.Finished += handler;
        return task;
    }

    public class Task
    {
        public event TaskFinished Finished;

        public bool Running { get { return _running; } }
        public bool Paused { get { return _paused; } }

        private bool _running;
        private bool _paused;
        private bool _stopped;
        private TaskHandle _handle;
        // Counts the starts; a run that is no longer the latest ends, as stopped.
        private int _runs;

        public Task(TaskHandle handle, bool auto_start = true)
        {
            _handle = handle;
            _paused = false;
            _stopped = false;
            _running = false;

            if (auto_start)
            {
                Start();
            }
        }

        public void Pause()
        {
            _paused = true;
        }

        public void Conti()
        {
            _paused = false;
        }

        public void Start()
        {
            if (_running) { return; }
            _paused = false;
            _stopped = false;
            _running = true;
            // Instance must already be set; the run number passed in lets a run detect that a Stop
            // followed by Start has replaced it.
            Instance.StartCoroutine(CallWrapper(++_runs));
        }

        public void Stop()
        {
            _stopped = true;
            _running = false;
        }

        private IEnumerator CallWrapper(int run)
        {
            // The one-frame wait delays calling the handle, so with auto_start the handler that
            // CreateTask adds to Finished is in place before the run can end.
            yield return null;
            IEnumerator e = _handle();
            while (_running && run == _runs)
            {
                if (_paused)
                {
                    yield return null;
                }
                else
                {
                    if (e != null && e.MoveNext())
                    {
                        yield return e.Current;
                    }
                    else
                    {
                        _running = false;
                    }
                }
            }
            if (null != Finished)
            {
                Finished(_stopped || run != _runs);
            }
        }
    }

    public delegate void TaskFinished(bool manual);
    public delegate IEnumerator TaskHandle();
}
