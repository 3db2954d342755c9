/*
 * Checks that Transform.Search tests the transform itself first and then searches depth-first,
 * returning the first matching name or null.
 */
using UnityEngine;
using Xunit;

public class ExtensionsTests : EngineTest
{
	[Fact]
	public void SearchFindsFirstMatchDepthFirstIncludingItself()
	{
		GameObject root = new GameObject("root");
		GameObject a = new GameObject("a");
		GameObject deep = new GameObject("x");
		GameObject b = new GameObject("x");
		a.transform.parent = root.transform;
		deep.transform.parent = a.transform;
		b.transform.parent = root.transform;

		Assert.Same(root.transform, root.transform.Search("root"));
		// Two transforms are named "x". The one under "a" is found before the direct child "b"
		// because "a"'s subtree is searched first.
		Assert.Same(deep.transform, root.transform.Search("x"));
		Assert.Null(root.transform.Search("missing"));
	}
}
