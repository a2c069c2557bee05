// Runs registered actions once per frame on the main thread, for devices without a spare core.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FakeThread : MonoBehaviour
{
    static FakeThread _instance;

    public static FakeThread Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("FakeThread");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<FakeThread>();
            }
            return _instance;
        }
    }

    public List<Action> actions = new List<Action>();

    void Awake()
    {
        _instance = this;
    }

    void Update()
    {
        foreach (Action action in actions.ToArray()) action();
    }
}
