using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty engine loop.</summary>
public abstract class EngineTest : System.IDisposable
{
    protected EngineTest() { EngineLoop.Reset(); }
    public void Dispose() { EngineLoop.Reset(); }
}
