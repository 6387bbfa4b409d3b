// Stand-in for HOTween: BtnManager names its namespace, and nothing in it is called. A namespace
// exists only through a type, so it holds the library's main class, empty.
namespace Holoville.HOTween
{
	public static class HOTween
	{
	}
}
