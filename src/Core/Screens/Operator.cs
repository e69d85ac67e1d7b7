namespace Core.Screens
{
	/// <summary>
	/// How a fired trigger's value is compared with an interest's value.
	/// </summary>
	public enum Operator
	{
		EQUAL,
		LESSTHAN,
		GREATER,
	}
}
