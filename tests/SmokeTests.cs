using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void Builds() { Host.Frame(); Assert.Empty(Host.Errors); }
}
