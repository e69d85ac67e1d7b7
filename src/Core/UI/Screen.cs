/*
 * An empty BaseBehaviour subclass that serves as a shared type for screens.
 */
using Core.Utils;

namespace Core.UI
{
	public class Screen : BaseBehaviour
	{
	}
}
