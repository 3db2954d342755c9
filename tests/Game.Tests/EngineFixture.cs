using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time and each starts from a clean one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
	protected EngineTest()
	{
		EngineHost.Reset();
	}
}
