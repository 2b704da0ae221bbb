/*
 * Token levels with explicit values one to three, from single to triple.
 */
namespace renraVia.org.JMController.classifying
{
	public enum TokenLevel
	{
		SingleToken = 1,
		DoubleToken = 2,
		TrippelToken = 3
	};
}
