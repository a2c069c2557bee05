// Loads and unloads scenes additively, one after another, and reports each finished step.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One coroutine works through a queue of load and unload steps in order, never two at once.
/// </summary>
public class AsyncSceneManager : MonoBehaviour
{
    public enum ActionType
    {
        LOAD,
        UNLOAD
    }

    struct Item
    {
        public string scene;
        public ActionType type;
    }

    /// <summary>
    /// Points to the most recently woken manager; OnDestroy clears it only when it still points at
    /// this one.
    /// </summary>
    public static AsyncSceneManager Instance;
    public static event Action<string> OnSceneLoadFinished;
    public static event Action<string> OnSceneUnLoadFinished;

    readonly Queue<Item> _items = new Queue<Item>();
    /// <summary>
    /// While the coroutine runs, AsyncLoad only enqueues, so a second coroutine never starts.
    /// </summary>
    bool _running;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public void AsyncLoad(string scene, ActionType type)
    {
        _items.Enqueue(new Item { scene = scene, type = type });
        if (!_running) StartCoroutine(Run());
    }

    // Pending steps, the running one included.
    public int ItemCount()
    {
        return _items.Count;
    }

    IEnumerator Run()
    {
        _running = true;
        while (_items.Count > 0)
        {
            // Peeked rather than taken, so ItemCount still counts the running step.
            Item item = _items.Peek();
            AsyncOperation op = item.type == ActionType.LOAD
                ? SceneManager.LoadSceneAsync(item.scene, LoadSceneMode.Additive)
                : SceneManager.UnloadSceneAsync(item.scene);
            while (op != null && !op.isDone) yield return null;
            // Removed before the events fire, so a listener calling ItemCount sees only the steps
            // still waiting.
            _items.Dequeue();
            Debug.Log("AsyncSceneManager " + item.type + " " + item.scene + " finished");
            if (item.type == ActionType.LOAD)
            {
                if (OnSceneLoadFinished != null) OnSceneLoadFinished(item.scene);
            }
            else if (OnSceneUnLoadFinished != null)
            {
                OnSceneUnLoadFinished(item.scene);
            }
        }
        _running = false;
    }
}
