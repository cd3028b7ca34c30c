// Stand-in for Unity Test Tools' integration test hook (IntegrationTest): Pass records the outcome in static state.
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public enum Outcome { Passed, Failed }

    public struct Result
    {
        public Outcome Outcome;
        public GameObject Source;
        public string Reason;
        public int Frame;
    }

    static readonly List<Result> results = new List<Result>();

    public static int PassCount { get; private set; }

    public static void Pass() { Pass(null); }
    public static void Pass(GameObject go) { Record(Outcome.Passed, go, null); PassCount++; }

    static void Record(Outcome outcome, GameObject go, string reason)
    {
        results.Add(new Result { Outcome = outcome, Source = go, Reason = reason, Frame = EngineLoop.FrameCount });
    }
}
