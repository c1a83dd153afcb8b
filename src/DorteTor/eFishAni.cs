/*
 * Fish animation ids, f_swim 0 through landing_idle 4, in order.
 */
namespace DorteTor
{
	public enum eFishAni
	{
		f_swim,
		f_bitten,
		Struggle,
		Landing_Struggle,
		landing_idle
	}
}
