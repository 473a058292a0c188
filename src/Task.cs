using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a routine as a coroutine without a script of the caller's, and raises Finished when the
/// routine ends.
/// </summary>
public class Task
{
    /// <summary>
    /// A routine a Task runs; StartCoroutine takes it as well.
    /// </summary>
    public class TaskDelegate : IEnumerator
    {
        private IEnumerator routine;

        public TaskDelegate(IEnumerator routine)
        {
            this.routine = routine;
        }

        public object Current { get { return routine.Current; } }
        public bool MoveNext() { return routine.MoveNext(); }
        public void Reset() { routine.Reset(); }
    }

    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler Finished;

    private TaskDelegate routine;

    public Task(TaskDelegate routine, bool autoStart = true)
    {
        this.routine = routine;
        if (autoStart)
        {
            Start();
        }
    }

    public void Start()
    {
        TaskManager.GetRunner().StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // One frame first, so a Finished handler added right after the constructor is called.
        yield return null;
        yield return routine;
        if (Finished != null)
        {
            Finished(false);
        }
    }

    // Hidden scene object that runs the tasks' coroutines.
    private class TaskManager : MonoBehaviour
    {
        private static TaskManager runner;

        public static TaskManager GetRunner()
        {
            if (runner == null)
            {
                runner = new GameObject("TaskManager").AddComponent<TaskManager>();
            }
            return runner;
        }
    }
}
