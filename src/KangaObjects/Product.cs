/*
 * Declares the game-side product, identical to EvrarioObjects.Product.
 */
namespace KangaObjects
{
	public class Product : EvrarioObjects.Product
	{
	}
}
