// Stand-in for the Prime31 Facebook plugin: P31Error, the error its failure events carry.
namespace Prime31
{
	public class P31Error
	{
		public string message;

		public P31Error(string message) { this.message = message; }
	}
}
